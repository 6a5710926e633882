using System;
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Where an entry's answer stands in a data row, and the type of its column.
    /// </summary>
    public class EntryDataInfo
    {
        public Entry entry;
        public Int32 columnInData;
        public Type dataType;
    }

    /// <summary>
    /// One EntryDataInfo for each entry of a project, in entry order; the answers follow the five fixed columns
    /// (file, serial, duplicate, selected, input) in the order InputRecordBlock gives them.
    /// </summary>
    public class EntryDataInfoCollection : List<EntryDataInfo>
    {
        public Int32 EntriesWithData { get; private set; }

        public EntryDataInfoCollection(ProjectDetailsPortable Pdp)
        {
            foreach (Entry entry in Pdp.Entries)
            {
                // The value -1 marks an entry that has no column in a data row. Its dataType stays
                // null.
                EntryDataInfo edi = new EntryDataInfo() { entry = entry, columnInData = -1 };
                if (entry.EntryType == EntryTypes.Filter || entry.EntryType == EntryTypes.Variable ||
                    (entry.EntryType == EntryTypes.Question && entry.HasAnswerInData))
                {
                    // Answers start after the five fixed columns, so the first entry with data
                    // gets column 5 and the third gets column 7. Entries without data do not
                    // advance the count.
                    edi.columnInData = 5 + EntriesWithData;
                    edi.dataType = GetDataType(entry);
                    EntriesWithData++;
                }
                Add(edi);
            }
        }

        private static Type GetDataType(Entry entry)
        {
            // Filters are tested before AnswerType, so a filter is always Boolean whatever answer
            // type it carries.
            if (entry.EntryType == EntryTypes.Filter)
            {
                return typeof(Boolean);
            }
            switch (entry.AnswerType)
            {
                case AnswerType.Single:
                    return typeof(Int32);
                case AnswerType.Integer:
                    return typeof(Int64);
                case AnswerType.Float:
                    return typeof(Double);
                case AnswerType.Date:
                case AnswerType.Time:
                    return typeof(DateTime);
                default:
                    // Single answers map to Int32, while Integer answers need Int64.
                    return typeof(String);       // Multi as in DataConvert.PutMultiToData, Character, Verbatim
            }
        }
    }
}
