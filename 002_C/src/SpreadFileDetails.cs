using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// A CSV or spreadsheet file in use (see HandleSpread): its name and layout, its streams,
    /// the table its rows are read into or written from, and the logs of the work on it.
    /// </summary>
    public class SpreadFileDetails
    {
        public string StrFullFileName;
        public string StrFromString;
        public CSVFileType CftSpread;
        /// <summary>
        /// UTF8Encoding(false) writes no byte order mark of its own.
        /// </summary>
        public Encoding EncodingSpread = new UTF8Encoding(false);
        public bool OutputUTF8BOM;
        public string StrSeparator = ",";
        public Regex RegexCSVSplit;
        public bool UseTheseSettings;           // else the encoding and the separator are found from the file
        public int HeaderLine = 1;              // row of the column names, 0 for none
        public int DataStartRow = 2;
        public int MaxColumnsUsed;
        public bool CombineShort;               // a row with too few columns goes on in the next line
        public long LinesShort;
        public bool WasStopped;
        public int[] EntriesBase1;
        public int[] EntriesMultiResponse;
        public ProjectDetailsPortable PdpForTripleS;

        public DataSet DsSpread;
        public DataTable DtInUse;
        public FileStream FsSpread;
        public MemoryStream MsSpread;
        public GZipStream GzsSpread;
        public TextReader TrSpread;
        public StreamWriter SwSpread;
        public BackgroundWorker BwSpread;
        public DataLog DlLogSpread;
        public EntryLog ElLogSpread;

        public SpreadFileDetails(bool UseTheseSettingsNew)
        {
            UseTheseSettings = UseTheseSettingsNew;
        }

        public long FileSize
        {
            // This is 0 while no FileStream is open, so an empty file and no file read the same.
            get { return FsSpread != null ? FsSpread.Length : 0; }
        }

        /// <summary>
        /// Close every stream still open on the file
        /// </summary>
        public void CloseAll()
        {
            // Writer and reader close before the GZip stream, and the GZip stream before the file,
            // so buffered bytes reach each stream below before it closes. Each is set to null, so
            // a second CloseAll does nothing.
            SwSpread?.Close();
            SwSpread = null;
            TrSpread?.Close();
            TrSpread = null;
            GzsSpread?.Close();
            GzsSpread = null;
            FsSpread?.Close();
            FsSpread = null;
            MsSpread?.Close();
            MsSpread = null;
        }
    }
}
