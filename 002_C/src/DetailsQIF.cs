/*
 * A plain settings holder with no logic of its own: it carries the input file path, project, title
 * and data file names, the sample, quota, serial and partial file names, on/off flags, the two
 * input modes and the next serial number.
 */
namespace VeldaTro.Britenix.Portable.Library
    {
    public class DetailsQIF
        {
        public InputTypeToUse Ittu { get; set; }
        public InputTypeSerial Its { get; set; }

        public long NextSerial { get; set; }     // both Long & Partial

        public bool HasSample { get; set; }
        public bool HasQuota { get; set; }
        public bool HasFullPathNames { get; set; }
        public bool LogUsage { get; set; }

        public string StrInputFile { get; set; }
        public string StrProject { get; set; }
        public string StrTitle { get; set; }
        public string StrMain { get; set; }

        public string StrSample { get; set; }
        public string StrQuota { get; set; }
        public string StrSerial { get; set; }
        public string StrPartial { get; set; }

        public DetailsQIF() { }

        /// <summary>
        /// Only the input file path is set here; every other member keeps its default (null, false
        /// or zero) until assigned.
        /// </summary>
        public DetailsQIF(string strFile)
            {
            StrInputFile = strFile;
            }
        }
    }
