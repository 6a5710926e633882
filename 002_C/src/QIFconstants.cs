/*
 * Fixed text for a key=value settings format: key prefixes that each end in '=', and the uppercase
 * value words that go with them for yes/no, input type, serial method and location. Each property
 * returns the same literal on every call.
 */
namespace VeldaTro.Britenix.Portable.Library
    {
    public static class QIFconstants
        {
        /// <summary>
        /// The '=' is part of each key, so a key and a value join directly: StrHasSample plus
        /// StrYes gives "HasSample=YES".
        /// </summary>
        public static string StrProjectFile => "QuestionnaireFile=";
        public static string StrInputType => "InputType=";
        public static string StrTitle => "InputTitle=";

        public static string StrMainDataFile => "InputDataFile=";

        public static string StrHasSample => "HasSample=";
        public static string StrSampleFile => "InputSampleFile=";

        public static string StrHasQuotas => "HasQuotas=";
        public static string StrQuotaFile => "InputQuotaFile=";

        public static string StrSerialMethod => "InputSerialMethod=";
        public static string StrSerialFile => "SerialNumberFile=";

        public static string StrInputLocation => "InputLocation=";

        public static string StrLogUsage => "LogUsage=";

        public static string StrYes => "YES";
        public static string StrNo => "NO";

        public static string StrPaper => "PAPER";
        public static string StrCAPI => "CAPI";
        public static string StrTelephone => "TELEPHONE";
        public static string StrIssue => "ISSUE";
        public static string StrRemember => "REMEMBER";

        public static string StrLocal => "LOCAL";
        public static string StrRemote => "REMOTE";

        public static string StrLastSerialUsed => "LastSerialUsed=";
        public static string StrLastIssuedSerial => "LastIssuedSerial=";
        }
    }
