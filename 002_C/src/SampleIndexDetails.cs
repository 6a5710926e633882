using System.Collections.Generic;
using System.Data;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Class to identify index through small data - used for matching raw data and snapshot of sample in reflect
    /// </summary>
    public class SampleIndexDetails
    {
        public DataSet DsIndex { get; set; }
        public string StrFileName { get; set; }
        public int NumberOfTelnums { get; set; }

        public EntryDataInfo EdiStatus { get; set; }
        public EntryDataInfo EdiTries { get; set; }
        public EntryDataInfo[] EdiTelnums { get; set; }
        public EntryDataInfo[] EdiResults { get; set; }
        public EntryDataInfo EdiRecordKey { get; set; }

        public List<EntryDataInfo> EdiSamplePoints { get; set; }
        public List<int> RowIndexFirsts { get; set; }

        public int Encrypted { get; set; }
        public bool IncludeList { get; set; }
        public bool ShowNumbers { get; set; }

        public SampleIndexDetails()
        {
            // The arrays have a fixed size of 3 and 10 slots, and each slot is null until it is
            // assigned.
            EdiTelnums = new EntryDataInfo[3];
            EdiResults = new EntryDataInfo[10];
            // Both lists start empty, never null, so callers can add to them straight away.
            EdiSamplePoints = new List<EntryDataInfo>();
            RowIndexFirsts = new List<int>();
        }
    }

    /// <summary>
    /// Class for keeping column numbers inside the data set for use with the index class structure
    /// </summary>
    public class SampleDataColumns
    {
        public int ColSerial { get; set; }
        public int ColKey { get; set; }
        public List<int> ColNumberList { get; set; }

        public SampleDataColumns()
        {
            // Both column numbers start at -1, which is not a valid column index, so an unassigned
            // column can be told apart from column 0.
            ColSerial = -1;
            ColKey = -1;
            ColNumberList = new List<int>();
        }
    }
    /// <summary>
    /// Class for maintaining output format for raw data
    /// </summary>
    public class SampleDataOutColumns
    {
        public int InCol { get; set; }
        public SampleColumnType Sct { get; set; }
        public int MaxColSize { get; set; }
        public string StrName { get; set; }

        public SampleDataOutColumns()
        {
        }
    }
}
