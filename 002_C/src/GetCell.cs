/*
 * Converts raw database cell values (boxed objects, with DBNull marking a missing value) into
 * strings, numbers, booleans, date-times and byte arrays, and packs times and dates into integers
 * and back. The portable-string methods write dates as YYYYMMDD numbers and time-only values as
 * HHMMSS numbers through the packing methods. The standard-string methods write those same values
 * as culture-formatted date or time text instead. In both families, a DateTime whose year is not
 * above EntryConstants.MinimumYear counts as a time-only value, which matches HHMMSSToDateTime
 * building its result on January 1 of that year. All methods are static and share no state.
 */
using System;

namespace VeldaTro.Britenix.Portable.Library
  {
  public class GetCell
    {
    #region << Return Values as Portable Strings (used for hashing & serialization) >>

    /// <summary>
    /// Returns null for DBNull and for any type not tested here, such as decimal or byte. Booleans
    /// become "1" or "0", and doubles use the default ToString, so the decimal separator follows
    /// the current culture.
    /// </summary>
    public static string GetPortableStringFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return null;

      Type t = cell.GetType();
      if(t == typeof(string))
        return (string)cell;

      if(t == typeof(short) || t == typeof(int))
        return Convert.ToInt32(cell).ToString();

      if(t == typeof(System.Int64))
        return ((long)cell).ToString();

      if(t == typeof(System.Double) || t == typeof(System.Single))
        return Convert.ToDouble(cell).ToString();

      if(t == typeof(System.DateTime)) //just going to assume it's getting stored as a MinTimeString or YYYYMMDD number
        {
        DateTime dt = (DateTime)cell;
        // Years above the minimum are packed as dates and the time of day is dropped; otherwise
        // only the clock part is kept, so 14:05:09 becomes "140509".
        if(dt.Year > EntryConstants.MinimumYear)
          return GetCell.DateTimeToYYYYMMDD(dt).ToString();
        else
          return GetCell.DateTimeToHHMMSS(dt).ToString();
        }

      if(t == typeof(bool))
        {
        bool b = (bool)cell;
        if(b == true)
          return "1";
        else
          return "0";
        }
      else //don't know what to do with this cell
        return null;
      }

    /// <summary>
    /// Behaves like the one-argument overload, except that strFormat is applied to double and
    /// single values only; every other type ignores it.
    /// </summary>
    public static string GetPortableStringFromDR(object cell, string strFormat)
      {
      if(cell == DBNull.Value)
        return null;

      Type t = cell.GetType();
      if(t == typeof(string))
        return (string)cell;

      if(t == typeof(short) || t == typeof(int))
        return Convert.ToInt32(cell).ToString();

      if(t == typeof(System.Int64))
        return ((long)cell).ToString();

      if(t == typeof(System.Double) || t == typeof(System.Single))
        return Convert.ToDouble(cell).ToString(strFormat);

      if(t == typeof(System.DateTime)) //just going to assume it's getting stored as a MinTimeString or YYYYMMDD number
        {
        DateTime dt = (DateTime)cell;
        if(dt.Year > EntryConstants.MinimumYear)
          return GetCell.DateTimeToYYYYMMDD(dt).ToString();
        else
          return GetCell.DateTimeToHHMMSS(dt).ToString();
        }

      if(t == typeof(bool))
        {
        bool b = (bool)cell;
        if(b == true)
          return "1";
        else
          return "0";
        }
      else //don't know what to do with this cell
        return null;
      }

    #endregion

    #region << Return Values as Strings (in standard format) >>


    /// <summary>
    /// Bare LF breaks become CRLF only when the text contains no CR at all, so text that already
    /// has CRLF is not turned into CR CR LF.
    /// </summary>
    public static string GetStringFromDR(object cell, bool CheckNewlines)
      {
      string str = GetStringFromDR(cell);
      if(str != null && CheckNewlines && str.IndexOf('\n') >= 0 && str.IndexOf('\r') < 0)
        str = str.Replace("\n", "\r\n");
      return str;
      }

    /// <summary>
    /// Dates and times come out as current-culture short date or long time text, so unlike the
    /// portable form the result depends on the machine's culture settings.
    /// </summary>
    public static string GetStringFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return null;

      Type t = cell.GetType();
      if(t == typeof(string))
        return (string)cell;

      if(t == typeof(short) || t == typeof(int))
        return Convert.ToInt32(cell).ToString();

      if(t == typeof(System.Int64))
        return ((long)cell).ToString();

      if(t == typeof(System.Double) || t == typeof(System.Single))
        return Convert.ToDouble(cell).ToString();

      if(t == typeof(System.DateTime))
        {
        DateTime dt = (DateTime)cell;
        if(dt.Year > EntryConstants.MinimumYear)
          return dt.ToShortDateString();
        else
          return dt.ToLongTimeString();
        }

      if(t == typeof(bool))
        {
        bool b = (bool)cell;
        if(b == true)
          return "1";
        else
          return "0";
        }
      else //don't know what to do with this cell
        return null;
      }

    /// <summary>
    /// strFormat affects only double and single cells; dates still use the culture's short date or
    /// long time text.
    /// </summary>
    public static string GetStringFromDR(object cell, string strFormat)
      {
      if(cell == DBNull.Value)
        return null;

      Type t = cell.GetType();
      if(t == typeof(string))
        return (string)cell;

      if(t == typeof(short) || t == typeof(int))
        return Convert.ToInt32(cell).ToString();

      if(t == typeof(System.Int64))
        return ((long)cell).ToString();

      if(t == typeof(System.Double) || t == typeof(System.Single))
        return Convert.ToDouble(cell).ToString(strFormat);

      if(t == typeof(System.DateTime))
        {
        DateTime dt = (DateTime)cell;
        if(dt.Year > EntryConstants.MinimumYear)
          return dt.ToShortDateString();
        else
          return dt.ToLongTimeString();
        }

      if(t == typeof(bool))
        {
        bool b = (bool)cell;
        if(b == true)
          return "1";
        else
          return "0";
        }
      else //don't know what to do with this cell
        return null;
      }

    /// <summary>
    /// Returns 0 for DBNull, for Int64 values outside the int range, for unparsable strings and for
    /// doubles outside the range or NaN. Doubles are truncated toward zero, so 2.9 gives 2 and -2.9
    /// gives -2. Other types, such as short or decimal, fall through to Convert.ToInt32, which can
    /// throw.
    /// </summary>
    public static int GetIntFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return 0;

      if(cell.GetType() == Type.GetType("System.Int32"))
        return (Int32)cell;

      if(cell.GetType() == Type.GetType("System.Int64") && (Int64)cell >= Int32.MinValue && (Int64)cell <= Int32.MaxValue)
        return (Int32)(Int64)cell;
      else if(cell.GetType() == Type.GetType("System.Int64"))
        return 0;

      if(cell.GetType() == Type.GetType("System.String"))
        {
        int NewVal;
        return Int32.TryParse((string)cell, out NewVal) && NewVal >= Int32.MinValue && NewVal <= Int32.MaxValue ? NewVal : 0;
        }

      if(cell.GetType() == Type.GetType("System.Double"))
        {
        double d = (double)cell;
        return (d >= Int32.MinValue && d <= Int32.MaxValue) ? (Int32)d : 0;
        }

      if(cell.GetType() == Type.GetType("System.Boolean"))
        return (bool)cell ? 1 : 0;

      return Convert.ToInt32(cell);
      }

    /// <summary>
    /// Unparsable strings give 0 rather than throwing, and doubles are truncated toward zero.
    /// Booleans and other types reach Convert.ToInt64, where true gives 1.
    /// </summary>
    public static long GetLongFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return 0;

      if(cell.GetType() == Type.GetType("System.Int64"))
        return (long)cell;

      if(cell.GetType() == Type.GetType("System.Int32"))
        return (int)cell;

      if(cell.GetType() == Type.GetType("System.String") && Int64.TryParse((string)cell, out long NewVal) &&
        NewVal >= Int64.MinValue && NewVal <= Int64.MaxValue)
        return NewVal;
      else if(cell.GetType() == Type.GetType("System.String"))
        return 0;

      if(cell.GetType() == Type.GetType("System.Double"))
        {
        double d = (double)cell;
        return (d >= Int64.MinValue && d <= Int64.MaxValue) ? (long)d : 0;
        }

      return Convert.ToInt64(cell);
      }

    public static double GetDoubleFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return 0;

      if(cell.GetType() == Type.GetType("System.Int64"))
        return (long)cell;

      if(cell.GetType() == Type.GetType("System.Int32"))
        return (int)cell;

      return Convert.ToDouble(cell);
      }

    /// <summary>
    /// No conversion is attempted, so any value that is neither DBNull nor a boxed bool throws
    /// InvalidCastException.
    /// </summary>
    public static bool GetBoolFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return false;

      return (bool)cell;
      }

    /// <summary>
    /// A missing value yields the current local time rather than a fixed value, so two reads of the
    /// same empty cell can differ. Non-DateTime values throw on the cast.
    /// </summary>
    public static DateTime GetDateTimeFromDR(object cell)
      {
      if(cell == DBNull.Value)
        return DateTime.Now;

      return (DateTime)cell;
      }

    /// <summary>
    /// No decoding happens here: the cell must already hold a byte array, or the cast throws.
    /// </summary>
    public static byte[] GetBase64FromDR(object cell)
      {
      if(cell == DBNull.Value)
        return null;

      return (byte[])cell;
      }


    #endregion << ---------------------------------------- >>

    #region << Storing Time And Dates >>


    /// <summary>
    /// Packs the clock into decimal digits, for example 14:05:09 gives 140509; the date part is
    /// discarded.
    /// </summary>
    public static int DateTimeToHHMMSS(DateTime dt)
      {
      return dt.Hour*10000 + dt.Minute*100 + dt.Second;
      }

    /// <summary>
    /// Packs the date as Year*10000 + Month*100 + Day, giving eight digits for four-digit years;
    /// the time of day is discarded.
    /// </summary>
    public static int DateTimeToYYYYMMDD(DateTime dt)
      {
      return dt.Year * 10000 + dt.Month * 100 + dt.Day;
      }

    /// <summary>
    /// Reverses DateTimeToHHMMSS by splitting digits: 140509 gives hours 14, minutes
    /// (140509-140000)/100 = 5 and seconds 9. Out-of-range parts, such as minutes of 60 or a
    /// negative value, make the constructor throw. That exception is swallowed, so the method
    /// returns false and dt stays DateTime.MinValue.
    /// </summary>
    public static bool HHMMSSToDateTime(Int64 valueAsLong, out DateTime dt)
      {
      dt = System.DateTime.MinValue;
      try
        {
        int hours = (int)(valueAsLong/10000);
        int minutes = (int)((valueAsLong-(hours*10000))/100);
        int seconds = (int)(valueAsLong-(hours*10000)-(minutes*100));
        dt = new System.DateTime(EntryConstants.MinimumYear, 1, 1, hours, minutes, seconds);
        return true;
        }
      catch {} //return false below
      return false;
      }

    /// <summary>
    /// Uses the same digit split with year, month and day. A value whose month digits are 13, or
    /// whose day digits are 00, throws inside the constructor and returns false.
    /// </summary>
    public static bool YYYYMMDDToDateTime(Int64 valueAsLong, out DateTime dt)
      {
      dt = System.DateTime.MinValue;
      try
        {
        int year = (int)(valueAsLong/10000);
        int month = (int)((valueAsLong-(year*10000))/100);
        int day = (int)(valueAsLong-(year*10000)-(month*100));
        dt = new System.DateTime(year,month,day);
        return true;
        }
      catch {} //return false below
      return false;
      }

    #endregion

    }
  }
