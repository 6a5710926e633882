using System;

namespace VeldaTro.Britenix.Portable.Library
{

  /// <summary>
  /// Class to handle data at startup
  /// </summary>
  public class DataStartup
  {
    /// <summary>
    ///  general setup for the app. Version is only needed on an Android device
    /// </summary>
    /// <param name="AndroidOnly">Do not omit unused parameter</param>
    public static InputStartupDetails SetStartupInfo(String AndroidOnly)
    {
      // The parameter is never read. It is kept so that every platform calls the same signature.
      InputStartupDetails isd = new InputStartupDetails
      {
        StrMachineName = Environment.MachineName,
        StrUserName = Environment.UserName,
        StrUserDomainName = Environment.UserDomainName,
        DtAtStartup = DateTime.Now // local time because we want to understand what people did during the day.
      };

      // for display, I only want the user to see the time element
      isd.TmAtStartup = new DateTime(EntryConstants.MinimumYear, 1, 1, isd.DtAtStartup.Hour, isd.DtAtStartup.Minute, isd.DtAtStartup.Second);
      // Only the time of day survives, on 1 January of MinimumYear. For example, a start at
      // 14:05:09.731 becomes MinimumYear-01-01 14:05:09, and the milliseconds are dropped.
      return isd;
    } // end of SetStartupInfo
  } // end of DataStartup class
} // end of namespace VeldaTro.Britenix.Portable.Library
