/*
 * Holds one data file as a DataTable and loads, checks and exports it. The table's first five
 * columns are fixed: file number, serial, duplicate number, selected flag and input. The remaining
 * columns follow the project's entries. MakeDataSet builds the table together with the maps
 * ColumnsInData, ecInColumn and dstColumns, which every later step indexes by. CSV sheets are
 * mapped to entries by CSVCheckColumns or CSVCheckColumnsTripleS and converted by CSVGetData. Raw
 * records go through LoadDataPrepare, LoadDataBackground, LoadSerialRaw and LoadRawQuestion.
 * CheckDataPrepare then CheckDataBackground run CheckSerialRaw on every row, sharing the counters,
 * dlLog and the change and stop flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Linq;
using System.Windows;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;
using System.Collections.ObjectModel;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Long passes follow one pattern: a Prepare method stores the options and the
    /// BackgroundWorker, then a Background method walks the rows and reports progress in percent. A
    /// cancellation request, or the log reaching DataLogLevels.Abort, ends the loop between rows.
    /// Every worker call is null-tolerant, so the same methods also run without a worker.
    /// </summary>
    public class DataRecordBlock
    {
        /// <summary>
        /// The project as passed in. It is only read for the selection list (EntryListInfoSelected)
        /// and for the serial entry in CSVGetData; all column layout work uses PdpForData instead.
        /// </summary>
        public ProjectDetailsPortable pdpMain { get; set; }
        /// <summary>
        /// Copy made by CloneForData(false) in the constructor and in PrepareForReload. Its Entries
        /// list is the one whose positions index ColumnsInData, CheckEntryArray, dstColumns and
        /// dracArray. Any change to its length, as in UsedEntriesOnly, must therefore happen before
        /// MakeDataSet sizes those arrays.
        /// </summary>
        public ProjectDetailsPortable PdpForData { get; set; }
        /// <summary>
        /// One row per questionnaire. MakeDataSet sets the primary key to columns 0 to 2 (file
        /// number, serial, duplicate number), so those three values must be unique together.
        /// </summary>
        public DataTable DataTable { get; set; }
        public DataSet DataSet { get; set; }
        /// <summary>
        /// Alternative table that OutputCSVData writes when UseModified is true. It is read through
        /// the same ColumnsInData map, so its columns must follow DataTable's layout.
        /// </summary>
        public DataTable DtModified { get; set; }
        /// <summary>
        /// Per-entry tallies built by CountDataResponses and indexed like PdpForData.Entries. Slots
        /// for entries without a data column stay null.
        /// </summary>
        public DataRecordAnswerCount [] dracArray { get; set; }
        /// <summary>
        /// Worker used for progress reports and cancellation requests. It may be null: every call
        /// goes through a null check or the ?. operator.
        /// </summary>
        public BackgroundWorker bwData;
        /// <summary>
        /// Log shared by loading and checking. It is used without null checks, so the caller must
        /// assign it before any load, column mapping or check. Its DataLogLevel reaching Abort ends
        /// the row loops.
        /// </summary>
        public DataLog dlLog;
        public DataLog dlOpenScanLog;
        /// <summary>
        /// Per-entry data information (column index, data type). It is rebuilt whenever PdpForData
        /// is replaced, and MakeDataSet copies its columnInData values into ColumnsInData.
        /// </summary>
        public EntryDataInfoCollection edic;
        /// <summary>
        /// Existing verbatim sheet. When set, VerbatimMakeData copies its structure instead of
        /// making a new table, and VerbatimTidy removes its unused rows.
        /// </summary>
        public SpreadFileDetails sfdVerbatim;
        /// <summary>
        /// Existing verbatim rows keyed by serial and base-1 entry position. A hit lets
        /// VerbatimMakeData start from the stored row instead of a blank one.
        /// </summary>
        public VerbatimDetailsCollection vdcVerbatim;
        /// <summary>
        /// Base-1 entry positions of the verbatim entries to export, filled by VerbatimEntriesList.
        /// </summary>
        public Collection<Int32> cintVerbatimBase1;
        /// <summary>
        /// Maps each entry position to its DataTable column, with a negative value for entries that
        /// have no column. CloneLayoutOnly shares this array by reference, so a clone sees later
        /// changes to it.
        /// </summary>
        public Int32[] ColumnsInData { get; set; }
        /// <summary>
        /// Per-entry switch read by CheckSerialRaw. False skips validation of that entry, but its
        /// column stays in the table and filters still get their value stored.
        /// </summary>
        public Boolean[] CheckEntryArray { get; set; }
        /// <summary>
        /// Set when any serial occurs more than once in the input, either from CSV rows or from raw
        /// sequence numbers. LoadDataBackground copies it to the log at the end.
        /// </summary>
        public Boolean HasDuplicateSerials { get; set; }

        /// <summary>
        /// Startup details (machine, user, start date and time) captured once in the constructor.
        /// They are used to fill empty ZZZ session columns.
        /// </summary>
        readonly InputStartupDetails isd;
        /// <summary>
        /// Per-entry session type for entries whose names begin with one of the ZZZ prefixes. It is
        /// null when no such entry exists, and SetSessionZZZ and SetSessionForRow then do nothing.
        /// </summary>
        DataSessionType[] dstColumns;
        /// <summary>
        /// Entry for each DataTable column, in column order: five VariableEntry objects for the
        /// fixed columns, then the real entries. IsTestTrue relies on this to find the entry behind
        /// any column index, including the serial column 1.
        /// </summary>
        EntryCollection ecInColumn;
        /// <summary>
        /// CSV sheet being read. Its EntriesBase1 and EntriesMultiResponse arrays hold the
        /// column-to-entry map built by the CSVCheckColumns methods and read by CSVGetData.
        /// </summary>
        SpreadFileDetails sfdData;
        /// <summary>
        /// Check flags chosen in CheckDataPrepare and passed into every DataRecordQuestionCheck.
        /// Their bits decide what is logged and whether Clean rewrites data.
        /// </summary>
        DataEditChecks dec;
        /// <summary>
        /// Copied from edic at the end of MakeDataSet. DataRowToInputRecordInfo sizes its arrays as
        /// 5 plus this count.
        /// </summary>
        Int32 entriesWithData;
        String dataName;
        /// <summary>
        /// Written into column 0 of every raw-loaded and CSV-loaded row; set by LoadDataPrepare.
        /// </summary>
        Int32 fileNumber;
        /// <summary>
        /// Load-time counters: faulty, responseMulti and notReferenced are reset only by ClearAll,
        /// not by ClearChecks, so they survive a re-check of the same data.
        /// </summary>
        Int64 faulty;
        Int64 responseMulti;
        Int64 notReferenced;
        /// <summary>
        /// Check-time counters from here to valueOutOfRange are zeroed by ClearChecks. Most are
        /// incremented whether or not the matching DataEditChecks flag asks for a log item.
        /// valueOutOfRange is also incremented by the loaders when a date or time cannot be
        /// converted.
        /// </summary>
        Int64 hold;
        Int64 empty;
        Int64 notEmpty;
        Int64 responseOutOfRange;
        Int64 responseInvalid;
        Int64 responseFiltered;
        Int64 responseRefused;
        Int64 responseUnallocated;
        Int64 responseSingleOnly;
        Int64 valueOutOfRange;

        /// <summary>
        /// Not-referenced mode set by LoadDataPrepare. CountOnly and CountAndList make the raw
        /// loaders track which record positions were read.
        /// </summary>
        DataNotReferenced dnr;
        /// <summary>
        /// When false, CheckEntryListSet switches off checking of entries flagged IsZZZ.
        /// </summary>
        Boolean checkZZZ;
        /// <summary>
        /// When true, CheckEntryListSet keeps only selected questions and selected Hold filters
        /// checked.
        /// </summary>
        Boolean selectedOnly;
        /// <summary>
        /// Set when loading logs a cell problem or a check alters or cleans a value. Exposed as
        /// HasBeenChanged.
        /// </summary>
        Boolean dataChanged;
        /// <summary>
        /// Set when a cancellation request ends a load, column mapping or check.
        /// </summary>
        Boolean wasStopped;
        Boolean needsReloading;
        /// <summary>
        /// Set when a CSV column maps to a verbatim entry. CheckQuestion only counts an empty
        /// verbatim answer as empty when this is true.
        /// </summary>
        public Boolean UsingVerbatimFile;
        public Boolean hasVerbatimEntryColumn;
        /// <summary>
        /// When true, CheckSerialRaw stops after the last entry that a CSV column mapped to
        /// (LastEntryInCSVBase1), so later entries are neither computed nor checked.
        /// </summary>
        public Boolean BuildingSampleForCATI;
        /// <summary>
        /// Reset at the start of each row in CheckSerialRaw and set by CheckResponse when an answer
        /// hits a close or ineligible response. While it is set, later questions in the same row
        /// are not counted as empty.
        /// </summary>
        public Boolean CloseOrIneligible;

        /// <summary>
        /// Highest base-1 entry position mapped to a CSV column; 0 when nothing is mapped.
        /// </summary>
        public Int32 LastEntryInCSVBase1 = 0;

#pragma warning disable IDE0044 // Add readonly modifier
        /// <summary>
        /// Raw data details kept as Object. The RawDataDetails property and ClearRaw cast it to
        /// RawDataDetails, so only that type may be stored.
        /// </summary>
        Object rdd = null;
#pragma warning restore IDE0044 // Add readonly modifier

        /// <summary>
        /// Makes the data copy of the project and refreshes its special response numbers, then
        /// builds edic on that copy. This way edic describes the same entry list that ColumnsInData
        /// will be indexed by. No table exists until MakeDataSet runs.
        /// </summary>
        public DataRecordBlock (ProjectDetailsPortable pdpIn)
        {
            pdpMain = pdpIn;
            PdpForData = pdpMain.CloneForData (false);
            PdpForData.Entries.GetAllSpecialResponseNumbers ();
            edic = new EntryDataInfoCollection (PdpForData);
            // Startup details are read once here, so every row filled by SetSessionForRow from
            // this instance gets the same user, machine, date and time.
            isd = DataStartup.SetStartupInfo (null);
        }
        /// <summary>
        /// Clears extracted raw data so that the whole data file must be reloaded.
        /// Clears specific details about the latest check; the full check must be run instead.
        /// </summary>
        //--------------------------------------------------

        public void ClearAll ()
        {
            // Raw data is released first, then the open sheet is closed and dropped, so the next
            // load has to read the file again.
            ClearRaw ();
            if (sfdData != null)
            {
                sfdData.CloseAll ();
                sfdData = null;
            }
            // CheckEntryArray and dlLog go to null here. A new MakeDataSet and a new log
            // assignment are therefore needed before this block can load or check again.
            CheckEntryArray = null;
            dlLog = null;
            HasDuplicateSerials = false;
            dataChanged = false;
            faulty = 0;
            responseMulti = 0;
            notReferenced = 0;

            // ClearChecks zeroes the check-time counters and flags. ClearDataSet disposes the
            // table and drops every column map that depends on it.
            ClearChecks ();
            ClearDataSet ();
            HasDuplicateSerials = false;
            dataChanged = false;
            faulty = 0;
            responseMulti = 0;
            notReferenced = 0;
            ClearChecks ();
        }
        /// <summary>
        /// Clear the data set.
        /// </summary>
        public void ClearDataSet ()
        {
            // The table is disposed before the set that contains it. Both references go to null so
            // later code can test for a missing table.
            if (DataTable != null)
            {
                DataTable.Dispose ();
                DataTable = null;
            }
            if (DataSet != null)
            {
                DataSet.Dispose ();
                DataSet = null;
            }
            // All column maps go with the table because their indices only have meaning for that
            // table's layout.
            ColumnsInData = null;
            dracArray = null;
            dstColumns = null;
            entriesWithData = 0;
            // ecInColumn is emptied before being dropped, so a clone made by CloneLayoutOnly that
            // shares this collection also sees it empty.
            if (ecInColumn != null)
            {
                ecInColumn.Clear ();
                ecInColumn = null;
            }
        }
        /// <summary>
        /// Clear details about the latest check; the full check must be run instead.
        /// </summary>
        public void ClearChecks ()
        {
            // DataEditChecks.None means nothing is logged or cleaned until CheckDataPrepare sets
            // new flags.
            dec = DataEditChecks.None;
            selectedOnly = false;
            hold = 0;
            empty = 0;
            notEmpty = 0;
            responseOutOfRange = 0;
            responseInvalid = 0;
            responseFiltered = 0;
            responseRefused = 0;
            responseUnallocated = 0;
            responseSingleOnly = 0;
            valueOutOfRange = 0;
        }

        /// <summary>
        /// Gives a second block with an empty copy of the table schema: DataTable.Clone copies
        /// columns and constraints but no rows. ecInColumn, PdpForData, ColumnsInData and
        /// dstColumns are this block's own objects, not copies, so the two blocks share them.
        /// MakeDataSet must have run first, because DataTable is dereferenced.
        /// </summary>
        public DataRecordBlock CloneLayoutOnly ()
        {
            DataRecordBlock drbClone = new DataRecordBlock (PdpForData)
            {
                DataTable = this.DataTable.Clone (),
                ecInColumn = this.ecInColumn,
                PdpForData = this.PdpForData,
                ColumnsInData = this.ColumnsInData,
                dstColumns = this.dstColumns
            };
            return drbClone;
        }

        /// <summary>
        /// Drops the table and column maps and takes a new copy of the project, so MakeDataSet must
        /// run again before loading. Raw data, the sheet and the load-time counters are kept;
        /// ClearAll drops those as well. The worker is cleared, so the next load needs one passed
        /// in again.
        /// </summary>
        public void PrepareForReload (ProjectDetailsPortable pdpIn)
        {
            ClearDataSet ();
            pdpMain = pdpIn;
            PdpForData = pdpIn.CloneForData (false);
            edic = new EntryDataInfoCollection (PdpForData);
            wasStopped = false;
            bwData = null;
        }

        /// <summary>
        /// Assigning a sheet also renames the block after the sheet's file, and MakeDataSet uses
        /// that name for the DataTable.
        /// </summary>
        public SpreadFileDetails sfd
        {
            get
            {
                return sfdData;
            }
            set
            {
                sfdData = value;
                if (sfdData != null)
                {
                    dataName = sfdData.StrFullFileName;
                }
            }
        }

        /// <summary>
        /// Number of entries with a data column, as counted by edic when MakeDataSet last ran; 0
        /// after ClearDataSet.
        /// </summary>
        public Int32 EntriesWithData
        {
            get
            {
                return entriesWithData;
            }
        }

        /// <summary>
        /// Flags of the last CheckDataPrepare; None after ClearChecks.
        /// </summary>
        public DataEditChecks DataEditChecks
        {
            get
            {
                return dec;
            }
        }

        public Int32 FileNumber
        {
            get
            {
                return fileNumber;
            }
        }
        /// <summary>
        /// Returns the data copy's entries, so CheckSerialRaw and the definition evaluators walk
        /// the same list that ColumnsInData is indexed by.
        /// </summary>
        public EntryCollection EntryCollection
        {
            get
            {
                return PdpForData.Entries;
            }
        }

        /// <summary>
        /// Used by MakeDataSet to name the DataTable. Assigning sfd or RawDataDetails also sets it.
        /// </summary>
        public String DataName
        {
            get
            {
                return dataName;
            }
            set
            {
                dataName = value;
            }
        }

        /// <summary>
        /// True once loading logged a cell problem or a check changed a value. Callers can reset
        /// it, for example after saving.
        /// </summary>
        public Boolean HasBeenChanged
        {
            get
            {
                return dataChanged;
            }
            set
            {
                dataChanged = value;
            }
        }

        public Boolean NeedsReloading
        {
            get
            {
                return needsReloading;
            }
            set
            {
                needsReloading = value;
            }
        }

        /// <summary>
        /// True after a cancellation. LoadDataPrepare and PrepareForReload reset it;
        /// CheckDataPrepare does not.
        /// </summary>
        public Boolean WasStopped
        {
            get
            {
                return wasStopped;
            }
        }

        /// <summary>
        /// Number of record positions that no entry read, summed over all records by LoadSerialRaw
        /// when tracking is on.
        /// </summary>
        public Int64 NotReferenced
        {
            get
            {
                return notReferenced;
            }
            set
            {
                notReferenced = value;
            }
        }
        /// <summary>
        /// Number of unreadable cells found while loading. The CSV loaders increment it through
        /// this property.
        /// </summary>
        public Int64 Faulty
        {
            get
            {
                return faulty;
            }
            set
            {
                faulty = value;
            }
        }
        /// <summary>
        /// Number of rows where a checked Hold filter was true.
        /// </summary>
        public Int64 Hold
        {
            get
            {
                return hold;
            }
            set
            {
                hold = value;
            }
        }

        /// <summary>
        /// Number of non-blank questions found empty, including those only holding a reject
        /// response when the EmptyWithReject check is on.
        /// </summary>
        public Int64 Empty
        {
            get
            {
                return empty;
            }
            set
            {
                empty = value;
            }
        }

        /// <summary>
        /// Number of filtered questions that still held an answer.
        /// </summary>
        public Int64 NotEmpty
        {
            get
            {
                return notEmpty;
            }
            set
            {
                notEmpty = value;
            }
        }
        /// <summary>
        /// Number of response numbers not in the question's list, or given for a question not
        /// answered from a list.
        /// </summary>
        public Int64 ResponseOutOfRange
        {
            get
            {
                return responseOutOfRange;
            }
            set
            {
                responseOutOfRange = value;
            }
        }
        public Int64 ResponseInvalid
        {
            get
            {
                return responseInvalid;
            }
            set
            {
                responseInvalid = value;
            }
        }
        public Int64 ResponseFiltered
        {
            get
            {
                return responseFiltered;
            }
            set
            {
                responseFiltered = value;
            }
        }
        public Int64 ResponseRefused
        {
            get
            {
                return responseRefused;
            }
            set
            {
                responseRefused = value;
            }
        }
        public Int64 ResponseUnallocated
        {
            get
            {
                return responseUnallocated;
            }
            set
            {
                responseUnallocated = value;
            }
        }

        /// <summary>
        /// Number of raw records where more than one individual-location code was found for a
        /// single question.
        /// </summary>
        public Int64 ResponseMulti
        {
            get
            {
                return responseMulti;
            }
            set
            {
                responseMulti = value;
            }
        }

        /// <summary>
        /// Number of SingleOnly responses met alongside other responses in a multi answer. Under
        /// Clean the same response can be counted again on a later pass of the removal loop.
        /// </summary>
        public Int64 ResponseSingleOnly
        {
            get
            {
                return responseSingleOnly;
            }
            set
            {
                responseSingleOnly = value;
            }
        }
        /// <summary>
        /// Incremented both while loading, when a date or time cannot be converted, and while
        /// checking, on range or width failures. Only ClearChecks resets it.
        /// </summary>
        public Int64 ValueOutOfRange
        {
            get
            {
                return valueOutOfRange;
            }
            set
            {
                valueOutOfRange = value;
            }
        }
        //--------------------------------------------------------
        /*
         * Building Sample  from CSV file.
         * Checks whether the definitions list is present or must be built by interpreting the columns.
         * Used only for tablets and questionnaireControls - NOT FOR SAMPLES IN THE BRITENIX DESKTOP MR.
         */
        public void CSVCheckColumns (Boolean BuildingSampleForCATIIn)
        {
            try
            {
                BuildingSampleForCATI = BuildingSampleForCATIIn;
                LastEntryInCSVBase1 = 0;
                // The arrays are sized to the sheet's columns. -1 marks a column as not yet
                // matched, which the later passes test for.
                sfdData.EntriesBase1 = new Int32[sfdData.DtInUse.Columns.Count];
                sfdData.EntriesMultiResponse = new Int32[sfdData.DtInUse.Columns.Count];
                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)
                {
                    sfdData.EntriesBase1[i] = -1;
                }
                bwData?.ReportProgress (0, DataReadProgress.CSVColumns);

                // MakeDataSet runs before matching, so the table, ColumnsInData and the data
                // information for every entry are ready when CSVGetData reads rows.
                MakeDataSet ();
                bwData?.ReportProgress (50, DataReadProgress.CSVColumns);

                String strColumnName = null;
                Boolean hasSerial = false;

                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)         // Including filters
                {
                    strColumnName = sfdData.DtInUse.Columns[i].ColumnName;

                    // The serial column is found by the project's serial header, compared ignoring
                    // case; this is only tried when a header is set.
                    if (!String.IsNullOrWhiteSpace (PdpForData.SerialCSVHeader) && String.Compare (strColumnName, PdpForData.SerialCSVHeader, true) == 0)
                    {
                        // 0 marks the serial column. An entry whose header also matches this
                        // column in the loop below replaces the 0.
                        sfdData.EntriesBase1[i] = 0;
                        hasSerial = true;
                    }

                    // Entry positions are stored base 1, so 0 can mean the serial and -1
                    // unmatched. Only entries that have answers in data can match.
                    for (Int32 j = 1; j <= PdpForData.Entries.Count; j++)
                    {
                        Entry entry = PdpForData.Entries[j - 1];
                        if (entry.HasAnswerInData)
                        {
                            if (!String.IsNullOrWhiteSpace (entry.CSVHeader) && String.Compare (entry.CSVHeader, strColumnName, true) == 0)
                            {
                                sfdData.EntriesBase1[i] = j;
                                // LastEntryInCSVBase1 tracks the highest mapped entry.
                                // CheckSerialRaw stops there when building a sample.
                                if (j > LastEntryInCSVBase1)
                                {
                                    LastEntryInCSVBase1 = j;
                                }
                                // A mapped verbatim entry switches UsingVerbatimFile on, which
                                // lets CheckQuestion count empty verbatim answers.
                                if (entry.AnswerType == AnswerType.Verbatim)
                                {
                                    UsingVerbatimFile = true;
                                }
                                // The first matching entry wins; a later entry with the same
                                // header is never considered for this column.
                                break;
                            }
                        }
                    }
                }
                // Cancellation is only checked between passes. A stop leaves the map partly built,
                // sets wasStopped and returns before the final 100 percent report.
                if (bwData != null && bwData.CancellationPending)
                {
                    wasStopped = true;
                    dlLog.AddItem (DataLogItemTypes.ErrorUserCancelled);
                    return;
                }

                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)         // Including filters
                {
                    strColumnName = sfdData.DtInUse.Columns[i].ColumnName;       // Questionnaire Name

                    // Second pass: if no serial header matched, the current and the older standard
                    // serial names are tried, ignoring case.
                    if (!hasSerial)
                    {
                        if (String.Compare (strColumnName, EntryConstants.SerialName, true) == 0 || String.Compare (strColumnName, EntryConstants.SerialNameOld, true) == 0)
                        {
                            sfdData.EntriesBase1[i] = 0;
                            hasSerial = true;
                        }
                    }
                    // Only columns still unmatched are tried against entry names, again ignoring
                    // case and again only for entries with answers in data.
                    if (sfdData.EntriesBase1[i] < 0)
                    {
                        for (Int32 j = 1; j <= PdpForData.Entries.Count; j++)
                        {
                            Entry entry = PdpForData.Entries[j - 1];
                            if (entry.HasAnswerInData)
                            {
                                if (String.Compare (entry.Name, strColumnName, true) == 0)
                                {
                                    sfdData.EntriesBase1[i] = j;
                                    if (j > LastEntryInCSVBase1)
                                    {
                                        LastEntryInCSVBase1 = j;
                                    }
                                    if (entry.AnswerType == AnswerType.Verbatim)
                                    {
                                        UsingVerbatimFile = true;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                if (bwData != null && bwData.CancellationPending)
                {
                    wasStopped = true;
                    dlLog.AddItem (DataLogItemTypes.ErrorUserCancelled);
                    return;
                }

                // Third pass, for columns that hold one response of a multi question: named as the
                // question's CSV header, one separator character, then the response number.
                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)         // Including filters
                {
                    if (sfdData.EntriesBase1[i] < 0)
                    {
                        strColumnName = sfdData.DtInUse.Columns[i].ColumnName;

                        // Collect the trailing digits. For 'Q5_3', digitsRev is '3' and charsRev
                        // becomes 4 - 1 - 1 = 2. The character at index 2 is '_', which is not a
                        // letter or digit, so the prefix 'Q5' is looked up as a header with
                        // response 3.
                        Int32 charsRev = strColumnName.Length;
                        String digitsRev = "";
                        for (Int32 j = charsRev - 1; j >= 0; j--)
                        {
                            if (!Char.IsDigit (strColumnName[j]))
                            {
                                break;
                            }
                            digitsRev = strColumnName[j] + digitsRev;
                        }
                        if (digitsRev.Length > 0)
                        {
                            // The TryParse result is not checked. A digit run too long for Int32
                            // leaves checkResponse at 0, which the positive test below turns away.
                            Int32.TryParse (digitsRev, out Int32 checkResponse);
                            // charsRev now indexes the separator, and the prefix before it must be
                            // at least two characters. 'Q_3' gives charsRev 1 and 'Q53' gives 0,
                            // so both are skipped. A name made only of digits gives a negative
                            // index and is skipped too.
                            charsRev = charsRev - digitsRev.Length - 1;
                            if ((charsRev >= 2) && (checkResponse > 0))
                            {
                                if (!Char.IsLetterOrDigit (strColumnName[charsRev]))
                                {
                                    String strNoResponse = strColumnName.Substring (0, charsRev);

                                    for (Int32 j = 1; j <= PdpForData.Entries.Count; j++)
                                    {
                                        Entry entry = PdpForData.Entries[j - 1];
                                        // The whole prefix must equal the header, ignoring case.
                                        // An entry without a header does not match a non-null
                                        // prefix.
                                        if (String.Compare (entry.CSVHeader, strNoResponse, true) == 0)
                                        {
                                            if (entry is QuestionEntry quent)
                                            {
                                                if (quent.AnswerType == AnswerType.Multi)
                                                {
                                                    if (quent.HasOnePlusResponses)
                                                    {
                                                        // The number must not exceed the count of responses.
                                                        // For example, '_7' on a question with five
                                                        // responses leaves the column unmatched for this
                                                        // entry.
                                                        if (checkResponse <= quent.ResponseList.Count)
                                                        {
                                                            sfdData.EntriesBase1[i] = j;
                                                            // Storing the response number makes CSVGetData send
                                                            // this column's cells to LoadCSVMulti, which merges
                                                            // them into the question's single combined cell.
                                                            sfdData.EntriesMultiResponse[i] = checkResponse;
                                                            if (j > LastEntryInCSVBase1)
                                                            {
                                                                LastEntryInCSVBase1 = j;
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (bwData != null && bwData.CancellationPending)
                {
                    wasStopped = true;
                    dlLog.AddItem (DataLogItemTypes.ErrorUserCancelled);
                    return;
                }

                // Fourth pass: the same split-column rule, using entry names instead of CSV
                // headers for columns the third pass left unmatched.
                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)         // Including filters
                {
                    if (sfdData.EntriesBase1[i] < 0)
                    {
                        strColumnName = sfdData.DtInUse.Columns[i].ColumnName;       // Questionnaire Name

                        Int32 charsRev = strColumnName.Length;
                        String digitsRev = "";
                        for (Int32 j = charsRev - 1; j >= 0; j--)
                        {
                            if (!Char.IsDigit (strColumnName[j]))
                            {
                                break;
                            }
                            digitsRev = strColumnName[j] + digitsRev;
                        }
                        if (digitsRev.Length > 0)
                        {
                            Int32.TryParse (digitsRev, out Int32 checkResponse);
                            charsRev = charsRev - digitsRev.Length - 1;
                            if ((charsRev >= 2) && (checkResponse > 0))
                            {
                                if (!Char.IsLetterOrDigit (strColumnName[charsRev]))
                                {
                                    String strNoResponse = strColumnName.Substring (0, charsRev);

                                    for (Int32 j = 1; j <= PdpForData.Entries.Count; j++)
                                    {
                                        Entry entry = PdpForData.Entries[j - 1];
                                        if (String.Compare (entry.Name, strNoResponse, true) == 0)
                                        {
                                            if (entry is QuestionEntry quent)
                                            {
                                                if (quent.AnswerType == AnswerType.Multi)
                                                {
                                                    if (quent.HasOnePlusResponses)
                                                    {
                                                        if (checkResponse <= quent.ResponseList.Count)
                                                        {
                                                            sfdData.EntriesBase1[i] = j;
                                                            sfdData.EntriesMultiResponse[i] = checkResponse;
                                                            if (j > LastEntryInCSVBase1)
                                                            {
                                                                LastEntryInCSVBase1 = j;
                                                            }
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged against the sheet file and the 100 percent report still
                // follows. EntriesBase1 may then be only partly filled.
                sfd.ElLogSpread.AddFault (sfd.StrFullFileName, AllTexts.ERR_Load_Fail, exc);
            }

            bwData?.ReportProgress (100, DataReadProgress.CSVColumns);
        }

        /// <summary>
        /// Builds the same column map as CSVCheckColumns from column numbers stored in the project
        /// (columnCSVSerial and ColumnCSV, both base 1) instead of names. EntriesMultiResponse
        /// stays all zero and LastEntryInCSVBase1 stays 0. CSVGetData therefore sends multi cells
        /// to LoadCSVQuestion, where IsTripleS true reads them as bit strings.
        /// </summary>
        public void CSVCheckColumnsTripleS ()
        {
            try
            {
                LastEntryInCSVBase1 = 0;
                sfdData.EntriesBase1 = new Int32[sfdData.DtInUse.Columns.Count];
                sfdData.EntriesMultiResponse = new Int32[sfdData.DtInUse.Columns.Count];
                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)
                {
                    sfdData.EntriesBase1[i] = -1;
                }
                bwData?.ReportProgress (0, DataReadProgress.CSVColumns);

                // MakeDataSet runs first here as well, so CSVGetData finds the table and
                // ColumnsInData ready.
                MakeDataSet ();
                bwData?.ReportProgress (50, DataReadProgress.CSVColumns);

                if (PdpForData.columnCSVSerial > 0)
                {
                    // Column numbers are base 1: a serial column of 3 marks index 2 with 0.
                    sfdData.EntriesBase1[PdpForData.columnCSVSerial - 1] = 0;
                }
                for (Int32 i = 1; i <= PdpForData.Entries.Count; i++)
                {
                    Entry entry = PdpForData.Entries[i - 1];
                    if (entry.HasAnswerInData)
                    {
                        if (entry is QuestionEntry quent)
                        {
                            if (quent.ColumnCSV > 0)
                            {
                                // ColumnCSV 3 on the fifth entry stores 5 at index 2. A column
                                // number past the sheet's width throws, and the mapping ends in
                                // the catch below.
                                sfdData.EntriesBase1[quent.ColumnCSV - 1] = i;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged against the sheet file and the final progress report still
                // follows.
                sfdData.ElLogSpread.AddFault (sfdData.StrFullFileName, AllTexts.ERR_Load_Fail, exc);
            }
            bwData?.ReportProgress (100, DataReadProgress.CSVColumns);
        }

        /// <summary>
        /// Converts every sheet row into a DataTable row, using the map from a CSVCheckColumns
        /// method and MakeDataSet's ColumnsInData. Serial, duplicate number and selected flag are
        /// set first. Each mapped question cell then goes to LoadCSVSingle, LoadCSVMulti or
        /// LoadCSVQuestion. Cell problems become column errors plus a row error, but the row is
        /// still added.
        /// </summary>
        public void CSVGetData (Boolean IsTripleS)
        {
            try
            {
                Int64 cBlockDivisor = ((Int64)sfdData.DtInUse.Rows.Count + 99) / 100;
                Int64 cNextBlockEnd = 0L;
                bwData?.ReportProgress (0, DataReadProgress.CSVData);

                // Serials must be positive and no larger than the largest value that
                // General.MaxIntegerInData gives for the project's serial width.
                Int64 maxSerial = General.MaxIntegerInData (PdpForData.WidthSerial);

                // The serial entry is only used as the log target for serial range errors.
                Entry SerialEntry = pdpMain.MakeSerialEntry ();
                Int32 serialMaxErrorBase1 = 0;

                // Find the sheet column mapped to the serial (EntriesBase1 value 0). -1 means
                // serials come from row order.
                Int32 serRMIndex = -1;
                for (Int32 i = 0; i < sfdData.EntriesBase1.Length; i++)
                {
                    if (sfdData.EntriesBase1[i] == 0)       // the serial
                    {
                        serRMIndex = i;
                        break;
                    }
                }

                // Maps each valid serial either to a negative marker or to the last duplicate
                // number given out. On first sight the value is -(row index) - 1. With 4 rows
                // already in the table the new row gets index 4 and stores -5, so a later
                // duplicate recovers row -(-5) - 1 = 4.
                Dictionary<Int64, Int32> dictUsedSerials = new Dictionary<Int64, Int32> ();

                for (Int32 i = 0; i < sfdData.DtInUse.Rows.Count; i++)
                {
                    // An aborted log stops the import between rows; rows already built stay in the
                    // table.
                    if (dlLog.DataLogLevel == DataLogLevels.Abort)
                    {
                        break;
                    }
                    if (bwData != null && bwData.CancellationPending)
                    {
                        wasStopped = true;
                        dlLog.AddItem (DataLogItemTypes.ErrorUserCancelled);
                        break;
                    }
                    // Progress is reported about once per percent. With 250 rows, i = 1 reports
                    // 100 / 250 = 0 and sets the next boundary to 250 * 1 / 100 = 2. Then i = 3
                    // reports 1 and moves the boundary to 5. Thread.Sleep(0) gives up the rest of
                    // the time slice after each report.
                    if (i > cNextBlockEnd)
                    {
                        Int32 jSegment = i * 100 / sfdData.DtInUse.Rows.Count;
                        bwData?.ReportProgress (jSegment, DataReadProgress.CSVData);
                        cNextBlockEnd = (((Int64)sfdData.DtInUse.Rows.Count) * (++jSegment)) / 100;  // Rounding up intended
                        Thread.Sleep (0);
                    }
                    System.Data.DataRow drCSV = sfdData.DtInUse.Rows[i];
                    // The row is built on the block's table but only added at the end of the
                    // iteration, after all its cells and errors are set.
                    System.Data.DataRow drTime = DataTable.NewRow ();
                    drTime.BeginEdit ();
                    System.Data.DataRow drOldDupe = null;
                    try
                    {
                        // Defaults: file number, serial 0, duplicate number 0, selected 1. Column
                        // 3 is the selected flag tested by the output and verbatim methods.
                        drTime[0] = fileNumber;
                        drTime[1] = 0L;
                        drTime[2] = 0;
                        drTime[3] = 1;

                        Boolean validSerial = false;
                        Int64 serCurrent = 0L;
                        // With a serial column, the cell must parse as an Int64 within 1 to
                        // maxSerial. Empty, non-numeric, zero, negative or too-large serials leave
                        // serial 0 and are logged as out of range.
                        if (serRMIndex >= 0)
                        {
                            if (drCSV[serRMIndex] != DBNull.Value)
                            {
                                if (Int64.TryParse (GetCell.GetStringFromDR (drCSV[serRMIndex]), out serCurrent))
                                {
                                    if (serCurrent > 0L && serCurrent <= maxSerial)
                                    {
                                        drTime[1] = serCurrent;
                                        validSerial = true;
                                    }
                                }
                            }
                            if (!validSerial)
                            {
                                dlLog.AddItem (DataLogItemTypes.ErrorValueOutOfRange, null, SerialEntry);
                                // Rows with bad serials all keep serial 0 and get duplicate
                                // numbers 1, 2, 3 and so on in turn, which keeps the (file,
                                // serial, duplicate) key unique among them.
                                drTime[2] = ++serialMaxErrorBase1;
                            }
                        }
                        else
                        {
                            // Without a serial column the 1-based row number is the serial, so no
                            // duplicates can arise.
                            drTime[1] = i + 1;  // first serial is 1, not 0.
                        }
                        if (validSerial)
                        {
                            // Duplicate numbering: the first repeat of a serial renumbers the
                            // earlier row to 1 and gives this row 2; later repeats get 3, 4 and so
                            // on. Every repeat is logged with the serial and the sheet row index,
                            // and HasDuplicateSerials is set.
                            if (dictUsedSerials.TryGetValue (serCurrent, out Int32 dupeValue))
                            {
                                HasDuplicateSerials = true;
                                if (dupeValue < 0)
                                {
                                    // first row with that serial
                                    drOldDupe = DataTable.Rows[-dupeValue - 1];
                                    // The earlier row is already in the table, so it is edited in
                                    // place. Its EndEdit and an AcceptChanges follow once this row
                                    // is complete.
                                    drOldDupe.BeginEdit ();
                                    drOldDupe[2] = 1;                           // Set sequence of first row with that serial
                                    dupeValue = 2;
                                }
                                else
                                {
                                    dupeValue++;
                                }
                                dictUsedSerials[serCurrent] = dupeValue;
                                drTime[2] = dupeValue;
                                RawSerialDetail rsdDWarning = new RawSerialDetail (serCurrent, i);
                                dlLog.AddItem (DataLogItemTypes.ErrorRawRead, rsdDWarning, null, AllTexts.ERR_Serial_Duplicate);
                            }
                            else
                            {
                                // First sighting stores the negative marker. The row index equals
                                // DataTable.Rows.Count because this row is added at the end of the
                                // iteration, and every earlier iteration also added its row.
                                dictUsedSerials.Add (serCurrent, -DataTable.Rows.Count - 1);
                            }
                        }

                        // The serial and duplicate number as finally set identify this row in
                        // every log item for its cells.
                        RawSerialDetail rsd = new RawSerialDetail ((Int64)drTime[1], (Int32)drTime[2]);
                        for (Int32 j = 0; j < sfdData.EntriesBase1.Length; j++)
                        {
                            Int32 entryBase1 = sfdData.EntriesBase1[j];
                            // Only columns mapped to entries (positive values) are read; the
                            // serial (0) and unmatched columns (-1) are skipped.
                            if (entryBase1 > 0)
                            {
                                // EntriesBase1 is base 1, so entry j's column and data information
                                // are at j - 1.
                                Int32 dataColumn = ColumnsInData[entryBase1 - 1];
                                Entry entry = edic[entryBase1 - 1].entry;
                                // Only questions take CSV values. A filter or variable mapped to a
                                // column is ignored here, because the checks compute it later.
                                if (entry.EntryType == EntryTypes.Question)
                                {
                                    QuestionEntry qe = (QuestionEntry)entry;
                                    DataLogItemTypes dlitThis = DataLogItemTypes.None;
                                    // Blank cells (null, or only white space after Trim) leave the
                                    // data cell DBNull.
                                    if (drCSV[j] != DBNull.Value)
                                    {
                                        String strCell = GetCell.GetStringFromDR (drCSV[j]).Trim ();
                                        if (drCSV[j] != DBNull.Value && strCell.Length > 0)
                                        {
                                            // Single questions go to LoadCSVSingle, which accepts
                                            // numbers or response texts. A column holding one
                                            // multi response goes to LoadCSVMulti. Everything
                                            // else, whole multi answers included, goes to
                                            // LoadCSVQuestion, with IsTripleS choosing bit-string
                                            // reading for multi cells.
                                            if (qe.AnswerType == AnswerType.Single)
                                            {
                                                LoadCSVSingle (rsd, strCell, qe, dataColumn, ref dlitThis, dlLog, drTime);
                                            }
                                            else if (sfdData.EntriesMultiResponse[j] > 0)
                                            {
                                                LoadCSVMulti (rsd, sfdData.EntriesMultiResponse[j], strCell, qe, dataColumn, ref dlitThis, dlLog, drTime);
                                            }
                                            else
                                            {
                                                LoadCSVQuestion (rsd, strCell, qe, dataColumn, ref dlitThis, dlLog, drTime, IsTripleS);
                                            }
                                            // Any logged problem marks the cell with the matching
                                            // error text and flags the block as changed.
                                            if (dlitThis != DataLogItemTypes.None)
                                            {
                                                dataChanged = true;
                                                drTime.SetColumnError (dataColumn, DataLogItem.GetRealError (dlitThis));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure inside one row is logged, and the row is still ended and added
                        // with whatever values were set so far.
                        dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "CSVGetData", exc);
                    }
                    if (drOldDupe != null)
                    {
                        drOldDupe.EndEdit ();
                        DataTable.AcceptChanges ();
                    }
                    // A row with any column error also gets the shared row error text, so faulty
                    // rows can be found without scanning columns.
                    if (drTime.HasErrors)
                    {
                        drTime.RowError = AllTexts.ERR_Data_RowFaulty;
                    }

                    drTime.EndEdit ();
                    DataTable.Rows.Add (drTime);
                }
                // AcceptChanges commits every added row, so the checks later start from an
                // unchanged state.
                DataTable.AcceptChanges ();
            }
            catch (Exception exc)
            {
                // A failure outside the row loop is logged, and the final progress report still
                // runs.
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "CSVGetData", exc);
            }
            bwData?.ReportProgress (100, DataReadProgress.CSVData);
        }

        /// <summary>
        /// Converts one CSV cell to the stored type for the question's answer type and writes it to
        /// dataColumn. Unreadable cells increment Faulty and set dlitThis, and impossible dates and
        /// times increment ValueOutOfRange. In both cases the cell stays empty unless noted below.
        /// ConvertColumnsToDataRow also uses this method, with MultiAsBits false.
        /// </summary>
        private void LoadCSVQuestion (RawSerialDetail rsd, String strCell, QuestionEntry qe, Int32 dataColumn, ref DataLogItemTypes dlitThis, DataLog dlLog, DataRow datarow, Boolean MultiAsBits)
        {
            try
            {
                strCell = strCell.Trim ();
                if (!String.IsNullOrEmpty (strCell))
                {
                    Int32 singleCSV = 0;
                    Int64 longCSV = 0L;
                    double doubleCSV = 0.0;
                    switch (qe.AnswerType)                                              // Is read in as a double
                    {
                        case AnswerType.Single:
                            //----------------------------------------------
                            if (Int32.TryParse (strCell, out singleCSV))
                            {
                                if (singleCSV == 0)
                                {
                                    if (qe.ResponseList.FindIndexOfNumber (0) >= 0)
                                    {
                                        datarow[dataColumn] = singleCSV;
                                    }
                                }
                                else
                                {
                                    datarow[dataColumn] = singleCSV;
                                }
                            }
                            else
                            {
                                Faulty++;
                                dlitThis = DataLogItemTypes.ErrorFaulty;
                                dlLog.AddItem (dlitThis, rsd, qe);
                            }
                            break;

                        case AnswerType.Multi:
                            // A lone '0' means no answer.
                            if (strCell != "0")     // '0' is blank.
                            {
                                // Bit form: each character stands for one response by its
                                // position, '1' chosen and '0' not. Spaces are skipped but still
                                // use up a position. '0101' gives responses 2 and 4, and '1 1'
                                // gives 1 and 3. A cell holding only '0' and spaces stores
                                // nothing.
                                if (MultiAsBits)
                                { 
                                    // Each character represents one response as a bit
                                    Boolean bAllBits = true;
                                    Int32 nCountOnes = 0;
                                    foreach (Char c in strCell)
                                    {
                                        if (c == '1')
                                        {
                                            nCountOnes++;
                                        }
                                        else if (c != '0' && c != ' ')
                                        {
                                            bAllBits = false;
                                            break;
                                        }
                                    }
                                    // If any other character appears, as in '2 5', the bit reading
                                    // is dropped and the cell is read below as space-separated
                                    // numbers.
                                    if (bAllBits)
                                    {
                                        if (nCountOnes == 0)
                                        {
                                            break;
                                        }
                                        Int32 [] resNo = new Int32[nCountOnes];
                                        nCountOnes = 0;
                                        for (Int32 i = 0; i < strCell.Length; i++)
                                        {
                                            if (' ' != strCell[i])
                                            {
                                                if (strCell[i] == '1')
                                                {
                                                    resNo[nCountOnes] = i + 1;
                                                    nCountOnes++;
                                                }
                                            }
                                        }
                                        datarow[dataColumn] = DataConvert.PutMultiToData (resNo);
                                        break;
                                    }
                                }

                                // Column contains all the responses selected on a tablet, separated by spaces.
                                Boolean csvFaulty = false;
                                // Space-separated form. DataConvert.GetMultiIntFromData reports
                                // unreadable content through csvFaulty, and whatever numbers it
                                // returned are stored even when that flag is set.
                                Int32 [] multiCSV = DataConvert.GetMultiIntFromData (strCell, out csvFaulty);
                                if (csvFaulty)
                                {
                                    Faulty++;
                                    dlitThis = DataLogItemTypes.ErrorFaulty;
                                    dlLog.AddItem (dlitThis, rsd, qe);
                                }
                                datarow[dataColumn] = DataConvert.PutMultiToData (multiCSV);
                            }
                            break;

                        case AnswerType.Integer:
                        case AnswerType.Date:
                        case AnswerType.Time:
                            // Integer, Date and Time cells are first tried as whole numbers. An
                            // Integer is stored as Int64, a Date is read as YYYYMMDD and a Time as
                            // HHMMSS, e.g. 140509 for 14:05:09. A date or time of 0 or less stores
                            // nothing and logs nothing.
                            longCSV = 0L;
                            if (Int64.TryParse (strCell, out longCSV))              // Is read in as an Int64
                            {
                                if (qe.AnswerType == AnswerType.Integer)
                                {
                                    datarow[dataColumn] = longCSV;
                                }
                                else if (qe.AnswerType == AnswerType.Date)
                                {
                                    if (longCSV > 0L)
                                    {
                                        if (GetCell.YYYYMMDDToDateTime (longCSV, out DateTime dt))
                                        {
                                            datarow[dataColumn] = dt;
                                        }
                                        else
                                        {
                                            ValueOutOfRange++;
                                            dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                            dlLog.AddItem (dlitThis, rsd, qe, longCSV.ToString ());
                                        }
                                    }
                                }
                                else if (qe.AnswerType == AnswerType.Time)
                                {
                                    if (longCSV > 0L)
                                    {
                                        if (GetCell.HHMMSSToDateTime (longCSV, out DateTime dt))
                                        {
                                            datarow[dataColumn] = dt;
                                        }
                                        else
                                        {
                                            ValueOutOfRange++;
                                            dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                            dlLog.AddItem (dlitThis, rsd, qe, longCSV.ToString ());
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Not a whole number: 'U' or 'u' is accepted without a log item as
                                // no value. Otherwise dates and times are parsed with the current
                                // culture, and an Integer cell ends up faulty.
                                Boolean validCode = false;
                                if (strCell != "U" && strCell != "u")
                                {
                                    DateTime dtWindows = DateTime.MinValue;
                                    if (qe.AnswerType == AnswerType.Date)
                                    {
                                        // A failed parse leaves DateTime.MinValue, which is taken
                                        // as no date. Only the date part of a parsed value is
                                        // kept.
                                        DateTime.TryParse (strCell, CultureInfo.CurrentCulture.NumberFormat, DateTimeStyles.None, out dtWindows);
                                        if (dtWindows != DateTime.MinValue)
                                        {
                                            datarow[dataColumn] = dtWindows.Date;
                                            validCode = true;
                                        }
                                    }
                                    else if (qe.AnswerType == AnswerType.Time)
                                    {
                                        // Only the time of day is kept, placed on 1 January of
                                        // EntryConstants.MinimumYear so that all stored times
                                        // share one date.
                                        DateTime.TryParse (strCell, CultureInfo.CurrentCulture.NumberFormat, DateTimeStyles.NoCurrentDateDefault, out dtWindows);
                                        if (dtWindows != DateTime.MinValue)
                                        {
                                            datarow[dataColumn] = new DateTime (EntryConstants.MinimumYear, 1, 1, dtWindows.Hour, dtWindows.Minute, dtWindows.Second);
                                            validCode = true;
                                        }
                                    }
                                    if (!validCode)
                                    {
                                        Faulty++;
                                        dlitThis = DataLogItemTypes.ErrorFaulty;
                                        dlLog.AddItem (dlitThis, rsd, qe);
                                    }
                                }
                            }
                            break;

                        case AnswerType.Float:
                            doubleCSV = 0.0;
                            // Float parsing uses the current culture's number format, so the
                            // decimal separator in the sheet must match the machine's settings.
                            if (double.TryParse (strCell, NumberStyles.Float, CultureInfo.CurrentCulture.NumberFormat, out doubleCSV))
                            {
                                datarow[dataColumn] = doubleCSV;
                            }
                            else
                            {
                                Faulty++;
                                dlitThis = DataLogItemTypes.ErrorFaulty;
                                dlLog.AddItem (dlitThis, rsd, qe);
                            }
                            break;

                        // Character and verbatim cells are stored as the trimmed text.
                        case AnswerType.Character:
                        case AnswerType.Verbatim:
                            datarow[dataColumn] = strCell;
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                // Exceptions are logged under this method's name, and the cell keeps whatever was
                // written before the failure.
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "LoadCSVQuestion", exc);
            }
        }


        /// <summary>
        /// Reads a single-answer cell that may hold a response position or a response text. A
        /// number from 1 to ResponseList.Count is stored directly, so '01' and '1' both give 1.
        /// Otherwise the lower-cased cell is looked up in DictResponseTexts, which is built on
        /// first use. Unknown content other than '0' is faulty. If it was still a positive number,
        /// e.g. 9 on a five-response list, that number is stored anyway so the checks can report
        /// it.
        /// </summary>
        private void LoadCSVSingle (RawSerialDetail rsd, String strCell, QuestionEntry qe, Int32 dataColumn, ref DataLogItemTypes dlitThis, DataLog dlLog, DataRow datarow)
        {
            try
            {
                Int32 InputKey = 0;
                // TryParse leaves typed at 0 for text, so only the text lookup can succeed for
                // such cells.
                Int32.TryParse (strCell, out Int32 typed);      // Could be a number - need to check for 1, 01, 00001 etc.
                if (typed > 0 && typed <= qe.ResponseList.Count)
                {
                    InputKey = typed;
                }
                else
                {
                    if (qe.DictResponseTexts == null)
                    {
                        qe.GetValidResponseTexts ();
                    }
                    // The lookup key is lower-cased, so the dictionary built by
                    // GetValidResponseTexts must hold lower-case keys for texts to match.
                    if (qe.DictResponseTexts.TryGetValue (strCell.ToLower (), out Int32 ResponseNumber))
                    {
                        InputKey = ResponseNumber;
                    }
                    else
                    {
                        // '0' is taken as blank: nothing is stored and nothing is logged.
                        if (strCell != "0")
                        {
                            Faulty++;
                            dlitThis = DataLogItemTypes.ErrorFaulty;
                            dlLog.AddItem (dlitThis, rsd, qe);
                            if (typed > 0)
                            {
                                InputKey = typed;
                                datarow[dataColumn] = InputKey;
                            }
                        }
                        return;
                    }
                }
                datarow[dataColumn] = InputKey;
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "LoadCSVMulti", exc);
            }
        }
        /// <summary>
        /// Handles a column that stands for one response (resp) of a multi question. That response
        /// is added to the question's combined cell, which may already hold responses from other
        /// columns of the same row. '1' means resp itself and '0' means not chosen. Any other value
        /// is read as a response number or text, as in LoadCSVSingle, and replaces resp.
        /// </summary>
        private void LoadCSVMulti (RawSerialDetail rsd, Int32 resp, String strCell, QuestionEntry qe, Int32 dataColumn, ref DataLogItemTypes dlitThis, DataLog dlLog, DataRow datarow)
        {
            try
            {
                if (strCell != "0")
                {
                    Int32 InputKey = resp;
                    if (strCell != "1")
                    {
                        Int32.TryParse (strCell, out Int32 typed);      // Could be a number - need to check for 1, 01, 00001 etc.
                        if (typed > 0 && typed <= qe.ResponseList.Count)
                        {
                            InputKey = typed;
                        }
                        else
                        {
                            if (qe.DictResponseTexts == null)
                            {
                                qe.GetValidResponseTexts ();
                            }
                            if (qe.DictResponseTexts.TryGetValue (strCell.ToLower (), out Int32 ResponseNumber))
                            {
                                InputKey = ResponseNumber;
                            }
                            else
                            {
                                Faulty++;
                                dlitThis = DataLogItemTypes.ErrorFaulty;
                                dlLog.AddItem (dlitThis, rsd, qe);
                                if (typed > 0)
                                {
                                    InputKey = typed;
                                }
                                else
                                {
                                    // Non-numeric text that matches no response adds nothing after
                                    // being logged as faulty. A positive number outside the list
                                    // is still added.
                                    return;
                                }
                            }
                        }
                    }
                    // Merge: with the cell holding '2 5' and resp 3, the arrays become {2, 5, 3},
                    // which is sorted to {2, 3, 5} and written back through PutMultiToData. The
                    // same response arriving from two columns is not merged and stays in the array
                    // twice.
                    Int32[] multiOld = DataConvert.GetMultiIntFromDataQuick (GetCell.GetStringFromDR (datarow[dataColumn]));
                    Int32[] multiNew = new Int32[multiOld.Length + 1];
                    multiOld.CopyTo (multiNew, 0);
                    multiNew[multiOld.Length] = InputKey;
                    Array.Sort (multiNew);
                    datarow[dataColumn] = DataConvert.PutMultiToData (multiNew);
                }
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "LoadCSVMulti", exc);
            }
        }
        /// <summary>
        /// Converts a row containing values as read from a readable project CSV file.
        /// The row must contain at least one Response. All columns in the record in the file must be referenced somewhere in the row.
        /// </summary>
        /// <param name="suid">Input details holding the columns from the record</param>
        /// <param name="dlLog">Log for errors</param>
        /// <returns>Completed DataRow</returns>
        public DataRow ConvertColumnsToDataRow (StartUpInputDetails suid, DataLog dlLog)
        {
            // The row is built on suid.Drb's table and maps, but it is checked through this
            // block's CheckSerialRaw, counters and check flags.
            DataRecordBlock drb = suid.Drb;
            // Key supplies file number 0, the serial in use and duplicate number 0. MakeDataRow
            // sets the selected flag itself.
            Object[] Key = { 0, suid.SerialNumberInUse, 0, null, null };

            DataRow drQuestions = drb.MakeDataRow (Key, dlLog);

            RawSerialDetail rsd = new RawSerialDetail (suid.SerialNumberInUse, 0);
            try
            {
                Int32 whichCol = 0;

                for (Int32 entry = 0; entry < suid.Pdp.Entries.Count; entry++)
                {
                    // Stops once the current column is the last one in the record. With four
                    // columns, questions read indices 1, 2 and 3, and the next entry stops the
                    // loop because whichCol has reached 3.
                    if (whichCol >= (suid.ColumnsFromRecord.Count - 1))
                    {
                        break;      // no more in the CSV file
                    }
                    // Entries without a column (negative) neither read nor skip a record column.
                    Int32 dataColumn = drb.ColumnsInData[entry];
                    if (dataColumn >= 0)
                    {
                        Entry qe = suid.Pdp.Entries[entry];
                        if (qe.EntryType == EntryTypes.Filter)
                        {
                            if (((FilterEntry)qe).StoreInData)
                            {
                                whichCol++;
                            }
                        }
                        else if (qe.EntryType == EntryTypes.Question)
                        {
                            QuestionEntry queQuestion = (QuestionEntry)qe;
                            DataLogItemTypes dlitThis = DataLogItemTypes.None;
                            LoadCSVQuestion (rsd, suid.ColumnsFromRecord[++whichCol], queQuestion, dataColumn, ref dlitThis, dlLog, drQuestions, false);
                        }
                        else if (qe.EntryType == EntryTypes.Variable)
                        {
                            if (((VariableEntry)qe).StoreInData)
                            {
                                whichCol++;
                            }
                        }
                    }
                }
                // After loading, the usual row checks compute filters and variables and validate
                // the answers, using the flags in dec.
                DataRecordQuestionCheck drqcFiltersAndQuestions = new DataRecordQuestionCheck (dec, null, rsd, drQuestions, dlLog);
                CheckSerialRaw (drqcFiltersAndQuestions);
            }
            catch (Exception exc)
            {
                // Errors are shown to the user in a message box instead of the log. The partly
                // filled row is still returned.
                MessageBox.Show (exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return drQuestions;
        }
        /// <summary>
        /// Converts a row containing values as read from a fixed layout record.
        /// </summary>
        /// <param name="suid">Input details</param>
        /// <param name="dlLog">Log for errors</param>
        /// <param name="strRecord">Record as read</param>
        /// <returns>Completed DataRow</returns>
        public DataRow ConvertFixedLayoutToDataRow (StartUpInputDetails suid, DataLog dlLog, String strRecord)
        {
            DataRecordBlock drb = suid.Drb;
            Object[] Key = { 0, suid.SerialNumberInUse, 0, null, null };
            DataRow drQuestions = drb.MakeDataRow (Key, dlLog);

            RawSerialDetail rsd = new RawSerialDetail (suid.SerialNumberInUse, 0);
            try
            {
                LoadSerialRaw (rsd, DataNotReferenced.DoNotCheck, strRecord, null, null, null, dlLog, drQuestions);

                DataRecordQuestionCheck drqcFiltersAndQuestions = new DataRecordQuestionCheck (dec, null, rsd, drQuestions, dlLog);
                CheckSerialRaw (drqcFiltersAndQuestions);
            }
            catch (Exception exc)
            {
                MessageBox.Show (exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return drQuestions;
        }
        /// <summary>
        /// Keeps only the first howManyToUse entries: with 10 entries and 4 requested, the six
        /// entries at positions 4 to 9 are removed. Values of 0 or less, or not below the count,
        /// change nothing. EntryLocsReplaceAll then runs on the shortened list.
        /// </summary>
        public void UsedEntriesOnly(Int32 howManyToUse)
        {
            if(howManyToUse > 0 && howManyToUse < PdpForData.Entries.Count)
            {
                PdpForData.Entries.RemoveRange (howManyToUse, PdpForData.Entries.Count - howManyToUse);
                PdpForData.EntryLocsReplaceAll ();
            }
        }
        /// <summary>
        /// Creates a data set with a single table.
        /// The first five columns contain the file number, the serial number, the duplicate number, and the selected flag.
        /// This is followed by a column for each used question and filter in order.
        /// </summary>
        public void MakeDataSet ()
        {
            CheckEntryArray = new Boolean[PdpForData.Entries.Count];
            ColumnsInData = new Int32[PdpForData.Entries.Count];
            dstColumns = new DataSessionType[PdpForData.Entries.Count];

            entriesWithData = 0;
            ecInColumn = new EntryCollection ();
            DataSet = new DataSet (AllTexts.CON_Author_XML);
            DataTable = new DataTable (GetDataName.FromFileName (dataName))      // Name the table the file name minus the extension
            { };

            // Fixed columns 0 to 4: file number, serial, duplicate number, selected flag and
            // input. Each one gets a matching entry in ecInColumn, so an index into ecInColumn
            // equals a column index.
            DataColumn dcFile = new DataColumn (AllTexts.CON_DataView_FileNumber, System.Type.GetType ("System.Int32"))
            {
                AllowDBNull = true
            };
            DataTable.Columns.Add (dcFile);
            VariableEntry veFile = new VariableEntry ()
            {
                Text = AllTexts.CON_DataView_FileNumber
            };
            ecInColumn.Add (veFile);

            DataColumn dcSerial = new DataColumn (AllTexts.CON_Serial_Show, System.Type.GetType ("System.Int64"))
            {
                AllowDBNull = true
            };
            DataTable.Columns.Add (dcSerial);
            // The serial column's entry is a real serial entry, so definition tests on the serial
            // (column 1) can read its answer type from ecInColumn.
            VariableEntry veSerial = PdpForData.MakeSerialEntry ();
            ecInColumn.Add (veSerial);

            DataColumn dcDup = new DataColumn (AllTexts.CON_DataView_DuplicateNumber, System.Type.GetType ("System.Int32"))
            {
                AllowDBNull = true
            };
            DataTable.Columns.Add (dcDup);
            VariableEntry veDup = new VariableEntry ()
            {
                Text = AllTexts.CON_DataView_DuplicateNumber
            };
            ecInColumn.Add (veDup);

            DataColumn dcSel = new DataColumn (AllTexts.CON_DataView_SelectedRow, System.Type.GetType ("System.Int32"))
            {
                AllowDBNull = true
            };
            DataTable.Columns.Add (dcSel);
            VariableEntry veSel = new VariableEntry ()
            {
                Text = AllTexts.CON_DataView_SelectedRow
            };
            ecInColumn.Add (veSel);

            DataColumn dcCSV = new DataColumn (AllTexts.CON_DataView_Input, System.Type.GetType ("System.Int32"));
            dcSel.AllowDBNull = true;
            DataTable.Columns.Add (dcCSV);
            VariableEntry veCSV = new VariableEntry ()
            {
                Text = AllTexts.CON_DataView_Input
            };
            ecInColumn.Add (veCSV);

            // Guard that exactly five fixed columns exist; later code uses indices 0 to 4
            // directly.
            if (ecInColumn.Count != 5)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "MakeDataSet");        // This should not be able to happen!!!!!!
            }

            Boolean foundZZZFile = false;
            for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
            {
                Entry entry = PdpForData.Entries[i];
                EntryDataInfo edi = edic[i];
                // Every entry starts as checked; CheckEntryListSet narrows this before a check
                // run.
                CheckEntryArray[i] = true;

                // edic decides which entries get a column and at which index. Columns are appended
                // here in entry order after the fixed five, and ColumnsInData is used as the table
                // index everywhere. edic's indices must therefore follow that same order.
                ColumnsInData[i] = edi.columnInData;
                if (ColumnsInData[i] >= 0)
                {
                    // Names whose first six characters, in upper case, match one of the ZZZ
                    // prefixes get a session type. Names shorter than six characters are never
                    // tagged.
                    if (entry.Name.Length >= 6)
                    {
                        String entryName6 = entry.Name.Substring (0, 6).ToUpper ();
                        if (entryName6 == "ZZZSEQ")
                        {
                            dstColumns[i] = DataSessionType.ZZZSEQ;
                            foundZZZFile = true;
                        }
                        if (entryName6 == "ZZZRAN")
                        {
                            dstColumns[i] = DataSessionType.ZZZRAN;
                            foundZZZFile = true;
                        }
                        if (entryName6 == "ZZZUNS")
                        {
                            dstColumns[i] = DataSessionType.ZZZUNS;
                            foundZZZFile = true;
                        }
                        if (entryName6 == "ZZZDTS")
                        {
                            dstColumns[i] = DataSessionType.ZZZDTS;
                            foundZZZFile = true;
                        }
                        if (entryName6 == "ZZZTMS")
                        {
                            dstColumns[i] = DataSessionType.ZZZTMS;
                            foundZZZFile = true;
                        }
                        if (entryName6 == "ZZZCNS")
                        {
                            // Names starting ZZZCNS are filled the same way as ZZZUNS.
                            dstColumns[i] = DataSessionType.ZZZUNS;     // Same as ZZZUNS - Sample when LABS appended
                            foundZZZFile = true;
                        }
                    }

                    DataColumn dataColumn = new DataColumn (entry.Name, edi.dataType)
                    {
                        AllowDBNull = true
                    };

                    // The entry and its display format travel with the column in
                    // ExtendedProperties, so users of the table can find them without the project.
                    dataColumn.ExtendedProperties.Add ("Entry", entry);

                    if (entry.AnswerType == AnswerType.Float)
                    {
                        QueVarEntry queFloat = (QueVarEntry)entry;
                        if (queFloat.DecimalPlaces > 0)
                        {
                            dataColumn.ExtendedProperties.Add ("Format", queFloat.FormatForDisplay);
                        }
                    }
                    DataTable.Columns.Add (dataColumn);
                    ecInColumn.Add (entry);
                }
            }

            if (!foundZZZFile)
            {
                dstColumns = null;  // Not useful if no ZZZ entries. Means a user-setting within the project file.
            }
            // The count comes from edic, not from the columns added here; DataRowToInputRecordInfo
            // relies on the two agreeing.
            entriesWithData = edic.EntriesWithData;

            // File number, serial and duplicate number form the key, so two rows with the same
            // serial in one file need different duplicate numbers; the CSV and raw loaders supply
            // them.
            DataTable.PrimaryKey = new DataColumn[]
            {
                DataTable.Columns[0], DataTable.Columns[1], DataTable.Columns[2]
            };
            DataSet.Tables.Add (DataTable);
        }
        /// <summary>
        /// Creates a data set with a single row.
        /// </summary>
        /// <returns>
        /// The first five columns contain the file number, the serial number, the duplicate number, and the selected flag.
        /// This is followed by a column for each used question and filter in order. Object[0] contains filternumber and Object[1] the serial number from the data record.
        /// </returns>
        public DataRow MakeDataRow (Object [] Key, DataLog dlLog)
        {
            DataRow drReturnRow = null;
            try
            {
                drReturnRow = DataTable.NewRow ();
                drReturnRow[0] = Key[0];       
                drReturnRow[1] = Key[1];       
                drReturnRow[2] = Key[2];       
                drReturnRow[3] = 1;            // default is selected
                for (Int32 i = 0; i < this.EntryCollection.Count; i++)
                {
                    Int32 dataColumn = ColumnsInData[i];
                    // Filters get false only where a column exists. Column 0 holds the file
                    // number, never an entry.
                    if (dataColumn > 0)
                    {
                        if (this.EntryCollection[i].EntryType == EntryTypes.Filter)
                        {
                            drReturnRow[dataColumn] = false;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "MakeDataRow", exc);
            }
            return drReturnRow;
        }
        //--------------------------------------------------------
        public void CheckDataPrepare (Boolean selectedIn, Boolean checkZZZIn, DataEditChecks decIn, BackgroundWorker bwDataIn)
        {
            selectedOnly = selectedIn;
            dec = decIn;
            checkZZZ = checkZZZIn;
            bwData = bwDataIn;
            this.EntryCollection.GetAllSpecialResponseNumbers ();
        }

        /// <summary>
        /// Runs CheckSerialRaw over every row in table order, with progress reports. On
        /// cancellation, the rows not yet checked (from the current index to the end) are deleted.
        /// The AcceptChanges after the loop then makes that deletion final, so a stopped check
        /// leaves only the checked rows.
        /// </summary>
        public void CheckDataBackground ()
        {
            try
            {
                Int64 cBlockDivisor = ((Int64)DataTable.Rows.Count + 99L) / 100L;
                Int64 cNextBlockEnd = 0L;
                bwData?.ReportProgress (0, DataCheckProgress.Checking);
                // CheckEntryArray is rebuilt from the options just stored, before any row is
                // checked.
                CheckEntryListSet ();

                for (Int32 i = 0; i < DataTable.Rows.Count; i++)
                {
                    if (dlLog.DataLogLevel == DataLogLevels.Abort)
                    {
                        break;
                    }
                    if (bwData != null)
                    {
                        if (bwData.CancellationPending)
                        {
                            wasStopped = true;
                            dlLog.AddItem (DataLogItemTypes.ErrorUserCancelled);
                            for (Int32 di = DataTable.Rows.Count - 1; di >= i; di--)
                            {
                                DataTable.Rows[di].Delete ();
                            }
                            break;
                        }
                    }
                    try
                    {
                        // Same per-percent progress scheme as CSVGetData, counted over table rows.
                        if (i > cNextBlockEnd)
                        {
                            Int32 jSegment = i * 100 / DataTable.Rows.Count;
                            bwData?.ReportProgress (jSegment, DataCheckProgress.Checking);
                            cNextBlockEnd = (((Int64)DataTable.Rows.Count) * (++jSegment)) / 100;  // Rounding up intended
                            Thread.Sleep (0);
                        }
                        DataRow dataRow = DataTable.Rows[i];
                        // The row's serial and duplicate number identify it in the log.
                        RawSerialDetail rsd = new RawSerialDetail ((Int64)dataRow[1], (Int32)dataRow[2]);
                        DataRecordQuestionCheck drqcFiltersAndQuestions = new DataRecordQuestionCheck (dec, null, rsd, dataRow, dlLog);
                        CheckSerialRaw (drqcFiltersAndQuestions);
                    }
                    catch (Exception exc)
                    {
                        // An exception in one row stops the whole check and skips AcceptChanges
                        // and the final progress report.
                        dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "CheckDataBackground", exc);
                        return;
                    }
                }
                DataTable.AcceptChanges ();
                bwData?.ReportProgress (100, DataCheckProgress.Checking);
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "CheckDataBackground", exc);
            }
        }

        /*--------------------------------------------------------**/
        /// <summary>
        /// Goes through the set of checks to update the data for one row of data.
        /// </summary>
        /// <param name="drqc">Object holding all the checks.</param>

        public void CheckSerialRaw (DataRecordQuestionCheck drqc)
        {
            // Old errors are cleared first so that the row's error state reflects only this pass.
            drqc.DataRow.ClearErrors ();
            drqc.DataRow.BeginEdit ();

            // Reset per row, so a close or ineligible answer in one row does not suppress empty
            // checks in the next.
            CloseOrIneligible = false;

            for (Int32 ie = 0; ie < this.EntryCollection.Count; ie++)
            {
                if (BuildingSampleForCATI)
                {
                    // When building a sample, entries after the last CSV-mapped entry are neither
                    // computed nor checked.
                    if (ie > (LastEntryInCSVBase1 - 1))
                    {
                        break;
                    }
                }
                Int32 dataColumn = ColumnsInData[ie];
                if (dataColumn > 2)     // Nothing appears before column 3 in the data
                {
                    Entry entry = this.EntryCollection[ie];
                    // drqc.Entry moves to each entry in turn; CheckQuestion, IsFiltered and the
                    // definition evaluators read it from there.
                    drqc.Entry = entry;
                    DataLogItemTypes dlitThis = DataLogItemTypes.None;
                    try
                    {
                        switch (entry.EntryType)
                        {
                            case EntryTypes.Filter:
                                Boolean firstDef = true;
                                // firstDef starts true, so a special reject test in the filter's
                                // definition passes when nothing before it passed.
                                Boolean entryValue = IsDefinitionTrue (drqc, "", ((FilterEntry)entry).dtc, ref firstDef, ref dlitThis);
                                drqc.DataRow[dataColumn] = entryValue;
                                // The filter value is always stored. CheckEntryArray only decides
                                // whether a true Hold filter is counted and logged.
                                if (CheckEntryArray[ie])
                                {
                                    if (entryValue)                             // Holds are only needed for Hold - filters for response dependencies is always loaded
                                    {
                                        if (((FilterEntry)entry).FilterEntryType == FilterEntryTypes.Hold)
                                        {
                                            hold++;
                                            if ((drqc.DataEditChecks & DataEditChecks.Hold) != DataEditChecks.None)
                                            {
                                                dlitThis = DataLogItemTypes.ErrorHold;
                                                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry);
                                            }
                                        }
                                    }
                                }
                                break;

                            case EntryTypes.Question:
                                // Unchecked questions keep their stored value untouched.
                                if (CheckEntryArray[ie])
                                {
                                    Object objQuestionData = drqc.DataRow[dataColumn];
                                    CheckQuestion (drqc, ref objQuestionData, ref dlitThis);
                                    drqc.DataRow[dataColumn] = objQuestionData;
                                }
                                break;

                            case EntryTypes.Variable:
                                // Create all - question sets could calculate others from them
                                {
                                    VariableEntry variableEntry = (VariableEntry)entry;
                                    // Variables are recomputed from scratch. They are cleared
                                    // first, so a filtered variable, or one whose definitions all
                                    // fail, ends up empty.
                                    drqc.DataRow[dataColumn] = DBNull.Value;
                                    Boolean filtered = IsFiltered (drqc, ref dlitThis);
                                    if (!filtered)
                                    {
                                        switch (variableEntry.AnswerType)
                                        {
                                            // Single variable: the first response whose definition
                                            // is true wins, and later responses are not evaluated.
                                            case AnswerType.Single:
                                                Int32 ansSingle = 0;
                                                if (variableEntry.HasOnePlusResponses)
                                                {
                                                    Boolean firstDefList = true;
                                                    foreach (VariableResponse resp in variableEntry.ResponseList)
                                                    {
                                                        if (IsDefinitionTrue (drqc, "", resp.dtc, ref firstDefList, ref dlitThis))
                                                        {
                                                            ansSingle = resp.ResponseNumber;
                                                            break;
                                                        }
                                                    }
                                                }
                                                if (ansSingle > 0)
                                                {
                                                    drqc.DataRow[dataColumn] = ansSingle;
                                                }
                                                break;

                                            // Multi variable: every response whose definition is
                                            // true is collected in list order and stored as
                                            // numbers separated by single spaces, e.g. responses 2
                                            // and 5 give '2 5'. More than DataRepeats of them is
                                            // logged when the variable is stored in data, but all
                                            // are still kept.
                                            case AnswerType.Multi:
                                                ResponseNumberValidCollection rnvcMulti = new ResponseNumberValidCollection();
                                                if (variableEntry.HasOnePlusResponses)
                                                {
                                                    Boolean firstDefList = true;
                                                    foreach (VariableResponse resp in variableEntry.ResponseList)
                                                    {
                                                        if (IsDefinitionTrue (drqc, "", resp.dtc, ref firstDefList, ref dlitThis))
                                                        {
                                                            ResponseNumberValid rnv = new ResponseNumberValid (ResponseValids.Valid, resp.ResponseNumber);
                                                            rnvcMulti.Add (rnv);
                                                        }
                                                    }
                                                }
                                                if (rnvcMulti.Count > 0)
                                                {
                                                    if (variableEntry.StoreInData && rnvcMulti.Count > variableEntry.DataRepeats)
                                                    {
                                                        dlitThis = DataLogItemTypes.ErrorResponseTooMany;
                                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, rnvcMulti.Count.ToString ());
                                                    }
                                                    StringBuilder strBuild = new StringBuilder();
                                                    foreach (ResponseNumberValid rnv in rnvcMulti)
                                                    {
                                                        if (strBuild.Length > 0)
                                                        {
                                                            strBuild.Append (" ");
                                                        }
                                                        strBuild.Append (rnv.Number.ToString ());
                                                    }
                                                    drqc.DataRow[dataColumn] = strBuild.ToString();
                                                }
                                                break;

                                            case AnswerType.Integer:
                                                // Integer variable: the arithmetic result is stored
                                                // as Int64 only when both the double result and its
                                                // MRlong conversion are valid. A failed conversion
                                                // is logged as out of range.
                                                MRdouble answerdb = GetDefinitionArith (drqc, "", variableEntry.dac, ref dlitThis);
                                                if (answerdb.GeneralType == GeneralTypes.ValidValue)
                                                {
                                                    MRlong answerli = (MRlong)answerdb;
                                                    if (answerli.GeneralType == GeneralTypes.ValidValue)
                                                    {
                                                        drqc.DataRow[dataColumn] = answerli.LongValue;
                                                    }
                                                    else
                                                    {
                                                        dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, answerdb.ToString ());
                                                    }
                                                }
                                                break;

                                            case AnswerType.Float:
                                                if (!filtered)
                                                {
                                                    // Float variable: a valid arithmetic result is
                                                    // stored as a double; an invalid one leaves the cell
                                                    // empty without a log item.
                                                    MRdouble answerfl = GetDefinitionArith (drqc, "", variableEntry.dac, ref dlitThis);
                                                    if (answerfl.GeneralType == GeneralTypes.ValidValue)
                                                    {
                                                        drqc.DataRow[dataColumn] = answerfl.DoubleValue;
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Exceptions are logged per entry, so one bad entry does not stop the rest
                        // of the row.
                        dlLog.AddItem (DataLogItemTypes.ErrorRawException, drqc.RawSerialDetail, drqc.Entry, exc);
                    }
                    // The last problem type recorded for this entry becomes its column error text.
                    if (dlitThis != DataLogItemTypes.None)
                    {
                        drqc.DataRow.SetColumnError (dataColumn, DataLogItem.GetRealError (dlitThis));
                    }
                }
            }
            // EndEdit comes before the HasErrors test, so the row error is set on the committed
            // edit.
            drqc.DataRow.EndEdit ();
            if (drqc.DataRow.HasErrors)
            {
                drqc.DataRow.RowError = AllTexts.ERR_Data_RowFaulty;
            }
        }

        /// <summary>
        /// Rebuilds CheckEntryArray before a check run. Every entry starts as checked, and ZZZ
        /// entries are switched off unless checkZZZ is set. With selectedOnly, questions and Hold
        /// filters are switched off unless the selection list has an entry of the same name,
        /// ignoring case. Other filters and variables stay on.
        /// </summary>
        void CheckEntryListSet ()
        {
            for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
            {
                CheckEntryArray [i] = true;
                Entry entry = PdpForData.Entries[i];
                if (!checkZZZ && entry.IsZZZ)
                {
                    CheckEntryArray[i] = false;                 // Skip if ZZZ file check not needed - enhances speed - column in data still needed
                    continue;
                }
                if (selectedOnly)
                {
                    if (entry.EntryType == EntryTypes.Filter)
                    {
                        if (((FilterEntry)entry).FilterEntryType == FilterEntryTypes.Hold)   // Needed to set the hold so checks can go ahead.
                        {
                            CheckEntryArray[i] = false;
                            foreach (EntryListInfo eliSelected in pdpMain.EntryListInfoSelected)       // Needed later on if the DefPositive tests occur.
                            {
                                if (String.Compare (eliSelected.EntryGet.Name, entry.Name, true) == 0)
                                {
                                    CheckEntryArray [i] = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (entry.EntryType == EntryTypes.Question)
                    {
                        CheckEntryArray[i] = false;
                        foreach (EntryListInfo eliSelected in pdpMain.EntryListInfoSelected)
                        {
                            if (String.Compare (eliSelected.EntryGet.Name, entry.Name, true) == 0)
                            {
                                CheckEntryArray [i] = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates one question's value from the current row and may rewrite it through
        /// objQuestionData. Order: filtered-question handling, then reject filling and empty
        /// checks, then per-type validity. Counters rise whether or not a flag asks for a log item,
        /// and the Clean flag decides whether bad values are removed. Nothing at all happens when
        /// IsFiltered itself reported a problem.
        /// </summary>
        public void CheckQuestion (DataRecordQuestionCheck drqc, ref Object objQuestionData, ref DataLogItemTypes dlitThis)
        {
            try
            {
                QuestionEntry qe = (QuestionEntry)drqc.Entry;

                // rejectResponse is the response number, not the position, of the question's
                // reject response, and -1 when there is none. rejectSupp is that response's
                // RejectSupplemental setting.
                Int32 rejectResponse = -1;          // None or 1+
                Boolean rejectSupp = false;
                if (qe.HasOnePlusResponses && qe.RejectResponseBase1 > 0)
                {
                    rejectResponse = qe.ResponseList[qe.RejectResponseBase1 - 1].ResponseNumber;
                    rejectSupp = qe.ResponseList[qe.RejectResponseBase1 - 1].RejectSupplemental;
                }

                Boolean rejectLoaded = false;
                Boolean isFiltered = IsFiltered (drqc, ref dlitThis);
                // If filter evaluation logged a problem, such as a missing base entry, the
                // question is left unchanged and unchecked.
                if (dlitThis == DataLogItemTypes.None)
                {
                    // Filtered
                    if (isFiltered)
                    {
                        // A filtered question holding only its reject response has that value
                        // removed. For a multi, the whole cell must equal the reject number, e.g.
                        // '99' but not '3 99'.
                        if (objQuestionData != DBNull.Value)
                        {
                            if (qe.RejectResponseBase1 > 0)
                            {
                                if (qe.AnswerType == AnswerType.Single && (Int32)objQuestionData == rejectResponse)
                                {
                                    objQuestionData = DBNull.Value;
                                    dataChanged = true;
                                }
                                if (qe.AnswerType == AnswerType.Multi && (String)objQuestionData == rejectResponse.ToString ())
                                {
                                    objQuestionData = DBNull.Value;
                                    dataChanged = true;
                                }
                            }
                        }
                        // Any answer left on a filtered question counts as NotEmpty, and with
                        // Clean it is removed.
                        if (objQuestionData != DBNull.Value)
                        {
                            NotEmpty++;
                            if ((drqc.DataEditChecks & DataEditChecks.NotEmpty) != DataEditChecks.None)
                            {
                                dlitThis = DataLogItemTypes.ErrorNotEmpty;
                                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe);
                            }
                            if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                            {
                                objQuestionData = DBNull.Value;
                                dataChanged = true;
                            }
                        }
                    }

                    // Not filtered........
                    if (!isFiltered)
                    {
                        // Not filtered, with a reject response: an empty answer is filled with the
                        // reject response and rejectLoaded is set. The validity checks below are
                        // then skipped for it.
                        if (qe.RejectResponseBase1 > 0)
                        {
                            if (objQuestionData != DBNull.Value)
                            {
                                if (qe.AnswerType == AnswerType.Single)
                                {
                                    rejectLoaded = (Int32)objQuestionData == rejectResponse;
                                }
                                if (qe.AnswerType == AnswerType.Multi)
                                {
                                    rejectLoaded = String.Compare ((String)objQuestionData, rejectResponse.ToString ()) == 0;
                                }
                            }
                            if (objQuestionData == DBNull.Value)
                            {
                                if (qe.AnswerType == AnswerType.Single)
                                {
                                    objQuestionData = rejectResponse;
                                }
                                if (qe.AnswerType == AnswerType.Multi)
                                {
                                    objQuestionData = rejectResponse.ToString ();
                                }
                                rejectLoaded = true;
                            }
                            // A loaded reject counts as empty only when blanks are not allowed,
                            // the reject response is RejectSupplemental, and both the Empty and
                            // EmptyWithReject checks are on.
                            if ((!qe.BlankAllowed) && rejectLoaded && rejectSupp)
                            {
                                if ((drqc.DataEditChecks & DataEditChecks.Empty) != DataEditChecks.None)
                                {
                                    if ((drqc.DataEditChecks & DataEditChecks.EmptyWithReject) != DataEditChecks.None)
                                    {
                                        Empty++;
                                        dlitThis = DataLogItemTypes.ErrorEmpty;
                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe);
                                    }
                                }
                            }
                        }
                        // An empty answer where blanks are not allowed counts as empty, unless an
                        // earlier question in the row hit a close or ineligible response.
                        // Verbatims count only when a verbatim column was mapped, and only entries
                        // with answers in data count.
                        if (objQuestionData == DBNull.Value && !CloseOrIneligible && !qe.BlankAllowed)
                        {
                            if (qe.AnswerType != AnswerType.Verbatim || UsingVerbatimFile)        // Exclude this as it is not necessarily identified in old data sets
                            {
                                if (qe.HasAnswerInData)
                                {
                                    Empty++;
                                    if ((drqc.DataEditChecks & DataEditChecks.Empty) != DataEditChecks.None)
                                    {
                                        dlitThis = DataLogItemTypes.ErrorEmpty;
                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe);
                                    }
                                }
                            }
                        }
                    }
                    // Valid responses come AFTER test for filtered and NOT filtered
                    if (objQuestionData != DBNull.Value)
                    {
                        // Validity checks are skipped when the value is the reject response found
                        // or filled above.
                        if (!rejectLoaded)
                        {
                            switch (qe.AnswerType)
                            {
                                case AnswerType.Single:
                                    //Int32
                                    ResponseValids validInt = CheckResponse (drqc, (Int32)objQuestionData, ref dlitThis);
                                    if (validInt != ResponseValids.Valid)
                                    {
                                        if (qe.RejectResponseBase1 > 0)
                                        {
                                            objQuestionData = rejectResponse;
                                        }
                                        else if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                                        {
                                            objQuestionData = DBNull.Value;
                                        }
                                        dataChanged = true;
                                    }
                                    break;

                                case AnswerType.Multi:
                                    //String
                                    String strQuestionData = (String)objQuestionData;
                                    String strOrigQuestionData = strQuestionData;
                                    // Multi: only responses that CheckResponse returns as Valid
                                    // are kept. Out-of-range and print-only responses are
                                    // therefore always dropped from the rebuilt value. Refused,
                                    // unallocated and filtered ones are dropped only under Clean,
                                    // and the first two also need their AsInvalid flag.
                                    Int32 [] resp = DataConvert.GetMultiIntFromData (strQuestionData, out Boolean csvFaulty);
                                    if (csvFaulty)
                                    {
                                        dlitThis = DataLogItemTypes.ErrorFaulty;
                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe);
                                    }
                                    ResponseNumberValidCollection validMulti = new ResponseNumberValidCollection();
                                    if (resp.Length > 0)
                                    {
                                        foreach (Int32 thisResponse in resp)
                                        {
                                            ResponseValids validThis = CheckResponse (drqc, thisResponse, ref dlitThis);
                                            if (validThis == ResponseValids.Valid)
                                            {
                                                ResponseNumberValid rnv = new ResponseNumberValid (validThis, thisResponse);
                                                validMulti.Add (rnv);
                                            }
                                        }
                                    }
                                    Int32 cValid = validMulti.Count;

                                    // Remove double-ups depending on the SingleOnly property
                                    while (cValid > 1)
                                    {
                                        Boolean removeOne = false;
                                        ResponseNumberValid removeRNV = null;
                                        foreach (ResponseNumberValid rnv in validMulti)
                                        {
                                            Int32 respIndex = qe.ResponseList.FindIndexOfNumber (rnv.Number);
                                            if (respIndex >= 0)
                                            {
                                                if (qe.ResponseList[respIndex].SingleOnly)
                                                {
                                                    responseSingleOnly++;
                                                    if ((drqc.DataEditChecks & DataEditChecks.ResponseSingleOnly) != DataEditChecks.None)
                                                    {
                                                        String subString = "/" + rnv.Number.ToString ();
                                                        dlitThis = DataLogItemTypes.ErrorResponseSingleOnly;
                                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                                                    }
                                                    if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                                                    {
                                                        removeOne = true;
                                                        removeRNV = rnv;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (!removeOne)
                                        {
                                            break;
                                        }
                                        validMulti.Remove (removeRNV);
                                        cValid--;
                                    }

                                    cValid = validMulti.Count;
                                    // More responses than DataRepeats is only logged; nothing is
                                    // removed.
                                    if (qe.DataRepeats > 0)
                                    {
                                        if (cValid > qe.DataRepeats)
                                        {
                                            String subString = " (>" + qe.DataRepeats + ")";
                                            dlitThis = DataLogItemTypes.ErrorResponseTooMany;
                                            dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                                        }
                                    }

                                    if ((drqc.DataEditChecks & DataEditChecks.EmptyWithReject) != DataEditChecks.None)
                                    {
                                        // A multi left holding only the reject response counts as
                                        // empty when blanks are not allowed and EmptyWithReject is
                                        // on. It is logged only when Empty is also on.
                                        if (cValid == 1 && !qe.BlankAllowed && qe.RejectResponseBase1 > 0)
                                        {
                                            ResponseNumberValid rnv = validMulti[0];
                                            if (qe.ResponseList.FindIndexOfNumber (rnv.Number) == (qe.RejectResponseBase1 - 1))
                                            {
                                                Empty++;
                                                if ((drqc.DataEditChecks & DataEditChecks.Empty) != DataEditChecks.None)
                                                {
                                                    dlitThis = DataLogItemTypes.ErrorEmpty;
                                                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe);
                                                }
                                            }
                                        }
                                    }
                                    // With no valid responses left, the value becomes the reject
                                    // response or nothing; an empty result turns into DBNull
                                    // below.
                                    if (cValid == 0)
                                    {
                                        if (qe.RejectResponseBase1 > 0)
                                        {
                                            strQuestionData = rejectResponse.ToString ();       // None
                                        }
                                        else
                                        {
                                            strQuestionData = "";       // None
                                        }
                                    }
                                    else
                                    {
                                        strQuestionData = DataConvert.PutMultiToData (validMulti);
                                    }
                                    // The value is only replaced when the rebuilt text differs
                                    // from what was stored. For example, '2 7' with 7 out of range
                                    // is rebuilt without 7 and marked as changed.
                                    if (String.Compare (strOrigQuestionData, strQuestionData) != 0)
                                    {
                                        if (strQuestionData == "")
                                        {
                                            objQuestionData = DBNull.Value;
                                        }
                                        else
                                        {
                                            objQuestionData = strQuestionData;
                                        }
                                        dataChanged = true;
                                    }
                                    break;

                                case AnswerType.Integer:
                                case AnswerType.Date:
                                case AnswerType.Time:
                                    //Int32
                                    Int64 testLong = 0L;
                                    if (qe.AnswerType == AnswerType.Date)
                                    {
                                        testLong = GetCell.DateTimeToYYYYMMDD ((DateTime)objQuestionData);
                                    }
                                    else if (qe.AnswerType == AnswerType.Time)
                                    {
                                        testLong = GetCell.DateTimeToHHMMSS ((DateTime)objQuestionData);
                                    }
                                    else
                                    {
                                        testLong = (Int64)objQuestionData;
                                    }
                                    Boolean failed = false;
                                    // Range limits are held as strings and parsed on every row. A
                                    // null limit means no bound on that side.
                                    if (qe.ValidRangeLow != null)
                                    {
                                        if (testLong < Int64.Parse (qe.ValidRangeLow))
                                        {
                                            failed = true;
                                        }
                                    }
                                    if (qe.ValidRangeHigh != null)
                                    {
                                        if (testLong > Int64.Parse (qe.ValidRangeHigh))
                                        {
                                            failed = true;
                                        }
                                    }
                                    // Range outside limits can be shown as a response - e.g. 99 = PNA
                                    if (failed && qe.ResponseList != null)
                                    {
                                        // A value outside the range is still accepted when it
                                        // equals the InputKey of any response.
                                        foreach (QuestionResponse qr in qe.ResponseList)
                                        {
                                            if (qr.InputKey != null)
                                            {
                                                if (testLong == Int32.Parse (qr.InputKey))
                                                {
                                                    failed = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // A date or time that passed the range test must also convert
                                    // back through GetCell, or it fails too.
                                    if (!failed)
                                    {
                                        if (qe.AnswerType == AnswerType.Date)
                                        {
                                            if (!GetCell.YYYYMMDDToDateTime (testLong, out DateTime dtTest))
                                            {
                                                failed = true;
                                            }
                                        }
                                        else if (qe.AnswerType == AnswerType.Time)
                                        {
                                            if (!GetCell.HHMMSSToDateTime (testLong, out DateTime dtTest))
                                            {
                                                failed = true;
                                            }
                                        }
                                    }
                                    if (!failed)
                                    {
                                        // Width is the length of the value's text, sign included:
                                        // 12345 fails a width of 4, and -12 needs a width of 3.
                                        if (testLong.ToString ().Length > qe.DataWidth)
                                        {
                                            failed = true;
                                        }
                                    }
                                    // Failures are always counted, logged only with the
                                    // ValueOutOfRange flag, and removed only with Clean.
                                    if (failed)
                                    {
                                        ValueOutOfRange++;
                                        if ((drqc.DataEditChecks & DataEditChecks.ValueOutOfRange) != DataEditChecks.None)
                                        {
                                            dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                            dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, testLong.ToString ());
                                        }
                                        if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                                        {
                                            objQuestionData = DBNull.Value;
                                            dataChanged = true;
                                        }
                                    }
                                    break;

                                case AnswerType.Float:
                                    //Double
                                    double testDouble = (double)objQuestionData;
                                    Boolean failedDouble = false;
                                    // Float limits and response keys are parsed as doubles with
                                    // the current culture.
                                    if (qe.ValidRangeLow != null)
                                    {
                                        if (testDouble < Double.Parse (qe.ValidRangeLow))
                                        {
                                            failedDouble = true;
                                        }
                                    }
                                    if (qe.ValidRangeHigh != null)
                                    {
                                        if (testDouble > Double.Parse (qe.ValidRangeHigh))
                                        {
                                            failedDouble = true;
                                        }
                                    }

                                    // Range outside limits can be shown as a response - e.g. 99 = PNA
                                    if (failedDouble && qe.HasOnePlusResponses)
                                    {
                                        foreach (QuestionResponse qr in qe.ResponseList)
                                        {
                                            if (qr.InputKey != null)
                                            {
                                                // Float response keys are compared for exact
                                                // equality with the stored double.
                                                if (testDouble == Double.Parse (qr.InputKey))
                                                {
                                                    failedDouble = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!failedDouble)
                                    {
                                        if (qe.DecimalPlaces > 0)
                                        {
                                            // Float width is only checked for questions with
                                            // decimal places, using the value formatted for
                                            // display.
                                            if (testDouble.ToString (qe.FormatForDisplay).Length > qe.DataWidth)
                                            {
                                                failedDouble = true;
                                            }
                                        }
                                    }
                                    if (failedDouble)
                                    {
                                        ValueOutOfRange++;
                                        if ((drqc.DataEditChecks & DataEditChecks.ValueOutOfRange) != DataEditChecks.None)
                                        {
                                            dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                            dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, testDouble.ToString ());
                                        }
                                        if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                                        {
                                            objQuestionData = DBNull.Value;
                                            dataChanged = true;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged against the row and question; objQuestionData keeps
                // whatever it held at that point.
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, drqc.RawSerialDetail, drqc.Entry, exc);
            }
        }

        /// <summary>
        /// Classifies one response number for the current question, counting and optionally logging
        /// each problem. The first failing check returns: OutOfRange when the question is not
        /// answered from a list or the number is unknown, then Invalid for print-only responses.
        /// Refused, unallocated and filtered are only returned under Clean, refused and unallocated
        /// also needing their AsInvalid flag; otherwise they are counted and Valid is returned. It
        /// also sets CloseOrIneligible when the response is a close or ineligible one.
        /// </summary>
        private ResponseValids CheckResponse (DataRecordQuestionCheck drqc, Int32 ResponseNumber, ref DataLogItemTypes dlitThis)
        {
            QuestionEntry qe = (QuestionEntry)drqc.Entry;

            //----------------------------------------------------------------------------------
            // First need to prepare....
            String subString = "/" + ResponseNumber.ToString ();

            if (!qe.HasResponseFromList || qe.ResponseList == null)
            {
                ResponseOutOfRange++;
                if ((drqc.DataEditChecks & DataEditChecks.ResponseOutOfRange) != DataEditChecks.None)
                {
                    dlitThis = DataLogItemTypes.ErrorResponseOutOfRange;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                }
                return ResponseValids.OutOfRange;
            }

            // Index into ResponseList, used for the close, ineligible and response-property
            // checks; -1 when the number is not in the list.
            Int32 responseIndex = qe.ResponseList.FindIndexOfNumber (ResponseNumber);

            if (responseIndex < 0)
            {
                ResponseOutOfRange++;
                if ((drqc.DataEditChecks & DataEditChecks.ResponseOutOfRange) != DataEditChecks.None)
                {
                    dlitThis = DataLogItemTypes.ErrorResponseOutOfRange;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                }
                return ResponseValids.OutOfRange;
            }

            // Close and ineligible responses are recognised by list position, not number, and only
            // set the row flag; the response itself stays valid.
            if (qe.IneligibleResponseIndices != null)
            {
                if (qe.IneligibleResponseIndices.Contains (responseIndex))
                {
                    CloseOrIneligible = true;
                }
            }
            if (qe.CloseResponseIndices != null)
            {
                if (qe.CloseResponseIndices.Contains (responseIndex))
                {
                    CloseOrIneligible = true;
                }
            }
            QuestionResponse questResponse = (QuestionResponse)qe.ResponseList[responseIndex];
            if (questResponse.PrintOnly)
            {
                ResponseInvalid++;
                if ((drqc.DataEditChecks & DataEditChecks.ResponseInvalid) != DataEditChecks.None)
                {
                    dlitThis = DataLogItemTypes.ErrorResponseInvalid;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                }
                return ResponseValids.Invalid;
            }

            // A refused response is always counted; it only becomes a failure under Clean with
            // ResponseRefusedAsInvalid, and otherwise the checks below still run.
            if (questResponse.RefuseInput)
            {
                ResponseRefused++;
                if ((drqc.DataEditChecks & DataEditChecks.ResponseRefused) != DataEditChecks.None)
                {
                    dlitThis = DataLogItemTypes.ErrorResponseRefused;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                }
                if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                {
                    if ((drqc.DataEditChecks & DataEditChecks.ResponseRefusedAsInvalid) != DataEditChecks.None)
                    {
                        return ResponseValids.Refused;
                    }
                }
            }
            // A response without text is treated as unallocated.
            if (questResponse.Text == null || questResponse.Text == "")
            {
                ResponseUnallocated++;
                if ((drqc.DataEditChecks & DataEditChecks.ResponseUnallocated) != DataEditChecks.None)
                {
                    dlitThis = DataLogItemTypes.ErrorResponseUnallocated;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                }
                if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                {
                    if ((drqc.DataEditChecks & DataEditChecks.ResponseUnallocatedAsInvalid) != DataEditChecks.None)
                    {
                        return ResponseValids.Unallocated;
                    }
                }
            }
            // ignoreFilter had to go in because several sample companies have wrongly set that if False, the check is made.
            Boolean isFiltered = false;
            // A response-level base filter that is false filters the response, and the question's
            // response filters are then not looked at.
            if (questResponse.BaseFilter != null && !IsFilterTrue (drqc, AllTexts.INF_Entry_Filters, questResponse.BaseFilter, ref dlitThis))
            {
                isFiltered = true;
            }
            else if (qe.HasFiltersApplied && !questResponse.IgnoreFilter)
            {
                // Response filters link this response to the same number in another entry.
                // Responses filters it out unless that entry's answer includes it, and
                // NotResponses filters it out if it does. With a base answer of '2 4', response 3
                // is filtered under Responses and kept under NotResponses.
                foreach (BaseFilter bf in qe.FiltersApplied.BaseList)
                {
                    if (bf.FilterType == FilterTypes.Responses || bf.FilterType == FilterTypes.NotResponses)
                    {
                        // The base entry is found again by name, with the previous position passed
                        // in and the result kept on the filter. 0 or less means the entry is gone,
                        // which is logged as a project change and filters the response.
                        bf.LastBase1 = this.EntryCollection.EntryFindEntryBase1 (bf.BaseName, bf.LastBase1);
                        if (bf.LastBase1 <= 0)
                        {
                            dlitThis = DataLogItemTypes.AbortProjectChanged;
                            dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                            isFiltered = true;
                        }
                        else
                        {
                            Int32 dataColumn = ColumnsInData[bf.LastBase1 - 1];
                            Entry entry = this.EntryCollection[bf.LastBase1 - 1];
                            Boolean foundResponse = false;
                            // Only single and multi base entries can contain the number; for any
                            // other type the response counts as not found.
                            if (entry.AnswerType == AnswerType.Single)
                            {
                                if (drqc.DataRow[dataColumn] != DBNull.Value)
                                {
                                    foundResponse = (Int32) drqc.DataRow[dataColumn] == ResponseNumber;
                                }
                            }
                            else if (entry.AnswerType == AnswerType.Multi)
                            {
                                if (drqc.DataRow[dataColumn] != DBNull.Value)
                                {
                                    Int32[] mChosen = DataConvert.GetMultiIntFromDataQuick ((String) drqc.DataRow[dataColumn]);
                                    foreach (Int32 response in mChosen)
                                    {
                                        if (response == ResponseNumber)
                                        {
                                            foundResponse = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (bf.FilterType == FilterTypes.Responses && !foundResponse)
                            {
                                isFiltered = true;
                            }
                            if (bf.FilterType == FilterTypes.NotResponses && foundResponse)
                            {
                                isFiltered = true;
                            }
                        }
                    }
                }
            }
            if (isFiltered)
            {
                ResponseFiltered++;
                if ((drqc.DataEditChecks & DataEditChecks.ResponseFiltered) != DataEditChecks.None)
                {
                    dlitThis = DataLogItemTypes.ErrorResponseFiltered;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qe, subString);
                }
                // A filtered response is always counted but only fails under Clean.
                if ((drqc.DataEditChecks & DataEditChecks.Clean) != DataEditChecks.None)
                {
                    return ResponseValids.Filtered;
                }
            }
            return ResponseValids.Valid;
        }
        /// <summary>
        /// True when a whole-entry filter on the question or variable excludes it: a WholeEntry
        /// filter that is false, or a NotWholeEntry filter that is true. The first such filter
        /// returns. Response-level filters are handled in CheckResponse, and other entry types are
        /// never filtered.
        /// </summary>
        public Boolean IsFiltered (DataRecordQuestionCheck drqc, ref DataLogItemTypes dlitThis)
        {
            if (drqc.Entry.IsQuestionOrVariable)
            {
                QueVarEntry qve = (QueVarEntry)drqc.Entry;
                if (qve.HasFiltersApplied)
                {
                    foreach (BaseFilter bf in qve.FiltersApplied.BaseList)
                    {
                        if (bf.FilterType == FilterTypes.WholeEntry)
                        {
                            if (!IsFilterTrue (drqc, AllTexts.INF_Entry_Filters, bf, ref dlitThis))
                            {
                                return true;
                            }
                        }
                        else if (bf.FilterType == FilterTypes.NotWholeEntry)
                        {
                            if (IsFilterTrue (drqc, AllTexts.INF_Entry_Filters, bf, ref dlitThis))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reads the stored value of the filter entry named by bf from the current row, and an
        /// empty cell counts as false. The value is whatever the row holds now. For a filter later
        /// in entry order, that is its value from before this CheckSerialRaw pass. A missing filter
        /// entry logs AbortProjectChanged and returns false, and so does any exception.
        /// </summary>
        public Boolean IsFilterTrue (DataRecordQuestionCheck drqc, String sExtra, BaseFilter bf, ref DataLogItemTypes dlitThis)
        {
            try
            {
                bf.LastBase1 = this.EntryCollection.EntryFindEntryBase1 (bf.BaseName, bf.LastBase1);
                if (bf.LastBase1 <= 0)
                {
                    dlitThis = DataLogItemTypes.AbortProjectChanged;
                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, sExtra);
                    return false;
                }
                // The position found is base 1, so the entry's column is at position - 1 in
                // ColumnsInData.
                Int32 dataColumn = ColumnsInData[bf.LastBase1 - 1];
                return (drqc.DataRow[dataColumn] != DBNull.Value) && ((Boolean)drqc.DataRow[dataColumn]);
            }
            catch (Exception exc)
            {
                dlitThis = DataLogItemTypes.ErrorRawException;
                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, sExtra, exc);
            }
            return false;
        }
        /// <summary>
        /// Evaluates a definition list for the current row. rejectNeeded carries state across a
        /// series of calls: a passing definition clears it, and a special reject test returns its
        /// current value. A reject response is therefore true only if no earlier definition in the
        /// series passed. An empty list is false, and a list of one entry test is evaluated
        /// directly.
        /// </summary>
        public Boolean IsDefinitionTrue (DataRecordQuestionCheck drqc, String sExtra, DefTestCollection dtc, ref Boolean rejectNeeded, ref DataLogItemTypes dlitThis)
        {
            Boolean passedDef;
            Boolean calculatedReject = false;
            try
            {
                if (dtc.Count == 0)
                {
                    return false;
                }
                if (dtc.Count == 1)
                {
                    if (dtc[0].TestRefersToEntry || dtc[0].TestRefersToEntryCompare)
                    {
                        passedDef = IsTestTrue (drqc, sExtra, dtc[0], ref dlitThis);
                        if (passedDef)
                        {
                            rejectNeeded = false;
                        }
                        return passedDef;
                    }
                }

                //Entries are in reverse polish form -  e.g. (A AND B) OR (C AND D) <=> C D AND A B AND OR
                Stack<Object> dsPolish = new Stack<Object> ();
                // The list is read in stored order with no precedence. Operators are pushed, and
                // each operand pops the waiting operator and combines with the value below it, so
                // 'A OR B AND C' is evaluated as (A OR B) AND C. The false and Nothing pushed
                // first make a lone first operand simply stored.
                dsPolish.Push (false);
                dsPolish.Push (LogicOps.Nothing);

                foreach (DefTest dt in dtc)
                {
                    if (dt.TestIsOperator)
                    {
                        switch (dt.TestType)
                        {
                            case DefTestTypes.ControlAnd:
                                dsPolish.Push (LogicOps.And);
                                break;
                            case DefTestTypes.ControlOr:
                                dsPolish.Push (LogicOps.Or);
                                break;
                        }
                    }
                    else
                    {
                        // An open bracket pushes Nothing or Not. Not is applied when the next
                        // operand arrives. The matching close pops the bracket's result and
                        // applies the operator that was waiting before the bracket. For A AND (B
                        // OR C), the stack after C holds A, And and B OR C, and the close combines
                        // them.
                        if (dt.TestIsOpen)
                        {
                            switch (dt.TestType)
                            {
                                case DefTestTypes.ControlNotOpen:
                                    dsPolish.Push (LogicOps.Not);
                                    break;

                                case DefTestTypes.ControlOpen:
                                    dsPolish.Push (LogicOps.Nothing);
                                    break;
                            }
                        }
                        else
                        {
                            passedDef = false;
                            // Special tests: the reject test takes the current rejectNeeded and
                            // notes that a reject was evaluated; true and false are constants.
                            if (dt.TestIsSpecial)
                            {
                                switch (dt.TestType)
                                {
                                    case DefTestTypes.ControlSpecialReject:
                                        passedDef = rejectNeeded;
                                        calculatedReject = true;
                                        break;

                                    case DefTestTypes.ControlSpecialTrue:
                                        passedDef = true;
                                        break;

                                    case DefTestTypes.ControlSpecialFalse:
                                        passedDef = false;
                                        break;
                                }
                            }
                            if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                            {
                                passedDef = IsTestTrue (drqc, sExtra, dt, ref dlitThis);
                            }

                            Boolean answer;
                            // A close test uses the bracket's value from the stack instead of its
                            // own result.
                            if (dt.TestIsClose)
                            {
                                answer = (Boolean)dsPolish.Pop ();
                            }
                            else
                            {
                                answer = passedDef;
                            }
                            LogicOps op = (LogicOps)dsPolish.Pop ();
                            if (op == LogicOps.Nothing)
                            {
                                dsPolish.Push (answer);
                            }
                            else if (op == LogicOps.Not)
                            {
                                dsPolish.Push (!answer);
                            }
                            else if (op == LogicOps.And)
                            {
                                Boolean other = (Boolean)dsPolish.Pop ();
                                dsPolish.Push (answer && other);
                            }
                            else if (op == LogicOps.Or)
                            {
                                Boolean other = (Boolean)dsPolish.Pop ();
                                dsPolish.Push (answer || other);
                            }
                        }
                    }
                }
                passedDef = (Boolean)dsPolish.Pop ();
            }
            catch (Exception exc)
            {
                dlitThis = DataLogItemTypes.ErrorRawException;
                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, sExtra, exc);
                // Any failure, such as a value where an operator is expected on the stack, logs
                // the exception and gives false.
                passedDef = false;
            }
            // After a reject test, rejectNeeded is set true whatever the result; otherwise a
            // passing definition clears it.
            if (calculatedReject)
            {
                rejectNeeded = true;
            }
            else
                if (passedDef)
            {
                rejectNeeded = false;
            }
            return passedDef;
        }
        /// <summary>
        /// Evaluates one test against the current row. TestIsPositive sets the sense: each branch
        /// returns TestIsPositive when its condition holds and the opposite otherwise, so a
        /// negative OneValue test is true when the value differs. Columns are resolved once and
        /// cached on the test.
        /// </summary>
        public Boolean IsTestTrue (DataRecordQuestionCheck drqc, String sExtra, DefTest dt, ref DataLogItemTypes dlitThis)
        {
            try
            {
                if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                {
                    Int32 dataColumn = -1;
                    Int32 dataColumnCompare = -1;
                    Entry entry = null;
                    Entry entryCompare = null;

                    DefTestEntry dte = (DefTestEntry)dt;

                    // DataColumnBase1 caches the resolved column plus 1, so 0 (giving -1 here)
                    // means not resolved yet. The serial name maps straight to column 1.
                    dataColumn = dte.DataColumnBase1 - 1;
                    if (dataColumn < 0)
                    {
                        if (General.IsSerialName (dte.EntryName))
                        {
                            dataColumn = 1;
                        }
                        else
                        {
                            dte.LastBase1 = this.EntryCollection.EntryFindEntryBase1 (dte.EntryName, dte.LastBase1);
                            if (dte.LastBase1 <= 0)
                            {
                                dlitThis = DataLogItemTypes.AbortProjectChanged;
                                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, sExtra);
                                return false;
                            }
                            dataColumn = ColumnsInData[dte.LastBase1 - 1];
                        }
                        dte.DataColumnBase1 = dataColumn + 1;
                    }
                    // ecInColumn gives the entry behind the column, including the serial entry for
                    // column 1.
                    entry = ecInColumn[dataColumn];
                    if (dt.TestRefersToEntryCompare)
                    {
                        DefTestValueCompare dtvc = (DefTestValueCompare)dt;

                        dataColumnCompare = dtvc.CompareDataColumnBase1 - 1;
                        if (dataColumnCompare < 0)
                        {
                            if (General.IsSerialName (dtvc.CompareEntryName))
                            {
                                dataColumnCompare = 1;
                            }
                            else
                            {
                                dtvc.CompareLastBase1 = this.EntryCollection.EntryFindEntryBase1 (dtvc.CompareEntryName, dtvc.CompareLastBase1);
                                if (dtvc.CompareLastBase1 <= 0)
                                {
                                    dlitThis = DataLogItemTypes.AbortProjectChanged;
                                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, sExtra);
                                    return false;
                                }
                                dataColumnCompare = ColumnsInData[dtvc.CompareLastBase1 - 1];
                            }
                            dtvc.CompareDataColumnBase1 = dataColumnCompare + 1;
                        }
                        entryCompare = ecInColumn[dataColumnCompare];
                    }

                    if (dt.TestRefersToEntry)
                    {
                        // Filters hold booleans, with empty meaning false. Empty is positive when
                        // the filter is not true. OneValue with a non-zero value is positive when
                        // the filter is true, and with 0 when it is not.
                        if (entry.EntryType == EntryTypes.Filter)
                        {
                            switch (dt.TestType)
                            {
                                case DefTestTypes.Empty:
                                    if (drqc.DataRow[dataColumn] != DBNull.Value && (Boolean)drqc.DataRow[dataColumn])
                                    {
                                        break;
                                    }
                                    return dte.TestIsPositive;

                                case DefTestTypes.OneValue:
                                    if ((((DefTestValue)dte).TestValue) != 0)
                                    {
                                        if (drqc.DataRow[dataColumn] != DBNull.Value && (Boolean)drqc.DataRow[dataColumn])
                                        {
                                            return dte.TestIsPositive;
                                        }
                                    }
                                    else
                                    {
                                        if (drqc.DataRow[dataColumn] == DBNull.Value || !(Boolean)drqc.DataRow[dataColumn])
                                        {
                                            return dte.TestIsPositive;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (entry.AnswerType)
                            {
                                // Single answers use 0 for empty, so Empty means no answer, and a
                                // Range such as 2 to 4 compares the response number.
                                case AnswerType.Single:
                                    Int32 answer = 0;
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        answer = (Int32)drqc.DataRow[dataColumn];
                                    }
                                    switch (dt.TestType)
                                    {
                                        case DefTestTypes.Empty:
                                            if (answer == 0)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.OneValue:
                                            if (answer == ((DefTestValue)dte).TestValue)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.GreaterThan:
                                            if (answer > ((DefTestValue)dte).TestValue)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.LessThan:
                                            if (answer < ((DefTestValue)dte).TestValue)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.Range:
                                            if (answer >= (((DefTestValue)dte).TestValue) && (answer <= ((DefTestValue)dte).TestValueHigh))
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;
                                    }
                                    return !dte.TestIsPositive;

                                // Multi tests pass if any chosen response satisfies them:
                                // GreaterThan 3 on '1 5' passes because of 5. SingleCoded needs
                                // exactly one response and MultiCoded more than one.
                                case AnswerType.Multi:
                                    Int32 cAnswers = 0;
                                    Int32[] multiAnswers = null;
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        multiAnswers = DataConvert.GetMultiIntFromDataQuick ((String)drqc.DataRow[dataColumn]);
                                        cAnswers = multiAnswers.Length;
                                    }

                                    switch (dt.TestType)
                                    {
                                        case DefTestTypes.Empty:
                                            if (cAnswers == 0)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.OneValue:
                                            if (multiAnswers != null)
                                            {
                                                foreach (Int32 thisAnswer in multiAnswers)
                                                {
                                                    if (thisAnswer == ((DefTestValue)dte).TestValue)
                                                    {
                                                        return dte.TestIsPositive;
                                                    }
                                                }
                                            }
                                            break;

                                        case DefTestTypes.GreaterThan:
                                            if (multiAnswers != null)
                                            {
                                                foreach (Int32 thisAnswer in multiAnswers)
                                                {
                                                    if (thisAnswer > ((DefTestValue)dte).TestValue)
                                                    {
                                                        return dte.TestIsPositive;
                                                    }
                                                }
                                            }
                                            break;

                                        case DefTestTypes.LessThan:
                                            if (multiAnswers != null)
                                            {
                                                foreach (Int32 thisAnswer in multiAnswers)
                                                {
                                                    if (thisAnswer < ((DefTestValue)dte).TestValue)
                                                    {
                                                        return dte.TestIsPositive;
                                                    }
                                                }
                                            }
                                            break;

                                        case DefTestTypes.Range:
                                            if (multiAnswers != null)
                                            {
                                                foreach (Int32 thisAnswer in multiAnswers)
                                                {
                                                    if ((thisAnswer >= ((DefTestValue)dte).TestValue) && (thisAnswer <= ((DefTestValue)dte).TestValueHigh))
                                                    {
                                                        return dte.TestIsPositive;
                                                    }
                                                }
                                            }
                                            break;

                                        case DefTestTypes.SingleCoded:
                                            if (cAnswers == 1)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.MultiCoded:
                                            if (cAnswers > 1)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;
                                    }
                                    return !dte.TestIsPositive;

                                case AnswerType.Integer:
                                case AnswerType.Date:
                                case AnswerType.Time:
                                    // Integer, Date and Time are compared as MRlong, dates as
                                    // YYYYMMDD and times as HHMMSS (14:05:09 is 140509), so test
                                    // values must use the same form. An empty cell keeps the
                                    // default MRlong, which the NotValid test checks through
                                    // IsValid.
                                    MRlong answerli = new MRlong ();    // Int32 gets a little complicated because <EMPTY> differs from <NotValid>
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        if (entry.AnswerType == AnswerType.Integer)
                                        {
                                            answerli = (MRlong)(Int64)drqc.DataRow[dataColumn];
                                        }
                                        else if (entry.AnswerType == AnswerType.Date)
                                        {
                                            DateTime dtAnswer = (DateTime)drqc.DataRow[dataColumn];
                                            answerli = (MRlong)((Int64)dtAnswer.Year * 10000L + (Int64)dtAnswer.Month * 100L + (Int64)dtAnswer.Day);
                                        }
                                        else if (entry.AnswerType == AnswerType.Time)
                                        {
                                            DateTime dtAnswer = (DateTime)drqc.DataRow[dataColumn];
                                            answerli = (MRlong)((Int64)dtAnswer.Hour * 10000L + (Int64)dtAnswer.Minute * 100L + (Int64)dtAnswer.Second);
                                        }
                                    }
                                    switch (dt.TestType)
                                    {
                                        case DefTestTypes.OneValue:
                                            if (answerli == (MRlong)((DefTestValue)dte).TestValue)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.GreaterThan:
                                            if (answerli > (MRlong)((DefTestValue)dte).TestValue)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.LessThan:
                                            if (answerli < (MRlong)((DefTestValue)dte).TestValue)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.Range:
                                            if (answerli >= (MRlong)((DefTestValue)dte).TestValue && (answerli <= (MRlong)((DefTestValue)dte).TestValueHigh))
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.Empty:
                                            if (answerli == (MRlong)0L)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.NotValid:
                                            if (answerli.IsValid == false)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;
                                    }
                                    return !dte.TestIsPositive;

                                case AnswerType.Float:
                                    // Float values are compared as MRdouble in the same way, and
                                    // Empty compares with 0.
                                    MRdouble answermrdb = new MRdouble ();     // Int32 gets a little complicated because <EMPTY> differs from <NotValid>
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        answermrdb = (MRdouble)(double)drqc.DataRow[dataColumn];
                                    }
                                    switch (dt.TestType)
                                    {
                                        case DefTestTypes.OneValue:
                                            if (answermrdb == (MRdouble)((DefTestValue)dte).TestValueFloat)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.GreaterThan:
                                            if (answermrdb > (MRdouble)((DefTestValue)dte).TestValueFloat)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.LessThan:
                                            if (answermrdb < (MRdouble)((DefTestValue)dte).TestValueFloat)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.Range:
                                            if (answermrdb >= (MRdouble)((DefTestValue)dte).TestValueFloat && (answermrdb <= (MRdouble)((DefTestValue)dte).TestValueHighFloat))
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.Empty:
                                            if (answermrdb == (MRdouble)0L)      // Empty is zero
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        case DefTestTypes.NotValid:
                                            if (answermrdb.IsValid == false)      // NotValid is NaN
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;
                                    }
                                    return !dte.TestIsPositive;

                                case AnswerType.Character:
                                case AnswerType.Verbatim:
                                    String answerch = "";
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        answerch = (String)drqc.DataRow[dataColumn];
                                    }
                                    switch (dt.TestType)
                                    {
                                        case DefTestTypes.Empty:
                                            if (answerch.Length == 0)
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;

                                        // Case sensitivity follows the entry being checked
                                        // (drqc.Entry), not the tested entry. With no current
                                        // entry the compare ignores case.
                                        case DefTestTypes.OneValue:
                                            Boolean ignoreCase = false;
                                            if (drqc.Entry == null)
                                            {
                                                ignoreCase = true;
                                            }
                                            else if (drqc.Entry.IsQuestionOrVariable)
                                            {
                                                ignoreCase = ((QueVarEntry) drqc.Entry).IgnoreCase;
                                            }
                                            if (String.Compare (answerch, ((DefTestCharacter)dte).TestString, ignoreCase) == 0)    // No wildcards.
                                            {
                                                return dte.TestIsPositive;
                                            }
                                            break;
                                    }
                                    return !dte.TestIsPositive;
                            }
                        }
                    }
                    else if (dt.TestRefersToEntryCompare)
                    {
                        // Compares two entries. Single, Integer, Date and Time values are compared
                        // as MRlong; if either side is Float, both are converted to MRdouble. An
                        // empty Single counts as 0, and other empty types keep their default
                        // values.
                        Boolean isInteger = true;
                        MRlong answer1li = new MRlong ();
                        MRdouble answer1mrdb = new MRdouble ();
                        if (entry.AnswerType == AnswerType.Single)
                        {
                            Int32 answer = 0;
                            if (drqc.DataRow[dataColumn] != DBNull.Value)
                            {
                                answer = (Int32) drqc.DataRow[dataColumn];
                            }
                            answer1li = new MRlong (answer);
                        }
                        else if (drqc.DataRow[dataColumn] != DBNull.Value)
                        {
                            if (entry.AnswerType == AnswerType.Integer)
                            { 
                                answer1li = (MRlong) (Int64) drqc.DataRow[dataColumn];
                            }
                            else if (entry.AnswerType == AnswerType.Date)
                            {
                                DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumn];
                                answer1li = (MRlong) ((Int64) dtAnswer.Year * 10000L + (Int64) dtAnswer.Month * 100L + (Int64) dtAnswer.Day);
                            }
                            else if (entry.AnswerType == AnswerType.Time)
                            {
                                DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumn];
                                answer1li = (MRlong) ((Int64) dtAnswer.Hour * 10000L + (Int64) dtAnswer.Minute * 100L + (Int64) dtAnswer.Second);
                            }
                            else if (entry.AnswerType == AnswerType.Float)
                            {
                                answer1mrdb = (MRdouble) (double) drqc.DataRow[dataColumn];
                                isInteger = false;
                            }
                        }
                        Boolean isInteger2 = true;
                        MRlong answer2li = new MRlong ();
                        MRdouble answer2mrdb = new MRdouble ();
                        if (entryCompare.AnswerType == AnswerType.Single)
                        {
                            Int32 answer = 0;
                            if (drqc.DataRow[dataColumnCompare] != DBNull.Value)
                            {
                                answer = (Int32) drqc.DataRow[dataColumnCompare];
                            }
                            answer2li = new MRlong (answer);
                        }
                        // Int32 gets a little complicated because <EMPTY> differs from <NotValid>
                        if (drqc.DataRow[dataColumnCompare] != DBNull.Value)
                        {
                            if (entryCompare.AnswerType == AnswerType.Integer)
                            { 
                                answer2li = (MRlong) (Int64) drqc.DataRow[dataColumnCompare];
                            }
                            else if (entryCompare.AnswerType == AnswerType.Date)
                            {
                                DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumnCompare];
                                answer2li = (MRlong) ((Int64) dtAnswer.Year * 10000L + (Int64) dtAnswer.Month * 100L + (Int64) dtAnswer.Day);
                            }
                            else if (entryCompare.AnswerType == AnswerType.Time)
                            {
                                DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumnCompare];
                                answer2li = (MRlong) ((Int64) dtAnswer.Hour * 10000L + (Int64) dtAnswer.Minute * 100L + (Int64) dtAnswer.Second);
                            }
                            else if (entryCompare.AnswerType == AnswerType.Float)
                            {
                                answer2mrdb = (MRdouble) (Double) drqc.DataRow[dataColumnCompare];
                                isInteger2 = false;
                            }
                        }
                        if (isInteger && isInteger2)
                        {
                            Boolean passTheTest = false;
                            if (dt.TestType == DefTestTypes.CompareGreaterThan)
                            {
                                passTheTest = answer1li > answer2li;
                            }
                            else if (dt.TestType == DefTestTypes.CompareLessThan)
                            {
                                passTheTest = answer1li < answer2li;
                            }
                            else if (dt.TestType == DefTestTypes.CompareEqualTo)
                            {
                                passTheTest = answer1li == answer2li;
                            }
                            if (passTheTest)
                            {
                                return dte.TestIsPositive;
                            }
                        }
                        else
                        {
                            if (isInteger)
                            {
                                answer1mrdb = (MRdouble) answer1li;
                            }
                            if (isInteger2)
                            {
                                answer2mrdb = (MRdouble)answer2li;
                            }
                            Boolean passTheTest = false;
                            if (dt.TestType == DefTestTypes.CompareGreaterThan)
                            {
                                passTheTest = answer1mrdb > answer2mrdb;
                            }
                            else if (dt.TestType == DefTestTypes.CompareLessThan)
                            {
                                passTheTest = answer1mrdb < answer2mrdb;
                            }
                            else if (dt.TestType == DefTestTypes.CompareEqualTo)
                            {
                                passTheTest = answer1mrdb == answer2mrdb;
                            }
                            if (passTheTest)
                            {
                                return dte.TestIsPositive;
                            }
                        }
                    }
                    // Reached when no branch above returned a match.
                    return !dte.TestIsPositive;
                }
            }
            catch (Exception exc)
            {
                dlitThis = DataLogItemTypes.ErrorRawException;
                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, drqc.Entry, sExtra, exc);
            }
            return false;
        }
        /// <summary>
        /// Evaluates an arithmetic definition for the current row with the same left-to-right stack
        /// as IsDefinitionTrue, without operator precedence: 'A + B * 2' with A = 3 and B = 4 gives
        /// (3 + 4) * 2 = 14. Operands can be constants, entry values (dates as YYYYMMDD, times as
        /// HHMMSS), response counts, response scores, or a minimum or maximum over several entries.
        /// </summary>
        public MRdouble GetDefinitionArith (DataRecordQuestionCheck drqc, String sExtra, DefArithCollection dac, ref DataLogItemTypes dlitThis)
        {
            QueVarEntry qve = (QueVarEntry)drqc.Entry;
            MRdouble mrdbRetVal;
            try
            {
                Stack<Object> dsPolish = new Stack<Object>();
                // Starting with 0 and Nothing makes the first operand simply stored.
                MRdouble mrzero = new MRdouble (0.0);
                dsPolish.Push (mrzero);
                dsPolish.Push (ArithOps.Nothing);
                foreach (DefArith da in dac)
                {
                    if (da.ArithIsOperator)
                    {
                        switch (da.ArithType)
                        {
                            case DefArithTypes.ControlPlus:
                                dsPolish.Push (ArithOps.Plus);
                                break;
                            case DefArithTypes.ControlMinus:
                                dsPolish.Push (ArithOps.Minus);
                                break;
                            case DefArithTypes.ControlTimes:
                                dsPolish.Push (ArithOps.Times);
                                break;
                            case DefArithTypes.ControlDivide:
                                dsPolish.Push (ArithOps.Divide);
                                break;
                        }
                    }
                    else
                    {
                        if (da.ArithType == DefArithTypes.ControlOpen)
                        {
                            dsPolish.Push (ArithOps.Nothing);
                        }
                        else
                        {
                            MRdouble arithValue = new MRdouble ();
                            if (da.ArithType == DefArithTypes.ValueConstant)
                            {
                                arithValue = ((DefArithValueConstant) da).ArithConstant;
                            }
                            else if (da.ArithType == DefArithTypes.ValueEntry)
                            {
                                DefArithEntry dae = (DefArithEntry) da;
                                Int32 dataColumn = -1;
                                Entry entry = null;

                                if (General.IsSerialName (dae.EntryName))
                                {
                                    dataColumn = 1;
                                    entry = PdpForData.MakeSerialEntry ();
                                }
                                else
                                {
                                    dae.LastBase1 = this.EntryCollection.EntryFindEntryBase1 (dae.EntryName, dae.LastBase1);
                                    if (dae.LastBase1 <= 0)
                                    {
                                        dlitThis = DataLogItemTypes.AbortProjectChanged;
                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qve, sExtra);
                                        // A missing entry returns the current operand value at
                                        // once and leaves the rest of the definition unevaluated.
                                        return arithValue;
                                    }
                                    dataColumn = ColumnsInData[dae.LastBase1 - 1];
                                    entry = this.EntryCollection[dae.LastBase1 - 1];
                                }

                                // An empty Single counts as 0, while empty Integer, Date, Time and
                                // Float values stay as the default MRdouble.
                                if (entry.AnswerType == AnswerType.Single)
                                {
                                    Int32 answer = 0;
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        answer = (Int32) drqc.DataRow[dataColumn];
                                    }
                                    arithValue = (MRdouble) (Int64) answer;
                                }
                                else if (entry.AnswerType == AnswerType.Integer)
                                {
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        arithValue = (MRdouble) (MRlong) (Int64) drqc.DataRow[dataColumn];
                                    }
                                }
                                else if (entry.AnswerType == AnswerType.Date)
                                {
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumn];
                                        arithValue = (MRdouble) ((Int64) dtAnswer.Year * 10000L + (Int64) dtAnswer.Month * 100L + (Int64) dtAnswer.Day);
                                    }
                                }
                                else if (entry.AnswerType == AnswerType.Time)
                                {
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumn];
                                        arithValue = (MRdouble) ((Int64) dtAnswer.Hour * 10000L + (Int64) dtAnswer.Minute * 100L + (Int64) dtAnswer.Second);
                                    }
                                }
                                else if (entry.AnswerType == AnswerType.Float)
                                {
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        arithValue = (MRdouble) (Double) drqc.DataRow[dataColumn];
                                    }
                                }
                            }
                            else if (da.ArithType == DefArithTypes.FunctionCount)
                            {
                                // Count gives the number of responses chosen in a multi entry, 0
                                // when empty. For other answer types the operand keeps its default
                                // value.
                                DefArithEntry dae = (DefArithEntry)da;
                                dae.LastBase1 = PdpForData.Entries.EntryFindEntryBase1 (dae.EntryName, dae.LastBase1);
                                if (dae.LastBase1 <= 0)
                                {
                                    dlitThis = DataLogItemTypes.AbortProjectChanged;
                                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qve, sExtra);
                                    return arithValue;
                                }
                                Int32 dataColumn = ColumnsInData[dae.LastBase1 - 1];
                                Entry entry = this.EntryCollection[dae.LastBase1 - 1];
                                if (entry.AnswerType == AnswerType.Multi)
                                {
                                    Int32 answer = 0;
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        answer = DataConvert.GetMultiIntFromDataQuick ((String)drqc.DataRow[dataColumn]).Length;
                                    }
                                    arithValue = new MRdouble(answer);
                                }
                            }
                            else if (da.ArithType == DefArithTypes.FunctionScore)
                            {
                                // Score: for a single answer, the Score of the chosen response.
                                // For a multi, the Score of the first chosen response, in stored
                                // order, that has one. Responses whose Score is NaN are skipped.
                                DefArithEntry dae = (DefArithEntry)da;
                                dae.LastBase1 = PdpForData.Entries.EntryFindEntryBase1 (dae.EntryName, dae.LastBase1);
                                if (dae.LastBase1 <= 0)
                                {
                                    dlitThis = DataLogItemTypes.AbortProjectChanged;
                                    dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qve, sExtra);
                                    return arithValue;
                                }
                                Int32 dataColumn = ColumnsInData[dae.LastBase1 - 1];
                                Entry entry = this.EntryCollection[dae.LastBase1 - 1];
                                QueVarEntry qveScore = (QueVarEntry) entry;
                                if (entry.AnswerType == AnswerType.Single)
                                {
                                    Int32 answer = 0;
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        answer = (Int32) drqc.DataRow[dataColumn];
                                    }
                                    if (answer > 0 && qveScore.HasOnePlusResponses)
                                    {
                                        foreach (Response resp in qveScore.ResponseList)
                                        {
                                            if (resp.ResponseNumber == answer && !double.IsNaN (resp.Score))
                                            {
                                                arithValue = new MRdouble(resp.Score);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (entry.AnswerType == AnswerType.Multi)
                                {
                                    Int32 cAnswers = 0;
                                    Int32[] multiAnswers = null;
                                    if (drqc.DataRow[dataColumn] != DBNull.Value)
                                    {
                                        multiAnswers = DataConvert.GetMultiIntFromDataQuick ((String)drqc.DataRow[dataColumn]);
                                        cAnswers = multiAnswers.Length;
                                    }
                                    if (multiAnswers != null && cAnswers > 0 && qveScore.HasOnePlusResponses)
                                    {
                                        Boolean notDone = true;
                                        foreach (Int32 thisAnswer in multiAnswers)
                                        {
                                            foreach (Response resp in qveScore.ResponseList)
                                            {
                                                if (resp.ResponseNumber == thisAnswer)
                                                {
                                                    if (!double.IsNaN (resp.Score))
                                                    {
                                                        arithValue = new MRdouble(resp.Score);
                                                        notDone = false;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (!notDone)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else if (da.ArithIsMinMax)
                            {
                                // Min or Max over the listed entries: invalid values are skipped
                                // and the first valid value starts the result. An empty Single is
                                // taken as 0.
                                arithValue = new MRdouble ();
                                DefArithMinMax damm = (DefArithMinMax)da;
                                foreach (DefArithMMEntry dae in damm.EntryNames)
                                {
                                    dae.LastBase1 = PdpForData.Entries.EntryFindEntryBase1 (dae.EntryName, dae.LastBase1);
                                    if (dae.LastBase1 <= 0)
                                    {
                                        dlitThis = DataLogItemTypes.AbortProjectChanged;
                                        dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qve, sExtra);
                                        return arithValue;
                                    }
                                    Int32 dataColumn = ColumnsInData[dae.LastBase1 - 1];
                                    Entry entry = this.EntryCollection[dae.LastBase1 - 1];

                                    MRdouble testValue = new MRdouble ();
                                    if (entry.AnswerType == AnswerType.Single) 
                                    {
                                        Int32 answer = 0;
                                        if (drqc.DataRow[dataColumn] != DBNull.Value)
                                        {
                                            answer = (Int32) drqc.DataRow[dataColumn];
                                        }
                                        testValue = (MRdouble) (Int64) answer;
                                    }
                                    else if (entry.AnswerType == AnswerType.Integer)
                                    {
                                        if (drqc.DataRow[dataColumn] != DBNull.Value)
                                        {
                                            testValue = (MRdouble) (MRlong) (Int64) drqc.DataRow[dataColumn];
                                        }
                                    }
                                    else if (entry.AnswerType == AnswerType.Date)
                                    {
                                        if (drqc.DataRow[dataColumn] != DBNull.Value)
                                        {
                                            DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumn];
                                            testValue = (MRdouble) ((Int64) dtAnswer.Year * 10000L + (Int64) dtAnswer.Month * 100L + (Int64) dtAnswer.Day);
                                        }
                                    }
                                    else if (entry.AnswerType == AnswerType.Time)
                                    {
                                        if (drqc.DataRow[dataColumn] != DBNull.Value)
                                        {
                                            DateTime dtAnswer = (DateTime) drqc.DataRow[dataColumn];
                                            testValue = (MRdouble) ((Int64) dtAnswer.Hour * 10000L + (Int64)  dtAnswer.Minute * 100L + (Int64) dtAnswer.Second);
                                        }
                                    }
                                    else if (entry.AnswerType == AnswerType.Float)
                                    {
                                        if (drqc.DataRow[dataColumn] != DBNull.Value)
                                        {
                                            testValue = (MRdouble) (Double) drqc.DataRow[dataColumn];
                                        }
                                    }

                                    if (testValue.IsValid)
                                    {
                                        if (arithValue.IsValid)
                                        {
                                            if (da.ArithType == DefArithTypes.FunctionMin)
                                            {
                                                if (testValue < arithValue)
                                                {
                                                    arithValue = testValue;
                                                }
                                            }
                                            else if (da.ArithType == DefArithTypes.FunctionMax)
                                            {
                                                if (testValue > arithValue)
                                                {
                                                    arithValue = testValue;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            arithValue = testValue;
                                        }
                                    }
                                }
                            }
                            MRdouble answer2;
                            if (da.ArithType == DefArithTypes.ControlClose)
                            {
                                answer2 = (MRdouble)dsPolish.Pop ();
                            }
                            else
                            {
                                answer2 = arithValue;
                            }
                            // With UndefinedAsZero an invalid operand becomes 0, so a sum of 3 and
                            // an empty value gives 3.
                            if (!answer2.IsValid)       // Can be used in questionnaire scripts - '0' = all good.
                            {
                                if (qve.UndefinedAsZero)
                                {
                                    answer2 = new MRdouble(0.0);
                                }
                            }
                            // The operator waiting on the stack is applied with the value below it
                            // on the left: for A - B, B arrives with Minus on top and A below,
                            // giving A - B.
                            ArithOps op = (ArithOps) dsPolish.Pop ();
                            if (op == ArithOps.Nothing)
                            {
                                dsPolish.Push (answer2);
                            }
                            else if (op == ArithOps.Plus)
                            {
                                MRdouble other = (MRdouble) dsPolish.Pop ();
                                if (!other.IsValid)
                                {
                                    if (qve.UndefinedAsZero)
                                    {
                                        other = new MRdouble(0.0);
                                    }
                                }
                                dsPolish.Push (other + answer2);
                            }
                            else if (op == ArithOps.Minus)
                            {
                                MRdouble other = (MRdouble) dsPolish.Pop ();
                                if (!other.IsValid)         
                                {
                                    if (qve.UndefinedAsZero)
                                    {
                                        other = new MRdouble(0.0);
                                    }
                                }
                                dsPolish.Push (other - answer2);
                            }
                            else if (op == ArithOps.Times)
                            {
                                MRdouble other = (MRdouble) dsPolish.Pop ();
                                if (!other.IsValid)         
                                {
                                    if (qve.UndefinedAsZero)
                                    {
                                        other = new MRdouble(0.0);
                                    }
                                }
                                dsPolish.Push (other * answer2);
                            }
                            else if (op == ArithOps.Divide)
                            {
                                MRdouble other = (MRdouble)dsPolish.Pop ();
                                if (!other.IsValid)         
                                {
                                    if (qve.UndefinedAsZero)
                                    {
                                        other = new MRdouble(0.0);
                                    }
                                }
                                dsPolish.Push (other / answer2);
                            }
                        }
                    }
                }
                mrdbRetVal = (MRdouble) dsPolish.Pop ();
            }
            catch (Exception exc)
            {
                dlitThis = DataLogItemTypes.ErrorRawException;
                dlLog.AddItem (dlitThis, drqc.RawSerialDetail, qve, sExtra, exc);
                // On any exception the result is an Unset MRdouble, which does not pass the
                // ValidValue test in CheckSerialRaw.
                mrdbRetVal = new MRdouble (GeneralTypes.Unset);
            }
            return mrdbRetVal;
        }
        /// <summary>
        /// Edits a text to include the response selected in a preceding question.
        /// </summary>
        /// <param name="dr">Row of data</param>
        /// <param name="indexEntryBase1">Position of the entry holding the text, starting at 1</param>
        /// <param name="strOld">Original string</param>
        /// <param name="wholeText">Whether the whole text or only the carried forward values are returned</param>
        /// <returns>Edited string</returns>

        public String CarryForwardText (DataRow dr, Int32 indexEntryBase1, String strOld, Boolean wholeText)
        {
            String strNew = "";
            try
            {
                foreach (Match m in RegexStore.regexCarryForwardAll.Matches (strOld))
                {
                    if (m.Result ("${carry}") != "")
                    {
                        String response = m.Result ("${carry}");
                        // The first and last characters are stripped, so '[Q2 text]' yields 'Q2
                        // text', which is cut to 'Q2' at the space.
                        String reference = response.Substring (1,response.Length - 2);      // without the '[' ']'
                        Int32 space = reference.IndexOf (' ');
                        if (space >= 0)
                        {
                            reference = reference.Substring(0, space);
                        }
                        Int32 indexBase1 = PdpForData.EntryFindEntryBase1 (reference);

                        // Only earlier entries are replaced, which also stops a response text from
                        // referring back to its own entry.
                        if (indexBase1 > 0 && indexBase1 < indexEntryBase1)
                        {
                            if (!wholeText)
                            {
                                if (strNew.Length > 0)
                                {
                                    strNew += AllTexts.INF_Separator_Text;
                                }
                            }
                            strNew += CarryForwardValue (dr, indexBase1, wholeText);
                        }
                        else if (wholeText)
                        {
                            strNew += response;
                        }
                    }
                    else if (wholeText)
                    {
                        strNew += m.Result ("${rest}");
                    }
                }
            }
            catch
            {
                // A failure appends the error text to what was built so far instead of throwing.
                strNew += AllTexts.INF_Error_Text;
            }
            return strNew;
        }
        
        /// <summary>
        /// Turns the stored answer of the entry at indexBase1 into display text. An empty cell
        /// gives the no-response text, and filters give the true or false text. Singles and multis
        /// give response texts, and other types their formatted value, with dates and times in the
        /// current culture's short formats. Any failure returns the error text.
        /// </summary>
        private String CarryForwardValue (DataRow dr, Int32 indexBase1, Boolean wholeText)
        {
            try
            {
                Entry entry = PdpForData.Entries[indexBase1 - 1];
                Int32 dataColumn = ColumnsInData[indexBase1 - 1];
                Object objAnswer = dr[dataColumn];
                if (objAnswer == DBNull.Value)
                {
                    return AllTexts.INF_Responses_None;
                }
                if (entry.EntryType == EntryTypes.Filter)
                {
                    if ((Boolean)objAnswer)
                    {
                        return AllTexts.INF_Logic_True;
                    }
                    return AllTexts.INF_Logic_False;
                }
                if (entry.AnswerType == AnswerType.Single)
                {
                    QueVarEntry qve = (QueVarEntry)entry;
                    Int32 answered = (Int32)objAnswer;
                    Response resp = qve.ResponseList.GetResponseNumber (answered);
                    if (resp == null)
                    {
                        return AllTexts.INF_Responses_None;
                    }
                    // A response that routes to a character or verbatim question shows that
                    // question's stored answer instead of its own text.
                    if (resp.EntryType == EntryTypes.Question)
                    {
                        QuestionResponse qr = (QuestionResponse)resp;
                        if (qr.RoutingAfter != null)
                        {
                            if (qr.RoutingAfter.RoutingType == RoutingTypes.Question)
                            {
                                String textText = qr.RoutingAfter.RoutingText;
                                Int32 textIndexBase1 = PdpForData.EntryFindEntryBase1 (textText);
                                if (textIndexBase1 > 0)
                                {
                                    Entry textEntry = PdpForData.Entries[textIndexBase1 - 1];
                                    if (textEntry.AnswerType == AnswerType.Character || textEntry.AnswerType == AnswerType.Verbatim)
                                    {
                                        return CarryForwardValue (dr, textIndexBase1, wholeText);
                                    }
                                }
                            }
                        }
                    }
                    // Response texts that themselves contain a bracket are expanded, limited to
                    // entries before this one.
                    if (resp.Text.Contains ("["))
                    {
                        return CarryForwardText (dr, indexBase1, resp.Text, wholeText);
                    }
                    return resp.Text;
                }
                if (entry.AnswerType == AnswerType.Multi)
                {
                    QueVarEntry qve = (QueVarEntry)entry;
                    Int32[] answered = DataConvert.GetMultiIntFromDataQuick ((String)objAnswer);
                    if (answered.Length == 0)
                    {
                        return AllTexts.INF_Responses_None;
                    }
                    String result = "";
                    // Multi responses are joined with INF_Separator_Multi, and a number missing
                    // from the list adds the error text in its place.
                    foreach (Int32 resp in answered)
                    {
                        if (result.Length > 0)
                        {
                            result += AllTexts.INF_Separator_Multi;
                        }
                        Response respItem = qve.ResponseList.GetResponseNumber (resp);
                        if (respItem == null)
                        {
                            result += AllTexts.INF_Error_Text;
                        }
                        else
                        {
                            Boolean doneText = false;
                            if (respItem.EntryType == EntryTypes.Question)
                            {
                                QuestionResponse qr = (QuestionResponse)respItem;
                                if (qr.RoutingAfter != null)
                                {
                                    if (qr.RoutingAfter.RoutingType == RoutingTypes.Question)
                                    {
                                        String textText = qr.RoutingAfter.RoutingText;
                                        Int32 textIndexBase1 = PdpForData.EntryFindEntryBase1 (textText);
                                        if (textIndexBase1 > 0)
                                        {
                                            Entry textEntry = PdpForData.Entries[textIndexBase1 - 1];
                                            if (textEntry.AnswerType == AnswerType.Character || textEntry.AnswerType == AnswerType.Verbatim)
                                            {
                                                result += CarryForwardValue (dr, textIndexBase1, wholeText);
                                                doneText = true;
                                            }
                                        }
                                    }
                                }
                            }
                            if (!doneText)
                            {
                                if (respItem.Text.Contains ("["))
                                {
                                    result += CarryForwardText (dr, indexBase1, respItem.Text, wholeText);
                                }
                                else
                                {
                                    result += respItem.Text;
                                }
                            }
                        }
                    }
                    return result;
                }
                if (entry.AnswerType == AnswerType.Character)
                {
                    return (String)objAnswer;
                }
                if (entry.AnswerType == AnswerType.Verbatim)
                {
                    return (String)objAnswer;
                }
                if (entry.AnswerType == AnswerType.Integer)
                {
                    return ((Int64)objAnswer).ToString ();
                }
                if (entry.AnswerType == AnswerType.Date)
                {
                    DateTime dt = (DateTime)objAnswer;
                    return dt.ToShortDateString ();
                }
                if (entry.AnswerType == AnswerType.Time)
                {
                    DateTime dt = (DateTime)objAnswer;
                    return dt.ToShortTimeString ();
                }
                if (entry.AnswerType == AnswerType.Float)
                {
                    Double val = (Double)objAnswer;
                    // A NaN float shows the undefined-value text instead of a number.
                    if (Double.IsNaN (val))
                    {
                        return AllTexts.INF_Value_Undefined;
                    }
                    QueVarEntry qve = (QueVarEntry)entry;
                    return val.ToString (qve.FormatForDisplay);
                }
                return AllTexts.INF_Error_Text;
            }
            catch
            {
            }
            return AllTexts.INF_Error_Text;
        }

        //-----------------------------------------
        // Verbatim Stuff
        public void VerbatimTidy ()
        {
            foreach (VerbatimDetails vd in vdcVerbatim.Values)
            {
                if (!vd.Used)
                {
                    sfdVerbatim.DtInUse.Rows.Remove (vd.drOriginal);
                }
            }
        }
        /// <summary>
        /// Rebuilds the list of base-1 entry positions to export. With listNames it takes the named
        /// entries (exact, case-sensitive name match), otherwise every verbatim entry.
        /// </summary>
        public void VerbatimEntriesList (List<String> listNames)
        {
            cintVerbatimBase1 = new Collection<Int32>();          // Note position of verbatims starting at 1
            try
            {
                for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
                {
                    Entry entry = PdpForData.Entries[i];
                    if (listNames != null)
                    {
                        if (listNames.Contains (entry.Name))
                        {
                            cintVerbatimBase1.Add (i + 1);
                        }
                    }
                    else
                    {
                        if (entry.AnswerType == AnswerType.Verbatim)
                        {
                            cintVerbatimBase1.Add (i + 1);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, exc);
            }
        }
        /// <summary>
        /// Builds verbatim rows in sfdOut: one row for each non-blank verbatim answer in every row
        /// that passes the selection filter. Without an existing verbatim sheet a new table with
        /// the standard columns is made; otherwise its structure, encoding and separator are
        /// copied. Returns the number of data rows processed, not the number of verbatim rows.
        /// </summary>
        public Int64 VerbatimMakeData (DataSelected dsSelected, List<String> listNames, SpreadFileDetails sfdOut)
        {
            Int64 cRecs = 0;
            try
            {
                if (sfdVerbatim == null)
                {
                    VerbatimEntriesList (listNames);
                    MakeNewVerbatimTable (sfdOut);
                }
                else
                {
                    if (listNames != null)
                    {
                        VerbatimEntriesList (listNames);
                    }
                    sfdOut.DtInUse = sfdVerbatim.DtInUse.Clone ();
                    sfdOut.EncodingSpread = sfdVerbatim.EncodingSpread;
                    sfdOut.StrSeparator = sfdVerbatim.StrSeparator;
                }

                // Extra columns
                DateTime dtStart = DateTime.Now;
                String strDateStart = dtStart.ToShortDateString ();
                String strTimeStart = dtStart.ToShortTimeString ();
                Boolean stampDate = sfdOut.DtInUse.Columns.Contains (AllTexts.CON_Verbatim_Date);
                Boolean stampTime = sfdOut.DtInUse.Columns.Contains (AllTexts.CON_Verbatim_Time);
                Boolean stampUser = sfdOut.DtInUse.Columns.Contains (AllTexts.CON_Verbatim_User);
                Boolean stampWhich = sfdOut.DtInUse.Columns.Contains (AllTexts.CON_Verbatim_Which);
                // The VerbatimEntry column is added when a copied sheet lacks it, so every row can
                // record which entry it came from.
                if (!sfdOut.DtInUse.Columns.Contains (AllTexts.CON_Verbatim_VerbatimEntry))
                {
                    sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_VerbatimEntry, typeof (String));
                }

                foreach (DataRow dataRow in DataTable.Rows)
                {
                    // ColumnSelectedOnly skips rows whose selected column (3) is 0, and
                    // NotColumnSelectedOnly skips rows where it is not 0. Any other value keeps
                    // every row.
                    if ((dsSelected == DataSelected.ColumnSelectedOnly && GetCell.GetIntFromDR (dataRow[3]) == 0)
                      || (dsSelected == DataSelected.NotColumnSelectedOnly && GetCell.GetIntFromDR (dataRow[3]) != 0))
                    {
                        continue;
                    }
                    Int64 serial = (Int64)dataRow[1];

                    foreach (Int32 baseVerbatim in cintVerbatimBase1)
                    {
                        Int32 dataColumn = ColumnsInData[baseVerbatim - 1];

                        if (dataColumn >= 0 && dataRow[dataColumn] != DBNull.Value)
                        {
                            String strVerbatim = (String)dataRow[dataColumn];
                            if (!String.IsNullOrWhiteSpace (strVerbatim))
                            {
                                DataRow drVerb = null;
                                Boolean okayVerbatim = false;
                                Boolean isNotUpdate = false;
                                // A row already in the verbatim sheet for this serial and entry is
                                // copied. Its date, time and user stamps are only refreshed when
                                // the text has changed.
                                if (vdcVerbatim != null)
                                {
                                    VerbatimKey vKey = new VerbatimKey (serial, baseVerbatim);
                                    if (vdcVerbatim.ContainsKey (vKey))
                                    {
                                        if (vdcVerbatim.TryGetValue (vKey, out VerbatimDetails details))
                                        {
                                            drVerb = sfdOut.DtInUse.NewRow ();
                                            drVerb.ItemArray = details.drOriginal.ItemArray;

                                            // So we don't need to change the dates and times....
                                            okayVerbatim = String.Compare ((String)(details.drOriginal[AllTexts.CON_Verbatim_Verbatim]), strVerbatim) != 0;
                                        }
                                    }
                                }
                                if (drVerb==null)
                                {
                                    drVerb = sfdOut.DtInUse.NewRow ();
                                    isNotUpdate = true;
                                }
                                drVerb[AllTexts.CON_Verbatim_Serial] = serial.ToString ();

                                if (isNotUpdate || okayVerbatim)
                                {
                                    if (stampDate)
                                    {
                                        drVerb[AllTexts.CON_Verbatim_Date] = strDateStart;
                                    }
                                    if (stampTime)
                                    {
                                        drVerb[AllTexts.CON_Verbatim_Time] = strTimeStart;
                                    }
                                    if (stampUser)
                                    {
                                        drVerb[AllTexts.CON_Verbatim_User] = Environment.UserName;
                                    }
                                }
                                // The Which column gets only the values of the entry's bracketed
                                // references for this row, or empty text when the entry text has
                                // none.
                                if (stampWhich)
                                {
                                    String carryForward = "";
                                    Entry entryVer = PdpForData.Entries[baseVerbatim - 1];
                                    if (entryVer.Text.Contains ("["))
                                    {
                                        carryForward = CarryForwardText (dataRow, baseVerbatim, entryVer.Text, false);
                                    }
                                    drVerb[AllTexts.CON_Verbatim_Which] = carryForward;
                                }
                                drVerb[AllTexts.CON_Verbatim_Verbatim] = strVerbatim;
                                QuestionEntry questVerEntry = (QuestionEntry)this.EntryCollection[baseVerbatim - 1];
                                // The Entry column prefers strCodeToEntryName. Otherwise the entry
                                // name is written only for new rows, so a copied row keeps its
                                // value.
                                if (questVerEntry.strCodeToEntryName != null)
                                {
                                    drVerb[AllTexts.CON_Verbatim_Entry] = questVerEntry.strCodeToEntryName;
                                }
                                else if (isNotUpdate)
                                {
                                    drVerb[AllTexts.CON_Verbatim_Entry] = questVerEntry.Name;
                                }
                                drVerb[AllTexts.CON_Verbatim_VerbatimEntry] = questVerEntry.Name;
                                sfdOut.DtInUse.Rows.Add (drVerb);
                            }
                        }
                    }
                    cRecs++;
                }
            }
            catch (Exception exc)
            {
                // Errors go to the output sheet's log; the count returned covers rows finished
                // before the failure.
                sfdOut.DlLogSpread.AddItem (DataLogItemTypes.ErrorRawWrite, null, null, exc);
            }
            return cRecs;
        }
        /// <summary>
        /// Makes a new verbatim sheet with every column as text, written as UTF-8 with a byte order
        /// mark and separated by commas.
        /// </summary>
        public void MakeNewVerbatimTable (SpreadFileDetails sfdOut)
        {
            sfdOut.DtInUse = new DataTable (sfdOut.StrFullFileName);

            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Serial, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Date, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Time, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_User, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Which, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Entry, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Value, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_Verbatim, typeof (String));
            sfdOut.DtInUse.Columns.Add (AllTexts.CON_Verbatim_VerbatimEntry, typeof (String));
            sfdOut.EncodingSpread = new UTF8Encoding (true, false);
            sfdOut.StrSeparator = ",";
        }
        /// <summary>
        /// Returns the important (single-occurrence) data columns
        /// </summary>
        //--------------------------------------
        public List<Int32> ColumnsWithLocations ()
        {
            List<Int32> listCols = new List<Int32>() { 1 };        // no need for 0 - it always contains file number
            for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
            {
                Int32 dataColumn = ColumnsInData[i];
                if (dataColumn >= 0)
                {
                    Entry entry = PdpForData.Entries[i];
                    if (entry.EntryType == EntryTypes.Filter)
                    {
                        if (((FilterEntry)entry).StoreInData)
                        {
                            listCols.Add (dataColumn);
                        }
                    }
                    else if (entry.EntryType == EntryTypes.Question)
                    {
                        listCols.Add (dataColumn);
                    }
                    else if (entry.EntryType == EntryTypes.Variable)
                    {
                        if (((VariableEntry)entry).StoreInData)
                        {
                            listCols.Add (dataColumn);
                        }
                    }
                }
            }
            return listCols;
        }

        /// <summary>
        /// Copies the selected rows into a new table in sfdOut, with the serial and stored columns
        /// in OutputCSVHeader's order. UseModified takes DtModified instead of DataTable.
        /// </summary>
        public void OutputCSVData (DataSelected dsSelected, Boolean UseModified, SpreadFileDetails sfdOut)
        {
            try
            {
                DataTable dataTable = DataTable;

                if (UseModified)
                {
                    dataTable = DtModified;
                }

                sfdOut.DsSpread = new DataSet (AllTexts.CON_Author_XML);
                sfdOut.DtInUse = sfdOut.DsSpread.Tables.Add (GetDataName.FromFileName (sfdOut.StrFullFileName));
                OutputCSVHeader (sfdOut);
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    if ((dsSelected == DataSelected.ColumnSelectedOnly && GetCell.GetIntFromDR (dataRow[3]) == 0)
                      || (dsSelected == DataSelected.NotColumnSelectedOnly && GetCell.GetIntFromDR (dataRow[3]) != 0))
                    {
                        continue;
                    }
                    OutputCSVSerial (sfdOut, dataRow);
                }
                sfdOut.DtInUse.AcceptChanges ();
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawWrite, null, null, exc);
            }
        }

        /// <summary>
        /// Adds the serial column and one column per exported entry, typed like the source column.
        /// The order must match OutputCSVRow and OutputCSVHeaderToString, which work by position.
        /// It always returns true, and errors go to the sheet's log.
        /// </summary>
        public Boolean OutputCSVHeader (SpreadFileDetails sfdOut)
        {
            try
            {
                DataColumn dcSerial = new DataColumn (AllTexts.CON_Serial_Show, System.Type.GetType ("System.Int64"))
                {
                    AllowDBNull = true
                };
                sfdOut.DtInUse.Columns.Add (dcSerial);

                for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
                {
                    Int32 dataColumn = ColumnsInData[i];
                    if (dataColumn >= 0)
                    {
                        Entry entry = PdpForData.Entries[i];
                        if (entry.EntryType == EntryTypes.Filter)
                        {
                            if (((FilterEntry)entry).StoreInData)
                            {
                                DataColumn dataColumn1 = new DataColumn (entry.Name, DataTable.Columns[dataColumn].DataType)
                                {
                                    AllowDBNull = true
                                };
                                dataColumn1.ExtendedProperties.Add("Entry", entry);
                                sfdOut.DtInUse.Columns.Add (dataColumn1);
                            }
                        }
                        else if (entry.EntryType == EntryTypes.Question)
                        {
                            DataColumn dataColumn1 = new DataColumn (entry.Name, DataTable.Columns[dataColumn].DataType)
                            {
                                AllowDBNull = true
                            };
                            dataColumn1.ExtendedProperties.Add("Entry", entry);
                            if (entry.AnswerType == AnswerType.Float)
                            {
                                QueVarEntry queFloat = (QueVarEntry)entry;
                                if (queFloat.DecimalPlaces > 0)
                                {
                                    dataColumn1.ExtendedProperties.Add("Format", queFloat.FormatForDisplay);
                                }
                            }
                            sfdOut.DtInUse.Columns.Add (dataColumn1);
                        }
                        else if (entry.EntryType == EntryTypes.Variable)
                        {
                            if (((VariableEntry)entry).StoreInData)
                            {
                                DataColumn dataColumn1 = new DataColumn (entry.Name, DataTable.Columns[dataColumn].DataType)
                                {
                                    AllowDBNull = true
                                };
                                dataColumn1.ExtendedProperties.Add ("Entry", entry);
                                if (entry.AnswerType == AnswerType.Float)
                                {
                                    QueVarEntry queFloat = (QueVarEntry)entry;
                                    if (queFloat.DecimalPlaces > 0)
                                    {
                                        dataColumn1.ExtendedProperties.Add("Format", queFloat.FormatForDisplay);
                                    }
                                }
                                sfdOut.DtInUse.Columns.Add (dataColumn1);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                sfdOut.DlLogSpread.AddItem (DataLogItemTypes.ErrorRawWrite, null, null, exc);
            }
            return true;
        }
        /// <summary>
        /// Gives the same header as OutputCSVHeader as comma-joined text, e.g. serial caption, Q1,
        /// Q2. Names are written without quoting.
        /// </summary>
        public String OutputCSVHeaderToString ()
        {
            StringBuilder strBuild = new StringBuilder();
            try
            {
                strBuild.Append (AllTexts.CON_Serial_Show);

                for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
                {
                    if (ColumnsInData[i] >= 0)
                    {
                        Entry entry = PdpForData.Entries [i];
                        if (entry.EntryType == EntryTypes.Filter)
                        {
                            if (((FilterEntry)entry).StoreInData)
                            {
                                strBuild.Append ("," + entry.Name);
                            }
                        }
                        else if (entry.EntryType == EntryTypes.Question)
                        {
                            strBuild.Append ("," + entry.Name);
                        }
                        else if (entry.EntryType == EntryTypes.Variable)
                        {
                            if (((VariableEntry)entry).StoreInData)
                            {
                                strBuild.Append ("," + entry.Name);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strBuild.ToString ();
        }

        /// <summary>
        /// Adds one converted row to the output table. Failures are logged to the sheet and the
        /// method still returns true.
        /// </summary>
        Boolean OutputCSVSerial (SpreadFileDetails sfdOut, DataRow datarow)
        {
            try
            {
                DataRow drS1 = OutputCSVRow (sfdOut, datarow);
                sfdOut.DtInUse.Rows.Add (drS1);
            }
            catch (Exception exc)
            {
                sfdOut.DlLogSpread.AddItem (DataLogItemTypes.ErrorRawWrite, null, null, exc);
            }
            return true;
        }

        /// <summary>
        /// Builds one output row: the serial from column 1, then each exported entry's value in
        /// OutputCSVHeader's order, placed by running position. The row is returned unattached, and
        /// OutputCSVSerial adds it.
        /// </summary>
        public DataRow OutputCSVRow (SpreadFileDetails sfdOut, DataRow datarow)
        {
            DataRow drS1 = null;
            try
            {
                drS1 = sfdOut.DtInUse.NewRow ();

                drS1[0] = datarow[1];
                Int32 column = 1;

                for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
                {
                    Int32 dataColumn = ColumnsInData[i];
                    if (dataColumn >= 0)
                    {
                        Entry entry = PdpForData.Entries[i];
                        if (entry.EntryType == EntryTypes.Filter)
                        {
                            if (((FilterEntry)entry).StoreInData)
                            {
                                drS1[column++] = datarow[dataColumn];
                            }
                        }
                        else if (entry.EntryType == EntryTypes.Question)
                        {
                            drS1[column++] = datarow[dataColumn];
                        }
                        else if (entry.EntryType == EntryTypes.Variable)
                        {
                            if (((VariableEntry)entry).StoreInData)
                            {
                                drS1[column++] = datarow[dataColumn];
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                sfdOut.DlLogSpread.AddItem (DataLogItemTypes.ErrorRawWrite, null, null, exc);
            }
            return drS1;
        }
        /// <summary>
        /// Converts the details in the data row to an InputRecordInfo.
        /// Uses the ColumnsInDataSet as a map for the InputRecordInfo.
        /// </summary>
        /// <param name="drToConvert">Row of data from data block</param>
        /// <param name="indexBase1">Entry reached, starting at 1</param>
        /// <param name="dlLogConvert">Log for errors</param>
        /// <param name="newRecord">Whether the record is new</param>
        /// <returns>Record for the input control</returns>

        public InputRecordInfo DataRowToInputRecordInfo (DataRow drToConvert, Int32 indexBase1, DataLog dlLogConvert, Boolean newRecord)
        {
            InputRecordInfo irinfoReturn = new InputRecordInfo ();
            try
            {
                irinfoReturn.DrSource = drToConvert;
                irinfoReturn.IeiDataValues = new InputEntryInfo[5 + entriesWithData];
                irinfoReturn.ReachedEntry = new Boolean[5 + entriesWithData];
                for (Int32 i = 0; i < irinfoReturn.ReachedEntry.Length; i++)
                {
                    // With indexBase1 above 0 every column counts as reached; otherwise only the
                    // five fixed columns do.
                    if (indexBase1 > 0 || i < 5)
                    {
                        irinfoReturn.ReachedEntry[i] = true;
                    }
                    else
                    {
                        irinfoReturn.ReachedEntry[i] = false;
                    }
                }
                // The five fixed columns are copied as Existing: file number, serial, duplicate
                // number, selected flag and input.
                irinfoReturn.IeiDataValues[0] = new InputEntryInfo(0, InputEntryStatus.Existing, GetCell.GetIntFromDR (drToConvert[0]));
                irinfoReturn.IeiDataValues[1] = new InputEntryInfo(0, InputEntryStatus.Existing, GetCell.GetLongFromDR (drToConvert[1]));
                irinfoReturn.IeiDataValues[2] = new InputEntryInfo(0, InputEntryStatus.Existing, GetCell.GetIntFromDR (drToConvert[2]));
                irinfoReturn.IeiDataValues[3] = new InputEntryInfo(0, InputEntryStatus.Existing, GetCell.GetIntFromDR (drToConvert[3]));
                irinfoReturn.IeiDataValues[4] = new InputEntryInfo(0, InputEntryStatus.Existing, GetCell.GetIntFromDR (drToConvert[4]));

                for (Int32 iEntry = 0; iEntry < PdpForData.Entries.Count; iEntry++)
                {
                    if (ColumnsInData[iEntry] >= 0)
                    {
                        Int32 dataColumn = ColumnsInData[iEntry];
                        Entry entry = PdpForData.Entries[iEntry];
                        try
                        {
                            Boolean ansFilter;
                            switch (entry.EntryType)
                            {
                                case EntryTypes.Filter:
                                    ansFilter = GetCell.GetBoolFromDR (drToConvert[dataColumn]);
                                    irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansFilter);
                                    break;

                                case EntryTypes.Question:
                                    if (drToConvert[dataColumn] == DBNull.Value)
                                    {
                                        if (newRecord)
                                        {
                                            irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Untouched);
                                        }
                                        else
                                        {
                                            irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing);
                                        }
                                    }
                                    else
                                    {
                                        QuestionEntry qe = (QuestionEntry)entry;
                                        switch (entry.AnswerType)
                                        {
                                            case AnswerType.Single:
                                                Int32 ansSingle = GetCell.GetIntFromDR (drToConvert[dataColumn]);
                                                // A single whose value is the reject response's
                                                // number is marked RejectAdded.
                                                if (qe.RejectResponseBase1 > 0 && ansSingle == qe.ResponseList[qe.RejectResponseBase1 - 1].ResponseNumber)
                                                {
                                                    irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.RejectAdded, ansSingle);
                                                }
                                                else
                                                {
                                                    irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing, ansSingle);
                                                }
                                                break;

                                            case AnswerType.Multi:
                                                Int32[] ansMulti = DataConvert.GetMultiIntFromDataQuick (GetCell.GetStringFromDR (drToConvert[dataColumn]));
                                                // A multi counts as reject-only when its one
                                                // response is the reject number.
                                                if (qe.RejectResponseBase1 > 0 && ansMulti.Length == 1 && ansMulti[0] == qe.ResponseList[qe.RejectResponseBase1 - 1].ResponseNumber)
                                                {
                                                    irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.RejectAdded, ansMulti);
                                                }
                                                else
                                                {
                                                    irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing, ansMulti);
                                                }
                                                break;

                                            case AnswerType.Integer:
                                                Int64 ansInt = GetCell.GetLongFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing, ansInt);
                                                break;

                                            case AnswerType.Date:
                                            case AnswerType.Time:
                                                DateTime ansTime = GetCell.GetDateTimeFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing, ansTime);
                                                break;

                                            case AnswerType.Float:
                                                Double ansFloat = GetCell.GetDoubleFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing, ansFloat);
                                                break;

                                            case AnswerType.Character:
                                            case AnswerType.Verbatim:
                                                String ansString = GetCell.GetStringFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Existing, ansString);
                                                break;
                                        }
                                        // AnswerLock replaces only the Existing status, so reject
                                        // answers keep RejectAdded.
                                        if (qe.AnswerLock)
                                        {
                                            if (irinfoReturn.IeiDataValues[dataColumn].ievCurrent.Ies == InputEntryStatus.Existing)
                                            {
                                                irinfoReturn.IeiDataValues[dataColumn].ievCurrent.Ies = InputEntryStatus.AnswerLock;
                                            }
                                        }
                                    }
                                    break;

                                case EntryTypes.Variable:
                                    if (drToConvert[dataColumn] == DBNull.Value)
                                    {
                                        irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated);
                                    }
                                    else
                                    {
                                        switch (entry.AnswerType)
                                        {
                                            case AnswerType.Single:
                                                Int32 ansSingle = GetCell.GetIntFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansSingle);
                                                break;

                                            case AnswerType.Multi:
                                                String strMulti = GetCell.GetStringFromDR (drToConvert[dataColumn]);
                                                Int32[] ansMulti = DataConvert.GetMultiIntFromDataQuick (strMulti);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansMulti);
                                                break;

                                            case AnswerType.Integer:
                                                Int64 ansInt = GetCell.GetLongFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansInt);
                                                break;

                                            case AnswerType.Date:
                                            case AnswerType.Time:
                                                DateTime ansDT = GetCell.GetDateTimeFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansDT);
                                                break;

                                            case AnswerType.Float:
                                                Double ansFloat = GetCell.GetDoubleFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansFloat);
                                                break;

                                            case AnswerType.Character:
                                            case AnswerType.Verbatim:
                                                String ansString = GetCell.GetStringFromDR (drToConvert[dataColumn]);
                                                irinfoReturn.IeiDataValues[dataColumn] = new InputEntryInfo(0, InputEntryStatus.Calculated, ansString);
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                        catch (Exception exc)
                        {
                            // A failure in one entry is logged with that entry, and conversion
                            // continues with the next one.
                            dlLogConvert.AddItem (DataLogItemTypes.ErrorRawException, null, entry, "DataRowToInputRecordInfo", exc);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                dlLogConvert.AddItem (DataLogItemTypes.ErrorRawException, null, null, "DataRowToInputRecordInfo", exc);
            }
            return irinfoReturn;
        }

        /// <summary>
        /// Fills empty session columns in every row. Nothing happens when there are no rows or no
        /// ZZZ entries (dstColumns null).
        /// </summary>
        public void SetSessionZZZ ()
        {
            if (DataTable != null && DataTable.Rows.Count > 0 && dstColumns != null)
            {
                foreach (DataRow dr in DataTable.Rows)
                {
                    SetSessionForRow (dr);
                }
            }
        }

        /// <summary>
        /// Only empty cells are filled, so values already loaded are kept.
        /// </summary>
        void SetSessionForRow (DataRow Dr)
        {
            if (dstColumns == null)
            {
                return;         // Old file 
            }
            for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
            {
                DataSessionType dst = dstColumns[i];
                if (dst != DataSessionType.NotSession)
                {
                    Int32 dataColumn = ColumnsInData[i];
                    if (Dr[dataColumn] == DBNull.Value)
                    {
                        switch (dst)
                        {
                            // Names starting ZZZSEQ get the row's serial from column 1.
                            case DataSessionType.ZZZSEQ:
                                Dr[dataColumn] = Dr[1];      // Set the Raw Serial Number on the questionnaire or file
                                break;

                            case DataSessionType.ZZZRAN:
                                // A random positive value written as 8 hexadecimal digits.
                                // Int32.MinValue becomes Int32.MaxValue because Math.Abs cannot
                                // represent its positive form, 0 and 1 become 2 and 3, and 255 is
                                // written '000000FF'.
                                RandomNumberGenerator rang = RandomNumberGenerator.Create ();
                                Byte[] rn = new Byte[4];
                                rang.GetBytes (rn);
                                Int32 next = BitConverter.ToInt32 (rn, 0);
                                if (next == Int32.MinValue)
                                {
                                    next = Int32.MaxValue;
                                }
                                else
                                {
                                    next = Math.Abs(next);
                                    if (next < 2)
                                    {
                                        next += 2;
                                    }
                                }
                                String strRand = next.ToString ("X8");
                                Dr[dataColumn] = strRand;
                                break;

                            case DataSessionType.ZZZCNS:
                                Dr[dataColumn] = isd.StrMachineName;
                                break;

                            case DataSessionType.ZZZUNS:
                                // User name, start date and start time come from isd, taken when
                                // the block was made.
                                Dr[dataColumn] = isd.StrUserName;
                                break;

                            case DataSessionType.ZZZDTS:
                                Dr[dataColumn] = isd.DtAtStartup;
                                break;

                            case DataSessionType.ZZZTMS:
                                Dr[dataColumn] = isd.TmAtStartup;
                                break;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Tallies, for each entry with a data column, how many rows hold any value. Depending on
        /// dct it also builds per-response counts or counts of distinct texts. It always returns
        /// true, and exceptions are passed on to the caller.
        /// </summary>
        public Boolean CountDataResponses (DataCountType dct)
        {
            try
            {
                dracArray = new DataRecordAnswerCount[PdpForData.Entries.Count];
                for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
                {
                    if (ColumnsInData[i] > 0)
                    {
                        Entry entry = PdpForData.Entries[i];
                        dracArray[i] = new DataRecordAnswerCount { strEntryName = entry.Name };
                        if (entry is QueVarEntry qve)
                        {
                            if (qve.HasOnePlusResponses)
                            {
                                // Counts are indexed by response position, not number, and a
                                // number not in the list is not counted.
                                dracArray[i].ResponseValues = new Int64[qve.ResponseList.Count];
                            }
                            if (qve.HasResponseAsText)
                            {
                                dracArray[i].TextValues = new Dictionary<String, DataRecordAnswerText>();
                            }
                        }
                    }
                }

                foreach (DataRow dr in DataTable.Rows)
                {
                    for (Int32 i = 0; i < PdpForData.Entries.Count; i++)
                    {
                        Int32 dataColumn = ColumnsInData[i];
                        if (dataColumn > 0)
                        {
                            if (dr[dataColumn] != DBNull.Value)
                            {
                                dracArray[i].AnyValidValue++;
                                Entry entry = PdpForData.Entries[i];
                                if (entry is QueVarEntry qve)
                                {
                                    if (dct == DataCountType.ResponsesOnly && qve.HasOnePlusResponses)
                                    {
                                        if (qve.AnswerType == AnswerType.Single)
                                        {
                                            Int32 thisResponse = (Int32)dr[dataColumn];
                                            Int32 respIndex = qve.ResponseList.FindIndexOfNumber (thisResponse);
                                            if (respIndex >= 0)
                                            {
                                                dracArray[i].ResponseValues[respIndex]++;
                                            }
                                        }
                                        else if (entry.AnswerType == AnswerType.Multi)
                                        {
                                            Int32[] multiAnswers = DataConvert.GetMultiIntFromDataQuick (GetCell.GetStringFromDR (dr[dataColumn]));
                                            // MaxValuesInMulti keeps the largest number of
                                            // responses seen in one row.
                                            if (multiAnswers.Length > dracArray[i].MaxValuesInMulti)
                                            {
                                                dracArray[i].MaxValuesInMulti = multiAnswers.Length;
                                            }
                                            foreach (Int32 thisResponse in multiAnswers)
                                            {
                                                Int32 respIndex = qve.ResponseList.FindIndexOfNumber (thisResponse);
                                                if (respIndex >= 0)
                                                {
                                                    dracArray[i].ResponseValues[respIndex]++;
                                                }
                                            }
                                        }
                                    }
                                    if (dct == DataCountType.TextsOnly && qve.HasResponseAsText)
                                    {
                                        // Texts are grouped ignoring case: 'Yes' then 'yes' give
                                        // one key 'yes' with Count 2 and StrFirst 'Yes'.
                                        String strAnswer = (String)dr[dataColumn];
                                        String strLower = strAnswer.ToLower();
                                        if (dracArray[i].TextValues.ContainsKey (strLower))
                                        {
                                            dracArray[i].TextValues[strLower].Count++;
                                        }
                                        else
                                        {
                                            DataRecordAnswerText drat = new DataRecordAnswerText ()
                                            {
                                                StrFirst = strAnswer,
                                                Count = 1L
                                            };
                                            dracArray[i].TextValues.Add (strLower, drat);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return true;
        }

        //-----------------------------------------
        // RAW Stuff Stuff

        /// <summary>
        /// Gets or sets the extracted raw data.
        /// This property is a generic, so can handle all three MR product types.
        /// The cast must be into the matching RawDataDetails type.
        /// </summary>

        public Object RawDataDetails
        {
            get
            {
                return rdd;
            }
            set
            {
                rdd = value;
                if (rdd != null)
                {
                    RawDataDetails rd = (RawDataDetails)rdd;
                    dataName = rd.FullFileName;
                }
            }
        }
        /// <summary>
        /// Clears extracted raw data so that the whole data file must be reloaded.
        /// </summary>
        public void ClearRaw ()
        {
            if (rdd != null)
            {
                RawDataDetails rd = (RawDataDetails) rdd;
                rd.ClearAllFiles ();
                rd.Dispose ();
                rdd = null;
            }
        }
        //----------------------------------------
        // Load Data
        public void LoadDataPrepare (Int32 fileNumberIn, DataNotReferenced dnrIn, BackgroundWorker bwDataIn)
        {
            wasStopped = false;
            fileNumber = fileNumberIn;
            dnr = dnrIn;
            bwData = bwDataIn;
        }
        /// <summary>
        /// Loads every serial from the raw data into a new table. MakeDataSet runs first; then each
        /// serial gets a new row with file number, serial, sequence and selected flag, which
        /// LoadSerialRaw fills. Binary and text records take separate paths through the same steps.
        /// </summary>
        public void LoadDataBackground ()
        {
            try
            {
                bwData?.ReportProgress (0, DataReadProgress.Preparing);
                MakeDataSet ();
                bwData?.ReportProgress (100);

                RawDataDetails raw = (RawDataDetails)rdd;
                Int64 cBlockDivisor = ((Int64)raw.RawSerialDetailCollection.Count + 99L) / 100L;
                Int64 cNextBlockEnd = 0L;
                bwData?.ReportProgress (0, DataReadProgress.Extracting);

                for (Int32 i = 0; i < raw.RawSerialDetailCollection.Count; i++)
                {
                    if (dlLog.DataLogLevel == DataLogLevels.Abort)
                    {
                        break;
                    }
                    if (bwData != null)
                    {
                        if (bwData.CancellationPending)
                        {
                            wasStopped = true;
                            dlLog.AddItem (DataLogItemTypes.ErrorUserCancelled);
                            break;
                        }
                    }
                    try
                    {
                        // Same per-percent progress scheme as CSVGetData, counted over serials.
                        if (i > cNextBlockEnd)
                        {
                            Int32 jSegment = i * 100 / raw.RawSerialDetailCollection.Count;
                            bwData?.ReportProgress (jSegment);
                            cNextBlockEnd = (((Int64)raw.RawSerialDetailCollection.Count) * (++jSegment)) / 100;  // Rounding up intended
                            Thread.Sleep (0);
                        }
                        DataRow dataRow = DataTable.NewRow ();

                        if (PdpForData.BinaryDataFormat)
                        {
                            // A serial that cannot be read is logged and skipped, and no row is
                            // added for it.
                            if (!raw.RawDataGetSerial (DataNeeded.BinaryOnly, i, out String rec, out Int16 [] binaryRecord, out RawSerialDetail rsdQuestionnaire))
                            {
                                dlLog.AddItem (DataLogItemTypes.ErrorRawRead);
                                continue;
                            }
                            dataRow[0] = fileNumber;       
                            dataRow[1] = rsdQuestionnaire.Serial;       
                            dataRow[2] = rsdQuestionnaire.Sequence;       
                            dataRow[3] = 1;

                            // A non-zero sequence from the raw data marks a repeated serial.
                            if (rsdQuestionnaire.Sequence > 0)
                            {
                                HasDuplicateSerials = true;
                            }
                            Int16[] recordRef = null;
                            // With not-referenced tracking on, a working copy of the record is
                            // made and the job, serial and card fields are marked as used first.
                            // Only positions that no entry reads are then left to be counted in
                            // LoadSerialRaw.
                            if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                            {
                                recordRef = new Int16[binaryRecord.Length];
                                binaryRecord.CopyTo (recordRef, 0);
                                if (PdpForData.CardDataFormat)
                                {
                                    foreach (CardNumber crdInfo in PdpForData.CardNumberCollection)
                                    {
                                        // For card data, each card's fields sit at the card's base
                                        // offset. Card 2 with DigitsForCardDivisor 100 starts at
                                        // 200, so a serial at location 1 with width 4 covers
                                        // indices 200 to 203.
                                        Int32 baseLoc0R = crdInfo.CardNumberValue * PdpForData.DigitsForCardDivisor;
                                        if (PdpForData.LocationJob > 0 && !String.IsNullOrEmpty (PdpForData.JobName))
                                        {
                                            DataConvert.UsedField (recordRef, baseLoc0R + PdpForData.LocationJob - 1, PdpForData.JobName.Length);
                                        }
                                        if (PdpForData.LocationSerial > 0 && PdpForData.WidthSerial > 0)
                                        {
                                            DataConvert.UsedField (recordRef, baseLoc0R + PdpForData.LocationSerial - 1, PdpForData.WidthSerial);
                                        }
                                        if (PdpForData.LocationCard > 0 && PdpForData.WidthCard > 0)
                                        {
                                            DataConvert.UsedField (recordRef, baseLoc0R + PdpForData.LocationCard - 1, PdpForData.WidthCard);
                                        }
                                    }
                                }
                                else
                                {
                                    if (PdpForData.LocationJob > 0 && !String.IsNullOrEmpty (PdpForData.JobName))
                                    {
                                        DataConvert.UsedField (recordRef, PdpForData.LocationJob - 1, PdpForData.JobName.Length);
                                    }
                                    if (PdpForData.LocationSerial > 0 && PdpForData.WidthSerial > 0)
                                    {
                                        DataConvert.UsedField (recordRef, PdpForData.LocationSerial - 1, PdpForData.WidthSerial);
                                    }
                                }
                            }
                            LoadSerialRaw (rsdQuestionnaire, dnr, null, null, binaryRecord, recordRef, dlLog, dataRow);
                        }
                        else
                        {
                            if (!raw.RawDataGetSerial (DataNeeded.StringOnly, i, out String rec, out Int16 [] binaryRecord, out RawSerialDetail rsdQuestionnaire))
                            {
                                dlLog.AddItem (DataLogItemTypes.ErrorRawRead);
                                continue;
                            }
                            dataRow[0] = fileNumber;       
                            dataRow[1] = rsdQuestionnaire.Serial;       
                            dataRow[2] = rsdQuestionnaire.Sequence;       
                            dataRow[3] = 1;

                            if (rsdQuestionnaire.Sequence > 0)
                            {
                                HasDuplicateSerials = true;
                            }
                            Char[] recordRef = null;

                            if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                            {
                                // For text records the working copy is the record's characters;
                                // LoadSerialRaw later treats any position that is not a space as
                                // unread.
                                recordRef = rec.ToCharArray ();
                                if (PdpForData.CardDataFormat)
                                {
                                    foreach (CardNumber crdInfo in PdpForData.CardNumberCollection)
                                    {
                                        Int32 baseLoc0R = crdInfo.CardNumberValue * PdpForData.DigitsForCardDivisor;
                                        if (PdpForData.LocationJob > 0 && !String.IsNullOrEmpty (PdpForData.JobName))
                                        {
                                            DataConvert.UsedField (recordRef, baseLoc0R + PdpForData.LocationJob - 1, PdpForData.JobName.Length);
                                        }
                                        if (PdpForData.LocationSerial > 0 && PdpForData.WidthSerial > 0)
                                        {
                                            DataConvert.UsedField (recordRef, baseLoc0R + PdpForData.LocationSerial - 1, PdpForData.WidthSerial);
                                        }
                                        if (PdpForData.LocationCard > 0 && PdpForData.WidthCard > 0)
                                        {
                                            DataConvert.UsedField (recordRef, baseLoc0R + PdpForData.LocationCard - 1, PdpForData.WidthCard);
                                        }
                                    }
                                }
                                else
                                {
                                    if (PdpForData.LocationJob > 0 && !String.IsNullOrEmpty (PdpForData.JobName))
                                    {
                                        DataConvert.UsedField (recordRef, PdpForData.LocationJob - 1, PdpForData.JobName.Length);
                                    }
                                    if (PdpForData.LocationSerial > 0 && PdpForData.WidthSerial > 0)
                                    {
                                        DataConvert.UsedField (recordRef, PdpForData.LocationSerial - 1, PdpForData.WidthSerial);
                                    }
                                }
                            }
                            LoadSerialRaw (rsdQuestionnaire, dnr, rec, recordRef, null, null, dlLog, dataRow);
                        }
                        DataTable.Rows.Add (dataRow);
                    }
                    catch (Exception exc)
                    {
                        dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "LoadDataBackground", exc);
                        // An exception in one serial ends the whole load, skipping AcceptChanges
                        // and the duplicate flag update.
                        return;
                    }
                }
                // The table is committed and the duplicate flag is passed to the log once all
                // serials are in.
                DataTable.AcceptChanges ();
                dlLog.HasDuplicateSerials = HasDuplicateSerials;
                bwData?.ReportProgress (100);
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "LoadDataBackground", exc);
            }
        }

        /// <summary>
        /// Fills one row from a raw record, text or binary (a non-null binaryRecord selects
        /// binary), calling LoadRawQuestion for each question with a column. With not-referenced
        /// tracking, stored filters and variables also mark their fields as used. Afterwards, every
        /// position of the working copy that is not blank (text) or not zero (binary) counts as not
        /// referenced, and CountAndList also logs each one with its content.
        /// </summary>
        public void LoadSerialRaw (RawSerialDetail rsd, DataNotReferenced dnr, String recordAsString, Char [] recordRef, Int16 [] binaryRecord, Int16 [] binaryRecordRef, DataLog dlLog, DataRow datarow)
        {
            Boolean binary = binaryRecord != null;
            datarow.BeginEdit ();
            try
            {
                for (Int32 i = 0; i < this.EntryCollection.Count; i++)
                {
                    Int32 dataColumn = ColumnsInData[i];
                    if (dataColumn > 0)
                    {
                        Entry entry = this.EntryCollection[i];
                        if (entry.EntryType == EntryTypes.Question)
                        {
                            DataLogItemTypes dlitThis = DataLogItemTypes.None;
                            LoadRawQuestion (rsd, recordAsString, recordRef, binaryRecord, binaryRecordRef, binary, dnr, (QuestionEntry)entry, dataColumn, ref dlitThis, dlLog, datarow);
                            if (dlitThis != DataLogItemTypes.None)
                            {
                                dataChanged = true;
                                datarow.SetColumnError (dataColumn, DataLogItem.GetRealError (dlitThis));
                            }
                        }
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            // Those with data are flagged - those without are not
                            if (entry.EntryType == EntryTypes.Filter)
                            {
                                if (((FilterEntry)entry).StoreInData)
                                {
                                    if (binary)
                                    {
                                        // A stored filter takes one position.
                                        DataConvert.UsedField (binaryRecordRef, ((FilterEntry)entry).DataLocation - 1, 1);
                                    }
                                    else
                                    {
                                        DataConvert.UsedField (recordRef, ((FilterEntry)entry).DataLocation - 1, 1);
                                    }
                                }
                            }
                            else if (entry.EntryType == EntryTypes.Variable)
                            {
                                if (((VariableEntry)entry).StoreInData)
                                {
                                    VariableEntry va = (VariableEntry)entry;
                                    switch (entry.AnswerType)
                                    {
                                        case AnswerType.Single:
                                        case AnswerType.Integer:
                                        case AnswerType.Float:
                                            if (binary)
                                            {
                                                DataConvert.UsedField (binaryRecordRef, va.DataLocation - 1, va.DataWidth);
                                            }
                                            else
                                            {
                                                DataConvert.UsedField (recordRef, va.DataLocation - 1, va.DataWidth);
                                            }
                                            break;

                                        case AnswerType.Multi:
                                            // Multi variables take DataRepeats fields of DataWidth
                                            // each. Location 20, width 2 and 3 repeats start at
                                            // positions 20, 22 and 24, which are indices 19, 21
                                            // and 23.
                                            for (Int32 repeatN = 0; repeatN < va.DataRepeats; repeatN++)
                                            {
                                                Int32 repeatLoc = va.DataLocation + repeatN * va.DataWidth;
                                                if (binary)
                                                {
                                                    DataConvert.UsedField (binaryRecordRef, repeatLoc - 1, va.DataWidth);
                                                }
                                                else
                                                {
                                                    DataConvert.UsedField (recordRef, repeatLoc - 1, va.DataWidth);
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                dlLog.AddItem (DataLogItemTypes.ErrorRawException, null, null, "LoadSerialRaw", exc);
            }
            // EndEdit runs even after an exception, so the row keeps whatever was loaded.
            datarow.EndEdit ();
            if (datarow.HasErrors)
            {
                datarow.RowError = AllTexts.ERR_Data_RowFaulty;
            }

            if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
            {
                // Those with data are flagged - those without are not
                if (binary)
                {
                    for (Int32 i = 1; i <= binaryRecordRef.Length; i++)
                    {
                        if (binaryRecordRef[i - 1] != 0)
                        {
                            NotReferenced++;
                            if (dnr == DataNotReferenced.CountAndList)
                            {
                                dataChanged = true;
                                // Positions are reported base 1, followed by the separator and the
                                // content found there.
                                String record = i.ToString () + AllTexts.INF_Separator_Equals + RawDataConvert.BinaryColumnToCodeString (binaryRecordRef[i - 1]);
                                dlLog.AddItem (DataLogItemTypes.ErrorNotReferenced, rsd, null, record);
                            }
                        }
                    }
                }
                else
                {
                    for (Int32 i = 1; i <= recordRef.Length; i++)
                    {
                        // Bit of a kludge - speeds up processing this way (2 hours before making this change)
                        if (recordRef[i - 1] != ' ')
                        {
                            NotReferenced++;
                            if (dnr == DataNotReferenced.CountAndList)
                            {
                                dataChanged = true;
                                String record = i.ToString () + AllTexts.INF_Separator_Equals + recordRef[i - 1].ToString ();
                                dlLog.AddItem (DataLogItemTypes.ErrorNotReferenced, rsd, null, record);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one question's value from the raw record and writes it to dataColumn, marking the
        /// fields it reads when tracking is on. Blank fields leave the cell empty, and unreadable
        /// ones count as faulty and set dlitThis.
        /// </summary>
        private void LoadRawQuestion (RawSerialDetail rsd, String recordAsString, Char [] recordRef, Int16 [] binaryRecord, Int16 [] binaryRecordRef, Boolean binary, DataNotReferenced dnr, QuestionEntry qe, Int32 dataColumn, ref DataLogItemTypes dlitThis, DataLog dlLog, DataRow datarow)
        {
            switch (qe.AnswerType)
            {
                case AnswerType.Single:
                    // Individual locations: each response has its own position and code. The first
                    // response found is stored; finding more than one counts as ResponseMulti and
                    // is logged, still keeping the first.
                    if (qe.IndividualLocations)
                    {
                        Int32 howMany = 0;
                        if (qe.HasOnePlusResponses)
                        {
                            foreach (QuestionResponse qr in qe.ResponseList)
                            {
                                if (qr.NeedsDataLocation)
                                {
                                    Boolean code = false;
                                    if (binary)
                                    {
                                        code = RawDataConvert.GetCodeFromBinary (binaryRecord, qr.DataLocationGet (qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                        if ((dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList) && code)
                                        {
                                            DataConvert.UsedCode (binaryRecordRef, qr.DataLocationGet (qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                        }
                                    }
                                    else
                                    {
                                        code = RawDataConvert.GetCodeFromString (recordAsString, qr.DataLocationGet (qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                        if ((dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList) && code)
                                        {
                                            DataConvert.UsedLocation (recordRef, qr.DataLocationGet (qe.DataLocation) - 1);
                                        }
                                    }
                                    if (code)
                                    {
                                        if (++howMany == 1)
                                        {
                                            datarow[dataColumn] = qr.ResponseNumber;
                                        }
                                    }
                                }
                            }
                        }
                        if (howMany > 1)
                        {
                            ResponseMulti++;
                            dlitThis = DataLogItemTypes.ErrorResponseMulti;
                            dlLog.AddItem (dlitThis, rsd, qe);
                        }
                    }
                    else
                    {
                        Int32 officialResponse;
                        DataValueTypes result;
                        if (binary)
                        {
                            result = RawDataConvert.GetValueFromBinary (binaryRecord, qe.DataLocation - 1, qe.DataWidth, out officialResponse);
                            if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                            {
                                DataConvert.UsedField (binaryRecordRef, qe.DataLocation - 1, qe.DataWidth);
                            }
                        }
                        else
                        {
                            result = RawDataConvert.GetValueFromString (recordAsString, qe.DataLocation - 1, qe.DataWidth, out officialResponse);
                            if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                            {
                                DataConvert.UsedField (recordRef, qe.DataLocation - 1, qe.DataWidth);
                            }
                        }
                        // A value of 0 is blank unless the question has a response numbered 0.
                        if (result == DataValueTypes.Good && officialResponse == 0)
                        {
                            if (qe.ResponseList.FindIndexOfNumber (0) < 0)
                            {
                                result = DataValueTypes.Blank;
                            }

                        }
                        if (result == DataValueTypes.Good)
                        {
                            datarow[dataColumn] = officialResponse;
                        }
                        
                        else if (result != DataValueTypes.Blank)
                        {
                            Faulty++;
                            dlitThis = DataLogItemTypes.ErrorFaulty;
                            dlLog.AddItem (dlitThis, rsd, qe);
                        }
                    }
                    break;

                case AnswerType.Multi:
                    ResponseNumberValidCollection values = new ResponseNumberValidCollection();
                    if (qe.IndividualLocations)
                    {
                        if (qe.HasOnePlusResponses)
                        {
                            foreach (QuestionResponse qr in qe.ResponseList)
                            {
                                if (qr.NeedsDataLocation)
                                {
                                    Boolean code;
                                    if (binary)
                                    {
                                        code = RawDataConvert.GetCodeFromBinary (binaryRecord, qr.DataLocationGet (qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                        if ((dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList) && code)
                                        {
                                            DataConvert.UsedCode (binaryRecordRef, qr.DataLocationGet (qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                        }
                                    }
                                    else
                                    {
                                        code = RawDataConvert.GetCodeFromString (recordAsString, qr.DataLocationGet (qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                                        {
                                            if (code)
                                            {
                                                DataConvert.UsedLocation (recordRef, qr.DataLocationGet (qe.DataLocation) - 1);
                                            }
                                            else
                                            {
                                                // In text records, a '0' at the position of a
                                                // response whose code is '1' is also marked as used,
                                                // so it is not reported as unreferenced.
                                                if (qr.DataCodeAsCharReal == '1')
                                                {
                                                    if (RawDataConvert.GetCodeFromString (recordAsString, qr.DataLocationGet (qe.DataLocation) - 1, '0'))
                                                    {
                                                        DataConvert.UsedLocation (recordRef, qr.DataLocationGet (qe.DataLocation) - 1);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (code)
                                    {
                                        ResponseNumberValid rnv = new ResponseNumberValid (ResponseValids.Valid, qr.ResponseNumber);
                                        values.Add (rnv);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Repeated fields: repeat n is read at DataLocation + n * DataWidth, so
                        // location 20, width 2 and 3 repeats read positions 20, 22 and 24.
                        for (Int32 repeatN = 0; repeatN < qe.DataRepeats; repeatN++)
                        {
                            Int32 repeatLoc = qe.DataLocation + repeatN * qe.DataWidth;
                            
                            Int32 resp;
                            DataValueTypes result;
                            if (binary)
                            {
                                result = RawDataConvert.GetValueFromBinary (binaryRecord, repeatLoc - 1, qe.DataWidth, out resp);
                                if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                                {
                                    DataConvert.UsedField (binaryRecordRef, repeatLoc - 1, qe.DataWidth);
                                }
                            }
                            else
                            {
                                result = RawDataConvert.GetValueFromString (recordAsString, repeatLoc - 1, qe.DataWidth, out resp);
                                if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                                {
                                    DataConvert.UsedField (recordRef, repeatLoc - 1, qe.DataWidth);
                                }
                            }
                            if (result == DataValueTypes.Good && resp == 0)
                            {
                                if (qe.ResponseList.FindIndexOfNumber (0) < 0)
                                {
                                    result = DataValueTypes.Blank;
                                }

                            }
                            if (result == DataValueTypes.Good)
                            {
                                ResponseNumberValid rnv = new ResponseNumberValid (ResponseValids.Valid, resp);
                                values.Add (rnv);
                            }
                            else if (result != DataValueTypes.Blank)
                            {
                                Faulty++;
                                dlitThis = DataLogItemTypes.ErrorFaulty;
                                dlLog.AddItem (dlitThis, rsd, qe);
                            }
                        }
                    }
                    // Responses are stored in read order, joined by single spaces, e.g. '3 1 4';
                    // no sorting or removal of repeats happens here.
                    if (values.Count > 0)
                    {
                        if (values.Count == 1)
                        {
                            datarow[dataColumn] = values[0].Number.ToString ();
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            foreach (ResponseNumberValid rnv in values)
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append (" ");
                                }
                                sb.Append (rnv.Number.ToString ());
                            }
                            datarow[dataColumn] = sb.ToString ();
                        }
                    }
                    break;

                case AnswerType.Integer:
                case AnswerType.Date:
                case AnswerType.Time:
                    DataValueTypes resultI;
                    Int64 answerI;
                    if (binary)
                    {
                        resultI = RawDataConvert.GetValueFromBinary (binaryRecord, qe.DataLocation - 1, qe.DataWidth, out answerI);
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            DataConvert.UsedField (binaryRecordRef, qe.DataLocation - 1, qe.DataWidth);
                        }
                    }
                    else
                    {
                        resultI = RawDataConvert.GetValueFromString (recordAsString, qe.DataLocation - 1, qe.DataWidth, out answerI);
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            DataConvert.UsedField (recordRef, qe.DataLocation - 1, qe.DataWidth);
                        }
                    }
                    if (resultI == DataValueTypes.Good)
                    {
                        if (qe.AnswerType == AnswerType.Integer)
                        {
                            datarow[dataColumn] = answerI;
                            break;
                        }
                        else if (qe.AnswerType == AnswerType.Date)
                        {
                            // A date or time of 0 is left empty. Other values must convert as
                            // YYYYMMDD or HHMMSS, or they count as out of range.
                            if (answerI > 0L)
                            {
                                if (GetCell.YYYYMMDDToDateTime (answerI, out DateTime dt))
                                {
                                    datarow[dataColumn] = dt;
                                }
                                else
                                {
                                    ValueOutOfRange++;
                                    dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                    dlLog.AddItem (dlitThis, rsd, qe, answerI.ToString ());
                                }
                            }
                        }
                        else if (qe.AnswerType == AnswerType.Time)
                        {
                            if (answerI > 0L)
                            {
                                if (GetCell.HHMMSSToDateTime (answerI, out DateTime dt))
                                {
                                    datarow[dataColumn] = dt;
                                }
                                else
                                {
                                    ValueOutOfRange++;
                                    dlitThis = DataLogItemTypes.ErrorValueOutOfRange;
                                    dlLog.AddItem (dlitThis, rsd, qe, answerI.ToString ());
                                }
                            }
                        }
                    }
                    else if (resultI != DataValueTypes.Blank)
                    {
                        Faulty++;
                        dlitThis = DataLogItemTypes.ErrorFaulty;
                        dlLog.AddItem (dlitThis, rsd, qe);
                    }
                    break;

                case AnswerType.Float:
                    DataValueTypes resultF;
                    Double answerF;
                    if (binary)
                    {
                        resultF = RawDataConvert.GetValueFromBinary (binaryRecord, qe.DataLocation - 1, qe.DataWidth, out answerF);
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            DataConvert.UsedField (binaryRecordRef, qe.DataLocation - 1, qe.DataWidth);
                        }
                    }
                    else
                    {
                        resultF = RawDataConvert.GetValueFromString (recordAsString, qe.DataLocation - 1, qe.DataWidth, out answerF);
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            DataConvert.UsedField (recordRef, qe.DataLocation - 1, qe.DataWidth);
                        }
                    }
                    // Float fields are stored as read; any range or width test happens later in
                    // CheckQuestion.
                    if (resultF == DataValueTypes.Good)
                    {
                        datarow[dataColumn] = answerF;
                    }
                    else if (resultF != DataValueTypes.Blank)
                    {
                        Faulty++;
                        dlitThis = DataLogItemTypes.ErrorFaulty;
                        dlLog.AddItem (dlitThis, rsd, qe);
                    }
                    break;

                case AnswerType.Character:
                    DataValueTypes resultC;
                    String answerC;
                    if (binary)
                    {
                        resultC = RawDataConvert.GetTextFromBinary (binaryRecord, qe.DataLocation - 1, qe.DataWidth, out answerC);
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            DataConvert.UsedField (binaryRecordRef, qe.DataLocation - 1, qe.DataWidth);
                        }
                    }
                    else
                    {
                        resultC = RawDataConvert.GetTextFromString (recordAsString, qe.DataLocation - 1, qe.DataWidth, out answerC);
                        if (dnr == DataNotReferenced.CountOnly || dnr == DataNotReferenced.CountAndList)
                        {
                            DataConvert.UsedField (recordRef, qe.DataLocation - 1, qe.DataWidth);
                        }
                    }
                    // Character fields are stored as the text RawDataConvert returns for the
                    // field.
                    if (resultC == DataValueTypes.Good)
                    {
                        datarow[dataColumn] = answerC;
                    }
                    else if (resultC != DataValueTypes.Blank)
                    {
                        Faulty++;
                        dlitThis = DataLogItemTypes.ErrorFaulty;
                        dlLog.AddItem (dlitThis, rsd, qe);
                    }
                    break;
            }
        }
    }
}
