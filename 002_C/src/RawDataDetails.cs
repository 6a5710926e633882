/*
 * Reads raw survey data files of several encodings, indexes every line, and groups the lines into
 * serial records whose identifiers can then be checked, tidied, edited and written out again. A
 * read pass runs as a chain: a Prepare method registers the file and its settings, then
 * RawDataBackground calls RawSetType to pick the data type and encoding, RawMemoryStart to add an
 * in-memory scratch file, and RawDataScanLines to build one RawLinePosition per line. After that
 * it either collates or sorts. RawCollate groups lines into RawSerialDetail entries and
 * RawCollateCheck counts faulty, duplicated and missing items. Edits and tidy operations never
 * write into the source file; they append rewritten lines to the memory file and repoint the
 * RawLinePosition at the new copy. A separate write path opens an output file, writes any preamble
 * and appends lines by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Shared state for one data set: a list of open files (rfdc), the scanned line index (rlpc)
    /// and the collated serials (rsdc), plus widths derived while reading; methods below assume the
    /// read pass has filled these in order.
    /// </summary>
    public class RawDataDetails : IDisposable
    {
        /// <summary>
        /// Worker supplied by the most recent Prepare call; every progress report and cancellation
        /// check tests it for null, so passing null runs the same steps without reporting or
        /// cancelling.
        /// </summary>
        private BackgroundWorker bwRaw = null;

        /// <summary>
        /// Upper limit, in characters, of the sample read from the start of a file when its type
        /// has to be guessed from content.
        /// </summary>
        private const int MaxFirstBlock = 100000;

        /// <summary>
        /// Every file known to this instance, indexed by position; RawLinePosition.FileIndex refers
        /// into this list, and the memory scratch file is stored here too at indexMemory.
        /// </summary>
        private RawFileDetailsCollection rfdc = null;
        /// <summary>
        /// Line index built by RawDataScanLines; replaced on every scan and reordered by SortBy,
        /// SortDo and RawCollate.
        /// </summary>
        private RawLinePositionCollection rlpc = null;
        /// <summary>
        /// Serial groups built by RawCollate; null until a collation has run and again after
        /// RawCollateOff, and every tidy method returns early while it is null.
        /// </summary>
        private RawSerialDetailCollection rsdc = null;

        private DataLog dlLogCurrent;

        public ProjectDetailsPortable Pdp { get; set; } = null;
        public DataRefreshReason drr { get; set; }
        public bool FixedLength { get; set; } = false;
        public DataLog DataLogCurrent { get { return dlLogCurrent; } set { dlLogCurrent = value; } }

        /// <summary>
        /// Widest line in columns, seeded from the project's job, serial and card end locations and
        /// grown while scanning; it also sets the width of blank and added lines.
        /// </summary>
        private int maxLineLength;
        private int serialsInTotal;
        /// <summary>
        /// Width of one assembled serial record; for card data it covers the block of every card,
        /// otherwise it is at least the widest line.
        /// </summary>
        private int maxSerialLength;
        /// <summary>
        /// Counted up by RawGetID whenever a serial or card field fails to parse.
        /// </summary>
        private int faultySerials;
        private int faultyCards;

        /// <summary>
        /// Index into rfdc of the file being read or written; -1 means none, and the per-file
        /// properties below then return default values.
        /// </summary>
        private short indexCurrentFile = -1;
        /// <summary>
        /// Index into rfdc of the memory scratch file that receives edited, renumbered and added
        /// lines; -1 until RawMemoryStart adds it.
        /// </summary>
        private short indexMemory = -1;

        private bool isBinary;
        /// <summary>
        /// Set by every edit, tidy step and by serials dropped during collation; nothing in this
        /// class clears it once set.
        /// </summary>
        private bool hasBeenChanged;

        private bool showHowType = false;
        private bool wasStopped = false;

        /// <summary>
        /// Column segments of the record built once from the project's character questions; the ASC
        /// read and write paths walk it to decode or encode each span.
        /// </summary>
        private readonly ListLongCountCollection llcc = null;

        /// <summary>
        /// Pdp must be set first because SetMaxSerialLength and GetCharacterQuestionsList both read
        /// it; a null project makes both throw.
        /// </summary>
        public RawDataDetails(ProjectDetailsPortable pdpIn)
        {
            this.Pdp = pdpIn;
            SetMaxSerialLength();
            llcc = GetCharacterQuestionsList(Pdp);
        }

        /// <summary>
        /// Finalizer releases the open streams the same way Dispose does.
        /// </summary>
        ~RawDataDetails()
        {
            ClearAllFiles();
        }

        public int MaxLineLength { get { return maxLineLength; } }
        public int SerialsInTotal { get { return serialsInTotal; } }
        public int MaxSerialLength { get { return maxSerialLength; } }
        public int FaultySerials { get { return faultySerials; } }
        public int FaultyCards { get { return faultyCards; } }
        public bool IsBinary { get { return isBinary; } }
        public bool HasBeenChanged { get { return hasBeenChanged; } }
        public bool WasStopped { get { return wasStopped; } }
        public bool ShowHowType { get { return showHowType; } }
        public RawSerialDetailCollection RawSerialDetailCollection { get { return rsdc; } }
        public RawLinePositionCollection RawLinePositions { get { return rlpc; } }
        /// <summary>
        /// Zero both before any scan and when the last scan ended without creating a line index.
        /// </summary>
        public int LinesInTotal
        {
            get
            {
                if (rlpc != null)
                    return rlpc.Count;
                return 0;
            }
        }
        /// <summary>
        /// This and the following properties read settings of the current file entry, so they
        /// reflect whatever the latest Prepare call stored or RawDataBackground changed.
        /// </summary>
        public bool SplitLines
        {
            get
            {
                if (indexCurrentFile < 0)
                    return false;
                return rfdc[indexCurrentFile].SplitLines;
            }
        }
        public bool AcceptBlankLines
        {
            get
            {
                if (indexCurrentFile < 0)
                    return false;
                return rfdc[indexCurrentFile].AcceptBlankLines;
            }
        }
        public bool IsFixedLineSize
        {
            get
            {
                if (indexCurrentFile < 0)
                    return false;
                return rfdc[indexCurrentFile].IsFixedLineSize;
            }
        }
        public bool CombineShortLines
        {
            get
            {
                if (indexCurrentFile < 0)
                    return false;
                return rfdc[indexCurrentFile].CombineShortLines;
            }
        }
        public int FixedColumnWidth
        {
            get
            {
                if (indexCurrentFile < 0)
                    return 0;
                return rfdc[indexCurrentFile].FixedColumnWidth;
            }
        }
        public int PaddingAfter
        {
            get
            {
                if (indexCurrentFile < 0)
                    return 0;
                return rfdc[indexCurrentFile].PaddingAfter;
            }
        }
        public int ColumnsPerLine
        {
            get
            {
                if (indexCurrentFile < 0)
                    return 0;
                return rfdc[indexCurrentFile].ColumnsPerLine;
            }
        }

        /// <summary>
        /// The type in effect for reading, chosen by RawSetType; Unknown when no file is current.
        /// </summary>
        public RawDataTypes RawDataType
        {
            get
            {
                if (indexCurrentFile < 0)
                    return RawDataTypes.Unknown;
                return rfdc[indexCurrentFile].RawDataType;
            }
        }
        /// <summary>
        /// Type implied by the file extension alone, kept separately so RawSetType can prefer it
        /// over content sniffing.
        /// </summary>
        public RawDataTypes RawDataTypeExtension
        {
            get
            {
                if (indexCurrentFile < 0)
                    return RawDataTypes.Unknown;
                return rfdc[indexCurrentFile].RawDataTypeExtension;
            }
        }
        public string FullFileName
        {
            get
            {
                if (indexCurrentFile < 0)
                    return null;
                return rfdc[indexCurrentFile].FullFileName;
            }
        }
        public string FileName
        {
            get
            {
                if (indexCurrentFile < 0)
                    return null;
                return rfdc[indexCurrentFile].FileName;
            }
        }
        /// <summary>
        /// Order the line index is currently in, defaulting to file position when there is no
        /// index.
        /// </summary>
        public RawLinePositionOrders RawLinePositionOrder
        {
            get
            {
                if (rlpc != null)
                    return rlpc.RawLinePositionOrder;
                else
                    return RawLinePositionOrders.Position;
            }
        }

        /// <summary>
        /// Same cleanup as the finalizer; the finalizer is not suppressed, so ClearAllFiles can run
        /// twice and tolerates that.
        /// </summary>
        public void Dispose()
        {
            ClearAllFiles();
        }


        /// <summary>
        /// Closes every stream, forgets the current and memory indexes so the next read adds a
        /// fresh memory entry, and drops the file list; any exception is swallowed so Dispose and
        /// the finalizer do not throw from here.
        /// </summary>
        public void ClearAllFiles()
        {
            try
            {
                CloseAllFiles();
                indexCurrentFile = -1;
                indexMemory = -1;
                if (rfdc != null)
                {
                    rfdc.Clear();
                    rfdc = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Closes streams but keeps the file entries and indexes, so line positions still refer to
        /// valid entries afterwards.
        /// </summary>
        public void CloseAllFiles()
        {
            try
            {
                if (rfdc != null)
                {
                    foreach (RawFileDetails rfdt in rfdc)
                        rfdt.CloseAll();
                }
            }
            catch { }
        }

        /// <summary>
        /// Null when no file has been registered yet.
        /// </summary>
        public RawFileDetails FirstRawFile()
        {
            if (rfdc != null && rfdc.Count > 0)
                return rfdc[0];
            return null;
        }

        /// <summary>
        /// Baseline is the last column the project uses; for card data each card's block ends at
        /// card times DigitsForCardDivisor plus DigitsForCardDivisor minus one, and the widest such
        /// end wins.
        /// </summary>
        public void SetMaxSerialLength()
        {
            maxSerialLength = Pdp.LocationLastUsed();
            if (Pdp.CardDataFormat)
            {
                if (Pdp.CardNumberCollection != null)
                {
                    foreach (CardNumber cnt in Pdp.CardNumberCollection)
                    {
                        // With DigitsForCardDivisor 100, card 3 gives 3 * 100 + 100 - 1 = 399, so
                        // a record reaching card 3 needs at least 399 columns.
                        int test = cnt.CardNumberValue * Pdp.DigitsForCardDivisor + Pdp.DigitsForCardDivisor - 1;
                        if (test > maxSerialLength) maxSerialLength = test;
                    }
                }
            }
        }

        /// <summary>
        /// Registers a file for reading and stores its default settings; the caller is expected to
        /// have opened rfd's stream, because RawDataBackground reads it. Returns true in every
        /// case.
        /// </summary>
        public bool RawDataOpenReadPrepare(bool restart, RawFileDetails rfd, bool ShowHow, bool DoCollate, BackgroundWorker bwRawIn)
        {
            bwRaw = bwRawIn;
            wasStopped = false;
            showHowType = ShowHow;
            // A restart forgets every earlier file, line index and count, so line positions from a
            // previous read are no longer valid.
            if (restart)
            {
                SetMaxSerialLength();
                rlpc = null;
                maxLineLength = 0;

                // Lines must be at least as wide as the last job, serial or card column the
                // project expects, even if the data is shorter.
                if (Pdp.LocationJobEnd > maxLineLength)
                    maxLineLength = Pdp.LocationJobEnd;
                if (Pdp.LocationSerialEnd > maxLineLength)
                    maxLineLength = Pdp.LocationSerialEnd;
                if (Pdp.LocationCardEnd > maxLineLength)
                    maxLineLength = Pdp.LocationCardEnd;

                serialsInTotal = 0;
                if (rfdc != null) ClearAllFiles();
                rfdc = new RawFileDetailsCollection();
            }
            rfd.DoRead = true;
            rfd.DoCollate = DoCollate;
            // The extension's type is recorded here; RawSetType later uses it when it names one of
            // the readable types.
            rfd.RawDataTypeExtension = RawDataConvert.RawDataTypeFromExtension(Path.GetExtension(rfd.FullFileName));

            // Defaults for a fresh read: 80 columns, no padding, blank lines skipped, no fixed
            // width and no splitting; RawDataTreatmentPrepare can replace them.
            rfd.ColumnsPerLine = 80;
            rfd.PaddingAfter = 0;
            rfd.AcceptBlankLines = false;
            rfd.IsFixedLineSize = false;
            rfd.SplitLines = false;
            rfd.FixedColumnWidth = 80;

            // The new entry's index equals the count before it is added, so it becomes the current
            // file.
            indexCurrentFile = (short)rfdc.Count;
            rfdc.Add(rfd);

            return true;
        }

        /// <summary>
        /// Sets up a pass over the current file that skips reading and only collates the existing
        /// line index; it needs a current file, otherwise indexing rfdc throws.
        /// </summary>
        public bool RawDataCollatePrepare(BackgroundWorker bwRawIn)
        {
            bwRaw = bwRawIn;
            wasStopped = false;
            RawFileDetails t = rfdc[indexCurrentFile];
            t.DoRead = false;
            t.DoCollate = true;
            return true;
        }

        /// <summary>
        /// Re-reads the current file with the caller's layout settings; the next RawDataBackground
        /// rescans with them and optionally collates.
        /// </summary>
        public bool RawDataTreatmentPrepare(bool DoCollate, BackgroundWorker bwRawIn, RawDataTypes rdtNew, int ColumnsPerLineNew, int PaddingAfterNew, bool IsAcceptBlankLinesNew, bool IsFixedLineSizeNew, bool CombineShortLinesNew, bool SplitLinesNew, int FixedColumnWidthNew)
        {

            bwRaw = bwRawIn;
            wasStopped = false;
            RawFileDetails t = rfdc[indexCurrentFile];
            t.DoRead = true;
            t.DoCollate = DoCollate;
            t.ColumnsPerLine = ColumnsPerLineNew;
            t.PaddingAfter = PaddingAfterNew;
            t.AcceptBlankLines = IsAcceptBlankLinesNew;
            t.IsFixedLineSize = IsFixedLineSizeNew;
            t.CombineShortLines = CombineShortLinesNew;
            t.SplitLines = SplitLinesNew;
            t.FixedColumnWidth = FixedColumnWidthNew;

            // Only the five readable types are stored; anything else becomes Unknown.
            switch (rdtNew)
            {
                case RawDataTypes.ASC:
                case RawDataTypes.CBA:
                case RawDataTypes.CBE:
                case RawDataTypes.CSI:
                case RawDataTypes.UNI:
                    t.RawDataType = rdtNew;
                    break;
                default:
                    t.RawDataType = RawDataTypes.Unknown;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Runs one full pass on the current file using the flags stored by a Prepare method: scan
        /// when DoRead, then collate or only sort. Exceptions end the pass silently after any log
        /// entries the inner steps made.
        /// </summary>
        public void RawDataBackground()
        {
            try
            {
                RawFileDetails t = rfdc[indexCurrentFile];

                if (t.DoRead)
                {
                    RawSetType(dlLogCurrent);
                    // After a scan the widest line found becomes the file's fixed column width, so
                    // later padding and splitting use the real data width.
                    t.FixedColumnWidth = maxLineLength;
                }
                // Collation also sorts by serial; without it the line index is still put into its
                // current sort order.
                if (t.DoCollate)
                    RawCollate(dlLogCurrent);
                else
                {
                    if (bwRaw != null) bwRaw.ReportProgress(0, RawDataProgress.SortingLines);
                    SortDo();
                    if (bwRaw != null) bwRaw.ReportProgress(100);
                }
            }
            catch { return; }
            finally
            {
                // The final 100 percent is sent whether the pass finished, failed or was
                // cancelled, so a progress display always completes.
                if (bwRaw != null) bwRaw.ReportProgress(100);
            }
        }

        /// <summary>
        /// Decides the data type and encoding of the current file, resets the line statistics, then
        /// adds the memory file and scans the lines; dlLog receives warnings and read errors.
        /// </summary>
        public void RawSetType(DataLog dlLog)
        {
            if (bwRaw != null) bwRaw.ReportProgress(0, RawDataProgress.CheckingType);

            short i = indexCurrentFile;
            RawFileDetails rfdt = rfdc[i];
            // A recognised extension decides the type directly; only otherwise is content
            // inspected.
            if (rfdt.RawDataTypeExtension == RawDataTypes.ASC || rfdt.RawDataTypeExtension == RawDataTypes.CBA || rfdt.RawDataTypeExtension == RawDataTypes.CBE || rfdt.RawDataTypeExtension == RawDataTypes.CSI || rfdt.RawDataTypeExtension == RawDataTypes.UNI)
            {
                rfdt.RawDataType = rfdt.RawDataTypeExtension;
            }
            else
                rfdt.RawDataType = RawDataTypes.Unknown;

            // Counts and widths start again from the project's locations because the scan below
            // rebuilds them.
            rlpc = null;
            maxLineLength = 0;

            if (Pdp.LocationJobEnd > maxLineLength)
                maxLineLength = Pdp.LocationJobEnd;
            if (Pdp.LocationSerialEnd > maxLineLength)
                maxLineLength = Pdp.LocationSerialEnd;
            if (Pdp.LocationCardEnd > maxLineLength)
                maxLineLength = Pdp.LocationCardEnd;

            serialsInTotal = 0;
            SetMaxSerialLength();

            if (bwRaw != null) bwRaw.ReportProgress(50, RawDataProgress.CheckingType);

            // The binary card formats are read with Encoding.Default; ASC and UNI keep whatever
            // encoding the entry already has.
            if (rfdt.RawDataType == RawDataTypes.ASC || rfdt.RawDataType == RawDataTypes.UNI)
            {
            }
            else if (rfdt.RawDataType == RawDataTypes.CBA || rfdt.RawDataType == RawDataTypes.CBE || rfdt.RawDataType == RawDataTypes.CSI)
                rfdt.Encoding = Encoding.Default;

            // Sniffing reads at most MaxFirstBlock characters from the start and classifies them
            // by kind.
            if (rfdt.RawDataType == RawDataTypes.Unknown)
            {
                try
                {
                    rfdt.StreamRawData.Position = 0;
                    char[] block = new char[MaxFirstBlock];
                    // The reader may detect a byte order mark and switch encodings, so
                    // CurrentEncoding is only taken after the first Read.
                    StreamReader streamRawData = new StreamReader(rfdt.StreamRawData, Encoding.Default, true);
                    int blockCount = streamRawData.Read(block, 0, MaxFirstBlock);
                    rfdt.Encoding = streamRawData.CurrentEncoding;

                    int countSpace = 0;
                    int countLetter = 0;
                    int countRet = 0;
                    int countStar = 0;
                    int countDelete = 0;
                    int countPunc = 0;
                    int countCtrlOrOther = 0;

                    int testIter;
                    // Checks run in order, so a newline counts only as a return, other whitespace
                    // as space, and '*' or DEL (127) only when not letters or digits; anything
                    // left, such as control characters, goes to countCtrlOrOther.
                    for (testIter = 0; testIter < blockCount; testIter++)
                    {
                        char testChar = block[testIter];

                        if (testChar == '\n')
                            countRet++;
                        else if (char.IsWhiteSpace(testChar))
                            countSpace++;
                        else if (char.IsLetterOrDigit(testChar))
                            countLetter++;
                        else if (testChar == '*')
                            countStar++;
                        else if (testChar == 127)
                            countDelete++;
                        else if (char.IsPunctuation(testChar) || char.IsSymbol(testChar))
                            countPunc++;
                        else
                            countCtrlOrOther++;
                    }

                    // An empty sample counts as ASC. Without any newline: punctuation outnumbering
                    // letters and nothing unusual gives CBA, exactly one DEL with stars and no
                    // punctuation gives CBE, letters without control or DEL give ASC, and
                    // everything else CSI.
                    if (rfdt.RawDataType == RawDataTypes.Unknown)
                    {
                        if (blockCount <= 0)
                            rfdt.RawDataType = RawDataTypes.ASC;
                        else if (countRet > 0)
                        {
                            if (countCtrlOrOther == 0 && countDelete == 0 && countStar == 0 && countPunc > countLetter && countSpace > 0)
                                rfdt.RawDataType = RawDataTypes.CBA;
                            else if (countDelete > 0 && countStar > 0 && countPunc == 0)
                                rfdt.RawDataType = RawDataTypes.CBE;
                            else if (countCtrlOrOther == 0 && countDelete == 0 && countPunc == 0 && countStar == 0 && countLetter > 0)
                                rfdt.RawDataType = RawDataTypes.ASC;

                            // With newlines present, this chain sets the type: no control or DEL
                            // and more punctuation than letters is CBA, any DEL together with a
                            // star is CBE, control characters outnumbering both letters and
                            // returns is CSI, otherwise ASC. For example, 50 letters, 10 returns
                            // and no symbols give ASC.
                            if (countCtrlOrOther == 0 && countDelete == 0 && countPunc > countLetter)
                                rfdt.RawDataType = RawDataTypes.CBA;
                            else if (countDelete > 0 && countStar > 0)
                                rfdt.RawDataType = RawDataTypes.CBE;
                            else if (countCtrlOrOther > countLetter && countCtrlOrOther > countRet)
                                rfdt.RawDataType = RawDataTypes.CSI;
                            else
                                rfdt.RawDataType = RawDataTypes.ASC;
                        }
                        else if (countCtrlOrOther == 0 && countDelete == 0 && countStar == 0 && countPunc > countLetter)
                            rfdt.RawDataType = RawDataTypes.CBA;
                        else if (countDelete == 1 && countStar > 0 && countPunc == 0)
                            rfdt.RawDataType = RawDataTypes.CBE;
                        else if (countDelete == 0 && countCtrlOrOther == 0 && countLetter > 0)
                            rfdt.RawDataType = RawDataTypes.ASC;
                        else
                            rfdt.RawDataType = RawDataTypes.CSI;
                    }

                    // A detected UTF-16 little-endian encoding overrides the guess: the file is
                    // read as UNI and a warning is logged.
                    if (ReferenceEquals(rfdt.Encoding, Encoding.Unicode))
                    {
                        dlLog.AddItem(DataLogItemTypes.WarningFileIsUnicode, null, null, " ");
                        rfdt.RawDataType = RawDataTypes.UNI;
                    }
                }
                catch (Exception ex)
                {
                    // On a read failure the stream is dropped and the method returns before the
                    // memory file is created or lines are scanned.
                    dlLog.AddItem(DataLogItemTypes.ErrorRawRead, null, null, ex);
                    rfdt.StreamRawData = null;
                    return;
                }
            }

            // isBinary must be set before RawMemoryStart, which picks the memory file's encoding
            // from it.
            isBinary = rfdt.RawDataType == RawDataTypes.CBA || rfdt.RawDataType == RawDataTypes.CBE || rfdt.RawDataType == RawDataTypes.CSI;

            // The reader shares the underlying stream, so resetting Position here also rewinds
            // what it reads next.
            rfdt.BinaryReader = new BinaryReader(rfdt.StreamRawData, rfdt.Encoding);
            rfdt.StreamRawData.Position = 0;

            if (bwRaw != null) bwRaw.ReportProgress(100, RawDataProgress.CheckingType);

            // The memory entry is added before scanning so later edits have a target; the scan
            // then indexes the current file.
            RawMemoryStart();
            RawDataScanLines(i, dlLog);
        }

        /// <summary>
        /// Builds the line index for one file, with a separate reader per data type; every line
        /// becomes a RawLinePosition holding file index, start offset, length, serial and card.
        /// Errors are logged and leave whatever lines were already indexed.
        /// </summary>
        private void RawDataScanLines(short FileIndex, DataLog dlLog)
        {
            try
            {
                // A fresh empty index is in place even when the file is missing or empty and the
                // method returns at once.
                rlpc = new RawLinePositionCollection();
                
                RawFileDetails rfdt = rfdc[FileIndex];
                if (rfdt.StreamRawData == null || rfdt.FileSize <= 0)
                    return;

                long reportNext = 0;

                if (bwRaw != null) bwRaw.ReportProgress(0, RawDataProgress.ScanningFile);

                rfdt.StreamRawData.Position = 0;
                bool showNoFile = false;
                bool showRecordLocked = false;

                // With fixed-size lines the width is a floor for maxLineLength, even if all data
                // lines are shorter.
                if (rfdt.IsFixedLineSize)
                {
                    if (rfdt.FixedColumnWidth > maxLineLength)
                        maxLineLength = rfdt.FixedColumnWidth;
                }
                // ASC is scanned byte by byte, ending lines on LF, CRLF or lone CR, and on the
                // fixed width when that is set.
                if (rfdt.RawDataType == RawDataTypes.ASC)
                {
                    // If the stream starts with this encoding's preamble it is skipped; on a
                    // mismatch reading starts again at offset 0.
                    byte[] possiblePreamble = rfdt.Encoding.GetPreamble();
                    if (possiblePreamble != null && possiblePreamble.Length > 0)
                    {
                        byte[] testPreamble = rfdt.BinaryReader.ReadBytes(possiblePreamble.Length);
                        if (testPreamble != null && testPreamble.Length == possiblePreamble.Length)
                        {
                            bool UsePreamble = true;
                            int jter;
                            for (jter = 0; jter < possiblePreamble.Length; jter++)
                            {
                                if (testPreamble[jter] != possiblePreamble[jter])
                                {
                                    UsePreamble = false;
                                    rfdt.StreamRawData.Position = 0;
                                    break;
                                }
                            }
                            if (UsePreamble)
                                rfdt.StreamRawData.Position = possiblePreamble.Length;
                        }
                    }

                    // Set when a line was cut at the fixed width, so the bytes up to the next
                    // newline are treated as a continuation of it.
                    bool LastWasReturn = false;
                    while (true)
                    {
                        if (rfdt.StreamRawData.Position >= rfdt.FileSize)
                        {
                            showNoFile = true;
                            break;
                        }
                        if (bwRaw != null && bwRaw.CancellationPending)
                        {
                            wasStopped = true;
                            dlLog.AddItem(DataLogItemTypes.ErrorUserCancelled, null, null);
                            break;
                        }
                        // Progress is only reported when the position passes the next 1 percent
                        // mark; for a 2000-byte file at offset 150 this reports 7 and waits until
                        // offset 160.
                        if (rfdt.StreamRawData.Position > reportNext)
                        {
                            int progress = (int)(rfdt.StreamRawData.Position * 100 / rfdt.FileSize);
                            if (bwRaw != null) bwRaw.ReportProgress(progress);
                            reportNext = (int)((rfdt.FileSize * ++progress) / 100);
                            Thread.Sleep(0);
                        }

                        // Raw bytes of the line are collected in msOneLine so they can be decoded
                        // with the file's encoding afterwards; sbLine only collects separators.
                        StringBuilder sbLine = new StringBuilder();
                        MemoryStream msOneLine = new MemoryStream();
                        BinaryWriter bwOneLine = new BinaryWriter(msOneLine);

                        long ColumnCount = 0;
                        long posLineStart = rfdt.StreamRawData.Position;
                        bool WasBlankLine = true;
                        // Captured at the start of the line because reading it changes
                        // LastWasReturn.
                        bool DoContinue = LastWasReturn;
                        while (true)
                        {
                            byte testByte = 0;
                            try
                            {
                                // Every byte read, including line-end bytes, is copied into the
                                // line buffer.
                                testByte = rfdt.BinaryReader.ReadByte();
                                bwOneLine.Write(testByte);
                            }
                            catch (EndOfStreamException)
                            {
                                testByte = 0;
                                showNoFile = true;
                            }
                            catch (Exception exRead)
                            {
                                // For a file whose name ends with " Partial.asc" a read failure is
                                // taken as a locked record: it is logged and reading jumps to the
                                // line start plus RecordLength plus 2.
                                if (rfdt.FileName.EndsWith(" Partial.asc"))
                                {
                                    dlLog.AddItem(DataLogItemTypes.WarningRecordLocked, null, null, exRead);
                                    rfdt.StreamRawData.Position = posLineStart + Pdp.RecordLength + 2;
                                    showRecordLocked = true;
                                }
                            }

                            // LF ends the line unless short lines are combined; then the LF counts
                            // as one column and reading goes on until FixedColumnWidth - 1 columns
                            // are reached.
                            if (testByte == 10)
                            {
                                LastWasReturn = false;
                                if (rfdt.CombineShortLines)
                                {
                                    // With FixedColumnWidth 80, a LF after 79 or more columns ends
                                    // the combined line; earlier ones are joined into it.
                                    if (ColumnCount >= rfdt.FixedColumnWidth - 1)
                                        break;

                                    ColumnCount += 1;
                                    continue;
                                }
                                else
                                    break;
                            }

                            // CR is checked for a following LF; when combining, a CRLF adds two
                            // columns and reading continues.
                            if (testByte == 13)
                            {
                                LastWasReturn = false;
                                // If no LF follows, the position goes back so the byte after a
                                // lone CR starts the next line.
                                long posReturn = rfdt.StreamRawData.Position;
                                try 
                                { 
                                    testByte = rfdt.BinaryReader.ReadByte();
                                    bwOneLine.Write(testByte);
                                } 
                                catch (EndOfStreamException) 
                                {
                                    showNoFile = true; 
                                }

                                if (testByte == 10)
                                {
                                    if (rfdt.CombineShortLines)
                                    {
                                        if (ColumnCount >= rfdt.FixedColumnWidth - 1)
                                            break;
                                        ColumnCount += 2;
                                        sbLine.Append(", ");
                                        continue;
                                    }
                                }
                                else
                                    rfdt.StreamRawData.Position = posReturn;

                                break;
                            }

                            // A line counts as blank while it holds only spaces and zero bytes.
                            if (testByte != 32 && testByte != 0)
                                WasBlankLine = false;

                            if (showNoFile)
                                break;
                            else
                            {
                                ColumnCount++;
                                // With fixed-size lines the line is cut at FixedColumnWidth
                                // columns and the rest is marked as a continuation.
                                if ((rfdt.IsFixedLineSize) && (ColumnCount >= rfdt.FixedColumnWidth))
                                {
                                    LastWasReturn = true;
                                    break;
                                }
                            }
                        }

                        // A locked record produces no line entry; scanning resumes at the position
                        // set above.
                        if (showRecordLocked)
                        {
                            showRecordLocked = false;
                            continue;
                        }
                        // Blank lines produce no entry unless the file accepts them.
                        if (rfdt.AcceptBlankLines == false && WasBlankLine == true)
                            continue;
                        // A continuation is kept as its own line only when SplitLines is set and
                        // it is not empty; with width 80, a 100-column line gives one 80-column
                        // entry plus a 20-column entry only if SplitLines is true.
                        if (DoContinue)
                        {
                            if (ColumnCount == 0 || rfdt.SplitLines == false)
                            {
                                if (!showNoFile)
                                    continue;
                                else
                                    break;
                            }
                        }

                        // Column counts are capped at int.MaxValue because the length and the read
                        // below take an int.
                        if (ColumnCount > int.MaxValue) ColumnCount = int.MaxValue;
                        BinaryReader brOneLine = new BinaryReader(msOneLine, rfdt.Encoding);
                        msOneLine.Position = 0;
                        // The first ColumnCount characters of the buffered bytes are decoded to
                        // find the serial and card fields.
                        String rawAsString = new String(brOneLine.ReadChars((int)ColumnCount));

                        long SerialNumber;
                        short CardNumber;
                        RawGetID(rawAsString, out SerialNumber, out CardNumber);

                        // The entry stores the byte offset of the line start and its column count,
                        // so RawDataGetLine can re-read exactly this span.
                        RawLinePosition rlp = new RawLinePosition(FileIndex, posLineStart, (int)ColumnCount, SerialNumber, CardNumber);
                        rlpc.Add(rlp);
                        if (ColumnCount > maxLineLength)
                            maxLineLength = (int)ColumnCount;

                        if (showNoFile)
                            break;
                    }
                }
                else if (rfdt.RawDataType == RawDataTypes.UNI)
                {
                    // Byte offset where the current UNI line starts; it moves past every line end
                    // and past skipped leading LFs.
                    long posLastReturn = 0;

                    byte[] possiblePreamble = rfdt.Encoding.GetPreamble();
                    if (possiblePreamble != null && possiblePreamble.Length > 0)
                    {
                        byte[] testPreamble = rfdt.BinaryReader.ReadBytes(possiblePreamble.Length);
                        if (testPreamble != null && testPreamble.Length == possiblePreamble.Length)
                        {
                            bool UsePreamble = true;
                            int jter;
                            for (jter = 0; jter < possiblePreamble.Length; jter++)
                            {
                                if (testPreamble[jter] != possiblePreamble[jter])
                                {
                                    UsePreamble = false;
                                    rfdt.StreamRawData.Position = 0;
                                    break;
                                }
                            }
                            // When the preamble matches, the first line starts after it; on a
                            // mismatch the stream is rewound but the line start stays at 0.
                            if (UsePreamble)
                                posLastReturn = possiblePreamble.Length;
                        }
                    }
                    StringBuilder sb = new StringBuilder();

                    while (true)
                    {
                        if (rfdt.StreamRawData.Position >= rfdt.FileSize)
                        {
                            showNoFile = true;
                            break;
                        }
                        if (bwRaw != null && bwRaw.CancellationPending)
                        {
                            wasStopped = true;
                            dlLog.AddItem(DataLogItemTypes.ErrorUserCancelled, null, null);
                            break;
                        }
                        if (rfdt.StreamRawData.Position > reportNext)
                        {
                            int progress = (int)(rfdt.StreamRawData.Position * 100 / rfdt.FileSize);
                            if (bwRaw != null) bwRaw.ReportProgress(progress);
                            reportNext = (int)((rfdt.FileSize * ++progress) / 100);
                            Thread.Sleep(0);
                        }

                        // One builder is reused for all lines; endLine follows the byte after the
                        // last content character.
                        sb.Clear();
                        long endLine = posLastReturn;
                        bool WasBlankLine = true;
                        bool DoContinue = false;

                        while (true)
                        {
                            if (rfdt.StreamRawData.Position >= rfdt.FileSize)
                            {
                                showNoFile = true;
                                break;
                            }

                            long posBeforeThis = rfdt.StreamRawData.Position;
                            try
                            {
                                char ch = rfdt.BinaryReader.ReadChars(1)[0];
                                // CR and LF never become part of the line text.
                                if (ch == '\r' || ch == '\n')
                                {
                                    if (!DoContinue)
                                    {
                                        // A LF before any content, such as the LF of a CRLF, is
                                        // skipped and moves the line start past it.
                                        if (ch == '\n')
                                        {
                                            posLastReturn = rfdt.StreamRawData.Position;
                                            endLine = posLastReturn;
                                            continue;
                                        }
                                    }
                                    // When combining, a line shorter than FixedColumnWidth - 1
                                    // characters keeps reading across the line end, joining the
                                    // next line directly.
                                    if (rfdt.CombineShortLines && sb.Length < rfdt.FixedColumnWidth - 1)
                                    {
                                        DoContinue = true;
                                        continue;
                                    }
                                    break;
                                }
                                else
                                {
                                    // Only characters other than space make the line non-blank.
                                    if (ch != ' ')
                                        WasBlankLine = false;
                                    sb.Append(ch);
                                }
                            }
                            catch (ArgumentException)
                            {
                                // A single char read can fail when one character needs more than
                                // one UTF-16 unit; the read is retried from the same offset for 2,
                                // 3 and then 4 chars.
                                try
                                {
                                    rfdt.StreamRawData.Position = posBeforeThis;
                                    char[] ch = rfdt.BinaryReader.ReadChars(2);
                                    sb.Append(ch);
                                    WasBlankLine = false;
                                }
                                catch (ArgumentException)
                                {
                                    try
                                    {
                                        rfdt.StreamRawData.Position = posBeforeThis;
                                        char[] ch = rfdt.BinaryReader.ReadChars(3);
                                        sb.Append(ch);
                                        WasBlankLine = false;
                                    }
                                    catch (ArgumentException)
                                    {
                                        rfdt.StreamRawData.Position = posBeforeThis;
                                        char[] ch = rfdt.BinaryReader.ReadChars(4);
                                        sb.Append(ch);
                                        WasBlankLine = false;
                                    }
                                }
                            }

                            // After the first content character any later CR or LF ends or extends
                            // the line instead of being skipped.
                            DoContinue = true;
                            endLine = rfdt.StreamRawData.Position;
                        }

                        // Blank lines are skipped by moving the line start to the current
                        // position.
                        if (rfdt.AcceptBlankLines == false && WasBlankLine == true)
                        {
                            posLastReturn = rfdt.StreamRawData.Position;
                            endLine = posLastReturn;
                            continue;
                        }

                        long SerialNumber;
                        short CardNumber;
                        RawGetID(sb.ToString(), out SerialNumber, out CardNumber);

                        // UNI entries store a byte length, the span from the line start to the end
                        // of the last content character, not a character count.
                        int LengthLineInBytes = (int)(endLine - posLastReturn);
                        RawLinePosition rlp = new RawLinePosition(FileIndex, posLastReturn, LengthLineInBytes, SerialNumber, CardNumber);
                        rlpc.Add(rlp);
                        // maxLineLength grows by the character count of the line, not its byte
                        // length.
                        if (sb.Length > maxLineLength) maxLineLength = sb.Length;

                        if (showNoFile)
                            break;

                        // The next line starts where this one's terminator was consumed.
                        posLastReturn = rfdt.StreamRawData.Position;
                    }
                }
                else if (rfdt.RawDataType == RawDataTypes.CBA || rfdt.RawDataType == RawDataTypes.CBE)
                {
                    // Set when a CBA line was cut at the fixed width, so the next piece is treated
                    // as a continuation.
                    bool NeedReturn = false;
                    while (true)
                    {
                        if (rfdt.StreamRawData.Position >= rfdt.FileSize)
                        {
                            showNoFile = true;
                            break;
                        }
                        if (bwRaw != null && bwRaw.CancellationPending)
                        {
                            wasStopped = true;
                            dlLog.AddItem(DataLogItemTypes.ErrorUserCancelled, null, null);
                            break;
                        }
                        if (rfdt.StreamRawData.Position > reportNext)
                        {
                            if (bwRaw != null)
                            {
                                int progress = (int)(rfdt.StreamRawData.Position * 100 / rfdt.FileSize);
                                bwRaw.ReportProgress(progress++);
                                reportNext = (int)((rfdt.FileSize * progress) / 100);
                            }
                            Thread.Sleep(0);
                        }

                        // Bytes of the line collected one by one for conversion to column values.
                        ArrayList arrayLine = new ArrayList();

                        long posLineStart = rfdt.StreamRawData.Position;
                        long posBlank = -1;
                        long ColumnCount = 0;
                        long BytesRead = 0;
                        bool WasBlankLine = true;
                        bool DoContinue = NeedReturn;
                        do
                        {
                            if (rfdt.StreamRawData.Position >= rfdt.FileSize)
                            {
                                NeedReturn = false;
                                showNoFile = true;
                                break;
                            }
                            byte testByte = 0;
                            try
                            {
                                testByte = rfdt.BinaryReader.ReadByte();
                            }
                            catch
                            {
                                NeedReturn = false;
                                showNoFile = true;
                                break;
                            }
                            BytesRead += 1;
                            // posBlank remembers the offset just after the first DEL (127) byte;
                            // for CBE it marks where the data part of the line ends.
                            if (posBlank < 0)
                            {
                                if (testByte == 127)
                                    posBlank = rfdt.StreamRawData.Position;
                            }

                            // LF, CRLF or lone CR end the line; the terminator bytes are not
                            // counted as columns.
                            if (testByte == 10)
                            {
                                NeedReturn = false;
                                break;
                            }

                            if (testByte == 13)
                            {
                                NeedReturn = false;
                                long posReturn = rfdt.StreamRawData.Position;
                                testByte = rfdt.BinaryReader.ReadByte();
                                if (testByte < 0)
                                {
                                    showNoFile = true;
                                    break;
                                }
                                if (testByte == 10)
                                {
                                    break;
                                }
                                rfdt.StreamRawData.Position = posReturn;
                                break;
                            }

                            if (testByte != 32)
                                WasBlankLine = false;

                            ColumnCount += 1;

                            arrayLine.Add(testByte);

                            // CBA uses two bytes per column, so a fixed width of 80 columns cuts
                            // the line after 160 bytes.
                            if (rfdt.RawDataType == RawDataTypes.CBA)
                            {
                                if ((rfdt.IsFixedLineSize) && (ColumnCount >= (rfdt.FixedColumnWidth * 2)))
                                {
                                    NeedReturn = true;
                                    break;
                                }
                            }
                        }
                        while (true);

                        if (BytesRead < 0)
                        {
                            showNoFile = true;
                            break;
                        }

                        if (rfdt.AcceptBlankLines == false && WasBlankLine == true)
                            continue;
                        if (DoContinue)
                        {
                            if (ColumnCount == 0 || rfdt.SplitLines == false)
                            {
                                if (!showNoFile)
                                    continue;
                                else
                                    break;
                            }
                        }
                        // Capped so the byte array and the int length stay within range.
                        if (ColumnCount > int.MaxValue - 1) ColumnCount = int.MaxValue - 1;

                        byte[] lineBytes = new byte[ColumnCount];
                        arrayLine.CopyTo(0, lineBytes, 0, (int)ColumnCount);

                        // The line bytes are turned into column values, then into text from which
                        // the serial and card fields are read.
                        short[] eachTwoUpBytes = null;
                        if (rfdt.RawDataType == RawDataTypes.CBA)
                            eachTwoUpBytes = RawDataConvert.CBAtoBinary(lineBytes);
                        else
                            eachTwoUpBytes = RawDataConvert.CBEtoBinary(lineBytes);

                        String rawAsString = RawDataConvert.BinaryToString(eachTwoUpBytes);
                        long SerialNumber;
                        short CardNumber;
                        RawGetID(rawAsString, out SerialNumber, out CardNumber);

                        RawLinePosition rlp = new RawLinePosition(FileIndex, posLineStart, (int)ColumnCount, SerialNumber, CardNumber);
                        rlpc.Add(rlp);

                        // CBA width is half the bytes rounded up, e.g. 161 bytes give 81 columns;
                        // CBE width is the number of bytes before the first DEL, or zero when the
                        // line has none.
                        long countMax = 0;
                        if (rfdt.RawDataType == RawDataTypes.CBA)
                            countMax = (ColumnCount + 1) / 2;
                        else if (rfdt.RawDataType == RawDataTypes.CBE)
                            if (posBlank >= 0) countMax = posBlank - posLineStart - 1;
                        if (countMax > maxLineLength)
                            maxLineLength = (int)countMax;

                        if (showNoFile)
                            break;
                    }
                }
                else if (rfdt.RawDataType == RawDataTypes.CSI)
                {
                    // CSI lines are fixed blocks of ColumnsPerLine columns, so without fixed width
                    // that count is a floor for maxLineLength.
                    if (!rfdt.IsFixedLineSize)
                        if (rfdt.ColumnsPerLine > maxLineLength)
                            maxLineLength = rfdt.ColumnsPerLine;

                    while (true)
                    {
                        if (rfdt.StreamRawData.Position >= rfdt.FileSize)
                        {
                            showNoFile = true;
                            break;
                        }
                        if (bwRaw != null && bwRaw.CancellationPending)
                        {
                            wasStopped = true;
                            dlLog.AddItem(DataLogItemTypes.ErrorUserCancelled, null, null);
                            break;
                        }
                        if (rfdt.StreamRawData.Position > reportNext)
                        {
                            if (bwRaw != null)
                            {
                                int progress = (int)(rfdt.StreamRawData.Position * 100 / rfdt.FileSize);
                                bwRaw.ReportProgress(progress++);
                                reportNext = (int)((rfdt.FileSize * progress) / 100);
                            }
                            Thread.Sleep(0);
                        }

                        long posLineStart = rfdt.StreamRawData.Position;
                        // Each record is ColumnsPerLine * 2 bytes converted to column values; near
                        // the end of the file ReadBytes returns fewer bytes.
                        short[] twoUpBytes = RawDataConvert.CSItoBinary(rfdt.BinaryReader.ReadBytes(rfdt.ColumnsPerLine * 2));

                        // A record is blank when every column value is zero.
                        bool WasBlankLine = true;
                        foreach (short ch in twoUpBytes)
                            if (ch != 0)
                            {
                                WasBlankLine = false;
                                break;
                            }

                        // Skipped blank records still have their trailing PaddingAfter bytes
                        // stepped over, keeping the next record aligned.
                        if (rfdt.AcceptBlankLines == false && WasBlankLine == true)
                            rfdt.StreamRawData.Position += rfdt.PaddingAfter;
                        else
                        {
                            String rawAsString = RawDataConvert.BinaryToString(twoUpBytes);
                            long posEndLine = rfdt.StreamRawData.Position;
                            long lengthLine = posEndLine - posLineStart;
                            // Without SplitLines a record wider than the fixed width is indexed
                            // only up to FixedColumnWidth * 2 bytes.
                            if (rfdt.IsFixedLineSize && lengthLine > rfdt.FixedColumnWidth * 2 && rfdt.SplitLines == false)
                                lengthLine = rfdt.FixedColumnWidth * 2;

                            // With SplitLines each FixedColumnWidth * 2 bytes become their own
                            // entry; with 100 columns per line and width 80, a 200-byte record
                            // gives entries of 160 and 40 bytes, reading text from offsets 0 and
                            // 80.
                            if (rfdt.IsFixedLineSize && lengthLine > rfdt.FixedColumnWidth * 2)
                            {
                                int workStart = 0;
                                long workLeft = lengthLine;

                                do
                                {
                                    if (posLineStart >= posEndLine)
                                        break;
                                    if (workLeft < 0)
                                        break;

                                    lengthLine = workLeft;
                                    if (lengthLine > rfdt.FixedColumnWidth * 2)
                                        lengthLine = rfdt.FixedColumnWidth * 2;

                                    long SerialNumber;
                                    short CardNumber;
                                    RawGetID(rawAsString.Substring(workStart, (int)lengthLine / 2), out SerialNumber, out CardNumber);

                                    RawLinePosition rlp = new RawLinePosition(FileIndex, posLineStart, (int)lengthLine, SerialNumber, CardNumber);
                                    rlpc.Add(rlp);

                                    posLineStart += rfdt.FixedColumnWidth * 2;
                                    workLeft -= rfdt.FixedColumnWidth * 2;
                                    workStart += (int)lengthLine / 2;
                                }
                                while (true);
                            }
                            else
                            {
                                long SerialNumber;
                                short CardNumber;
                                RawGetID(rawAsString, out SerialNumber, out CardNumber);

                                RawLinePosition rlp = new RawLinePosition(FileIndex, posLineStart, (int)lengthLine, SerialNumber, CardNumber);
                                rlpc.Add(rlp);
                            }

                            if (showNoFile)
                                break;

                            // PaddingAfter bytes follow every record and are stepped over before
                            // the next one.
                            rfdt.StreamRawData.Position += rfdt.PaddingAfter;
                        }
                    }
                }

                if (bwRaw != null) bwRaw.ReportProgress(100);
            }
            catch (Exception ex)
            {
                // Any failure while scanning is logged as a read error, keeping the lines indexed
                // so far.
                dlLog.AddItem(DataLogItemTypes.ErrorRawRead, null, null, ex);
            }
        }

        /// <summary>
        /// Adds the scratch memory file once and remembers its index; a later call closes the
        /// existing memory entry. It uses MRDATA framing so each stored line can be read back with
        /// its own length.
        /// </summary>
        private void RawMemoryStart()
        {
            if (rfdc == null)
                return;

            RawFileDetails rfdt = new RawFileDetails(AllTexts.CON_File_Memory);
            if (indexMemory < 0)
            {
                indexMemory = (short)rfdc.Count;
                rfdc.Add(rfdt);
            }
            else
                rfdc[indexMemory].CloseAll();

            // Binary data is stored with Encoding.Default and text with UTF-16 (Encoding.Unicode).
            MemoryStream ms = new MemoryStream();
            rfdt.StreamRawData = ms;
            if (isBinary)
                rfdt.Encoding = Encoding.Default;
            else
                rfdt.Encoding = Encoding.Unicode;
            rfdt.BinaryWriter = new BinaryWriter(rfdt.StreamRawData, rfdt.Encoding);
            rfdt.BinaryReader = new BinaryReader(rfdt.StreamRawData, rfdt.Encoding);
            ms.Position = 0;
            rfdt.RawDataType = RawDataTypes.MRDATA;
        }

        /// <summary>
        /// Returns one collated serial as text, column values or both. For card data the cards are
        /// laid into one record of maxSerialLength columns; otherwise the serial's first line is
        /// returned. Any failure returns false.
        /// </summary>
        public bool RawDataGetSerial(DataNeeded dn, int SerialToGet, out String RecordAsString, out short[] BinaryRecord, out RawSerialDetail rsd)
        {
            BinaryRecord = null;
            RecordAsString = null;
            rsd = null;

            // Serials are addressed by index into rsdc, which needs a prior collation.
            if (rsdc == null || SerialToGet < 0 || SerialToGet >= serialsInTotal)
                return false;

            try
            {
                rsd = rsdc[SerialToGet];
                // The record starts as spaces or zeros, and only cards the project declares valid
                // are placed in it.
                if (Pdp.CardDataFormat)
                {

                    StringBuilder sbRecord = null;
                    if (dn != DataNeeded.BinaryOnly)
                    {
                        sbRecord = new StringBuilder(maxSerialLength);
                        sbRecord.Append(' ', maxSerialLength);
                    }
                    if (dn != DataNeeded.StringOnly)
                    {
                        BinaryRecord = new short[maxSerialLength];
                        BinaryRecord.Initialize();
                    }

                    foreach (RawLinePosition rlp in rsd.RawLinePositionCollection)
                    {
                        if (Pdp.CardNumberCollection.IsThisCardValid(rlp.Card))
                        {
                            string cardAsString;
                            short[] cardBinary;
                            RawDataGetLine(dn, rlp, out cardAsString, out cardBinary);

                            // Each card occupies its own block; with DigitsForCardDivisor 100,
                            // card 2 starts at zero-based column 200. RawCollateCheck grows
                            // maxSerialLength so each valid card's block fits.
                            int colStart = rlp.Card * Pdp.DigitsForCardDivisor;
                            if (dn != DataNeeded.BinaryOnly)
                            {
                                sbRecord.Remove(colStart, cardAsString.Length);
                                sbRecord.Insert(colStart, cardAsString);
                            }
                            if (dn != DataNeeded.StringOnly)
                            {
                                cardBinary.CopyTo(BinaryRecord, colStart);
                            }
                        }
                    }
                    if (dn != DataNeeded.BinaryOnly)
                    {
                        RecordAsString = sbRecord.ToString();
                    }

                }
                else
                {
                    // Without card data a serial has one line, so only the first entry is read.
                    RawLinePosition rlp = rsd.RawLinePositionCollection[0];
                    RawDataGetLine(dn, rlp, out RecordAsString, out BinaryRecord);
                }
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Looks up a line by index in the line index and reads it through the overload below.
        /// </summary>
        public bool RawDataGetLine(DataNeeded dn, int LineToGet, out String RecordAsString, out short[] BinaryRecord, out RawLinePosition rlp)
        {
            BinaryRecord = null;
            RecordAsString = null;
            rlp = null;

            if (rlpc == null || LineToGet < 0 || LineToGet >= rlpc.Count)
                return false;

            rlp = rlpc[LineToGet];
            return RawDataGetLine(dn, rlp, out RecordAsString, out BinaryRecord);
        }

        /// <summary>
        /// Reads one indexed line from the file it lives in, which may be the source file or the
        /// memory file, and converts it by that file's type. Returns false on a null entry, a
        /// closed file, a read failure or an unhandled type.
        /// </summary>
        public bool RawDataGetLine(DataNeeded dn, RawLinePosition rlp, out String RecordAsString, out short[] BinaryRecord)
        {
            BinaryRecord = null;
            RecordAsString = null;

            if (rlp == null)
                return false;

            short FileIndex = rlp.FileIndex;
            RawFileDetails rfdt = rfdc[FileIndex];
            if (rfdt.StreamRawData == null || rfdt.BinaryReader == null)
                return false;

            try
            {
                // The reader shares the stream, so setting Position moves where the next ReadBytes
                // starts.
                if (rfdt.StreamRawData.Position != rlp.Position)
                    rfdt.StreamRawData.Position = rlp.Position;

                // Memory lines begin with an intro giving the byte count and whether the payload
                // is binary or text; fixed-size files pad the result to FixedColumnWidth with
                // zeros or spaces.
                if (rfdt.RawDataType == RawDataTypes.MRDATA)
                {
                    int BytesOfIntro;
                    bool IsBinaryIntro;
                    MRDATA.InterpretIntro(rfdt.BinaryReader.ReadBytes(MRDATA.BytesForMRDATAIntro), out BytesOfIntro, out IsBinaryIntro);
                    if (IsBinaryIntro)
                    {
                        BinaryRecord = MRDATA.RawDataBinaryIn(rfdt.BinaryReader.ReadBytes(BytesOfIntro));
                        if (rfdt.IsFixedLineSize)
                        {
                            if (BinaryRecord.Length < rfdt.FixedColumnWidth)
                            {
                                short[] binaryBefore = (short[])BinaryRecord.Clone();
                                BinaryRecord = new short[rfdt.FixedColumnWidth];
                                binaryBefore.CopyTo(BinaryRecord, 0);
                            }
                        }
                        if (dn != DataNeeded.BinaryOnly)
                            RecordAsString = RawDataConvert.BinaryToString(BinaryRecord);
                    }
                    else
                    {
                        StringBuilder sbRecordFull = new StringBuilder(BytesOfIntro / 2);
                        sbRecordFull.Append(MRDATA.RawDataUnicodeIn(rfdt.BinaryReader.ReadBytes(BytesOfIntro)));
                        if (rfdt.IsFixedLineSize)
                        {
                            if (sbRecordFull.Length < rfdt.FixedColumnWidth)
                                sbRecordFull.Append(' ', rfdt.FixedColumnWidth - sbRecordFull.Length);
                        }
                        RecordAsString = sbRecordFull.ToString();
                        if (dn != DataNeeded.StringOnly)
                            BinaryRecord = RawDataConvert.StringToBinary(RecordAsString);
                        return true;
                    }
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.ASC)
                {
                    // ASC bytes are decoded segment by segment through RawDataLineASC; combined
                    // lines show their line breaks as ", " or ",".
                    byte[] asBytes = rfdt.BinaryReader.ReadBytes(rlp.Length);
                    RawDataLineASC(rfdt, asBytes, rlp.Length, out RecordAsString);
                    if (rfdt.CombineShortLines)
                    {
                        RecordAsString = RecordAsString.Replace("\r\n", ", ");
                        RecordAsString = RecordAsString.Replace('\n', ',');
                    }

                    if (dn != DataNeeded.StringOnly)
                        BinaryRecord = RawDataConvert.StringToBinary(RecordAsString);
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.UNI)
                {
                    // UNI lines are decoded with the detected encoding and padded with spaces to
                    // the fixed width when that is set.
                    byte[] asBytes = rfdt.BinaryReader.ReadBytes(rlp.Length);
                    RecordAsString = rfdt.Encoding.GetString(asBytes);
                    if (rfdt.IsFixedLineSize)
                    {
                        if (RecordAsString.Length < rfdt.FixedColumnWidth)
                            RecordAsString = RecordAsString.PadRight(rfdt.FixedColumnWidth);
                    }

                    if (dn != DataNeeded.StringOnly)
                        BinaryRecord = RawDataConvert.StringToBinary(RecordAsString);
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.CBA)
                {
                    // CBA lines shorter than the fixed width are padded with zero columns.
                    BinaryRecord = RawDataConvert.CBAtoBinary(rfdt.BinaryReader.ReadBytes(rlp.Length));
                    if (rfdt.IsFixedLineSize)
                    {
                        if (BinaryRecord.Length < rfdt.FixedColumnWidth)
                        {
                            short[] binaryBefore = (short[])BinaryRecord.Clone();
                            BinaryRecord = new short[rfdt.FixedColumnWidth];
                            binaryBefore.CopyTo(BinaryRecord, 0);
                        }
                    }

                    if (dn != DataNeeded.BinaryOnly)
                        RecordAsString = RawDataConvert.BinaryToString(BinaryRecord);
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.CBE)
                {
                    // CBE lines are returned at their converted length without padding.
                    BinaryRecord = RawDataConvert.CBEtoBinary(rfdt.BinaryReader.ReadBytes(rlp.Length));

                    if (dn != DataNeeded.BinaryOnly)
                        RecordAsString = RawDataConvert.BinaryToString(BinaryRecord);
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.CSI)
                {
                    // CSI lines shorter than the fixed width are padded with zero columns.
                    BinaryRecord = RawDataConvert.CSItoBinary(rfdt.BinaryReader.ReadBytes(rlp.Length));
                    if (rfdt.IsFixedLineSize)
                    {
                        if (BinaryRecord.Length < rfdt.FixedColumnWidth)
                        {
                            short[] binaryBefore = (short[])BinaryRecord.Clone();
                            BinaryRecord = new short[rfdt.FixedColumnWidth];
                            binaryBefore.CopyTo(BinaryRecord, 0);
                        }
                    }

                    if (dn != DataNeeded.BinaryOnly)
                        RecordAsString = RawDataConvert.BinaryToString(BinaryRecord);
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Decodes one ASC line following the llcc segments, so every column span is decoded
        /// separately with the file's encoding; spaces fill a character-question span whose bytes
        /// decode to fewer characters than its width. Returns true or rethrows.
        /// </summary>
        public bool RawDataLineASC(RawFileDetails rfd, byte[] asBytes, int lenBytes, out String RecordAsString)
        {
            RecordAsString = null;
            try
            {
                StringBuilder RecordAsStringBuilder = new StringBuilder(lenBytes);
                foreach (ListLongCount llc in llcc)
                {
                    // Segments are in column order, so the first one starting beyond the line ends
                    // the walk and the rest of the record is left out.
                    if (llc.Identifier > lenBytes)
                        break;
                    int countThis;
                    bool DoPad = false;
                    // A negative count marks a filler span that is copied as is; a positive count
                    // marks a character question that is padded to its width.
                    if (llc.Count < 0)
                    {
                        countThis = (int)(-llc.Count);
                    }
                    else
                    {
                        DoPad = true;
                        countThis = (int)(llc.Count);
                    }
                    // A segment running past the line is trimmed to the bytes left; in a 10-byte
                    // line a segment at column 8 of width 5 keeps 10 - 8 + 1 = 3 bytes.
                    if (llc.Identifier + countThis > lenBytes)
                    {
                        countThis = lenBytes - (int)llc.Identifier + 1;
                        if (countThis <= 0)
                            break;
                    }

                    MemoryStream msThisBytes = new MemoryStream();
                    msThisBytes.Write(asBytes, (int)llc.Identifier - 1, countThis);
                    msThisBytes.Position = 0;
                    BinaryReader brThisBytes = new BinaryReader(msThisBytes, rfd.Encoding);
                    char[] charsAtThisPosEnding = brThisBytes.ReadChars(countThis);
                    RecordAsStringBuilder.Append(charsAtThisPosEnding);
                    // When multi-byte characters make a span decode to fewer characters than its
                    // width, spaces bring it back to full width.
                    if (DoPad)
                    {
                        int jter = charsAtThisPosEnding.Length;
                        while (jter++ < countThis)
                            RecordAsStringBuilder.Append(' ');
                    }
                }
                // Fixed-size files pad the line with spaces to FixedColumnWidth.
                if (rfd.IsFixedLineSize)
                {
                    if (RecordAsStringBuilder.Length < rfd.FixedColumnWidth)
                        RecordAsStringBuilder.Append(' ', rfd.FixedColumnWidth - RecordAsStringBuilder.Length);
                }
                RecordAsString = RecordAsStringBuilder.ToString();
                return true;
            }
            catch (Exception)
            {
                // Errors are passed to the caller; RawDataGetLine catches them and returns false.
                throw;
            }
        }

        /// <summary>
        /// Index lookup only; the line's data is not read.
        /// </summary>
        public bool RawDataGetLinePosition(int LineToGet, out RawLinePosition rlp)
        {
            rlp = null;
            if (rlpc == null || LineToGet < 0 || LineToGet >= rlpc.Count)
                return false;
            rlp = rlpc[LineToGet];
            return true;
        }

        /// <summary>
        /// Reads the serial and card fields of a line using the project's 1-based locations; a
        /// field that fails to parse leaves 0 and counts as faulty. Returns false for empty input
        /// or an exception.
        /// </summary>
        private bool RawGetID(String RecordAsString, out long SerialNumber, out short CardNumber)
        {
            SerialNumber = 0;
            CardNumber = 0;
            if (Pdp == null || RecordAsString == null || RecordAsString.Length == 0)
                return false;
            try
            {
                if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                {
                    long IDFromFile;
                    // A serial parsed as Good is taken whole; any other result counts in
                    // faultySerials.
                    DataValueTypes dvt = RawDataConvert.GetValueFromString(RecordAsString, Pdp.LocationSerial - 1, Pdp.WidthSerial, out IDFromFile);
                    if (dvt == DataValueTypes.Good)
                        SerialNumber = IDFromFile;
                    else
                        faultySerials++;
                }
                if (Pdp.LocationCard > 0 && Pdp.WidthCard > 0)
                {
                    Int32 CardFromFile;
                    DataValueTypes dvt = RawDataConvert.GetValueFromString(RecordAsString, Pdp.LocationCard - 1, Pdp.WidthCard, out CardFromFile);
                    // A card must parse and lie between 1 and Int16.MaxValue; 0 or 40000 both
                    // count as faulty and leave card 0.
                    if (dvt == DataValueTypes.Good && CardFromFile > 0 && CardFromFile <= Int16.MaxValue)
                        CardNumber = (short)CardFromFile;
                    else
                        faultyCards++;
                }
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Starts a new output file, dropping all previous files and indexes, and chooses the type
        /// and encoding from the extension. Returns false when the file cannot be created or the
        /// extension is not one of the five types.
        /// </summary>
        public bool RawDataOpenWrite(string FileNameFull, DataLog dlLog, bool useUTF8, out RawDataTypes rdtOfExtension)
        {
            rdtOfExtension = RawDataTypes.Unknown;

            rlpc = null;
            maxLineLength = 0;
            if (rfdc != null)
                ClearAllFiles();
            rfdc = new RawFileDetailsCollection();

            RawFileDetails rfdt = new RawFileDetails(FileNameFull);
            indexCurrentFile = (short)rfdc.Count;
            rfdc.Add(rfdt);

            try
            {
                rfdt.StreamRawData = new FileStream(FileNameFull, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch (Exception ex)
            {
                dlLog.AddItem(DataLogItemTypes.ErrorRawWrite, null, null, ex);
                rfdt.StreamRawData = null;
                return false;
            }
            if (rfdt.StreamRawData == null)
            {
                dlLog.AddItem(DataLogItemTypes.ErrorRawWrite, null, null);
                return false;
            }

            string ext = Path.GetExtension(rfdt.FullFileName);
            // UNI output is UTF-8 with a preamble; ASC uses UTF-8 with a preamble only when
            // useUTF8 is set; the card formats use Encoding.Default and mark the data as binary.
            if (string.Compare(ext, ".UNI", true) == 0)
            {
                rdtOfExtension = RawDataTypes.UNI;
                rfdt.Encoding = new UTF8Encoding(true, false);
            }
            else if (string.Compare(ext, ".ASC", true) == 0)
            {
                rdtOfExtension = RawDataTypes.ASC;
                if (useUTF8)
                    rfdt.Encoding = new UTF8Encoding(true, false);
                else
                    rfdt.Encoding = Encoding.Default;
            }
            else if (string.Compare(ext, ".CBA", true) == 0)
            {
                rdtOfExtension = RawDataTypes.CBA;
                rfdt.Encoding = Encoding.Default;
                isBinary = true;
            }
            else if (string.Compare(ext, ".CBE", true) == 0)
            {
                rdtOfExtension = RawDataTypes.CBE;
                rfdt.Encoding = Encoding.Default;
                isBinary = true;
            }
            else if (string.Compare(ext, ".CSI", true) == 0)
            {
                rdtOfExtension = RawDataTypes.CSI;
                rfdt.Encoding = Encoding.Default;
                isBinary = true;
            }
            else
            {
                rdtOfExtension = RawDataTypes.Unknown;
                return false;
            }
            rfdt.RawDataType = rdtOfExtension;

            // Writing the preamble also resets the file to zero length.
            RawDataWritePreamble(rfdt, dlLog);

            return true;
        }

        /// <summary>
        /// Empties the stream, creates the writer and writes the encoding's preamble; for ASC the
        /// encoding is replaced by Encoding.Default and no preamble is written. Errors are logged
        /// and return false.
        /// </summary>
        public bool RawDataWritePreamble(RawFileDetails rfd, DataLog dlLog)
        {
            try
            {
                rfd.StreamRawData.Position = 0;
                rfd.StreamRawData.SetLength(0);
                if (rfd.RawDataType == RawDataTypes.ASC)
                {
                    rfd.Encoding = Encoding.Default;
                    rfd.BinaryWriter = new BinaryWriter(rfd.StreamRawData, rfd.Encoding);
                }
                else
                {
                    rfd.BinaryWriter = new BinaryWriter(rfd.StreamRawData, rfd.Encoding);
                    byte[] Preamble = rfd.Encoding.GetPreamble();
                    if (Preamble != null && Preamble.Length > 0)
                        rfd.BinaryWriter.Write(Preamble);
                }
            }
            catch (Exception ex)
            {
                dlLog.AddItem(DataLogItemTypes.ErrorRawWrite, null, null, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes to the current file, the one RawDataOpenWrite registered.
        /// </summary>
        public bool RawDataPutLine(string RecordAsString, out long PositionPut)
        {
            return RawDataPutLine(indexCurrentFile, RecordAsString, out PositionPut);
        }

        public bool RawDataPutLine(short[] BinaryRecord, out long PositionPut)
        {
            return RawDataPutLine(indexCurrentFile, BinaryRecord, out PositionPut);
        }
        /// <summary>
        /// Appends a text line to the given file and reports where it started; handles the memory
        /// file, ASC and UNI, and returns false for any other type or a missing writer.
        /// </summary>
        public bool RawDataPutLine(int FileIndex, string RecordAsString, out long PositionPut)
        {
            PositionPut = -1;

            RawFileDetails rfdt = rfdc[FileIndex];
            if (rfdt.StreamRawData == null || rfdt.BinaryWriter == null)
                return false;

            // Every write goes to the end of the stream, so PositionPut is the new line's start
            // and earlier content is never overwritten.
            rfdt.StreamRawData.Seek(0, SeekOrigin.End);
            PositionPut = rfdt.StreamRawData.Position;
            try
            {
                // Memory lines are framed by MRDATA.RawDataOut so RawDataGetLine can read back
                // their length and kind.
                if (rfdt.RawDataType == RawDataTypes.MRDATA)
                {
                    if (RecordAsString != null)
                    {
                        byte[] buf = MRDATA.RawDataOut(RecordAsString);
                        rfdt.BinaryWriter.Write(buf);
                    }
                    return true;
                }
                else if (rfdt.RawDataType == RawDataTypes.ASC)
                {
                    // ASC output follows the same llcc segments as reading; each span is encoded
                    // with Encoding.Default, and character-question spans are cut to their width
                    // in bytes.
                    int lenBytes = RecordAsString.Length;
                    if (RecordAsString != null && lenBytes > 0)
                    {
                        foreach (ListLongCount llc in llcc)
                        {
                            if (llc.Identifier > lenBytes)
                                break;
                            int countThis;
                            bool DoPad = false;
                            if (llc.Count < 0)
                            {
                                countThis = (int)(-llc.Count);
                            }
                            else
                            {
                                DoPad = true;
                                countThis = (int)(llc.Count);
                            }
                            if (llc.Identifier + countThis > lenBytes)
                            {
                                countThis = lenBytes - (int)llc.Identifier + 1;
                                if (countThis <= 0)
                                    break;
                            }

                            string RecordAsStringUsed = RecordAsString.Substring((int)llc.Identifier - 1, countThis);
                            byte[] lineBytes = Encoding.Default.GetBytes(RecordAsStringUsed);
                            if (DoPad)
                                rfdt.BinaryWriter.Write(lineBytes, 0, countThis);
                            else
                                rfdt.BinaryWriter.Write(lineBytes);

                        }
                    }
                    // Each ASC and UNI line ends with the platform newline in the file's encoding
                    // family.
                    byte[] EndBytes = Encoding.Default.GetBytes(Environment.NewLine);
                    rfdt.BinaryWriter.Write(EndBytes);
                    return true;
                }
                else if (rfdt.RawDataType == RawDataTypes.UNI)
                {
                    if (RecordAsString != null && RecordAsString.Length > 0)
                    {
                        // UNI lines are written as UTF-8 bytes, matching the UTF-8 encoding chosen
                        // when the file was opened.
                        byte[] lineBytes = Encoding.UTF8.GetBytes(RecordAsString);
                        rfdt.BinaryWriter.Write(lineBytes);
                    }
                    byte[] EndBytes = Encoding.UTF8.GetBytes(Environment.NewLine);
                    rfdt.BinaryWriter.Write(EndBytes);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // dlLogCurrent may be null, in which case the failure is only reported by the
                // false return.
                dlLogCurrent?.AddItem(DataLogItemTypes.ErrorRawWrite, null, null, ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Appends a line of column values to the given file; handles memory, CBA, CBE and CSI, and
        /// returns false for other types or on any error.
        /// </summary>
        public bool RawDataPutLine(int FileIndex, short[] BinaryRecord, out long PositionPut)
        {
            PositionPut = -1;

            RawFileDetails rfdt = rfdc[FileIndex];
            if (rfdt.StreamRawData == null || rfdt.BinaryWriter == null)
                return false;

            rfdt.StreamRawData.Seek(0, SeekOrigin.End);
            PositionPut = rfdt.StreamRawData.Position;
            try
            {
                if (rfdt.RawDataType == RawDataTypes.MRDATA)
                {
                    if (BinaryRecord != null)
                    {
                        byte[] buf = MRDATA.RawDataOut(BinaryRecord);
                        rfdt.BinaryWriter.Write(buf);
                    }
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.CBA)
                {
                    if (BinaryRecord != null && BinaryRecord.Length > 0)
                        rfdt.BinaryWriter.Write(RawDataConvert.BinarytoCBA(BinaryRecord));
                    // The newline is written char by char through the writer, so its bytes follow
                    // the file's encoding.
                    String eol = Environment.NewLine;
                    for (int jter = 0; jter < eol.Length; jter++)
                    {
                        char ch = eol[jter];
                        rfdt.BinaryWriter.Write(ch);
                    }
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.CBE)
                {
                    if (BinaryRecord != null && BinaryRecord.Length > 0)
                        rfdt.BinaryWriter.Write(RawDataConvert.BinarytoCBE(BinaryRecord));
                    String eol = Environment.NewLine;
                    for (int jter = 0; jter < eol.Length; jter++)
                    {
                        char ch = eol[jter];
                        rfdt.BinaryWriter.Write(ch);
                    }
                    return true;
                }

                else if (rfdt.RawDataType == RawDataTypes.CSI)
                {
                    // CSI records get no terminator because readers split them by fixed size.
                    if (BinaryRecord != null && BinaryRecord.Length > 0)
                        rfdt.BinaryWriter.Write(RawDataConvert.BinarytoCSI(BinaryRecord));
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Changes the sort key; the collection decides whether to reorder now or in SortDo.
        /// </summary>
        public void SortBy(RawLinePositionOrders rlpoNew)
        {
            if (rlpc != null)
                rlpc.SortBy(rlpoNew);
        }
        public void SortDo()
        {
            if (rlpc != null)
                rlpc.SortDo();
        }

        /// <summary>
        /// Groups the line index into serials, after sorting it by serial. For card data
        /// consecutive lines of one serial form one record until a card repeats or card 1 appears;
        /// otherwise every line is its own serial. Finishes with RawCollateCheck.
        /// </summary>
        public bool RawCollate(DataLog dlLog)
        {
            // Any earlier grouping is dropped first, resetting the serial count and record width.
            RawCollateOff();

            rsdc = new RawSerialDetailCollection();
            if (rlpc == null)
                return false;

            try
            {
                long reportNext = 0;

                if (bwRaw != null) bwRaw.ReportProgress(0, RawDataProgress.Collating);

                // Grouping relies on lines of the same serial being adjacent after this sort.
                rlpc.SortBy(RawLinePositionOrders.Serial);

                RawSerialDetail rsdThis = null;
                for (int iter = 0; iter < rlpc.Count; iter++)
                {
                    if (bwRaw != null && bwRaw.CancellationPending)
                    {
                        wasStopped = true;
                        dlLog.AddItem(DataLogItemTypes.ErrorUserCancelled, null, null);
                        break;
                    }

                    RawLinePosition rlp = rlpc[iter];

                    if (iter > reportNext)
                    {
                        if (bwRaw != null)
                        {
                            int progress = iter * 100 / rlpc.Count;
                            bwRaw.ReportProgress(progress++);
                            reportNext = rlpc.Count * progress / 100;
                        }
                        Thread.Sleep(0);
                    }

                    // A new group starts on a serial change or on a valid card that is 1 or
                    // already in the group; serial 7 with cards 1, 2, 1 yields two groups of
                    // serial 7, later flagged as duplicates.
                    if (Pdp.CardDataFormat)
                    {
                        if (rsdThis == null)
                            rsdThis = new RawSerialDetail(rlp.Serial);
                        else if (rlp.Serial != rsdThis.Serial || (Pdp.CardNumberCollection.IsThisCardValid(rlp.Card)
                        && (rlp.Card == 1 || rsdThis.ContainsCard(rlp.Card))))
                        {
                            if (HasSerialValidCard(rsdThis))
                                rsdc.Add(rsdThis);
                            else
                            {
                                // A closed group holding no valid card is dropped, counted as
                                // removed and logged.
                                rsdc.RemovedSerialNumbers++;
                                dlLog.AddItem(DataLogItemTypes.ErrorRawRead, rsdThis, null, AllTexts.ERR_Serial_Removed);
                                hasBeenChanged = true;
                            }
                            rsdThis = new RawSerialDetail(rlp.Serial);
                        }
                    }
                    else
                    {
                        // Without card data each line closes the previous group, so every serial
                        // holds exactly one line.
                        if (rsdThis != null)
                            rsdc.Add(rsdThis);
                        rsdThis = new RawSerialDetail(rlp.Serial);
                    }
                    rsdThis.AddLine(rlp);
                }

                // The last open group is added by the same rules, but for card data a group
                // without a valid card is dropped without a log entry.
                if (rsdThis != null)
                {
                    if (Pdp.CardDataFormat)
                    {
                        if (HasSerialValidCard(rsdThis))
                            rsdc.Add(rsdThis);
                    }
                    else
                        rsdc.Add(rsdThis);
                }

                if (bwRaw != null) bwRaw.ReportProgress(100);
            }
            catch (Exception ex)
            {
                dlLog.AddItem(DataLogItemTypes.ErrorRawRead, null, null, ex);
                return false;
            }

            // The record width for plain data must hold the widest line.
            if (rsdc != null)
            {
                serialsInTotal = rsdc.Count;
                if (Pdp.CardDataFormat == false)
                    if (maxLineLength > maxSerialLength)
                        maxSerialLength = maxLineLength;
                RawCollateCheck(true, dlLog);
            }
            return true;
        }

        /// <summary>
        /// Sorts the serials and recounts faulty serials, duplicates, invalid and missing cards,
        /// logging each. IsFirstTime controls whether invalid cards are flagged and whether the
        /// removed count survives; it returns false if not collated or on error.
        /// </summary>
        public bool RawCollateCheck(bool IsFirstTime, DataLog dlLog)
        {
            if (rsdc == null)
                return false;

            rsdc.DuplicatedSerialNumbers = 0;
            rsdc.FaultyCards = 0;
            rsdc.FaultySerialNumbers = 0;
            rsdc.MissingCards = 0;
            // The removed count from collation is kept on the first check and reset on later ones.
            if (IsFirstTime == false)
                rsdc.RemovedSerialNumbers = 0;

            try
            {
                // Sorting makes equal serials adjacent, which the sequence numbering below
                // requires.
                rsdc.Sort();
                int SequenceThis = 0;
                RawSerialDetail rsdPrevious = null;
                foreach (RawSerialDetail rsdT in rsdc)
                {
                    rsdT.Sequence = 0;
                    if (rsdPrevious != null)
                    {
                        // Runs of equal serials are numbered from 1, including the first of the
                        // run; serials 5, 5, 5 get sequences 1, 2, 3 and a unique serial keeps 0.
                        if (rsdT.Serial == rsdPrevious.Serial)
                        {
                            if (SequenceThis == 0)
                                rsdPrevious.Sequence = ++SequenceThis;
                            rsdT.Sequence = ++SequenceThis;
                        }
                        else
                        {
                            SequenceThis = 0;
                            // Lowest and highest serials are tracked as serials change, with
                            // values of zero or below left out of the lowest.
                            if (rsdT.Serial > 0 && rsdT.Serial < rsdc.LowestSerialNumber)
                                rsdc.LowestSerialNumber = rsdT.Serial;
                            if (rsdT.Serial > rsdc.HighestSerialNumber)
                                rsdc.HighestSerialNumber = rsdT.Serial;
                        }
                    }
                    rsdPrevious = rsdT;
                }

                int iter;
                for (iter = 0; iter < rsdc.Count; iter++)
                {
                    RawSerialDetail rsd = rsdc[iter];

                    // A serial of zero or less is faulty; otherwise a nonzero sequence marks a
                    // duplicate.
                    if (rsd.Serial <= 0)
                    {
                        dlLog.AddItem(DataLogItemTypes.ErrorRawRead, rsd, null, AllTexts.ERR_Serial_Faulty);
                        rsdc.FaultySerialNumbers++;
                    }
                    else if (rsd.Sequence > 0)
                    {
                        dlLog.AddItem(DataLogItemTypes.ErrorRawRead, rsd, null, AllTexts.ERR_Serial_Duplicate);
                        rsdc.DuplicatedSerialNumbers++;
                    }

                    // Card checks flag invalid cards and widen maxSerialLength so each valid card
                    // block plus a full line fits.
                    if (Pdp.CardDataFormat)
                    {
                        foreach (RawLinePosition rlpX in rsd.RawLinePositionCollection)
                        {
                            if (Pdp.CardNumberCollection.IsThisCardValid(rlpX.Card) == false)
                            {
                                // Invalid cards are only flagged on the first check, so later
                                // checks leave HasFaultyCards and hasBeenChanged as they were.
                                if (IsFirstTime)
                                {
                                    dlLog.AddItem(DataLogItemTypes.ErrorRawRead, rsd, null, AllTexts.ERR_Card_Faulty);
                                    rsd.HasFaultyCards = true;
                                    rsdc.FaultyCards++;
                                    hasBeenChanged = true;
                                }
                            }
                            else if (rlpX.Card * Pdp.DigitsForCardDivisor + maxLineLength > maxSerialLength)
                                maxSerialLength = rlpX.Card * Pdp.DigitsForCardDivisor + maxLineLength;
                        }

                        // Every card declared Fixed must appear in the serial; any absence marks
                        // the serial as having faulty cards.
                        StringBuilder sbMissingCards = new StringBuilder();

                        foreach (CardNumber cnt in Pdp.CardNumberCollection)
                        {
                            if (cnt.CardType == CardTypes.Fixed)
                            {
                                bool FoundCardFirst = false;
                                foreach (RawLinePosition rlpC in rsd.RawLinePositionCollection)
                                {
                                    if ((rlpC.Card == cnt.CardNumberValue))
                                    {
                                        FoundCardFirst = true;
                                        break;
                                    }
                                }
                                if (FoundCardFirst == false)
                                {
                                    sbMissingCards.Append(cnt.CardNumberValue.ToString());
                                    sbMissingCards.Append(" ");
                                }
                            }
                        }

                        if (sbMissingCards.Length > 0)
                        {
                            dlLog.AddItem(DataLogItemTypes.ErrorRawRead, rsd, null, AllTexts.ERR_Card_Missing);
                            rsd.HasFaultyCards = true;
                            rsdc.MissingCards++;
                        }
                        // Lines inside each serial are put in serial and card order.
                        rsd.RawLinePositionCollection.SortBy(RawLinePositionOrders.SerialAndCard);
                    }
                }
            }
            catch (Exception ex)
            {
                dlLog.AddItem(DataLogItemTypes.ErrorRawRead, null, null, ex);
                return false;
            }

            if (rsdc != null)
            {
                serialsInTotal = rsdc.Count;
                if (Pdp.CardDataFormat == false)
                    if (maxLineLength > maxSerialLength)
                        maxSerialLength = maxLineLength;
            }

            return true;
        }

        /// <summary>
        /// True if at least one line of the group has a card the project declares valid; false when
        /// the project has no card list.
        /// </summary>
        private bool HasSerialValidCard(RawSerialDetail rsdCheck)
        {
            if (Pdp.CardNumberCollection == null)
                return false;

            foreach (RawLinePosition rlpC in rsdCheck.RawLinePositionCollection)
                if (Pdp.CardNumberCollection.IsThisCardValid(rlpC.Card))
                    return true;

            return false;
        }

        /// <summary>
        /// Forgets the grouping and restores the record width from the project alone.
        /// </summary>
        public void RawCollateOff()
        {
            rsdc = null;
            serialsInTotal = 0;
            SetMaxSerialLength();
        }

        /// <summary>
        /// Removes every serial numbered zero or less, walking backwards so RemoveAt does not shift
        /// entries not yet visited.
        /// </summary>
        public void RawTidyDiscardFaulty()
        {
            if (rsdc == null)
                return;

            for (int iter = rsdc.Count - 1; iter >= 0; iter--)
            {
                if (rsdc[iter].Serial <= 0)
                {
                    rsdc.RemoveAt(iter);
                    serialsInTotal--;
                    hasBeenChanged = true;
                }
            }
            serialsInTotal = rsdc.Count;
            rsdc.FaultySerialNumbers = 0;
        }
        /// <summary>
        /// Renumbers each serial of zero or less in list order, starting at StartSerial and
        /// counting up by one.
        /// </summary>
        public void RawTidyAllocateFaulty(long StartSerial)
        {
            if (rsdc == null)
                return;

            long nextFree = StartSerial;
            foreach (RawSerialDetail rsd in rsdc)
            {
                if (rsd.Serial <= 0)
                {
                    RawTidyChangeSerial(rsd, nextFree);
                    nextFree++;
                }
            }
        }
        /// <summary>
        /// For card data, drops serials flagged with faulty cards that still lack a Fixed card;
        /// serials whose flag came only from invalid cards stay.
        /// </summary>
        public void RawTidyDiscardMissing()
        {
            if (rsdc == null || Pdp.CardDataFormat == false)
                return;

            for (int iter = rsdc.Count - 1; iter >= 0; iter--)
            {
                RawSerialDetail rsd = rsdc[iter];
                if (rsd.HasFaultyCards)
                {
                    bool DoDiscard = false;
                    foreach (CardNumber cnt in Pdp.CardNumberCollection)
                    {
                        if (cnt.CardType == CardTypes.Fixed)
                        {
                            bool FoundCardLast = false;
                            foreach (RawLinePosition rlpX in rsd.RawLinePositionCollection)
                            {
                                if (rlpX.Card == cnt.CardNumberValue)
                                {
                                    FoundCardLast = true;
                                    break;
                                }
                            }
                            if (!FoundCardLast)
                            {
                                DoDiscard = true;
                                break;
                            }
                        }
                    }
                    if (DoDiscard)
                    {
                        rsdc.RemoveAt(iter);
                        serialsInTotal--;
                        hasBeenChanged = true;
                    }
                }
            }
            serialsInTotal = rsdc.Count;
            rsdc.MissingCards = 0;
        }
        /// <summary>
        /// For card data, adds a made-up line for every Fixed card a flagged serial lacks, carrying
        /// the job name, serial and card number, written to the memory file.
        /// </summary>
        public void RawTidyAddMissing()
        {
            if (rsdc == null || Pdp.CardDataFormat == false)
                return;

            foreach (RawSerialDetail rsd in rsdc)
            {
                if (rsd.HasFaultyCards)
                {
                    foreach (CardNumber cnt in Pdp.CardNumberCollection)
                    {
                        if (cnt.CardType == CardTypes.Fixed)
                        {
                            bool FoundCardLast = false;
                            foreach (RawLinePosition rlpX in rsd.RawLinePositionCollection)
                            {
                                if (rlpX.Card == cnt.CardNumberValue)
                                {
                                    FoundCardLast = true;
                                    break;
                                }
                            }
                            if (!FoundCardLast)
                            {
                                // Binary data gets a zeroed line of maxLineLength columns with the
                                // identifiers copied in at their 1-based locations.
                                if (isBinary)
                                {
                                    short[] BinaryRecord = new short[maxLineLength];

                                    if (Pdp.LocationJob > 0 && Pdp.JobName != null && Pdp.JobName.Length > 0)
                                        RawDataConvert.StringToBinary(Pdp.JobName).CopyTo(BinaryRecord, Pdp.LocationJob - 1);
                                    if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                                    {
                                        short[] BinaryPart;
                                        RawDataConvert.PutValueToBinary(rsd.Serial, Pdp.WidthSerial, out BinaryPart);
                                        BinaryPart.CopyTo(BinaryRecord, Pdp.LocationSerial - 1);
                                    }
                                    if (Pdp.LocationCard > 0 && Pdp.WidthCard > 0)
                                    {
                                        short[] BinaryPart;
                                        RawDataConvert.PutValueToBinary(cnt.CardNumberValue, Pdp.WidthCard, out BinaryPart);
                                        BinaryPart.CopyTo(BinaryRecord, Pdp.LocationCard - 1);
                                    }

                                    long PositionPut;
                                    // The line goes to the memory file and a new entry pointing at
                                    // it joins the serial.
                                    RawDataPutLine(indexMemory, BinaryRecord, out PositionPut);
                                    RawLinePosition rlp = new RawLinePosition(indexMemory, PositionPut, maxLineLength, rsd.Serial, cnt.CardNumberValue);
                                    rsd.AddLine(rlp);
                                }
                                else
                                {
                                    // Text data gets a line of maxLineLength spaces with the
                                    // identifiers replacing their columns.
                                    StringBuilder sbRecord = new StringBuilder(maxLineLength);
                                    sbRecord.Append(' ', maxLineLength);

                                    if (Pdp.LocationJob > 0 && Pdp.JobName != null && Pdp.JobName.Length > 0)
                                    {
                                        sbRecord.Remove(Pdp.LocationJob - 1, Pdp.JobName.Length);
                                        sbRecord.Insert(Pdp.LocationJob - 1, Pdp.JobName);
                                    }
                                    if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                                    {
                                        string sPart;
                                        RawDataConvert.PutValueToString(rsd.Serial, Pdp.WidthSerial, out sPart);
                                        sbRecord.Remove(Pdp.LocationSerial - 1, Pdp.WidthSerial);
                                        sbRecord.Insert(Pdp.LocationSerial - 1, sPart);
                                    }
                                    if (Pdp.LocationCard > 0 && Pdp.WidthCard > 0)
                                    {
                                        string sPart;
                                        RawDataConvert.PutValueToString(cnt.CardNumberValue, Pdp.WidthCard, out sPart);
                                        sbRecord.Remove(Pdp.LocationCard - 1, Pdp.WidthCard);
                                        sbRecord.Insert(Pdp.LocationCard - 1, sPart);
                                    }

                                    long PositionPut;
                                    RawDataPutLine(indexMemory, sbRecord.ToString(), out PositionPut);
                                    RawLinePosition rlp = new RawLinePosition(indexMemory, PositionPut, maxLineLength, rsd.Serial, cnt.CardNumberValue);
                                    rsd.AddLine(rlp);
                                }

                                hasBeenChanged = true;
                            }
                        }
                    }
                    // Added lines are put back into serial and card order.
                    rsd.RawLinePositionCollection.SortBy(RawLinePositionOrders.SerialAndCard);
                }
            }
            rsdc.MissingCards = 0;
        }
        /// <summary>
        /// Removes repeats of a serial in the sorted list, walking backwards and comparing with the
        /// next entry; sorted serials 3, 5, 5, 5, 8 become 3, 5, 8, keeping the first 5.
        /// </summary>
        public void RawTidyDiscardDuplicates()
        {
            if (rsdc == null)
                return;

            long LastSerial = 0;

            for (int iter = rsdc.Count - 1; iter >= 0; iter--)
            {
                RawSerialDetail rsdXX = rsdc[iter];
                if (rsdXX.Serial == LastSerial)
                {
                    rsdc.RemoveAt(iter);
                    serialsInTotal--;
                    hasBeenChanged = true;
                }
                LastSerial = rsdXX.Serial;
            }

            serialsInTotal = rsdc.Count;
            rsdc.DuplicatedSerialNumbers = 0;
        }

        /// <summary>
        /// Renumbers every serial with a nonzero sequence from StartSerial, including the first of
        /// each duplicate run; serials 5, 5, 5 all get new numbers.
        /// </summary>
        public void RawTidyAllocateDuplicates(long StartSerial)
        {
            if (rsdc == null)
                return;

            long nextFree = StartSerial;
            foreach (RawSerialDetail rsd in rsdc)
            {
                if (rsd.Sequence > 0)
                {
                    RawTidyChangeSerial(rsd, nextFree);
                    nextFree++;
                }
            }
        }

        /// <summary>
        /// Renumbers all serials in list order from StartSerial, logging each old and new number.
        /// </summary>
        public void RawTidyAllocateNew(long StartSerial, EntryLog elLog)
        {
            if (rsdc == null)
                return;

            long nextFree = StartSerial;
            foreach (RawSerialDetail rsd in rsdc)
            {
                elLog.AddInformation(rsd.Serial.ToString(), nextFree.ToString());
                RawTidyChangeSerial(rsd, nextFree);
                nextFree++;
            }
        }
        /// <summary>
        /// Shifts every serial by AddSerial, logging each change; serial 120 with AddSerial 1000
        /// becomes 1120.
        /// </summary>
        public void RawTidyAddNew(long AddSerial, EntryLog elLog)
        {
            if (rsdc == null)
                return;

            foreach (RawSerialDetail rsd in rsdc)
            {
                long newSerial = rsd.Serial + AddSerial;
                elLog.AddInformation(rsd.Serial.ToString(), newSerial.ToString());
                RawTidyChangeSerial(rsd, newSerial);
            }
        }
        /// <summary>
        /// Builds each new serial from one or two numeric fields of the assembled record: field one
        /// times (Max2 + 1) plus field two, where Max2 comes from MaxValueForWidth for the second
        /// width. Unreadable fields are logged as faults and still applied.
        /// </summary>
        public void RawTidyCombineNew(int newColumn1, int newWidth1, int newColumn2, int newWidth2, EntryLog elLog)
        {
            if (rsdc == null)
                return;

            for (int iter = 0; iter < rsdc.Count; iter++)
            {
                bool isGood = true;
                long nextFree = 0;
                string TheRecord;
                RawSerialDetail rsdOld;
                short[] BinaryRecord;
                if (RawDataGetSerial(DataNeeded.Both, iter, out TheRecord, out BinaryRecord, out rsdOld))
                {
                    if (RawDataConvert.GetValueFromString(TheRecord, newColumn1 - 1, newWidth1, out nextFree) != DataValueTypes.Good)
                        isGood = false;
                    if (newColumn2 > 0)
                    {
                        long Max2;
                        long Mult;
                        RawDataConvert.MaxValueForWidth(newWidth2, out Mult, out Max2);

                        long nextFree2;
                        if (RawDataConvert.GetValueFromString(TheRecord, newColumn2 - 1, newWidth2, out nextFree2) == DataValueTypes.Good)
                        {
                            try
                            {
                                // If MaxValueForWidth gives 999 for width 3, field values 12 and
                                // 34 give 12 * 1000 + 34 = 12034.
                                nextFree *= (Max2 + 1);
                                nextFree += nextFree2;
                            }
                            catch
                            {
                                isGood = false;
                                nextFree = 0;
                            }
                        }
                        else
                        {
                            isGood = false;
                            try
                            {
                                nextFree *= (Max2 + 1);
                            }
                            catch
                            {
                                nextFree = 0;
                            }
                        }
                    }
                }
                else
                    isGood = false;
                // Faults are logged with the number that is still assigned below.
                if (!isGood)
                    elLog.AddFault(rsdOld.Serial.ToString(), nextFree.ToString());
                else
                    elLog.AddInformation(rsdOld.Serial.ToString(), nextFree.ToString());
                RawTidyChangeSerial(rsdOld, nextFree);
            }
        }
        /// <summary>
        /// Sets the new serial on the group and, when the project has a serial field, rewrites
        /// every line of the group with it in the memory file and repoints the entry.
        /// </summary>
        private void RawTidyChangeSerial(RawSerialDetail rsd, long NewSerial)
        {
            hasBeenChanged = true;
            rsd.SerialChanged(NewSerial);

            if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
            {
                foreach (RawLinePosition rlp in rsd.RawLinePositionCollection)
                {
                    string lineAsString;
                    short[] BinaryRecord;
                    RawDataGetLine(DataNeeded.Both, rlp, out lineAsString, out BinaryRecord);
                    long position;
                    int LenOut;
                    // A line shorter than the serial field's end is first extended with zeros or
                    // spaces so the new value fits.
                    if (isBinary)
                    {
                        LenOut = BinaryRecord.Length;
                        if (Pdp.LocationSerialEnd > LenOut)
                        {
                            LenOut = Pdp.LocationSerialEnd;
                            short[] BinaryLess = BinaryRecord;
                            BinaryRecord = new short[LenOut];
                            BinaryLess.CopyTo(BinaryRecord, 0);
                        }
                        short[] serialPart;
                        RawDataConvert.PutValueToBinary(NewSerial, Pdp.WidthSerial, out serialPart);
                        serialPart.CopyTo(BinaryRecord, Pdp.LocationSerial - 1);
                        RawDataPutLine(indexMemory, BinaryRecord, out position);
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder(lineAsString.Length);
                        sb.Append(lineAsString);
                        LenOut = lineAsString.Length;
                        if (Pdp.LocationSerialEnd > LenOut)
                        {
                            sb.Append(' ', Pdp.LocationSerialEnd - lineAsString.Length);
                            LenOut = Pdp.LocationSerialEnd;
                        }
                        string serialPartAsString;
                        RawDataConvert.PutValueToString(NewSerial, Pdp.WidthSerial, out serialPartAsString);
                        sb.Remove(Pdp.LocationSerial - 1, Pdp.WidthSerial);
                        sb.Insert(Pdp.LocationSerial - 1, serialPartAsString);
                        RawDataPutLine(indexMemory, sb.ToString(), out position);
                    }
                    // The entry now points at the rewritten copy; the source file keeps the old
                    // text.
                    rlp.LineReplaced(indexMemory, position, LenOut, NewSerial, rlp.Card);
                }
            }
        }

        /// <summary>
        /// Sets one 1-based column to a binary value by writing a changed copy to memory and
        /// re-reading its serial and card; text data only widens maxLineLength and marks a change.
        /// </summary>
        public void RawEditColumn(RawLinePosition rlp, int ColumnToChange, short NewColumn)
        {
            int Max = ColumnToChange;
            if (Max > maxLineLength)
                maxLineLength = Max;

            if (isBinary)
            {
                short[] BinaryRecord;
                string lineAsString;
                RawDataGetLine(DataNeeded.Both, rlp, out lineAsString, out BinaryRecord);

                if (Max > BinaryRecord.Length)
                {
                    short[] BinaryOLD = BinaryRecord;
                    BinaryRecord = new short[Max];
                    BinaryOLD.CopyTo(BinaryRecord, 0);
                }
                // ColumnToChange is 1-based; the record is extended first when the column lies
                // beyond its end.
                BinaryRecord[ColumnToChange - 1] = NewColumn;

                string RawAsString = RawDataConvert.BinaryToString(BinaryRecord);
                long SerialNumber;
                short CardNumber;
                RawGetID(RawAsString, out SerialNumber, out CardNumber);

                long position;
                RawDataPutLine(indexMemory, BinaryRecord, out position);
                rlp.LineReplaced(indexMemory, position, RawAsString.Length, SerialNumber, CardNumber);
            }
            hasBeenChanged = true;
        }
        public void RawEditColumn(RawLinePosition rlp, int ColumnToChange, char NewChar)
        {
            RawEditColumn(rlp, ColumnToChange, NewChar.ToString());
        }
        /// <summary>
        /// Overwrites columns starting at a 1-based position with the given characters, extending
        /// the line as needed, then writes the copy to memory and refreshes the serial and card.
        /// </summary>
        public void RawEditColumn(RawLinePosition rlp, int ColumnToChange, string sNewChars)
        {
            long SerialNumber;
            short CardNumber;
            long position;
            // Writing "AB" at column 79 ends at 79 + 2 - 1 = 80, so a 75-column line is padded to
            // 80 before the change.
            int Max = ColumnToChange + sNewChars.Length - 1;
            if (Max > maxLineLength)
                maxLineLength = Max;

            if (isBinary)
            {
                short[] BinaryRecord;
                string lineAsString;
                string RawAsString;
                RawDataGetLine(DataNeeded.Both, rlp, out lineAsString, out BinaryRecord);

                if (Max > BinaryRecord.Length)
                {
                    short[] BinaryOLD = BinaryRecord;
                    BinaryRecord = new short[Max];
                    BinaryOLD.CopyTo(BinaryRecord, 0);
                }
                for (int iter = 0; iter < sNewChars.Length; iter++)
                    BinaryRecord[ColumnToChange + iter - 1] = RawDataConvert.CharToBinaryColumn(sNewChars[iter]);

                RawAsString = RawDataConvert.BinaryToString(BinaryRecord);
                RawGetID(RawAsString, out SerialNumber, out CardNumber);

                RawDataPutLine(indexMemory, BinaryRecord, out position);
                rlp.LineReplaced(indexMemory, position, RawAsString.Length, SerialNumber, CardNumber);
            }
            else
            {
                string lineAsString;
                StringBuilder sb;
                string newLine;
                short[] BinaryRecord;
                RawDataGetLine(DataNeeded.StringOnly, rlp, out lineAsString, out BinaryRecord);
                sb = new StringBuilder(lineAsString.Length);
                sb.Append(lineAsString);

                if (Max > sb.Length)
                    sb.Append(' ', Max - sb.Length);
                for (int iter = 0; iter < sNewChars.Length; iter++)
                    sb[ColumnToChange + iter - 1] = sNewChars[iter];
                newLine = sb.ToString();
                RawGetID(newLine, out SerialNumber, out CardNumber);

                RawDataPutLine(indexMemory, newLine, out position);
                rlp.LineReplaced(indexMemory, position, newLine.Length, SerialNumber, CardNumber);
            }
            hasBeenChanged = true;
        }
        /// <summary>
        /// Copies a line unchanged into the memory file and repoints its entry, keeping serial,
        /// card and stated length; lines already in memory are left alone.
        /// </summary>
        public void RawLineToMemory(RawLinePosition rlp)
        {
            if (rlp.FileIndex == indexMemory)
                return;
            long SerialNumber = rlp.Serial;
            short CardNumber = rlp.Card;
            int LengthLine = rlp.Length;
            long position;
            if (isBinary)
            {
                short[] BinaryRecord;
                string lineAsString;
                RawDataGetLine(DataNeeded.BinaryOnly, rlp, out lineAsString, out BinaryRecord);
                RawDataPutLine(indexMemory, BinaryRecord, out position);
                rlp.LineReplaced(indexMemory, position, LengthLine, SerialNumber, CardNumber);
            }
            else
            {
                string lineAsString;
                short[] BinaryRecord;
                RawDataGetLine(DataNeeded.StringOnly, rlp, out lineAsString, out BinaryRecord);
                RawDataPutLine(indexMemory, lineAsString, out position);
                rlp.LineReplaced(indexMemory, position, LengthLine, SerialNumber, CardNumber);
            }
            hasBeenChanged = true;
        }
        /// <summary>
        /// Appends a blank line of maxLineLength columns to memory with serial and card 0 and
        /// inserts it into the line index at WhereInsert, or at the end when WhereInsert is past
        /// it.
        /// </summary>
        public void RawNewLineToMemory(int WhereInsert)
        {
            if (WhereInsert < 0)
                return;
            long position;
            if (IsBinary)
            {
                short[] BinaryRecord = new short[maxLineLength];
                BinaryRecord.Initialize();
                RawDataPutLine(indexMemory, BinaryRecord, out position);
            }
            else
            {
                StringBuilder sbLine = new StringBuilder(maxLineLength);
                sbLine.Append(' ', maxLineLength);
                RawDataPutLine(indexMemory, sbLine.ToString(), out position);
            }
            RawLinePosition rlp = new RawLinePosition(indexMemory, position, maxLineLength, 0, 0);

            if (WhereInsert >= rlpc.Count)
                rlpc.Add(rlp);
            else
                rlpc.Insert(WhereInsert, rlp);
            hasBeenChanged = true;
        }
        /// <summary>
        /// Removes only the index entry; the bytes stay in their file.
        /// </summary>
        public bool RawDeleteLine(int LineToDelete)
        {
            if (rlpc == null || LineToDelete < 0 || LineToDelete >= rlpc.Count)
                return false;
            rlpc.RemoveAt(LineToDelete);
            hasBeenChanged = true;
            return true;
        }

        /// <summary>
        /// True when the line at this index has been rewritten or added and now lives in the memory
        /// file.
        /// </summary>
        public bool IsLineInMemory(int LineToCheck)
        {
            if (rlpc == null || LineToCheck < 0 || LineToCheck >= rlpc.Count)
                return false;
            return (rlpc[LineToCheck].FileIndex == indexMemory);
        }
        /// <summary>
        /// Blank text record of maxSerialLength spaces.
        /// </summary>
        public void MakeRawRecord(out StringBuilder sbRecord)
        {
            sbRecord = new StringBuilder(maxSerialLength);
            sbRecord.Append(' ', maxSerialLength);
        }
        /// <summary>
        /// Zeroed record of maxSerialLength columns.
        /// </summary>
        public void MakeRawRecord(out short[] BinaryRecord)
        {
            BinaryRecord = new short[maxSerialLength];
            BinaryRecord.Initialize();
        }
        /// <summary>
        /// Writes job name, serial and card numbers into a text record. For card data every card
        /// block gets its own copy at card times DigitsForCardDivisor, except Optional cards whose
        /// block is blank.
        /// </summary>
        public void IdentifiersToRawRecord(long Serial, ProjectDetailsPortable Pdp, StringBuilder sbRecord)
        {
            if (Pdp.CardDataFormat)
            {
                int CheckMinimalSB = Pdp.RecordLength;
                foreach (CardNumber cntTEMP in Pdp.CardNumberCollection)
                {
                    // With DigitsForCardDivisor 100, card 3's serial field lands at 300 +
                    // LocationSerial - 1.
                    int whereCard = cntTEMP.CardNumberValue * Pdp.DigitsForCardDivisor;
                    // A blank Optional card block stays blank, so no identifiers create a card
                    // that has no data.
                    if (cntTEMP.CardType == CardTypes.Optional && RawDataConvert.IsBlankSB(sbRecord, whereCard, CheckMinimalSB))
                        continue;
                    if (Pdp.LocationJob > 0 && Pdp.JobName != null && Pdp.JobName.Length > 0)
                        RawDataConvert.PutStringToSB(sbRecord, whereCard + Pdp.LocationJob - 1, Pdp.JobName.Length, Pdp.JobName);
                    if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                        RawDataConvert.PutValueToSB(sbRecord, whereCard + Pdp.LocationSerial - 1, Pdp.WidthSerial, Serial);
                    if (Pdp.LocationCard > 0 && Pdp.WidthCard > 0)
                        RawDataConvert.PutValueToSB(sbRecord, whereCard + Pdp.LocationCard - 1, Pdp.WidthCard, cntTEMP.CardNumberValue);
                }
            }
            else
            {
                if (Pdp.LocationJob > 0 && Pdp.JobName != null && Pdp.JobName.Length > 0)
                    RawDataConvert.PutStringToSB(sbRecord, Pdp.LocationJob - 1, Pdp.JobName.Length, Pdp.JobName);
                if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                    RawDataConvert.PutValueToSB(sbRecord, Pdp.LocationSerial - 1, Pdp.WidthSerial, Serial);
            }
        }
        /// <summary>
        /// Same as the text overload, for records held as column values.
        /// </summary>
        public void IdentifiersToRawRecord(long Serial, ProjectDetailsPortable Pdp, short[] BinaryRecord)
        {
            if (Pdp.CardDataFormat)
            {
                int CheckMinimalBinary = Pdp.RecordLength;
                foreach (CardNumber cntTEMP in Pdp.CardNumberCollection)
                {
                    int whereCard = cntTEMP.CardNumberValue * Pdp.DigitsForCardDivisor;
                    if (cntTEMP.CardType == CardTypes.Optional && RawDataConvert.IsBlankBinary(BinaryRecord, whereCard, CheckMinimalBinary))
                        continue;
                    if (Pdp.LocationJob > 0 && Pdp.JobName != null && Pdp.JobName.Length > 0)
                        RawDataConvert.PutStringToBinary(BinaryRecord, whereCard + Pdp.LocationJob - 1, Pdp.JobName.Length, Pdp.JobName);
                    if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                        RawDataConvert.PutValueToBinary(BinaryRecord, whereCard + Pdp.LocationSerial - 1, Pdp.WidthSerial, Serial);
                    if (Pdp.LocationCard > 0 && Pdp.WidthCard > 0)
                        RawDataConvert.PutValueToBinary(BinaryRecord, whereCard + Pdp.LocationCard - 1, Pdp.WidthCard, cntTEMP.CardNumberValue);
                }
            }
            else
            {
                if (Pdp.LocationJob > 0 && Pdp.JobName != null && Pdp.JobName.Length > 0)
                    RawDataConvert.PutStringToBinary(BinaryRecord, Pdp.LocationJob - 1, Pdp.JobName.Length, Pdp.JobName);
                if (Pdp.LocationSerial > 0 && Pdp.WidthSerial > 0)
                    RawDataConvert.PutValueToBinary(BinaryRecord, Pdp.LocationSerial - 1, Pdp.WidthSerial, Serial);
            }
        }

        /// <summary>
        /// Turns the project's character questions into ordered segments covering columns 1 to
        /// RecordLength. Questions keep their positive width; gaps become fillers with a negative
        /// count, which the ASC code copies without padding.
        /// </summary>
        public static ListLongCountCollection GetCharacterQuestionsList(ProjectDetailsPortable Pdp)
        {
            ListLongCountCollection llcc = new ListLongCountCollection();
            foreach (Entry et in Pdp.Entries)
            {
                if (et.AnswerType == AnswerType.Character)
                {
                    QuestionEntry qet = et as QuestionEntry;
                    if (qet != null)
                    {
                        ListLongCount llct = new ListLongCount(qet.DataLocation, qet.DataWidth);
                        llcc.Add(llct);
                    }
                }
            }
            llcc.Sort();

            // Fillers are computed against jter, the first column not yet covered.
            ListLongCountCollection llccAll = new ListLongCountCollection();
            long jter = 1;
            foreach (ListLongCount llct in llcc)
            {
                if (jter < llct.Identifier)
                {
                    // A question at column 5 with width 3 leaves a gap from 1, stored as (1, 1 -
                    // 5) = (1, -4), covering four columns.
                    ListLongCount llctFiller = new ListLongCount(jter, jter - llct.Identifier);
                    llccAll.Add(llctFiller);
                }
                llccAll.Add(llct);
                jter = llct.Identifier + llct.Count;
            }
            if (jter <= Pdp.RecordLength)
            {
                // After the last question at 5..7, jter is 8, and with RecordLength 20 the tail
                // filler is (8, 8 - 20 - 1) = (8, -13), covering columns 8 to 20.
                ListLongCount llctFiller = new ListLongCount(jter, jter - Pdp.RecordLength - 1);
                llccAll.Add(llctFiller);
            }
            return llccAll;
        }
    }
}
