/*
 * Moves a DataTable to and from delimited text, gzip-compressed tab-separated text and XML,
 * keeping the shared state in a SpreadFileDetails object: open streams and readers, separator,
 * encoding, header and data-start rows, the split regex, the table in use, a fault log and an
 * optional background worker for progress and cancellation. Saving walks DtInUse column by column
 * and quotes cells through AddCSVText and TextToColumn. For the InputStart target the writer is
 * left open so records can be appended, and the caller must then finish with FinishOffCSV or
 * FinishOffQPSMRda. Loading first settles the reader, encoding and separator (CheckCSVEncoding and
 * DetermineSeparator, which tests candidates with IsSeparatorConsistent) and builds the split
 * regex with MakeRegexCSVSplit. ReadDataCSV then pulls rows through ReadCSVRow into string
 * columns. Most paths log faults to ElLogSpread rather than throw, so callers must check the log
 * and the returned counts.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml;

namespace VeldaTro.Britenix.Portable.Library
{
    public class HandleSpread
    {
        /// <summary>
        /// Characters that force a cell to be quote-wrapped on output: comma, semicolon, tab,
        /// double quote, CR and LF. Comma and semicolon are both listed whatever separator is in
        /// use, so text containing either is quoted in every output.
        /// </summary>
        const string strProblemChars = ",;\t\"\r\n";
        /// <summary>
        /// Array form of the same set, for the IndexOfAny test in TextToColumn.
        /// </summary>
        static readonly char[] ProblemChars = strProblemChars.ToCharArray();
        /// <summary>
        /// Writes DtInUse as gzip-compressed, tab-separated UTF-8 text with one header line and
        /// returns the number of data rows written. Returns 0 for Unknown or when the output stream
        /// cannot be set up; if writing fails partway, the fault is logged and the count of rows
        /// already written is returned. NewFile and OriginalFile are closed here, InputStart stays
        /// open for AddRecordToQPSMRda, and the Clipboard target writes into the MemoryStream
        /// already held in MsSpread.
        /// </summary>
        public static long SaveDataToQPSMRda(SpreadFileDetails sfd, CSVSaveType cst)
        {
            // write qpsmrda csv file with header line
            // cst is Clipboard(to Clipboard) NewFile InputStart or OriginalFile
            // UI must call FinishOffQPSMRda after all records added for InputStart

            if (cst == CSVSaveType.Unknown) { return 0; }              // do nothing
            // Declared outside the inner try so the final Flush can reach whichever stream was
            // chosen.
            Stream outStream = null;
            long rows = 0;

            try
            {
                // set known settings for this save type
                sfd.CftSpread = CSVFileType.qpsmrda; ;
                // These values are forced so that the SpreadFileDetails describes the file exactly
                // as it is written: tab separator, header at row 1, data from row 2.
                sfd.EncodingSpread = Encoding.UTF8;
                sfd.StrSeparator = "\t";
                sfd.HeaderLine = 1;
                sfd.DataStartRow = 2;

                // create output stream and gzip stream
                try
                {
                    if (cst == CSVSaveType.Clipboard)
                    {
                        outStream = sfd.MsSpread;
                    }
                    else if (cst == CSVSaveType.NewFile || cst == CSVSaveType.InputStart)
                    {
                        // FileMode.Create makes a new file or truncates an existing one, so an
                        // older file of the same name is replaced.
                        sfd.FsSpread = new FileStream(sfd.StrFullFileName, FileMode.Create);
                        sfd.FsSpread.Position = 0;
                        outStream = sfd.FsSpread;
                    }
                    else if (cst == CSVSaveType.OriginalFile)
                    {
                        // OriginalFile reuses the stream already open on the loaded file;
                        // rewinding and SetLength(0) clear the old content first, so no tail of a
                        // longer old file survives.
                        sfd.FsSpread.Position = 0;
                        sfd.FsSpread.SetLength(0);
                        outStream = sfd.FsSpread;
                    }

                    // Everything from here on, including the BOM and the header, goes into the
                    // compressed stream, so the BOM sits at the start of the decompressed text
                    // rather than at the start of the file on disk.
                    sfd.GzsSpread = new GZipStream(outStream, CompressionMode.Compress);

                    var preamble = Encoding.UTF8.GetPreamble();
                    sfd.GzsSpread.Write(preamble, 0, preamble.Length);
                }
                catch (Exception ex)
                {
                    // Setup failures return 0 at once, before any row is counted.
                    sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Save_Fail, ex);
                    return 0;
                }

                // HeaderLine was set to 1 just above, so the header is written on every call here.
                if (sfd.HeaderLine > 0)
                {
                    StringBuilder sbData = new StringBuilder();
                    foreach (DataColumn dc in sfd.DtInUse.Columns)
                    {
                        // AddCSVText puts the tab before every name but the first and quotes names
                        // that hold problem characters.
                        HandleSpread.AddCSVText(sbData, sfd.StrSeparator, dc.ColumnName);
                    }

                    // Each line ends with the platform newline; the loader reads lines back with
                    // ReadLine, which accepts CR, LF or CRLF.
                    sbData.Append(Environment.NewLine);
                    var txt = sbData.ToString();
                    var preamble = Encoding.UTF8.GetBytes(txt);
                    sfd.GzsSpread.Write(preamble, 0, preamble.Length);
                }

                foreach (DataRow dr in sfd.DtInUse.Rows)
                {
                    // Rows are written without a per-row flush; the single flush below covers them
                    // all.
                    AddRecordToQPSMRda(sfd, dr, false);
                    rows++;
                }

                sfd.GzsSpread.Flush();
                outStream.Flush();
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Save_Fail, ex);
            }

            // InputStart is left open so the caller can append rows and then call
            // FinishOffQPSMRda; Clipboard is left open so MsSpread stays usable by the caller.
            if (cst == CSVSaveType.NewFile || cst == CSVSaveType.OriginalFile)
            {
                HandleSpread.FinishOffQPSMRda(sfd);
            }

            return rows;
        }

        /// <summary>
        /// Appends one row as a tab-separated line to the open GzsSpread, using the portable string
        /// form of each cell. It requires the GzsSpread opened by SaveDataToQPSMRda. DoFlush pushes
        /// buffered data through to FsSpread, the file stream set up by the file targets, which
        /// suits rows added one at a time during input.
        /// </summary>
        public static void AddRecordToQPSMRda(SpreadFileDetails sfd, DataRow dr, bool DoFlush)
        {
            StringBuilder sbData = new StringBuilder();

            foreach (DataColumn dc in sfd.DtInUse.Columns)
            {
                string strCell;
                // Per-column format strings travel in the DataColumn's ExtendedProperties under
                // "Format"; columns without one use the default conversion.
                if (dc.ExtendedProperties.Contains("Format"))
                {
                    strCell = GetCell.GetPortableStringFromDR(dr[dc], (string)dc.ExtendedProperties["Format"]);
                }
                else
                {
                    strCell = GetCell.GetPortableStringFromDR(dr[dc]);
                }
                // An empty first cell becomes a pair of quotes via AddCSVText, so a line never
                // starts with a bare tab.
                HandleSpread.AddCSVText(sbData, sfd.StrSeparator, strCell);
            }

            sbData.Append(Environment.NewLine);
            var txt = sbData.ToString();
            var preamble = Encoding.UTF8.GetBytes(txt);
            // Lines are encoded as UTF-8 bytes to match the BOM written at the start of the
            // stream.
            sfd.GzsSpread.Write(preamble, 0, preamble.Length);

            if (DoFlush)
            {
                sfd.GzsSpread.Flush();
                sfd.FsSpread.Flush();
            }
        }

        /// <summary>
        /// Closing the compressed stream writes the gzip trailer, so the data can be decompressed.
        /// The method then releases the file stream and clears both fields. The null check makes a
        /// second call do nothing.
        /// </summary>
        public static void FinishOffQPSMRda(SpreadFileDetails sfd)
        {
            if (sfd.GzsSpread != null)
            {
                // A GZipStream made without leaveOpen closes the stream beneath it along with
                // itself; disposing an already closed FileStream again has no further effect.
                sfd.GzsSpread.Close();
                sfd.GzsSpread.Dispose();
                sfd.FsSpread.Dispose();
                sfd.GzsSpread = null;
                sfd.FsSpread = null;
            }
        }

        /// <summary>
        /// Builds one comma-separated line for an input record: the serial number from the verbatim
        /// serial column, then one cell per project entry that has a data column. Entries whose
        /// ColumnsInData index is negative add nothing, not even a comma, and so do Filter and
        /// Variable entries not stored in data. Question answers that select a single response not
        /// needing a data location are written as empty cells. Example: serial 17 followed by cells
        /// 3, DBNull and x gives 17,3,,x.
        /// </summary>
        public static string ConvertDataRowToCSV(InputRecordBlock irb, DataRow dr)
        {
            StringBuilder sbData = new StringBuilder();
            long lngSerial = GetCell.GetLongFromDR(dr[AllTexts.CON_Verbatim_Serial]);
            // Starting with the serial means the builder is never empty afterwards, so AddCSVText
            // always prefixes a comma and never uses its empty-first-cell quoting.
            sbData.Append(lngSerial.ToString());

            try
            {
                for (int iEntryNo = 0; iEntryNo < irb.Pdp.Entries.Count; iEntryNo++)
                {
                    // ColumnsInData is indexed in step with Pdp.Entries and gives the DataRow
                    // column for each entry.
                    int iColumn = irb.ColumnsInData[iEntryNo];
                    if (iColumn >= 0)
                    {
                        Entry cte = irb.Pdp.Entries[iEntryNo];
                        bool bdo = true;                                            // start optimisation
                        // A null cell skips the response checks below and is written as an empty
                        // cell.
                        if (dr[iColumn] == System.DBNull.Value) { bdo = false; }
                        string fmt = null;
                        if (cte.EntryType == EntryTypes.Filter)
                        {
                            // continue skips the comma too, so an unstored filter leaves no column
                            // in the line.
                            if (!((FilterEntry)cte).StoreInData) { continue; }
                        }
                        else if (cte.EntryType == EntryTypes.Question)
                        {
                            if (bdo)
                            {
                                QuestionEntry qe = (QuestionEntry)cte;
                                if (qe.HasOnePlusResponses)
                                {
                                    if (cte.AnswerType == AnswerType.Single)
                                    {
                                        // The cast needs the cell to hold a boxed int. A code from
                                        // 1 to the response count selects ResponseList[code - 1];
                                        // codes outside that range are written unchanged.
                                        int val = (int)dr[iColumn];
                                        if (val > 0 && val <= qe.ResponseList.Count)
                                        {
                                            if (!qe.ResponseList[val - 1].NeedsDataLocation) { bdo = false; }
                                        }
                                    }
                                    if (cte.AnswerType == AnswerType.Multi)
                                    {
                                        // Only a multi answer with exactly one code is blanked
                                        // this way; two or more codes are always written.
                                        int[] val = DataConvert.GetMultiIntFromDataQuick((string)dr[iColumn]);
                                        if ((val.Length == 1) && (val[0] > 0) && (val[0] <= qe.ResponseList.Count))
                                        {
                                            if (!qe.ResponseList[val[0] - 1].NeedsDataLocation) { bdo = false; }
                                        }
                                    }
                                }
                                // Formatting applies only to Float answers with decimal places, so
                                // integer and text answers keep their default string form.
                                if (qe.AnswerType == AnswerType.Float && qe.DecimalPlaces > 0)
                                {
                                    fmt = qe.FormatForDisplay;
                                }
                            }
                        }
                        else if (cte.EntryType == EntryTypes.Variable)
                        {
                            VariableEntry ve = (VariableEntry)cte;
                            if (!ve.StoreInData) { continue; }
                            if (ve.AnswerType == AnswerType.Float && ve.DecimalPlaces > 0)
                            {
                                fmt = ve.FormatForDisplay;
                            }
                        }
                        if (bdo)                                                    // end optimisation
                        {
                            string str = "";
                            if (!String.IsNullOrWhiteSpace(fmt))
                            {
                                str = GetCell.GetStringFromDR(dr[iColumn], fmt);
                            }
                            else
                            {
                                str = GetCell.GetStringFromDR(dr[iColumn]);
                            }
                            HandleSpread.AddCSVText(sbData, ",", str);
                        }
                        else
                        {
                            // An empty cell is a bare comma; the value itself is dropped.
                            sbData.Append(',');
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the error is shown to the user, and the line built so far is
                // still returned.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return sbData.ToString().TrimEnd(EntryConstants.TrimEndOfCSVRow);           // strip out ending CRLFs
        }

        /// <summary>
        /// Writes DtInUse as delimited text and returns the number of data rows written. Clipboard
        /// writes tab-separated text into a new MemoryStream in MsSpread; NewFile and InputStart
        /// create or overwrite StrFullFileName; OriginalFile rewrites the open FsSpread in place.
        /// It returns -1 when opening the file throws an IOException, 0 when other setup fails and,
        /// after a mid-write failure, the rows counted so far. Cells follow the same blanking rule
        /// as ConvertRecordToCSV.
        /// </summary>
        public static long SaveDataToCSV(SpreadFileDetails sfd, CSVSaveType cst)
        {
            // create new file or add to existing
            // cst is Clipboard(to Clipboard) NewFile InputStart or OriginalFile - all csv Not TSV
            // UI must call FinishOffCSV after all records added for InputStart

            sfd.SwSpread = null;
            long serial = 0;

            try
            {
                try
                {
                    if (cst == CSVSaveType.Clipboard)
                    {
                        sfd.MsSpread = new MemoryStream();
                        // UnicodeEncoding(false, false) is UTF-16 little-endian with no byte order
                        // mark, so MsSpread holds only the text.
                        sfd.SwSpread = new StreamWriter(sfd.MsSpread, new UnicodeEncoding(false, false));
                        sfd.StrSeparator = "\t";
                    }
                    else if (cst == CSVSaveType.NewFile || cst == CSVSaveType.InputStart)
                    {
                        try
                        {
                            // OutputUTF8BOM overrides EncodingSpread and writes UTF-8 with a byte
                            // order mark.
                            if (sfd.OutputUTF8BOM)
                            {
                                // Passing false for append makes the writer overwrite any existing
                                // file.
                                sfd.SwSpread = new StreamWriter(sfd.StrFullFileName, false, new UTF8Encoding(true, false));
                            }
                            else
                            {
                                sfd.SwSpread = new StreamWriter(sfd.StrFullFileName, false, sfd.EncodingSpread);
                            }
                        }
                        catch (IOException)
                        {
                            return -1;                                          // probably locked by another process
                        }
                    }
                    else if (cst == CSVSaveType.OriginalFile)
                    {
                        // Rewinding and truncating the stream that is already open replaces the
                        // loaded content in place.
                        sfd.FsSpread.Position = 0;
                        sfd.FsSpread.SetLength(0);
                        if (sfd.OutputUTF8BOM)
                        {
                            sfd.SwSpread = new StreamWriter(sfd.FsSpread, new UTF8Encoding(true, false));
                        }
                        else
                        {
                            sfd.SwSpread = new StreamWriter(sfd.FsSpread, sfd.EncodingSpread);
                        }
                    }
                }
                catch (Exception ex)
                {
                    sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Save_Fail, ex);
                    return 0;
                }

                // One builder serves every line and is cleared before each. AddCSVText needs this,
                // because it decides whether to add a separator from the builder's length.
                StringBuilder sbData = new StringBuilder();

                if (sfd.HeaderLine > 0)
                {
                    sbData.Length = 0;
                    foreach (DataColumn dc in sfd.DtInUse.Columns)
                    {
                        HandleSpread.AddCSVText(sbData, sfd.StrSeparator, dc.ColumnName);
                    }
                    sfd.SwSpread.WriteLine(sbData.ToString());
                }

                foreach (DataRow dr in sfd.DtInUse.Rows)
                {
                    sbData.Length = 0;
                    foreach (DataColumn dc in sfd.DtInUse.Columns)
                    {
                        string str = "";
                        bool bdo = true;                                            // start optimisation
                        // The blanking test only runs for non-null cells of columns that carry an
                        // Entry in their ExtendedProperties; every other cell goes through the
                        // format path below.
                        if (dr[dc] != System.DBNull.Value && dc.ExtendedProperties.Contains("Entry"))
                        {
                            Entry cte = (Entry)dc.ExtendedProperties["Entry"];
                            if (cte.EntryType == EntryTypes.Question)
                            {
                                QuestionEntry qe = (QuestionEntry)cte;
                                if (qe.HasOnePlusResponses)
                                {
                                    if (cte.AnswerType == AnswerType.Single)
                                    {
                                        // The Single cell must hold a boxed int for this cast.
                                        int val = (int)dr[dc];
                                        if (val > 0 && val <= qe.ResponseList.Count)
                                        {
                                            if (!qe.ResponseList[val - 1].NeedsDataLocation) { bdo = false; }
                                        }
                                    }
                                    if (cte.AnswerType == AnswerType.Multi)
                                    {
                                        int[] val = DataConvert.GetMultiIntFromDataQuick((string)dr[dc]);
                                        if ((val.Length == 1) && (val[0] > 0) && (val[0] <= qe.ResponseList.Count))
                                        {
                                            if (!qe.ResponseList[val[0] - 1].NeedsDataLocation) { bdo = false; }
                                        }
                                    }
                                }
                            }
                        }
                        if (bdo)                                                    // end optimisation
                        {
                            if (dc.ExtendedProperties.Contains("Format"))
                            {
                                str = GetCell.GetStringFromDR(dr[dc], (string)dc.ExtendedProperties["Format"]);
                            }
                            else
                            {
                                str = GetCell.GetStringFromDR(dr[dc]);
                            }
                        }
                        // Blanked cells still go through AddCSVText, so the column keeps its place
                        // in the line.
                        HandleSpread.AddCSVText(sbData, sfd.StrSeparator, str);
                    }
                    sfd.SwSpread.WriteLine(sbData.ToString());
                    serial++;
                }

                sfd.SwSpread.Flush();

                // After a fresh write, a sibling index file is removed so that no leftover index
                // sits beside the new data. Example: Data.CSV gives the index name Data.csv_index.
                if (cst == CSVSaveType.NewFile || cst == CSVSaveType.InputStart)
                {
                    string strIndex = Path.ChangeExtension(sfd.StrFullFileName, Path.GetExtension(sfd.StrFullFileName).ToLower() + "_index");
                    if (File.Exists(strIndex))
                    {
                        File.Delete(strIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Save_Fail, ex);
            }

            // Only NewFile and OriginalFile are closed; InputStart stays open for AddRecordToCSV
            // until FinishOffCSV, and Clipboard stays open so MsSpread can be read.
            if (cst == CSVSaveType.NewFile || cst == CSVSaveType.OriginalFile)
            {
                sfd.SwSpread?.Close();
            }

            return serial;
        }

        /// <summary>
        /// Appends one row to the writer left open by SaveDataToCSV for InputStart, using the same
        /// cell rules and separator as the full save. DoFlush writes the buffered text through so
        /// the row reaches the file before the next one is added.
        /// </summary>
        public static void AddRecordToCSV(SpreadFileDetails sfd, DataRow dr, bool DoFlush)
        {
            var str = ConvertRecordToCSV(sfd.DtInUse, dr, sfd.StrSeparator);
            sfd.SwSpread.WriteLine(str.ToString());

            if (DoFlush)
            { sfd.SwSpread.Flush(); }
        }

        /// <summary>
        /// Turns one DataRow into a single delimited line with one cell per table column. Non-null
        /// Single or Multi question cells whose one selected response does not need a data location
        /// are written empty. Every other cell goes through GetCell.GetStringFromDR, with the
        /// column's Format property when present. Example: a Single column holding 2, where
        /// ResponseList[1].NeedsDataLocation is false, yields an empty cell.
        /// </summary>
        public static string ConvertRecordToCSV(DataTable dt, DataRow dr, string strSeparator)
        {
            StringBuilder sbData = new StringBuilder();

            foreach (DataColumn dc in dt.Columns)
            {
                string str = "";
                bool bdo = true;                                            // start optimisation
                // DBNull cells skip the test and are passed to GetStringFromDR like any other
                // value.
                if (dr[dc] != System.DBNull.Value && dc.ExtendedProperties.Contains("Entry"))
                {
                    Entry cte = (Entry)dc.ExtendedProperties["Entry"];
                    if (cte.EntryType == EntryTypes.Question)
                    {
                        QuestionEntry qe = (QuestionEntry)cte;
                        if (qe.HasOnePlusResponses)
                        {
                            if (cte.AnswerType == AnswerType.Single)
                            {
                                int val = (int)dr[dc];
                                if (val > 0 && val <= qe.ResponseList.Count)
                                {
                                    if (!qe.ResponseList[val - 1].NeedsDataLocation) { bdo = false; }
                                }
                            }
                            if (cte.AnswerType == AnswerType.Multi)
                            {
                                // For Multi answers the stored cell is a string of codes; blanking
                                // happens only when it decodes to exactly one code in range.
                                int[] val = DataConvert.GetMultiIntFromDataQuick((string)dr[dc]);
                                if ((val.Length == 1) && (val[0] > 0) && (val[0] <= qe.ResponseList.Count))
                                {
                                    if (!qe.ResponseList[val[0] - 1].NeedsDataLocation) { bdo = false; }
                                }
                            }
                        }
                    }
                }
                if (bdo)                                                    // end optimisation
                {
                    if (dc.ExtendedProperties.Contains("Format"))
                    {
                        str = GetCell.GetStringFromDR(dr[dc], (string)dc.ExtendedProperties["Format"]);
                    }
                    else
                    {
                        str = GetCell.GetStringFromDR(dr[dc]);
                    }
                }
                HandleSpread.AddCSVText(sbData, strSeparator, str);
            }
            return sbData.ToString();
        }

        /// <summary>
        /// Closes the writer kept open for InputStart; the null-conditional lets it run when no
        /// writer exists.
        /// </summary>
        public static void FinishOffCSV(SpreadFileDetails sfd)
        {
            sfd.SwSpread?.Close();
        }

        /// <summary>
        /// Appends one cell to a line under construction, with the separator before every cell
        /// unless the builder is empty, so the builder must hold only the current line. An empty or
        /// null first cell is written as a pair of quotes. Without them the builder would stay
        /// empty, the next cell would get no separator, and every later cell would shift one column
        /// left. Example: cells "", a and b,c with a comma give "",a,"b,c".
        /// </summary>
        public static void AddCSVText(StringBuilder sb, string strSeparator, string strCell)
        {
            if (sb.Length > 0)
            {
                sb.Append(strSeparator);
            }
            else if (String.IsNullOrEmpty(strCell))
            {
                sb.Append("\"\"");
                return;
            }
            sb.Append(TextToColumn(strCell));
        }

        /// <summary>
        /// Makes one cell fit for delimited output. Null becomes empty. Text with any problem
        /// character is wrapped in quotes, with inner quotes doubled and CRLF folded to LF, and
        /// text ending in a full stop is also quoted. Example: say "hi" becomes "say ""hi""".
        /// </summary>
        public static string TextToColumn(string sText)
        {
            // quote any strings containing commas (or other separator chars), and double up any quotes
            // check for null
            if (sText == null) return "";

            // if one of the problem chars is in the text, then that text must be quote-wrapped
            if (sText.IndexOfAny(ProblemChars) >= 0)
            {
                // Doubling inner quotes lets the reader's Tex pattern, which allows paired quotes
                // inside a field, take the whole cell as one field; folding CRLF keeps an embedded
                // break to one character.
                return "\"" + sText.Replace("\"", "\"\"").Replace("\r\n", "\n") + "\"";
            }
            else
            {
                if (sText.EndsWith("."))                               // stop Excel converting Set 1. to Set 1 - wrongly
                {
                    return "\"" + sText + "\"";
                }
                else
                {
                    return sText;
                }
            }
        }

        /// <summary>
        /// Writes DtInUse as XML through DataTable.WriteXml and records XML, UTF-8 and tab in sfd.
        /// Clipboard output goes to a new MemoryStream in UTF-16 and is flushed but left open.
        /// NewFile creates the file at StrFullFileName, and OriginalFile truncates and rewrites the
        /// open FsSpread. Failures are logged, and any writer made for a target other than
        /// Clipboard is closed at the end.
        /// </summary>
        public static void SaveDataToXML(SpreadFileDetails sfd, CSVSaveType cst)
        {
            XmlTextWriter xtwXML = null;

            try
            {
                sfd.CftSpread = CSVFileType.XML;
                sfd.EncodingSpread = Encoding.UTF8;
                sfd.StrSeparator = "\t";

                if (cst == CSVSaveType.Clipboard)
                {
                    sfd.MsSpread = new MemoryStream();
                    xtwXML = new XmlTextWriter(sfd.MsSpread, new UnicodeEncoding(false, false));
                }
                else if (cst == CSVSaveType.NewFile)
                {
                    xtwXML = new XmlTextWriter(sfd.StrFullFileName, sfd.EncodingSpread);
                }
                else if (cst == CSVSaveType.OriginalFile)
                {
                    sfd.FsSpread.Position = 0;
                    sfd.FsSpread.SetLength(0);
                    xtwXML = new XmlTextWriter(sfd.FsSpread, sfd.EncodingSpread);
                }
                // WriteXml without a write mode stores rows but no schema, so a reload has to
                // infer the columns.
                sfd.DtInUse.WriteXml(xtwXML);
                if (cst == CSVSaveType.Clipboard)
                {
                    xtwXML.Flush();
                }
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Save_Fail, ex);
            }

            if (cst != CSVSaveType.Clipboard && xtwXML != null) { xtwXML.Close(); }
        }

        /// <summary>
        /// Loads XML from FsSpread into a new DataSet, inferring the schema, and takes the first
        /// table as DtInUse. FsSpread is left rewound to the start. AcceptChanges marks every
        /// loaded row as unchanged, so the load itself counts as no edit. Progress 0 and 100 are
        /// reported even when the read fails and only a fault is logged.
        /// </summary>
        public static void LoadXMLToDataSet(SpreadFileDetails sfd)
        {
            sfd.DsSpread = new DataSet(AllTexts.CON_Author_XML);
            sfd.BwSpread?.ReportProgress(0, CSVDataProgress.LoadFile);

            try
            {
                sfd.DsSpread.ReadXml(sfd.FsSpread, XmlReadMode.InferSchema);
                // An XML source that yields no table makes this index throw, and the failure lands
                // in the fault log.
                sfd.DtInUse = sfd.DsSpread.Tables[0];
                sfd.FsSpread.Position = 0;
                sfd.DtInUse.AcceptChanges();
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
            }

            sfd.BwSpread?.ReportProgress(100, CSVDataProgress.LoadFile);
        }

        /// <summary>
        /// Reads a file in the form SaveDataToQPSMRda writes: FsSpread is decompressed with gzip
        /// and read as text through TrSpread, then ReadDataCSV fills a new table named after the
        /// file. The separator is fixed to tab and UseTheseSettings marks the settings as given.
        /// Every exit path ends in CloseCSV.
        /// </summary>
        public static void LoadQPSMRdaToDataSet(SpreadFileDetails sfd)
        {
            sfd.DsSpread = new DataSet(AllTexts.CON_Author_XML);
            sfd.TrSpread = null;

            // open file and set up to read it
            try
            {
                sfd.FsSpread.Position = 0;
                GZipStream gs = new GZipStream(sfd.FsSpread, CompressionMode.Decompress);
                // StreamReader detects the UTF-8 byte order mark written inside the compressed
                // data and skips it.
                sfd.TrSpread = new StreamReader(gs);
                sfd.DtInUse = new DataTable(GetDataName.FromFileName(sfd.StrFullFileName));
                sfd.DsSpread.Tables.Add(sfd.DtInUse);
                sfd.StrSeparator = "\t";
                sfd.UseTheseSettings = true;
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
                HandleSpread.CloseCSV(sfd);
                return;
            }

            if (sfd.WasStopped) { HandleSpread.CloseCSV(sfd); return; }            // abandons whole batch

            // all CSVs assumed to be standard - get columns and then data 
            try
            {
                // get regex to handle separators in text

                HandleSpread.MakeRegexCSVSplit(sfd.StrSeparator, out Regex regex);
                // The regex must match the tab separator before ReadDataCSV calls ReadCSVRow,
                // which splits every line with it.
                sfd.RegexCSVSplit = regex;
                HandleSpread.ReadDataCSV(sfd);
                HandleSpread.CloseCSV(sfd);
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
            }

            HandleSpread.CloseCSV(sfd);
            return;
        }

        /// <summary>
        /// Loads delimited text held in StrFromString into a new table named StrFullFileName. It
        /// marks the encoding as UTF-16, which makes DetermineSeparator try tab first, then sniffs
        /// the separator. When there is no header it pre-scans every row for the widest one, then
        /// reads again from the start with ReadDataCSV. Each pass needs a fresh StringReader
        /// because a StringReader cannot be rewound.
        /// </summary>
        public static void LoadStringToDataSet(SpreadFileDetails sfd)
        {
            // load csv .tab files from a string
            if (sfd.StrFromString == null)
            {
                // A missing string is logged without an exception, and nothing is loaded.
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail);
                return;
            }

            sfd.EncodingSpread = Encoding.Unicode;
            sfd.DsSpread = new DataSet(AllTexts.CON_Author_XML);
            sfd.TrSpread = null;

            try
            {
                sfd.TrSpread = new StringReader(sfd.StrFromString);
                sfd.DtInUse = new DataTable(sfd.StrFullFileName);
                sfd.DsSpread.Tables.Add(sfd.DtInUse);

                // Comma is the default when no separator was set; DetermineSeparator replaces it
                // unless UseTheseSettings is true.
                if (sfd.StrSeparator == null || sfd.StrSeparator == "")
                {
                    sfd.StrSeparator = ",";
                }
                DetermineSeparator(sfd);
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
                return;
            }
            if (sfd.WasStopped) { return; }                // abandons whole batch

            try
            {
                // With no header row the column count comes from the widest row; starting at 1
                // gives at least one column even for empty input.
                if (sfd.HeaderLine == 0)
                {
                    sfd.TrSpread.Close();
                    sfd.TrSpread = new StringReader(sfd.StrFromString);
                    sfd.MaxColumnsUsed = 1;
                    long j = 0;
                    while (true)
                    {
                        // This pass splits with whatever regex RegexCSVSplit already holds from
                        // separator detection.
                        StringCollection fields = ReadCSVRow(sfd, ref j);
                        if (fields == null) { break; }                              // eof
                        if (fields.Count > sfd.MaxColumnsUsed)
                        {
                            sfd.MaxColumnsUsed = fields.Count;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
                return;
            }

            try
            {
                sfd.TrSpread.Close();
                sfd.TrSpread = new StringReader(sfd.StrFromString);
                // The regex is rebuilt for the final separator before the real read.
                HandleSpread.MakeRegexCSVSplit(sfd.StrSeparator, out Regex regex);
                sfd.RegexCSVSplit = regex;

                ReadDataCSV(sfd);
                // CloseCSV only acts on FsSpread, which this method does not open.
                HandleSpread.CloseCSV(sfd);
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
            }
        }

        /// <summary>
        /// Loads a delimited file from the already open FsSpread into a new table named after the
        /// file. CheckCSVEncoding settles the reader, encoding, separator and regex, and closes the
        /// file itself when it fails. Without a header row every row is read once to find the
        /// widest, then the stream is rewound before ReadDataCSV reads the rows for real. The file
        /// is closed at the end.
        /// </summary>
        public static void LoadCSVToDataSet(SpreadFileDetails sfd)
        {
            sfd.DsSpread = new DataSet(AllTexts.CON_Author_XML);
            sfd.DtInUse = new DataTable(GetDataName.FromFileName(sfd.StrFullFileName));
            sfd.DsSpread.Tables.Add(sfd.DtInUse);

            if (!(CheckCSVEncoding(sfd))) { return; }

            if (sfd.HeaderLine == 0)
            {
                sfd.MaxColumnsUsed = 1;
                long j = 0;
                while (true)
                {
                    StringCollection fields = ReadCSVRow(sfd, ref j);
                    if (fields == null) { break; }                              // eof
                    if (fields.Count > sfd.MaxColumnsUsed)
                    {
                        sfd.MaxColumnsUsed = fields.Count;
                    }
                }
                sfd.FsSpread.Position = 0;
                // A new reader is needed because the old one keeps data buffered from its earlier
                // position even after the stream is rewound.
                sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);

            }
            ReadDataCSV(sfd);
            CloseCSV(sfd);
        }

        /// <summary>
        /// Prepares TrSpread on FsSpread from the start and picks the encoding, separator and split
        /// regex. With UseTheseSettings the stored encoding is used as given. Otherwise the file is
        /// opened with Encoding.Default and the reader's byte-order-mark detection decides. Returns
        /// false, with the file closed, when setup fails or the worker cancelled during separator
        /// detection.
        /// </summary>
        public static bool CheckCSVEncoding(SpreadFileDetails sfd)
        {
            sfd.TrSpread = null;

            // open file and set up to read it
            try
            {
                sfd.FsSpread.Position = 0;
                sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.UseTheseSettings ? sfd.EncodingSpread : Encoding.Default, true);
                if (!sfd.UseTheseSettings)
                {
                    // One ReadLine makes the reader examine the byte order mark, after which
                    // CurrentEncoding gives the detected encoding; before the first read it only
                    // reports the encoding passed in. Example: a file starting with a UTF-8 BOM
                    // reports UTF-8, while a file with no BOM keeps Encoding.Default.
                    var line1 = sfd.TrSpread.ReadLine();
                    sfd.EncodingSpread = ((StreamReader)sfd.TrSpread).CurrentEncoding;
                    // Rewinding and reopening lets the separator test read from the first line
                    // with the settled encoding.
                    sfd.FsSpread.Position = 0;
                    sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                }

                if (sfd.StrSeparator == null || sfd.StrSeparator == "")
                {
                    sfd.StrSeparator = ",";
                }
                DetermineSeparator(sfd);
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
                CloseCSV(sfd);
                return false;
            }

            // WasStopped can be set by IsSeparatorConsistent when the worker asks to cancel.
            if (sfd.WasStopped) { CloseCSV(sfd); return false; }               // abandons whole batch
            // Built last, so the regex matches the separator finally chosen, including one given
            // through UseTheseSettings.
            HandleSpread.MakeRegexCSVSplit(sfd.StrSeparator, out Regex regex);
            sfd.RegexCSVSplit = regex;
            return true;
        }

        /// <summary>
        /// Reads one raw line with no quote handling while keeping the same row counter as
        /// ReadCSVRow; null means end of input.
        /// </summary>
        public static string ReadCSVLineAsString(SpreadFileDetails sfd, ref long row)
        {
            row++;
            return sfd.TrSpread.ReadLine();
        }

        public static string[] GetColumnsFromLine(SpreadFileDetails sfd, string strLine)
        {
            // Splits on the first character of the separator only. The limit of 8 leaves any
            // remaining text unsplit in the eighth part: a,b,c,d,e,f,g,h,i gives eight parts, the
            // last being h,i.
            return strLine.Split(new char[] { sfd.StrSeparator[0] }, 8);           // max of 8 - just set to some small number
        }

        /// <summary>
        /// Reads one row through ReadCSVRow and drops trailing empty fields. Example: fields a,
        /// empty, b, empty, empty become a, empty, b. A row of only empty fields becomes an empty
        /// collection, and null at end of input passes through.
        /// </summary>
        public static StringCollection ReadCSVLineStrip(SpreadFileDetails sfd, ref long row)
        {
            StringCollection str = ReadCSVRow(sfd, ref row);
            if (str != null)
            {
                for (int i = str.Count; i > 0; i--)
                {
                    if (str[i - 1].Length > 0) { break; }
                    str.RemoveAt(i - 1);
                }
            }

            return str;
        }

        /// <summary>
        /// Closes FsSpread and clears it along with TrSpread. When FsSpread is already null nothing
        /// is changed, TrSpread included, so repeated calls do no harm.
        /// </summary>
        public static void CloseCSV(SpreadFileDetails sfd)
        {
            if (sfd.FsSpread != null)
            {
                sfd.FsSpread.Close();
                sfd.FsSpread = null;
                sfd.TrSpread = null;
            }
        }

        /// <summary>
        /// When UseTheseSettings is false, tries candidate separators in turn with
        /// IsSeparatorConsistent and keeps the first that gives a steady field count. The order is
        /// built from the culture's list separator: for UTF-16 text tab comes first and the list
        /// separator second, otherwise the reverse, then the other of comma and semicolon. If none
        /// passes, the first candidate found in the first line wins, else the first candidate.
        /// Every test reopens TrSpread at the start, and it is reopened once more at the end so the
        /// caller reads from the first line.
        /// </summary>
        private static void DetermineSeparator(SpreadFileDetails sfd)
        {
            if (!sfd.UseTheseSettings)
            {
                sfd.BwSpread?.ReportProgress(0, CSVDataProgress.Preparing);

                // open file and sniff first line to see what separator to use
                // assumes ASCII in first line
                try
                {
                    string delim = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
                    string strOne = null;
                    string strTwo = null;
                    string lastResort = null;
                    string strFirst = null;

                    // This first read plays no part in the choice; the reader is remade below
                    // before any test.
                    string line1 = sfd.TrSpread.ReadLine();

                    // Only UTF-16 little-endian text, whose EncodingName matches Encoding.Unicode,
                    // tries tab first.
                    if (sfd.EncodingSpread.EncodingName == Encoding.Unicode.EncodingName)
                    {
                        strOne = "\t";
                        strTwo = delim;
                    }
                    else
                    {
                        strOne = delim;
                        strTwo = "\t";
                    }

                    // Example: with list separator ; on UTF-8 text the candidates are ;, tab, then
                    // the comma. With a comma they are comma, tab, then ;. With any other list
                    // separator, such as a pipe, they are that separator, tab, comma, then ;.
                    if (delim == ",") { lastResort = ";"; }
                    else if (delim == ";") { lastResort = ","; }
                    else { lastResort = ","; strFirst = ";"; }

                    // A string source is rewound by making a new StringReader and a file by
                    // rewinding FsSpread and making a new StreamReader, since ReadCSVRow reads
                    // through TrSpread.
                    if (sfd.CftSpread == CSVFileType.FromString)
                    {
                        sfd.TrSpread = new StringReader(sfd.StrFromString);
                    }
                    else
                    {
                        sfd.FsSpread.Position = 0;
                        sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                    }

                    sfd.StrSeparator = strOne;

                    // A passing test leaves RegexCSVSplit built for that separator, so no rebuild
                    // is needed on success.
                    if (!IsSeparatorConsistent(sfd))
                    {
                        sfd.StrSeparator = strTwo;
                        if (sfd.CftSpread == CSVFileType.FromString)
                        {
                            sfd.TrSpread = new StringReader(sfd.StrFromString);
                        }
                        else
                        {
                            sfd.FsSpread.Position = 0;
                            sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                        }

                        if (!IsSeparatorConsistent(sfd))
                        {
                            sfd.StrSeparator = lastResort;
                            if (sfd.CftSpread == CSVFileType.FromString)
                            {
                                sfd.TrSpread = new StringReader(sfd.StrFromString);
                            }
                            else
                            {
                                sfd.FsSpread.Position = 0;
                                sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                            }

                            if (!IsSeparatorConsistent(sfd))
                            {
                                bool bOK = true;
                                if (strFirst != null)
                                {
                                    sfd.StrSeparator = strFirst;
                                    if (sfd.CftSpread == CSVFileType.FromString)
                                    {
                                        sfd.TrSpread = new StringReader(sfd.StrFromString);
                                    }
                                    else
                                    {
                                        sfd.FsSpread.Position = 0;
                                        sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                                    }

                                    if (!IsSeparatorConsistent(sfd))
                                    {
                                        bOK = false;
                                    }
                                }
                                else
                                {
                                    bOK = false;
                                }

                                if (!bOK)           // all options failed: try seeing if one or other is in the file based on first line
                                {                   // doing this last covers a set of comma seps and just one in a question title with ;
                                    // The first-line check runs in the same candidate order; the
                                    // fourth try exists only when strFirst was set.
                                    for (int i = 0; i < 4; i++)
                                    {
                                        if (i == 0) { sfd.StrSeparator = strOne; }
                                        else if (i == 1) { sfd.StrSeparator = strTwo; }
                                        else if (i == 2) { sfd.StrSeparator = lastResort; }
                                        else if (i == 3)
                                        {
                                            if (strFirst == null) { break; }
                                            sfd.StrSeparator = strFirst;
                                        }
                                        if (sfd.CftSpread == CSVFileType.FromString)
                                        {
                                            sfd.TrSpread = new StringReader(sfd.StrFromString);
                                        }
                                        else
                                        {
                                            sfd.FsSpread.Position = 0;
                                            sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                                        }
                                        line1 = sfd.TrSpread.ReadLine();
                                        // A plain Contains test that ignores quoting, so a
                                        // separator inside a quoted cell of the first line also
                                        // counts.
                                        if (line1 != null && line1.Contains(sfd.StrSeparator))
                                        {
                                            bOK = true;
                                            break;
                                        }
                                    }
                                    if (!bOK)
                                    {
                                        // With nothing found, the first candidate is kept as the
                                        // default.
                                        sfd.StrSeparator = strOne;
                                    }
                                    // Rebuilt here because the last failed test left the regex for
                                    // a different candidate.
                                    HandleSpread.MakeRegexCSVSplit(sfd.StrSeparator, out Regex regex);
                                    sfd.RegexCSVSplit = regex;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A fault here is logged and the reader below is still remade, so loading goes
                    // on with whatever separator is set at that point.
                    sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
                }
                sfd.BwSpread?.ReportProgress(100, CSVDataProgress.Preparing);

                if (sfd.CftSpread == CSVFileType.FromString)
                {
                    sfd.TrSpread = new StringReader(sfd.StrFromString);
                }
                else
                {
                    sfd.FsSpread.Position = 0;
                    sfd.TrSpread = new StreamReader(sfd.FsSpread, sfd.EncodingSpread, true);
                }
            }
        }

        /// <summary>
        /// Tests StrSeparator against the start of the input. It builds the split regex, collects
        /// field counts for up to 101 rows that have at least one non-empty field, and returns true
        /// when the counts agree. The first counted row, often a header, is never compared, and
        /// with more than three counted rows the last is also left out. A single counted row passes
        /// when it has two or more fields.
        /// </summary>
        private static bool IsSeparatorConsistent(SpreadFileDetails sfd)
        {
            HandleSpread.MakeRegexCSVSplit(sfd.StrSeparator, out Regex regex);
            sfd.RegexCSVSplit = regex;

            // The 101 slots match the cnt >= 101 stop below, so the highest index written is 100.
            var counts = new int[101];

            if (sfd.BwSpread != null)
            {
                Thread.Sleep(0);                                    // must always allow work and events to happen
            }
            try
            {
                // get counts for lines 1 - 100
                long j = 0;
                int cnt = 0;
                while (true)
                {
                    if (cnt >= 101 || ((sfd.CftSpread != CSVFileType.FromString && (sfd.FsSpread.Position > 1000000)))) { break; }      // only read first 1M bytes
                    StringCollection fields = ReadCSVRow(sfd, ref j);
                    if (fields == null) { break; }                              // eof
                    if (sfd.BwSpread != null)
                    {
                        if (sfd.BwSpread.CancellationPending)
                        {
                            sfd.WasStopped = true;
                            sfd.ElLogSpread.AddFault(null, AllTexts.ERR_Data_Stopped);
                            break;
                        }
                    }
                    // ignore any lines which are empty - sometimes just a blank row is added at the start
                    if (fields.Count != 0)
                    {
                        bool bAllBlank = true;
                        foreach (string field in fields)
                        {
                            if (field.Length > 0) { bAllBlank = false; break; }       // counts the line if not just blanks
                        }
                        if (!bAllBlank)
                        {
                            counts[cnt++] = fields.Count;
                        }
                    }
                }
                if (sfd.BwSpread != null)
                {
                    Thread.Sleep(0);                                    // must always allow work and events to happen
                }

                int needed;
                // Worked cases: counts 4,3,3,3,2 give cnt 5, needed 2 and cnt cut to 4; rows 2 and
                // 3 match counts[1] = 3, so the result is true. Counts 5,1 give needed 1 and
                // counts[1] = 1 < 2, so false. With no counted rows counts[1] stays 0, so false.
                if (cnt == 1)
                {
                    if (counts[0] > 1) { return true; }
                    return false;
                }
                else
                {
                    needed = 1;
                    if (cnt > 2) { needed = 2; }
                    if (cnt > 3) { cnt--; }

                    if (counts[needed] < 2) { return false; }

                    for (int i = needed; i < cnt; i++)
                    {
                        // Every compared row must have the same count as the second counted row.
                        if (counts[i] != counts[1]) { return false; }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any read failure counts as an inconsistent separator.
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
            }
            return false;
        }

        /// <summary>
        /// Reads every remaining row from TrSpread into DtInUse as string columns, splitting lines
        /// through ReadCSVRow. Columns come from the header row when j equals HeaderLine, from
        /// MaxColumnsUsed when HeaderLine is 0, or else from the width of the first data row. Rows
        /// shorter than the column count are padded with DBNull, or joined with following lines
        /// under CombineShort; longer rows are cut. For tripleS files the columns are named from
        /// the project and Multi answers are turned from bit strings into code lists.
        /// </summary>
        public static void ReadDataCSV(SpreadFileDetails sfd)
        {
            sfd.BwSpread?.ReportProgress(0, CSVDataProgress.LoadFile);

            try
            {
                // read data into DataTable row-by-row
                int MaxColumnsUsed = 0;
                bool bValidated = false;

                // Columns are rebuilt from scratch on each load.
                sfd.DtInUse.Columns.Clear();
                object[] rowValues = null;

                // now read in data
                try
                {
                    if (sfd.HeaderLine == 0)
                    {
                        MaxColumnsUsed = sfd.MaxColumnsUsed;
                        // NameColumnsFromProject adds the MaxColumnsUsed columns itself before
                        // renaming them.
                        if (sfd.CftSpread == CSVFileType.tripleS)
                        {
                            NameColumnsFromProject(sfd);
                        }
                        else
                        {
                            for (int i = 0; i < sfd.MaxColumnsUsed; i++)
                            {
                                // Placeholder names take the form _0_, _1_ and so on.
                                sfd.DtInUse.Columns.Add("_" + i.ToString() + "_", typeof(string));
                            }
                        }
                        rowValues = new object[MaxColumnsUsed];
                        bValidated = true;
                    }

                    // cut is the stream position at which the next progress report is due.
                    long cut = 0;

                    long j = 0;
                    int colNo = 0;
                    StringCollection fields = null;
                    while (true)
                    {
                        fields = ReadCSVRow(sfd, ref j);
                        if (fields == null) { break; }                              // eof
                        if (sfd.BwSpread != null)
                        {
                            if (sfd.BwSpread.CancellationPending)
                            {
                                sfd.WasStopped = true;
                                sfd.ElLogSpread.AddFault(null, AllTexts.ERR_Data_Stopped);
                                break;
                            }
                        }

                        if (sfd.CftSpread != CSVFileType.FromString && sfd.BwSpread != null && sfd.FsSpread.Position > cut)
                        {
                            // Example: FileSize 2000 and Position 500 give per 25; 25 is reported,
                            // per becomes 26, and the next report waits for position 520. The
                            // division needs a non-zero FileSize.
                            int per = (int)((sfd.FsSpread.Position * 100) / sfd.FileSize);
                            sfd.BwSpread.ReportProgress(per++, CSVDataProgress.LoadFile);
                            cut = (int)((sfd.FileSize * per) / 100);
                        }

                        Thread.Sleep(0);                                    // always allow work to happen
                        // j counts logical rows as returned by ReadCSVRow, so continuation lines
                        // of a quoted multi-line cell do not advance it. Rows after the header and
                        // before DataStartRow are skipped. With HeaderLine 0, j (which starts at
                        // 1) never matches it, so only rows from DataStartRow on are read.
                        if (j == sfd.HeaderLine || j >= sfd.DataStartRow)
                        {
                            // Lines the split yields no fields for, such as blank lines, are
                            // dropped.
                            if (fields.Count == 0) { continue; }
                            if (colNo == 0)                     // first record so get rid of totally empty first lines which cause left hand blank columns
                            {
                                bool bFoundName = false;
                                foreach (string str in fields)
                                {
                                    if (!String.IsNullOrWhiteSpace(str))
                                    {
                                        bFoundName = true;
                                        break;
                                    }
                                }
                                if (!bFoundName) { continue; }          // handles when name file needs to be updated with new column names at start
                            }

                            if (j == sfd.HeaderLine)
                            {
                                // AddColumnsFromHeaders trims and de-duplicates the names, so the
                                // column count is taken from the table afterwards.
                                AddColumnsFromHeaders(sfd, sfd.DtInUse, fields);
                                MaxColumnsUsed = sfd.DtInUse.Columns.Count;
                                rowValues = new object[MaxColumnsUsed];
                                bValidated = true;
                            }
                            else
                            {
                                if (!bValidated)                // no header line so check number of columns
                                {
                                    // Reached only when a data row comes before any header has
                                    // defined the columns; that row's width then fixes the column
                                    // count for the rest of the input.
                                    for (int i = 0; i < fields.Count; i++)
                                    {
                                        sfd.DtInUse.Columns.Add("_" + i.ToString() + "_", typeof(string));
                                    }
                                    MaxColumnsUsed = fields.Count;

                                    if (sfd.CftSpread == CSVFileType.tripleS)
                                    {
                                        NameColumnsFromProject(sfd);
                                    }
                                    rowValues = new object[MaxColumnsUsed];
                                    bValidated = true;
                                }

                                if (colNo > 0)
                                {
                                    // A combine is in progress. The first fragment of this line
                                    // continues the last filled cell, joined by a space, and later
                                    // fragments fill the next cells. Example with 4 columns: a
                                    // line a,b leaves cells a and b with colNo 2; a following line
                                    // c,d,e makes the second cell b c and the third and fourth d
                                    // and e, completing the row.
                                    rowValues[colNo - 1] = rowValues[colNo - 1] + " " + fields[0];
                                    for (int i = 1; i < fields.Count; i++)
                                    {
                                        if (colNo < MaxColumnsUsed)
                                        {
                                            rowValues[colNo++] = fields[i];
                                        }
                                    }
                                    if (colNo < MaxColumnsUsed) { continue; }           // still more fragments on this line to add
                                    colNo = 0;                                          // reset for next row of data
                                }
                                else      // proceed as normal
                                {
                                    for (int i = 0; i < fields.Count; i++)                  //if more columns read that originally calculated, just ignore new ones
                                    {
                                        if (i < MaxColumnsUsed)
                                        {
                                            rowValues[i] = fields[i];
                                        }
                                    }

                                    if (fields.Count < MaxColumnsUsed)      // fewer columns than MaxColumnsUsed - pad out with DBNull
                                    {
                                        if (sfd.CombineShort)
                                        {
                                            // colNo records how many cells are filled, so the next
                                            // line continues this row instead of starting a new
                                            // one.
                                            colNo = fields.Count;
                                            continue;  // ignore for now
                                        }
                                        else
                                        {
                                            // rowValues is reused from row to row, so without this
                                            // padding a short row would keep the previous row's
                                            // values in its trailing cells.
                                            for (int i = fields.Count; i < MaxColumnsUsed; i++)
                                            {
                                                rowValues[i] = System.DBNull.Value;
                                            }
                                            // LinesShort counts the padded rows.
                                            sfd.LinesShort++;
                                        }
                                    }
                                }
                                if (sfd.CftSpread == CSVFileType.tripleS)
                                {
                                    foreach (Entry cte in sfd.PdpForTripleS.Entries)
                                    {
                                        // MultiResponseLocations are binary encoded (01011000 for 1 3 4) but DP will be comma separated (1, 3, 4)
                                        if (cte.EntryType == EntryTypes.Question && cte.AnswerType == AnswerType.Multi)
                                        {
                                            // ColumnCSV is 1-based; entries with no column, or one
                                            // beyond this row's width, are skipped.
                                            if (cte.ColumnCSV > 0 && cte.ColumnCSV <= rowValues.Length)
                                            {
                                                if (rowValues[cte.ColumnCSV - 1] != System.DBNull.Value)
                                                {
                                                    QuestionEntry qe = (QuestionEntry)cte;
                                                    string strBinary = (string)rowValues[cte.ColumnCSV - 1];

                                                    StringBuilder sb = new StringBuilder();
                                                    // Example for IndividualLocations: 0101 has 1s at
                                                    // positions 2 and 4, giving 2 4.
                                                    if (qe.IndividualLocations)
                                                    {
                                                        for (int i = 0; i < strBinary.Length; i++)
                                                        {
                                                            if (strBinary[i] == '1')
                                                            {
                                                                sb.Append((i + 1).ToString());
                                                                sb.Append(' ');
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Otherwise the text is cut into fixed chunks of
                                                        // DataWidth characters: with DataWidth 2, 0103 gives
                                                        // 01 03. Substring succeeds only when the length is
                                                        // a multiple of DataWidth.
                                                        for (int i = 0; i < strBinary.Length;)
                                                        {
                                                            sb.Append(strBinary.Substring(i, qe.DataWidth).ToString());
                                                            sb.Append(' ');
                                                            i += qe.DataWidth;
                                                        }
                                                    }
                                                    rowValues[cte.ColumnCSV - 1] = sb.ToString().Trim();
                                                }
                                            }
                                        }
                                    }
                                }
                                // Rows.Add makes a new row from the array's values, which lets the
                                // same array be filled again for the next row.
                                sfd.DtInUse.Rows.Add(rowValues);
                            }
                        }
                    }
                    Thread.Sleep(0);                                    // always allow work to happen
                    // AcceptChanges marks all loaded rows as unchanged, so only later edits show
                    // as changes.
                    sfd.DtInUse.AcceptChanges();
                    Thread.Sleep(0);                                    // always allow work to happen
                }
                catch (Exception ex)
                {
                    sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
                    // This return skips the final 100% progress report after a logged failure.
                    return;
                }

            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(sfd.StrFullFileName, AllTexts.ERR_Load_Fail, ex);
            }
            sfd.BwSpread?.ReportProgress(100, CSVDataProgress.LoadFile);
        }

        /// <summary>
        /// Adds one string column per header field after trimming the names and giving numbered
        /// suffixes to names that are duplicates ignoring case. Example: Age, age, Name becomes
        /// Age_1, age_2, Name. Renamed names are checked again as the loop goes on: A, A, A_1 first
        /// becomes A_1, A_2, A_1 and then A_1_1, A_2, A_1_2. The StringCollection passed in is
        /// changed in place, and on failure the columns added so far stay in the table.
        /// </summary>
        private static void AddColumnsFromHeaders(SpreadFileDetails sfd, DataTable dt, StringCollection sc)
        {
            // number duplicated names so that all columns can be added

            try
            {
                // first trim all column names to remove trailing blanks
                for (int i = 0; i < sc.Count; i++)
                {
                    sc[i] = sc[i].Trim();
                }

                // now check if any column names are duplicated (and append _n to each)

                for (int i = 0; i < sc.Count; i++)
                {
                    string strThis = sc[i];
                    bool bUnique = true;

                    for (int j = 0; j < sc.Count; j++)
                    {
                        if (j != i)
                        {
                            if (String.Compare(sc[j], strThis, true) == 0)
                            {
                                bUnique = false;
                                break;
                            }
                        }
                    }

                    if (!bUnique)
                    {
                        int instance = 0;

                        for (int j = 0; j < sc.Count; j++)
                        {
                            if (String.Compare(sc[j], strThis, true) == 0)
                            {
                                instance++;
                                sc[j] = sc[j] + "_" + instance.ToString();
                            }
                        }
                    }
                }

                // finally add the columns to the datatable
                for (int i = 0; i < sc.Count; i++)
                {
                    dt.Columns.Add(sc[i], typeof(string));
                }
            }
            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault(dt.TableName, AllTexts.ERR_Load_Fail, ex);
            }
        }

        /// <summary>
        /// Adds MaxColumnsUsed placeholder columns, then renames the serial column and each entry's
        /// column from the tripleS project. Both columnCSVSerial and ColumnCSV are 1-based, and
        /// positions outside the table are ignored. When two entries share a position, the later
        /// one's name is kept.
        /// </summary>
        private static void NameColumnsFromProject(SpreadFileDetails sfd)
        {
            for (int i = 0; i < sfd.MaxColumnsUsed; i++)
            {
                sfd.DtInUse.Columns.Add("_" + i.ToString() + "_", typeof(string));
            }

            int col = sfd.PdpForTripleS.columnCSVSerial - 1;
            if (col >= 0 && col < sfd.DtInUse.Columns.Count)
            {
                sfd.DtInUse.Columns[col].ColumnName = EntryConstants.SerialName;
            }

            foreach (Entry cte in sfd.PdpForTripleS.Entries)
            {
                col = cte.ColumnCSV - 1;
                if (col >= 0 && col < sfd.DtInUse.Columns.Count)
                {
                    sfd.DtInUse.Columns[col].ColumnName = cte.Name;
                }
            }
        }

        /// <summary>
        /// Reads one logical row from TrSpread and splits it into fields with RegexCSVSplit,
        /// returning null at end of input. A quoted field that opens on this line but does not
        /// close continues over the following lines, joined with \n, until its closing quote, and
        /// the rest of the line after that quote is split in a further pass. row goes up once per
        /// call however many physical lines are read. Example: a line x,"abc followed by def",y
        /// gives x, abc\ndef and y.
        /// </summary>
        public static StringCollection ReadCSVRow(SpreadFileDetails sfd, ref long row)
        {
            StringCollection fields = new StringCollection();
            string strLine = null;

            try
            {
                row++;
                strLine = null;

                strLine = sfd.TrSpread.ReadLine();
                if (strLine == null)
                {
                    return null;                                // eof
                }

                bool bConcat;
                do
                {
                    bConcat = false;
                    MatchCollection matches = sfd.RegexCSVSplit.Matches(strLine);
                    // A non-blank line with no regex match is kept whole, trimmed, as a single
                    // field.
                    if (matches.Count == 0 && !String.IsNullOrWhiteSpace(strLine))
                    {
                        // not at end and not a blank line
                        fields.Add(strLine.Trim());
                        break;
                    }

                    foreach (Match match in matches)
                    {
                        // Beg matches a quote that is not closed before the line ends, meaning the
                        // cell runs onto the next line; the group includes the opening quote,
                        // which is removed just below.
                        string beg = match.Result("${Beg}");
                        if (beg.Length > 0)
                        {
                            // handles separators then vertical tabs then new lines in this order
                            // x,"abc,def"x"Vertical tab symbol"ghi"CrLf"jkl"CrLf"mno~ (~ representing necessary verticaltab)

                            beg = beg.Substring(1);

                            // add all new rows till a match for the end quote is found
                            string strNext;
                            int endQuotePos = -1;
                            bool bEndOfFile = false;
                            while (true)
                            {
                                strNext = null;
                                strNext = sfd.TrSpread.ReadLine();            // always on then read a new line so use that
                                if (strNext == null) { bEndOfFile = true; break; }             // shouldn't happen as there's an end quote somewhere

                                // The newline is added before each following line, blank ones
                                // included, so blank lines inside the cell are kept as empty
                                // lines.
                                beg += "\n";                                // read ahead line must start with this bc of line split

                                if (strNext.Length == 0)
                                {
                                    continue;                               // with a sea of blank lines
                                }

                                endQuotePos = strNext.Replace("\"\"", "  ").IndexOf("\"");  // for ""s around a CRLF treat 2 quotes like 1 for the 'find end' searches
                                if (endQuotePos >= 0) { break; }            // we've found what we want - we have e.g. 34 jhk" and pos of " found
                                beg += strNext.Replace("\"\"", "\"");       // reduce the quotes because there's no closing quote found yet - create multiline string
                            }
                            // If the input ends before the closing quote, the open cell is dropped
                            // and the fields found so far are returned.
                            if (bEndOfFile) { break; }
                            beg += strNext.Substring(0, endQuotePos).Replace("\"\"", "\"");   // e.g. 34 jhk
                            fields.Add(beg);

                            beg = "";
                            // A closing quote at the very end of the line means the row ends with
                            // this cell.
                            if (endQuotePos + 1 >= strNext.Length)    // special case for no more separators on row - skip last "
                            {
                                break;
                            }
                            // Skips the closing quote and the one separator character after it;
                            // the outer loop splits the remainder again.
                            strLine = strNext.Substring(endQuotePos + 2);   // just after the last quote
                            bConcat = true;                 // are now ready to start again
                            // Leaving the foreach is needed because the remaining matches belong
                            // to the original line, not to the text now held in strLine.
                            break;
                        }

                        string tex = match.Result("${Tex}");
                        if (tex.Length > 0)
                        {
                            // Tex includes the opening quote but not the closing one, so the first
                            // character is dropped and paired quotes are reduced to one.
                            tex = tex.Substring(1);
                            fields.Add(tex.Replace("\"\"", "\""));
                        }
                        else
                        {
                            string val = match.Result("${Val}");
                            // Val is an unquoted field taken as it stands, spaces kept; an empty
                            // Val gives an empty field.
                            fields.Add(val);
                        }
                    }
                } while (bConcat);
            }

            catch (Exception ex)
            {
                sfd.ElLogSpread.AddFault("", AllTexts.ERR_Load_Fail, ex);
                // If the failure came after the line was read, the fields gathered so far are
                // returned.
                if (strLine == null) { return null; }          // reading failed so treat as eof
            }

            return fields;
        }

        /// <summary>
        /// Builds the regex ReadCSVRow uses to split a line. Each match starts at the line start or
        /// just after a separator and ends before a separator or the line end. It takes one of
        /// three forms: Val, an unquoted run free of separator characters; Tex, a quoted field with
        /// paired quotes allowed, closed by a quote; Beg, a quoted field that reaches the line end
        /// unclosed. ExplicitCapture keeps only the named groups.
        /// </summary>
        public static void MakeRegexCSVSplit(string strSeparator, out Regex regexCSV)
        {
            // builds search strings for spitting CSV input up - can handle str,"str, str"
            // ??? is replaced by the separator (tab written as \t)
            // \u0022 is for " char
            // 3 strings put together for the 3 options to search for - for ( | ) option - first will always match inside quotes

            string strBeg = "(?<Beg> \\u0022 ([^\\u0022]|(\\u0022){2})*) (?=$)";
            string strTex = "(?<Tex> \\u0022 ([^\\u0022]|(\\u0022){2})*) \\u0022";
            string strVal = "(?!\\u0022) (?<Val> [^???]*)";

            string strSearch = "(?<=^|???) ( (strVal) | (strTex) | (strBeg) ) (?=???|$)";
            strSearch = strSearch.Replace("strBeg", strBeg);
            strSearch = strSearch.Replace("strTex", strTex);
            strSearch = strSearch.Replace("strVal", strVal);

            // Tab is written as the escape \t because IgnorePatternWhitespace would otherwise drop
            // a literal tab from the pattern as layout whitespace.
            strSearch = strSearch.Replace("???", strSeparator.Replace("\t", "\\t"));

            // Compiled trades a slower build for faster matching; a new regex is built for each
            // separator test and again for each load.
            regexCSV = new Regex(strSearch, RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        }

        /// <summary>
        /// Maps a file name to its file type by extension, ignoring case: .qpsmrda, .xml, .xls,
        /// then .xlsx, .xlsm and .xlsb. The extensions .csv and .txt, no extension and anything
        /// unrecognised all give CSV.
        /// </summary>
        public static CSVFileType GetSpreadFileType(string strFullFileName)
        {
            string ext = Path.GetExtension(strFullFileName);

            if (String.Compare(ext, ".qpsmrda", true) == 0) { return CSVFileType.qpsmrda; }
            if (ext == null || String.Compare(ext, ".csv", true) == 0 || String.Compare(ext, ".txt", true) == 0) { return CSVFileType.CSV; }
            if (String.Compare(ext, ".xml", true) == 0) { return CSVFileType.XML; }
            if (String.Compare(ext, ".xls", true) == 0) { return CSVFileType.Excel8; }
            if (String.Compare(ext, ".xlsx", true) == 0 || String.Compare(ext, ".xlsm", true) == 0 || String.Compare(ext, ".xlsb", true) == 0) { return CSVFileType.Excel12; }
            return CSVFileType.CSV;
        }
    }
}
