using System;
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
{
  // class that counts how many non-blank answers there are from all returned questionnaires.
  public class DataRecordAnswerCount
  {
    public string strEntryName;
    public Int64 AnyValidValue;
    public int MaxValuesInMulti; // as part of the data checking process, collect the maximum number of values found in any multi
    public Int64[] ResponseValues; // count how many responses there are for each possible answer
    public Dictionary<String, DataRecordAnswerText> TextValues; // count how many times various texts are given
    public bool NotNeeded;
  } // end of DataRecordAnswerCount class

  // class to record one specific answer text given and how many times it was given.
  public class DataRecordAnswerText: IComparable <DataRecordAnswerText>
  {
    public string StrFirst;
    public Int64 Count;
    /// <summary>
    /// Orders by Count, highest first, then by text ignoring case, so sorting puts the most
    /// frequent answers first. A null argument throws. Texts differing only in case compare as
    /// equal.
    /// </summary>
    public int CompareTo(DataRecordAnswerText dratOther)
    {
      if(this.Count < dratOther.Count)
      {
        return 1;
      } else if(this.Count > dratOther.Count)
      {
        return -1;
      } else
      {
        return String.Compare(this.StrFirst, dratOther.StrFirst, true);
      }
    }
  } // end of DataRecordAnswerText class

}
