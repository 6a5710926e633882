using System;
using System.Data;
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
{
  // key where a serial number must be unique. There may be more than one entry per questionnaire.
  public class VerbatimKey : IComparable
  {
    /// <summary>
    /// Sorted as a number, so serial 9 comes before serial 10.
    /// </summary>
    public long SerialNumber; // numeric so that they can be sorted numerically rather than alphabetically.
    public int EntryBase1;
    public VerbatimKey(long SerialNumberIn, int EntryBase1In)
    {
      SerialNumber = SerialNumberIn;
      EntryBase1 = EntryBase1In;
    }
    int IComparable.CompareTo(Object obj)
    {
      // An argument that is not a VerbatimKey throws InvalidCastException, and null throws
      // NullReferenceException.
      VerbatimKey key = (VerbatimKey)obj;
      // Orders by SerialNumber first, then by EntryBase1. Two keys that match on both fields
      // compare as 0.
      if (this.SerialNumber > key.SerialNumber)
      {
        return 1;
      }
      if(this.SerialNumber < key.SerialNumber)
      {
        return -1;
      }
      if(this.EntryBase1 > key.EntryBase1)
      {
        return 1;
      }
      if(this.EntryBase1 < key.EntryBase1)
      {
        return -1;
      }
      return 0;
    }

  } // end of VerbatimKey class

  // object that returns the original data row, and a new re-formed variable name for this entry
  public class VerbatimDetails
  {
#pragma warning disable CA2213 // DataRow OK
    public DataRow drOriginal;
#pragma warning restore CA2213
    public String strVerbatimName;
    /// <summary>
    /// Starts false for every new entry.
    /// </summary>
    public Boolean Used;
    public VerbatimDetails(DataRow drOriginalIn, String strVerbatimNameIn)
    {
      drOriginal = drOriginalIn;
      strVerbatimName = strVerbatimNameIn;
      Used = false;
    }
  } // end of VerbatimDetails class

  // collection that returns VerbatimDetails sorted by VerbatimKey
  public class VerbatimDetailsCollection : SortedList<VerbatimKey, VerbatimDetails>
  {
    /// <summary>
    /// SortedList orders keys through the non-generic IComparable. Adding a key whose serial number
    /// and entry both match an existing key throws ArgumentException.
    /// </summary>
    public VerbatimDetailsCollection()
    {
    }

  } // end of VerbatimDetailsCollection class

}
