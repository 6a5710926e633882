/*
 * Works out, for one entry in a randomized input screen, whether it depends on an entry placed
 * earlier on the same screen, and provides helpers for starting data input: restoring selected
 * responses, classifying entry statuses, checking session entries, reading user names, creating
 * data files and finding serial ranges. Each public *Check method follows the same path. It maps a
 * random position through IweiListRandomDo to an entry in Pdp.Entries and returns false for hidden
 * entries. It then takes the first on-screen random position from IweAll[0] and passes each entry
 * name it finds to IsEntryOnScreen. CreateNewDataFileFTP builds a file name and delegates to
 * CreateNewDataFile. GetSerialRanges falls back to SetSerialLimits when no reserved serials exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace VeldaTro.Britenix.Portable.Library
{
    public class InputTools
	{
        /// <summary>
        /// Returns true when bracketed carry-forward text in the entry's own text, its question
        /// instruction, or any of its response texts names an entry shown earlier on the same
        /// screen. The three sources are checked in that order and the first hit returns. Unlike
        /// the other checks there is no try block here, so an invalid random index throws to the
        /// caller.
        /// </summary>
        public static bool CarryForwardCheck(InputWindowInfo iwi, int indexRandomToCheck)
        { 
            // With no window entries there is no on-screen range to scan, so nothing can be
            // depended on.
            if (iwi.IweAll == null || iwi.IweAll.Count == 0)
            {
                return false;
            }
            InputWindowEntryInfo iweiRandomListEntryToCheck = iwi.IweiListRandomDo[indexRandomToCheck];
            if (!iweiRandomListEntryToCheck.ShowEntry)
            {
                return false;
            }
            // IndexEntry maps the random display position back to the entry's place in the project
            // entry list.
            Entry entryToCheck = iwi.Pdp.Entries[iweiRandomListEntryToCheck.IndexEntry];
            // The random position of the first window entry is the start of the range that
            // IsEntryOnScreen scans.
            int firstEntryShownOnScreen = iwi.IweAll[0].IndexRandomEntry;
            // The "[" test is a cheap filter so the regex only runs on text that can hold a
            // carry-forward reference.
            if (!string.IsNullOrEmpty(entryToCheck.Text) && entryToCheck.Text.Contains("["))
            {
                if (CarryForwardCheckText(iwi, indexRandomToCheck, firstEntryShownOnScreen, entryToCheck.Text))
                {
                    return true;
                }
            }
            if (entryToCheck.EntryType == EntryTypes.Question)
            {
                QuestionEntry qeToCheck = (QuestionEntry)entryToCheck;
                if (qeToCheck.Instruct != null &&
                    !string.IsNullOrEmpty(qeToCheck.Instruct.Text) && qeToCheck.Instruct.Text.Contains("["))
                {
                    if (CarryForwardCheckText(iwi, indexRandomToCheck, firstEntryShownOnScreen, qeToCheck.Instruct.Text))
                    {
                        return true;
                    }
                }
            }
            // IsQuestionOrVariable covers both questions and variables, which is why the cast is
            // to the shared QueVarEntry type.
            if (entryToCheck.IsQuestionOrVariable)
            {
                QueVarEntry qveToCheck = (QueVarEntry)entryToCheck;
                if (qveToCheck.HasOnePlusResponses)
                {
                    foreach (Response rToCheck in qveToCheck.ResponseList)
                    {
                        if (!string.IsNullOrEmpty(rToCheck.Text) && rToCheck.Text.Contains("["))
                        {
                            if (CarryForwardCheckText(iwi, indexRandomToCheck, firstEntryShownOnScreen, rToCheck.Text))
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
        /// For each regex match with a non-empty carry group, drops the first and last characters
        /// and keeps the text before the first blank as the entry name. For example "[Q5 text]"
        /// becomes "Q5 text" and then "Q5". Any exception, such as Substring on a one-character
        /// group, is swallowed and the method returns false.
        /// </summary>
        private static bool CarryForwardCheckText(InputWindowInfo iwi, int indexRandomToCheck, int First, string strText)
        {
            try
            {
                foreach (Match m in RegexStore.regexCarryForwardAll.Matches(strText))
                {
                    // Result returns an empty string when the carry group did not take part in the
                    // match, so such matches are skipped.
                    if (m.Result("${carry}") != "")
                    {
                        string strCarry = m.Result("${carry}");
                        string strCarryForward = strCarry.Substring(1, strCarry.Length - 2);
                        int intBlank = strCarryForward.IndexOf(' ');
                        if (intBlank >= 0)
                        {
                            strCarryForward = strCarryForward.Substring(0, intBlank);
                        }
                        if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, First, strCarryForward))
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Only question entries are tested. The method returns true when the base entry of any
        /// applied filter, or the base filter of any single response, is shown earlier on the
        /// screen. Any exception makes the result false.
        /// </summary>
        public static bool FilterUsedCheck(InputWindowInfo iwi, int indexRandomToCheck)
        {
            if (iwi.IweAll == null || iwi.IweAll.Count == 0)
            {
                return false;
            }
            try
            {
                InputWindowEntryInfo iweiRandomListEntryToCheck = iwi.IweiListRandomDo[indexRandomToCheck];
                if (!iweiRandomListEntryToCheck.ShowEntry)
                {
                    return false;
                }
                Entry entryToCheck = iwi.Pdp.Entries[iweiRandomListEntryToCheck.IndexEntry];
                int firstEntryShownOnScreen = iwi.IweAll[0].IndexRandomEntry;
                if (entryToCheck.EntryType == EntryTypes.Question)
                {
                    QuestionEntry qeToCheck = (QuestionEntry)entryToCheck;
                    if (qeToCheck.HasFiltersApplied)
                    {
                        foreach (BaseFilter bf in qeToCheck.FiltersApplied.BaseList)
                        {
                            if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, bf.BaseName))
                            {
                                return true;
                            }
                        }
                    }
                    if (qeToCheck.HasOnePlusResponses)
                    {
                        foreach (QuestionResponse qrap in qeToCheck.ResponseList)
                        {
                            // Responses without a base filter are skipped, so a null BaseFilter
                            // never reaches the name lookup.
                            if (qrap.BaseFilter != null && InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, qrap.BaseFilter.BaseName))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns true when a question's pre-selection takes its responses from another entry and
        /// that source entry is shown earlier on the screen. Pre-selections that do not refer to an
        /// entry are ignored.
        /// </summary>
        public static bool PreSelectCheck(InputWindowInfo iwi, int indexRandomToCheck)
        {
            if (iwi.IweAll == null || iwi.IweAll.Count == 0)
            {
                return false;
            }
            try
            {
                InputWindowEntryInfo iweiRandomListEntryToCheck = iwi.IweiListRandomDo[indexRandomToCheck];
                if (!iweiRandomListEntryToCheck.ShowEntry)
                {
                    return false;
                }
                Entry entryToCheck = iwi.Pdp.Entries[iweiRandomListEntryToCheck.IndexEntry];
                int firstEntryShownOnScreen = iwi.IweAll[0].IndexRandomEntry;
                if (entryToCheck.EntryType == EntryTypes.Question)
                {
                    QuestionEntry qeToCheck = (QuestionEntry)entryToCheck;
                    if (qeToCheck.EntryPreSelect != null && qeToCheck.EntryPreSelect.RefersToEntry)
                    {
                        if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, qeToCheck.EntryPreSelect.SelectFromEntryName))
                        {
                            return true;
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// For filter entries, scans each definition test that refers to an entry or compares two
        /// entries. It checks the tested entry and, for compare tests, also the compared entry.
        /// Both kinds are cast to DefTestEntry, so a test that fails that cast throws and the catch
        /// makes the whole result false.
        /// </summary>
        public static bool FilterRefersCheck(InputWindowInfo iwi, int indexRandomToCheck)
        {
            if (iwi.IweAll == null || iwi.IweAll.Count == 0)
            {
                return false;
            }
            try
            {
                InputWindowEntryInfo iweiRandomListEntryToCheck = iwi.IweiListRandomDo[indexRandomToCheck];
                if (!iweiRandomListEntryToCheck.ShowEntry)
                {
                    return false;
                }
                Entry entryToCheck = iwi.Pdp.Entries[iweiRandomListEntryToCheck.IndexEntry];
                int firstEntryShownOnScreen = iwi.IweAll[0].IndexRandomEntry;
                if (entryToCheck.EntryType == EntryTypes.Filter)
                {
                    FilterEntry fe = (FilterEntry)entryToCheck;
                    if (fe.dtc != null)
                    {
                        foreach (DefTest dt in fe.dtc)
                        {
                            if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                            {
                                DefTestEntry dte = (DefTestEntry)dt;
                                if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, dte.EntryName))
                                {
                                    return true;
                                }
                                // Only compare tests have a second entry name, so the
                                // DefTestValueCompare cast is limited to them.
                                if (dt.TestRefersToEntryCompare)
                                {
                                    DefTestValueCompare dtvc = (DefTestValueCompare)dt;
                                    if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, dtvc.CompareEntryName))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// For variables, one of two sources is scanned. If the variable has responses, each
        /// response's definition tests are checked as in FilterRefersCheck. Otherwise, for a
        /// value-type variable, its arithmetic items are checked. The first entry found earlier on
        /// the screen returns true.
        /// </summary>
        public static bool VariableRefersCheck(InputWindowInfo iwi, int indexRandomToCheck)
        {
            if (iwi.IweAll == null || iwi.IweAll.Count == 0)
            {
                return false;
            }
            try
            {
                InputWindowEntryInfo iweiRandomListEntryToCheck = iwi.IweiListRandomDo[indexRandomToCheck];
                if (!iweiRandomListEntryToCheck.ShowEntry)
                {
                    return false;
                }
                Entry entryToCheck = iwi.Pdp.Entries[iweiRandomListEntryToCheck.IndexEntry];
                int firstEntryShownOnScreen = iwi.IweAll[0].IndexRandomEntry;
                if (entryToCheck.EntryType == EntryTypes.Variable)
                {
                    VariableEntry ve = (VariableEntry)entryToCheck;
                    if (ve.HasOnePlusResponses)
                    {
                        // Cast<VariableResponse> throws on an element of another type, which the
                        // catch turns into a false result.
                        foreach (VariableResponse vr in ve.ResponseList.Cast<VariableResponse>())
                        {
                            if (vr.dtc != null)
                            {
                                foreach (DefTest dt in vr.dtc)
                                {
                                    if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                                    {
                                        DefTestEntry dte = (DefTestEntry)dt;
                                        if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, dte.EntryName))
                                        {
                                            return true;
                                        }
                                        if (dt.TestRefersToEntryCompare)
                                        {
                                            DefTestValueCompare dtvc = (DefTestValueCompare)dt;
                                            if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, dtvc.CompareEntryName))
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (ve.HasResponseAsValue)
                    {
                        if (ve.dac != null)
                        {
                            foreach (DefArith da in ve.dac)
                            {
                                // Value, count and score items each name a single entry, whereas
                                // min and max items carry a list of entry names that is scanned
                                // below.
                                if (da.ArithType == DefArithTypes.ValueEntry ||
                                    da.ArithType == DefArithTypes.FunctionCount ||
                                    da.ArithType == DefArithTypes.FunctionScore)
                                {
                                    DefArithEntry dae = (DefArithEntry)da;
                                    if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, dae.EntryName))
                                    {
                                        return true;
                                    }
                                }
                                else if (da.ArithType == DefArithTypes.FunctionMin ||
                                        da.ArithType == DefArithTypes.FunctionMax)
                                {
                                    DefArithMinMax dae = (DefArithMinMax)da;
                                    foreach (DefArithMMEntry dame in dae.EntryNames)
                                    {
                                        if (InputTools.IsEntryOnScreen(iwi, indexRandomToCheck, firstEntryShownOnScreen, dame.EntryName))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Scans random positions from First up to but not including indexRandomToCheck, comparing
        /// entry names case-insensitively under the current culture. For example, First 10 and
        /// index 13 checks positions 10, 11 and 12. The entry itself and any entry after it are
        /// never matched, and First &gt;= indexRandomToCheck gives an empty range and false.
        /// </summary>
        private static bool IsEntryOnScreen(InputWindowInfo iwi, int indexRandomToCheck, int First, string strName)
        {
            for (int i = First; i < indexRandomToCheck; i++)
            {
                InputWindowEntryInfo iweiRandomListEntry = iwi.IweiListRandomDo[i];
                Entry entry = iwi.Pdp.Entries[iweiRandomListEntry.IndexEntry];
                if (string.Compare(entry.Name, strName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds SelectedResps from the entry's old value: a single int for single answers, or
        /// the int array for multi answers. For questions it then drops the supplemental reject
        /// number, and drops RejectResponseBase1 when the old status is RejectAdded and that
        /// response differs from the supplemental one. For example, RejectResponseBase1 4 and
        /// supplemental 2 give 3 != 2, so the value 4 is removed. The list is reset first, so on an
        /// exception it stays empty or partial and the exception still reaches the caller.
        /// </summary>
        public static void GetSelectedResponses(InputWindowEntry iwe)
        {
            iwe.SelectedResps = new List<int>();
            try
            {
                if (iwe.Entry.HasResponseFromList)
                {
                    // A null old value leaves the list empty, meaning no response is selected.
                    if (iwe.IevOld.ObjectValue != null)
                    {
                        if (iwe.Entry.AnswerType == AnswerType.Single)
                        {
                            iwe.SelectedResps.Add((int)iwe.IevOld.ObjectValue);
                        }
                        else if (iwe.Entry.AnswerType == AnswerType.Multi)
                        {
                            iwe.SelectedResps.AddRange((int[])iwe.IevOld.ObjectValue);
                        }
                        QuestionEntry qn = iwe.Qve as QuestionEntry;
                        if (qn != null)
                        {
                            int intReject = qn.SupplementalRejectNumber;
                            if (intReject >= 0)
                            {
                                // List.Remove takes out only the first matching value and does
                                // nothing when the value is absent.
                                iwe.SelectedResps.Remove(intReject);
                            }
                            if (qn.RejectResponseBase1 > 0)
                            {
                                if (qn.RejectResponseBase1 - 1 != intReject)
                                {
                                    if (iwe.IevOld.Ies == InputEntryStatus.RejectAdded)
                                    {
                                        iwe.SelectedResps.Remove(qn.RejectResponseBase1);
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
        }

        /// <summary>
        /// True for the seven statuses listed, false for every other status.
        /// </summary>
        public static bool EntryValueManualSet(InputEntryStatus ies)
        {
            if (ies == InputEntryStatus.ManualDontKnow ||
                ies == InputEntryStatus.ManualEmpty ||
                ies == InputEntryStatus.ManualRefused ||
                ies == InputEntryStatus.ManualValue ||
                ies == InputEntryStatus.Existing ||  
                ies == InputEntryStatus.ExistingEmpty ||
                ies == InputEntryStatus.AnswerLock ) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for the Calculated, Preset and SetAsZZZ statuses.
        /// </summary>
        public static bool EntryValuePreSet(InputEntryStatus ies)
        {
            if (ies == InputEntryStatus.Calculated ||
                ies == InputEntryStatus.Preset ||
                ies == InputEntryStatus.SetAsZZZ)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a list of the ZZZ session entries whose 1-based position is 0. ZZZRAN is checked
        /// only when usesCAPI is set. The verify entries are checked only when usesVerify is set,
        /// and there any one of ZZZUNV, ZZZUSV or ZZZUSW is enough. If anything is missing the user
        /// is asked whether to continue, and the method returns false unless they answer Yes. With
        /// nothing missing it returns true without a prompt.
        /// </summary>
        public static bool CheckSessionQuestions(ProjectDetailsPortable Pdp, bool usesCAPI, bool usesVerify)
        {
            EntryPositionsZZZ epZZZ = new EntryPositionsZZZ(Pdp);
            StringBuilder sb = new StringBuilder();
            if (epZZZ.Base1ZZZSEQ == 0)
            {
                sb.Append("ZZZSEQ, ");
            }
            if (usesCAPI && epZZZ.Base1ZZZRAN == 0)
            {
                sb.Append("ZZZRAN, ");
            }
            if (epZZZ.Base1ZZZUNS == 0)
            {
                sb.Append("ZZZUNS, ");
            }
            if (epZZZ.Base1ZZZDTS == 0)
            {
                sb.Append("ZZZDTS, ");
            }
            if (epZZZ.Base1ZZZTMS == 0)
            {
                sb.Append("ZZZTMS, ");
            }
            if (epZZZ.Base1ZZZCNS == 0)
            {
                sb.Append("ZZZCNS, ");
            }
            if (usesVerify)
            {
                if (epZZZ.Base1ZZZUNV == 0 && epZZZ.Base1ZZZUSV == 0 && epZZZ.Base1ZZZUSW == 0)
                {
                    sb.Append("ZZZUNV or ZZZUSV or ZZZUSW, ");
                }
                if (epZZZ.Base1ZZZVFC == 0)
                {
                    sb.Append("ZZZVFC, ");
                }
            }
            string strMissingZZZs = sb.ToString();
            // Each name is appended with ", ", so a length above 2 means at least one is missing.
            // Cutting the last two characters turns "ZZZSEQ, ZZZTMS, " into "ZZZSEQ, ZZZTMS".
            if (strMissingZZZs.Length > 2)
            {
                strMissingZZZs = strMissingZZZs.Substring(0, strMissingZZZs.Length - 2);
                MessageBoxResult mbrt = MessageBox.Show(AllTexts.QUE_Few_ZZZ + strMissingZZZs, AllTexts.INF_Banner_Question,
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (mbrt != MessageBoxResult.Yes)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects the non-blank user names stored in the current data row for each ZZZUNA
        /// position. It returns true with an empty list when there are no such positions. On an
        /// exception it shows the message and returns false, and userNames may then hold the names
        /// read so far.
        /// </summary>
        public static bool GetUserZZZList(StartUpInputDetails suid, out List<string> userNames)
        {
            userNames = new List<string>();
            if (suid.EpZZZ.Base1ListZZZUNA == null || suid.EpZZZ.Base1ListZZZUNA.Count == 0)
            {
                return true;
            }
            try
            {
                foreach (int i in suid.EpZZZ.Base1ListZZZUNA)
                {
                    // The stored positions are 1-based, hence i - 1. A column value of 0 or less
                    // means the entry has no column in the data, and it is skipped.
                    int intColInData = suid.Drb.ColumnsInData[i - 1];
                    if (intColInData > 0)
                    {
                        string strName = GetCell.GetStringFromDR(suid.DataRowForRecord[intColInData]);
                        if (!string.IsNullOrWhiteSpace(strName))
                        {
                            userNames.Add(strName);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Builds the file name from the study name, user name and startup time, then ".csv", in
        /// the project folder. For example study "S1" and user "u1" give "S1_u1_" followed by the
        /// yyyyMMdd_HHmmss timestamp. The file is created as the input file (outFile false), and
        /// the bool result of CreateNewDataFile is discarded.
        /// </summary>
        public static void CreateNewDataFileFTP(StartUpInputDetails suid)
        {
            string strFileNameFTP = suid.Pdp.strStudyName + "_" + suid.Iwo.Isd.StrUserName + "_" + suid.Iwo.Isd.DtAtStartup.ToString("yyyyMMdd_HHmmss");
            string strPathFTP = System.IO.Path.Combine(suid.Pdp.ProjectDirectory, strFileNameFTP + ".csv");
            InputTools.CreateNewDataFile(suid, suid.Iwo.Ifo, strPathFTP, false);
        }

        /// <summary>
        /// Creates a new data file whose folder must already exist; no folder is created. A history
        /// line is added before anything is written, so it is recorded even if the write then
        /// fails. CSV types write all records through a DataRecordBlock. ASC and UNI types record
        /// the output type when outFile is set and create a file holding at most a byte-order mark.
        /// Errors are shown in a message box and the method returns false.
        /// </summary>
        public static bool CreateNewDataFile(StartUpInputDetails suid, InputFileOptions ifo, string strFileName, bool outFile)
        {
            try
            {
                string folder = Path.GetDirectoryName(strFileName);
                if (!Directory.Exists(folder))
                {
                    MessageBox.Show(folder + Environment.NewLine + AllTexts.ERR_Folder_Missing, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                HistoryFileLine hfl = new HistoryFileLine(strFileName, AllTexts.CON_Data_New);
                hfl.strExtra2 = Environment.MachineName;
                hfl.strExtra3 = suid.Pdp.FullPath;
                hfl.HistoryFileAdd();
                if (ifo.Idft == InputDataFileType.UTF8_CSV || ifo.Idft == InputDataFileType.UTF8_CSV)
                {
                    if (outFile)
                    {
                        ifo.IdftOut = InputDataFileType.UTF8_CSV;
                    }
                    else
                    {
                        ifo.Idft = InputDataFileType.UTF8_CSV;
                    }
                    // When startup has no record block yet, one is built with an empty data set.
                    // Otherwise the existing block is reused, so its records are what gets
                    // written.
                    if (suid.Drb == null)
                    {
                        suid.Drb = new DataRecordBlock(suid.Pdp);
                        suid.Drb.dlLog = new DataLog(AllTexts.INF_File_Created, strFileName, 100L);
                        suid.Drb.MakeDataSet();
                    }
                    DataRecordBlock drb = suid.Drb;
                    drb.sfd = new SpreadFileDetails(false);
                    drb.sfd.CftSpread = CSVFileType.CSV;
                    drb.sfd.StrFullFileName = strFileName;
                    // Only the UTF8BOM choice of Idfe adds a byte-order mark to the CSV output.
                    if (ifo.Idfe == InputDataFileEncoding.UTF8BOM)
                    {
                        drb.sfd.OutputUTF8BOM = true;
                    }
                    drb.sfd.DlLogSpread = new DataLog(AllTexts.INF_Log_Save, drb.sfd.StrFullFileName, 10000L);
                    drb.sfd.ElLogSpread = new EntryLog(AllTexts.INF_Log_Save, drb.sfd.StrFullFileName);
                    drb.OutputCSVData(DataSelected.All, false, drb.sfd);
                    // A negative return from SaveDataToCSV signals failure, and the error is
                    // reported before returning false.
                    long lngSaveAll = HandleSpread.SaveDataToCSV(drb.sfd, CSVSaveType.InputStart);
                    if (lngSaveAll < 0)
                    {
                        MessageBox.Show(AllTexts.ERR_File_OpenUpdate + Environment.NewLine + drb.sfd.StrFullFileName,
                                        AllTexts.INF_Banner_Unable, MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
                // For ASC and UNI the outFile flag only sets IdftOut. In the input case Idft
                // already holds the type.
                if(ifo.Idft == InputDataFileType.MBCS_ASC)
                {
                    if (outFile)
                    {
                        ifo.IdftOut = InputDataFileType.MBCS_ASC;
                    }
                }
                if (ifo.Idft == InputDataFileType.UTF8_UNI)
                {
                    if (outFile)
                    {
                        ifo.IdftOut = InputDataFileType.UTF8_UNI;
                    }
                }
                if (ifo.Idft == InputDataFileType.MBCS_ASC || ifo.Idft == InputDataFileType.UTF8_UNI)
                {
                    if (outFile)
                    {
                        // The created file holds just the preamble chosen by IdfeOut: 3 bytes for
                        // UTF-8 with a BOM, 2 bytes for UTF-16 little-endian (Encoding.Unicode),
                        // and 0 bytes for any other setting.
                        FileStream fs = File.Create(strFileName);
                        if (ifo.IdfeOut == InputDataFileEncoding.UTF8BOM)
                        {
                            byte[] BOM = Encoding.UTF8.GetPreamble();
                            fs.Write(BOM, 0, BOM.Length);
                        }
                        else if (ifo.IdfeOut == InputDataFileEncoding.UTF16)
                        {
                            byte[] BOM = Encoding.Unicode.GetPreamble();
                            fs.Write(BOM, 0, BOM.Length);
                        }
                        fs.Close();
                    }
                    else
                    {
                        FileStream fs = File.Create(strFileName);
                        if (ifo.IdfeOut == InputDataFileEncoding.UTF8BOM)
                        {
                            byte[] BOM = Encoding.UTF8.GetPreamble();
                            fs.Write(BOM, 0, BOM.Length);
                            // The input branch also stores the preamble length (3 or 2) in
                            // SizeOfBOM. When no preamble is written, SizeOfBOM is left as it was.
                            suid.SizeOfBOM = BOM.Length;
                        }
                        else if (ifo.IdfeOut == InputDataFileEncoding.UTF16)
                        {
                            byte[] BOM = Encoding.Unicode.GetPreamble();
                            fs.Write(BOM, 0, BOM.Length);
                            suid.SizeOfBOM = BOM.Length;
                        }
                        fs.Close();
                    }
                }
                return true;
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }
        /// <summary>
        /// Reads the six-value serial list: items 0 and 1 give the main range and items 4 and 5
        /// give the extra range. Reserved serials take priority over limits derived from
        /// WidthSerial. All outputs stay 0 when the width is below 1. On an exception, such as a
        /// list shorter than six, the error is shown and the outputs may be partly set.
        /// </summary>
        public static void GetSerialRanges(ProjectDetailsPortable Pdp, out long low, out long high, out long lowExtra, out long highExtra)
        {
            low = 0;
            high = 0;
            lowExtra = 0;
            highExtra = 0;
            try
            {
                List<Int64> ZZZSLLH = new List<Int64>();
                if (Pdp.ReservedSerials != null && Pdp.ReservedSerials.Count > 0)
                {
                    ZZZSLLH = new List<Int64>(Pdp.ReservedSerials);
                }
                else
                {
                    // SetSerialLimits returns null for a width below 1, which leaves all four
                    // outputs at 0.
                    InputTools.SetSerialLimits(Pdp.WidthSerial, out ZZZSLLH);
                    if (ZZZSLLH==null)
                    {
                        return;
                    }
                }
                low = ZZZSLLH[0];
                high = ZZZSLLH[1];
                lowExtra = ZZZSLLH[4];
                highExtra = ZZZSLLH[5];
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Splits serials into three adjacent ranges, stored as pairs: 1..ChildTo,
        /// ChildTo+1..ChildFr, and ChildFr+1..ZZZTo. For example, ChildTo 9999 and ZZZTo 99999 give
        /// ChildFr 89999 and the ranges 1-9999, 10000-89999 and 90000-99999. Widths below 5 give
        /// null.
        /// </summary>
        public static void SetReservedSerials(int WidthSerial, out List<long> ReservedSerials)
        {
            ReservedSerials = null;
            // minimum serial length of 5
            if (WidthSerial < 5)
            {
                return;
            }
            long ChildTo = General.GetMaxLong(WidthSerial-1);
            long ZZZTo = General.GetMaxLong(WidthSerial);
            long ChildFr = ZZZTo - ChildTo - 1;
            ReservedSerials = new List<Int64>() { 1, ChildTo, ChildTo + 1, ChildFr, ChildFr + 1, ZZZTo };
        }

        /// <summary>
        /// All three pairs are 1..max, so in GetSerialRanges the main range and the extra range are
        /// the same. Widths below 1 give null.
        /// </summary>
        public static void SetSerialLimits(int WidthSerial, out List<long> ReservedSerialLimits)
        {
            ReservedSerialLimits = null;
            // minimum serial length of 1
            if (WidthSerial < 1)
            {
                return;
            }
            long lngZZZ = General.GetMaxLong(WidthSerial);
            ReservedSerialLimits = new List<Int64>() { 1, lngZZZ, 1, lngZZZ, 1, lngZZZ };
        }

	}
}
