/*
 * Gathers what is needed to check one data record: edit checks, an entry, a serial detail, the
 * data row and a log. All five are plain read/write properties with no validation. The
 * two-argument constructor builds the serial detail from the row itself and leaves the edit checks
 * and entry null until set.
 */
using System.Data;

namespace VeldaTro.Britenix.Portable.Library
{
  public class DataRecordQuestionCheck
  {
#pragma warning disable CA2213 // DataEditChecks OK
    private DataEditChecks dec;
#pragma warning restore CA2213
    private Entry entry;
#pragma warning disable CA2213 // DataLog OK
    private DataLog dlLog;
#pragma warning restore CA2213
    private RawSerialDetail rsd;
#pragma warning disable CA2213 // DataRow OK
    private DataRow datarow;
#pragma warning restore CA2213

    public DataRecordQuestionCheck(DataEditChecks decNew, Entry entryNew, RawSerialDetail rsdNew, DataRow datarowNew, DataLog dlLogNew)
    {
      dec = decNew;
      entry = entryNew;
      rsd = rsdNew;
      datarow = datarowNew;
      dlLog = dlLogNew;
    }

    public DataRecordQuestionCheck(DataRow datarowNew, DataLog dlLogNew)
    {
      datarow = datarowNew;
      dlLog = dlLogNew;

      // The casts unbox, so column 1 must hold a long and column 2 an int exactly, or an
      // InvalidCastException is thrown.
      rsd = new RawSerialDetail((long)datarow[1], (int)datarow[2]);
    }

    public DataEditChecks DataEditChecks
    {
      get
      {
        return dec;
      }
      set
      {
        dec = value;
      }
    }

    public Entry Entry
    {
      get
      {
        return entry;
      }
      set
      {
        entry = value;
      }
    }

    public RawSerialDetail RawSerialDetail
    {
      get
      {
        return rsd;
      }
      set
      {
        rsd = value;
      }
    }

    public DataRow DataRow
    {
      get
      {
        return datarow;
      }
      set
      {
        datarow = value;
      }
    }

    public DataLog DataLog
    {
      get
      {
        return dlLog;
      }
      set
      {
        dlLog = value;
      }
    }
  }



}
