/*
 * Shared read-only values for the library: recognised media file extensions, characters barred
 * from names, trimming and number formats, layout defaults, key and block sizes, and the program
 * version with two derived forms. The serial names and the empty-cell text are copied from
 * AllTexts once, when the type is first used. The Check arrays start zero-filled and are the only
 * members that hold state.
 */
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
    {
    public static class EntryConstants
        {
        /// <summary>
        /// Extensions are lowercase with a leading dot, and the lists overlap: ".wm" is in both the
        /// music and video lists, so one file can match two kinds.
        /// </summary>
        public static readonly List<string> MusicFileTypes = new List<string> { ".asx", ".wm", ".wma", ".wmx", ".wav", ".mp3", ".m3u", ".aac" };
        public static readonly List<string> VideoFileTypes = new List<string> { ".wm", ".wmv", ".asf", ".m2ts", ".m2t", ".mov", ".qt", ".avi", ".wtv", ".dvr-ms", ".mp4", ".mov", ".m4v", ".mpeg", ".mpg", ".mpe", ".m1v", ".mp2", ".mpv2", ".mod", ".vob", ".m1v", ".avi", ".mov" };
        public static readonly List<string> PictureFileTypes = new List<string> { ".jpg", ".jpeg", ".hdp", ".wdp", ".tif", ".tiff", ".raw", ".gif", ".bmp", ".png" };

        /// <summary>
        /// CheckB1, CheckCL, CheckYear and CheckB2 are not readonly, so any code can replace the
        /// arrays as well as their contents.
        /// </summary>
        public static byte[] CheckB1 = new byte[32];
        public static int[] CheckCL = new int[64];
        public static int[] CheckYear = new int[64];

        public static byte[] CheckB2 = new byte[32];

        /// <summary>
        /// Readonly fixes only the array reference; the 32 bytes inside can still be written.
        /// </summary>
        public static readonly byte[] CheckP1 = new byte[32];
        public static readonly byte[] CheckP2 = new byte[32];

        public static readonly string SerialName = AllTexts.CON_Serial_Name;
        public static readonly string SerialNameOld = AllTexts.CON_Serial_OldName;

        public static readonly string CellEmpty = AllTexts.INF_Cell_Empty;

        /// <summary>
        /// These initialisers can read StrIllegalCharsInNames safely because it is a property
        /// computed on each call, not a field that might still be unset.
        /// </summary>
        public static readonly char[] IllegalCharsInNames = StrIllegalCharsInNames.ToCharArray();
        /// <summary>
        /// Record names forbid everything barred from ordinary names plus '|' and '-'.
        /// </summary>
        public static readonly char[] IllegalCharsInNamesRecord = (StrIllegalCharsInNames + StrIllegalCharsInNamesRecord).ToCharArray();

        /// <summary>
        /// Meant for TrimEnd, so any run of trailing spaces and commas is removed, e.g. "a,b, ,,"
        /// becomes "a,b".
        /// </summary>
        public static readonly char[] TrimEndOfCSVRow = new char[] { ' ', ',' };

        public static string StrThisVersion => "26.1.4";
        public static string StrIllegalCharsInNames => " `!£$^&*(){}:;@'<>?/#\"\\";
        public static string StrIllegalCharsInNamesRecord => "|-";

        public static string StrDataCodeOrderDefault => "1234567890";
        public static string StrDataCodeOrderAll => "1234567890VX";
        /// <summary>
        /// Always keeps at least one decimal digit and drops trailing zeros after it, so 3 formats
        /// as "3.0" and 2.50 as "2.5".
        /// </summary>
        public static string StrDoubleFormat => "0.0###################";

        public static string StrKey2018 => "PLACEHOLDER_KEY_2018";
        public static string StrKey2019 => "PLACEHOLDER_KEY_2019";
        public static string StrKey2020 => "PLACEHOLDER_KEY_2020";

        public static string StrKey2021 => "PLACEHOLDER_KEY_2021";
        public static string StrKey22 => "PLACEHOLDER_KEY_2022";
        public static string StrKey2023 => "PLACEHOLDER_KEY_2023";
        public static string StrKey2024 => "PLACEHOLDER_KEY_2024";
        public static string StrKey2025 => "PLACEHOLDER_KEY_2025";
        public static string StrKey2026 => "PLACEHOLDER_KEY_2026";
        public static string StrHexUpChars => "0123456789ABCDEF";

        public static int MinimumYear => 1753;
        public static int ValueQuestBeforeDefault => 0;
        public static int ValueQuestColsDefault => 1;
        public static int ValueQuestGridWidthDefault => 5;
        public static int ValueQuestLengthDefault => 62;
        public static int ValueQuestWidthDefault => 78;
        public static int ValueTabsLengthDefault => 46;
        public static int ValueTabsWidthDefault => 120;
        public static int MaxFormats => 250;
        public static int KeySizeDSA => 1024;





        public static int KeySizePackage => 256;
        public static int BlockSizePackage => 128;


        public static string ProgramVersionFull => StrThisVersion;
        /// <summary>
        /// Substring(0, 6) needs the version text to be at least six characters long, or it throws
        /// ArgumentOutOfRangeException; "26.1.4" is exactly six, so the whole string is returned.
        /// </summary>
        public static string ProgramVersionShort => StrThisVersion.Substring(0, 6);

        /// <summary>
        /// Major, minor padded to two digits, and patch are joined and parsed: "26" + "01" + "4"
        /// gives 26014. Because the result is parsed as a short, any joined value above 32767
        /// throws OverflowException.
        /// </summary>
        public static int ProgramVersionAsInteger5 => short.Parse(StrThisVersion.Split('.')[0] + StrThisVersion.Split('.')[1].PadLeft(2, '0') + StrThisVersion.Split('.')[2]);
        }
    }
