using System;

namespace VeldaTro.Britenix.Portable.Library
{
  /// <summary>
  /// Who started the input, where and when (set by DataStartup.SetStartupInfo)
  /// </summary>
  public class InputStartupDetails
  {
    public string StrMachineName { get; set; }
    public string StrUserName { get; set; }
    public string StrUserDomainName { get; set; }
    /// <summary>
    /// Formatted down to the second into the file name made by CreateNewDataFileFTP.
    /// </summary>
    public DateTime DtAtStartup { get; set; }
    public DateTime TmAtStartup { get; set; }
  } // end of InputStartupDetails class
} // end of namespace VeldaTro.Britenix.Portable.Library
