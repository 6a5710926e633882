/*
 * Finishes an interview record in the input window. It counts keystrokes, runs the end-of-record
 * ZZZ entries, shows the end-of-record and pause dialogs, and then saves, discards or closes the
 * record as the user chooses. It also builds the ordered entry list IweiListRandomDo, reordering
 * the random block for CAPI input, and decides which entries are shown. The methods share the
 * window's fields: iwi with its entry list, the current record iriCurrent, the options iwo, suid
 * and the keystroke counters. PrepareInputList fills the list that the other methods walk.
 * CloseInterview and DoPause reach EndOfRecord or a forward move, in places through posted
 * Dispatcher calls, and each save path runs EndOfRecordZZZ before InputSaveCurrentRecord.
 */
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Interaction logic for WpfInputMain.xaml
    /// </summary>
    public partial class WpfInputMain : Window
    {
        /// <summary>
        /// Estimates the answers and keystrokes for the current record and leaves them in
        /// questionsAnswered, keystrokesNumeric and keystrokesCharacter. It walks every entry in
        /// display order and only looks at non-ZZZ questions whose data column is above zero.
        /// EndOfRecordZZZ calls it before running the ZZZ entries.
        /// </summary>
        private void CountKeystrokes()
        {
            // The counters are reset first, so repeated calls never accumulate across records or
            // across saves of the same record.
            questionsAnswered = 0;
            keystrokesNumeric = 0;
            keystrokesCharacter = 0;

            // If an exception is caught, the counters keep whatever was added before the failure.
            try
            {
                for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
                {
                    InputWindowEntryInfo iwei = iwi.IweiListRandomDo[i];
                    Entry ent = Pdp.Entries[iwei.IndexEntry];
                    if (ent.EntryType == EntryTypes.Question)
                    {
                        if (ent.IsZZZ == false)
                        {
                            QuestionEntry qe = (QuestionEntry)ent;
                            int icol = irb.ColumnsInData[iwei.IndexEntry];
                            // Questions mapped to column zero or below have no stored value here
                            // and are skipped entirely.
                            if (icol > 0)
                            {
                                InputEntryValue iev = iriCurrent.IeiDataValues[icol].ievCurrent;
                                // An unanswered question still costs one numeric keystroke but
                                // does not count as answered.
                                if (iev.ObjectValue == null)
                                {
                                    ++keystrokesNumeric; // for the return
                                }
                                else
                                {
                                    ++questionsAnswered;
                                    // Each answer type adds its own cost, and types not listed,
                                    // such as None, add nothing beyond the answered count.
                                    if (qe.AnswerType == AnswerType.Single)
                                    {
                                        keystrokesNumeric += qe.ResponseKeyWidth;
                                    }
                                    else if (qe.AnswerType == AnswerType.Multi)
                                    {
                                        // For a multi answer the value is an int array of codes.
                                        // For example, codes {3, 7} with ResponseKeyWidth 2 add 2
                                        // for brackets plus 2 × 2, giving 6; a single code adds
                                        // only its width.
                                        int[] iarr = (int[])iev.ObjectValue;
                                        int narr = iarr.Length;
                                        if (narr > 1)
                                        {
                                            keystrokesNumeric += 2; // brackets
                                        }
                                        keystrokesNumeric += narr * qe.ResponseKeyWidth;
                                    }
                                    else if (qe.AnswerType == AnswerType.Integer)
                                    {
                                        // One extra keystroke plus the digits of the value as
                                        // text, so 123 adds 4 and -5 adds 3, since the minus sign
                                        // is counted.
                                        keystrokesNumeric += 1 + ((long)iev.ObjectValue).ToString().Length;
                                    }
                                    else if (qe.AnswerType == AnswerType.Date)
                                    {
                                        ++keystrokesNumeric; // the colon
                                        keystrokesCharacter += 8; // the two bits of HH and MM
                                    }
                                    else if (qe.AnswerType == AnswerType.Time)
                                    {
                                        ++keystrokesNumeric; // the colons
                                        keystrokesCharacter += 6; // the six bits of HHMMSS
                                    }
                                    else if (qe.AnswerType == AnswerType.Float)
                                    {
                                        // Same rule as Integer, using the default double-to-string
                                        // text, so 2.5 adds 1 + 3 = 4.
                                        keystrokesNumeric += 1 + ((double)iev.ObjectValue).ToString().Length;
                                    }
                                    else if (qe.AnswerType == AnswerType.Character || qe.AnswerType == AnswerType.Verbatim)
                                    {
                                        ++keystrokesNumeric; // the finish move
                                        // Text answers are counted as character keystrokes, one
                                        // per character of the stored string.
                                        keystrokesCharacter += ((String)iev.ObjectValue).Length;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Ends the interview for the reason given. For normal endings it first validates and
        /// records the current answer. It then marks where the end-of-record ZZZ entries start and
        /// hands over to them or to the end dialog.
        /// </summary>
        private void CloseInterview(InputWhyZZZEND iwZZZEND)
        {
            // Only reasons other than Aborted, Partial and MARKEDOBSOLETE check the answer on
            // screen. A failed check just skips MoveReached, and closing carries on.
            if (iwZZZEND != InputWhyZZZEND.Aborted && iwZZZEND != InputWhyZZZEND.Partial && iwZZZEND != InputWhyZZZEND.MARKEDOBSOLETE)
            {
                if (IsCurrentAnswerOK(InputWhenChecking.Closing))
                {
                    MoveReached();
                }
                // Cleared only on these normal endings; aborted or partial records keep their
                // previous value.
                iriCurrent.IndexRandomClosedQFE = -1;
            }
            // The reason is stored on the record before SetZZZEND, so SetZZZEND can see it when it
            // sets IndexRandomZZZEND.
            iriCurrent.IwZZZEND = iwZZZEND;
            SetZZZEND();
            // A non-negative IndexRandomZZZEND is a position in IweiListRandomDo. The record jumps
            // there, and only the ZZZLQN and ZZZQFE entries are run now, in abort mode.
            if (iriCurrent.IndexRandomZZZEND >= 0)
            {
                EndOfRecordZZZ(true);
                iriCurrent.IndexRandomNow = iriCurrent.IndexRandomZZZEND;
                // Posted with BeginInvoke so the move or the end dialog runs after the current
                // input handler has returned, not inside it.
                Dispatcher.BeginInvoke(new Action(ClearAndMoveForwards));
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(EndOfRecord));
            }
        }

        /// <summary>
        /// Resets focus to the first control and clears the drawn questions before moving forwards
        /// from the index set by the caller.
        /// </summary>
        private void ClearAndMoveForwards()
        {
            indexWhichHasFocusOnScreen = 0;
            ClearForDrawQuestions();
            ClearEntryDisplay();
            MoveForwards();
        }

        /// <summary>
        /// Shows the modal end-of-record dialog and carries out its result. Every result except
        /// NoAction first clears the screen, and in Verify mode puts back the original values.
        /// </summary>
        private void EndOfRecord()
        {
            try
            {
                // Visibility is recomputed so the dialog sees up-to-date ShowEntry flags and
                // progress bounds.
                PrepareInputListShow(iwo);

                WpfInputEnd wpfInputEnd = new WpfInputEnd(psMain, suid, irb, iwo, iwi)
                {
                    Owner = this
                };
                wpfInputEnd.ShowDialog();
                if (wpfInputEnd.eorrResult == EndOfRecordResult.NoAction)
                {
                    // With NoAction the record stays open. Only when there are no entries at all
                    // does it step back; otherwise nothing moves.
                    if (iwi.IweAll == null || iwi.IweAll.Count == 0)
                    {
                        MoveBackwards();
                    }
                }
                else
                {
                    indexWhichHasFocusOnScreen = 0;
                    ClearForDrawQuestions();
                    ClearEntryDisplay();
                    if (suid.Imiu == InputModeInUse.Verify)
                    {
                        // In Verify mode each value is replaced from ieiOriginalData at the same
                        // index, so the two arrays must line up one to one. This happens for every
                        // non-NoAction result, including a plain move.
                        for (int i = 0; i < iriCurrent.IeiDataValues.Length; i++)
                        {
                            iriCurrent.IeiDataValues[i].ReplaceQuestionValue(0, InputEntryStatus.Existing,
                                ieiOriginalData[i].ievCurrent.ObjectValue);
                        }
                    }
                    if (wpfInputEnd.eorrResult == EndOfRecordResult.CloseInput)
                    {
                        // When there is no data input file, the window closes without saving. Test
                        // mode still closes the data file but writes nothing.
                        if (iwo.UsingDataInput)
                        {
                            if (!iwo.Ifo.IsTestMode)
                            {
                                EndOfRecordZZZ(false);
                                InputSaveCurrentRecord();
                            }
                            InputCloseDataFile();
                        }
                        else
                        {
                            Close();
                        }
                    }
                    else if (wpfInputEnd.eorrResult == EndOfRecordResult.NextRecord)
                    {
                        // Managed files and data input files save unless in test mode. The
                        // fallback branch saves even in test mode, and runs the ZZZ entries only
                        // for a new record.
                        if (iwo.Ifo.IsManaged)
                        {
                            if (!iwo.Ifo.IsTestMode)
                            {
                                EndOfRecordZZZ(false);
                                InputSaveCurrentRecord();
                            }
                            InputStartForManaged();
                        }
                        else if (iwo.UsingDataInput)
                        {
                            if (!iwo.Ifo.IsTestMode)
                            {
                                EndOfRecordZZZ(false);
                                InputSaveCurrentRecord();
                            }
                            // The entry views and the current record are dropped before
                            // InputStartForFTP, so the next record starts with no leftover rows or
                            // focus.
                            lvcs.Clear();
                            indexWhichHasFocusOnScreen = -1;
                            iwi.IriCurrent = null;
                            iriCurrent = null;
                            InputStartForFTP();
                        }
                        else
                        {
                            if (suid.NewRecord)
                            {
                                EndOfRecordZZZ(false);
                            }
                            InputSaveCurrentRecord();
                            lvcs.Clear();
                            indexWhichHasFocusOnScreen = -1;
                            iwi.IriCurrent = null;
                            iriCurrent = null;
                            InputStartForFTP();
                        }
                    }
                    else if (wpfInputEnd.eorrResult == EndOfRecordResult.GoToEntry
                        && wpfInputEnd.selectedEntryBase1 > 0)
                    {
                        // selectedEntryBase1 counts from 1, so entry 5 matches IndexEntry 4. Its
                        // position in the possibly reordered list becomes the current position.
                        for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
                        {
                            if (iwi.IweiListRandomDo[i].IndexEntry == wpfInputEnd.selectedEntryBase1 - 1)
                            {
                                MoveEntryShowingNow(i);
                                break;
                            }
                        }
                        // This runs whether or not a match was found; with no match, the move
                        // starts from the current position.
                        MoveToNewEntry(InputMoveDirection.Forwards);
                    }
                    else
                    {
                        // Also reached for GoToEntry with no selection (selectedEntryBase1 of 0 or
                        // less).
                        MoveToNewEntry(InputMoveDirection.Forwards);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Writes the current record into its DataRow. When a data input file is in use, it also
        /// logs a history line and writes the record to the managed file or the CSV file. Errors
        /// are shown in a message box, and any steps already done stay done.
        /// </summary>
        private void InputSaveCurrentRecord()
        {
            try
            {
                // This always runs, so the DataRow is updated even when no file is written.
                InputToData.InputRecordToInfoDataRow(irb.Pdp, irb.ColumnsInData, iriCurrent, dlLogForRecord);

                if (iwo.UsingDataInput)
                {
                    string strDataFile;
                    if (iwo.Ifo.IsManaged)
                    {
                        strDataFile = suid.StrDataFile;
                    }
                    else
                    {
                        strDataFile = drb.sfd.StrFullFileName;
                    }
                    // The history line is added before the record itself is written, so it is
                    // there even if the write below throws.
                    HistoryFileLine hfl = new HistoryFileLine(strDataFile, AllTexts.CON_Serial_Added);
                    hfl.strSerial = iwi.SerialCurrent.ToString();
                    hfl.HistoryFileAdd();

                    if (iwo.Ifo.IsManaged)
                    {
                        // The output format is the file's own format, except when writing to a
                        // sample, which has its own output format IdftOut.
                        InputDataFileType idftOut = suid.Iwo.Ifo.Idft;
                        if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Sample)
                        {
                            idftOut = suid.Iwo.Ifo.IdftOut;
                        }

                        String strRec;
                        if (idftOut == InputDataFileType.CSV)
                        {
                            strRec = HandleSpread.ConvertDataRowToCSV(irb, iriCurrent.DrSource);
                        }
                        else
                        {
                            // For non-CSV output a fresh DataLog, tagged with the serial, collects
                            // any conversion problems. It is shown in a non-modal log window and
                            // does not stop the save.
                            RawDataDetails rdd = new RawDataDetails(Pdp);
                            rdd.DataLogCurrent = new DataLog(AllTexts.INF_Log_Scan, iwi.SerialCurrent.ToString(), 10L);
                            rdd.SetMaxSerialLength();
                            OutputRaw.DataRowToManagedLine(rdd, iriCurrent.DrSource, irb.ColumnsInData,
                                out strRec);
                            if (rdd.DataLogCurrent.HasContents)
                            {
                                WpfDataLog wpfLog = new WpfDataLog(psMain, rdd.DataLogCurrent);
                                wpfLog.Show();
                            }

                            // The trim is chosen from the input format Idft, not from idftOut. A
                            // CSV input has its trailing characters cut with TrimEndOfCSVRow;
                            // otherwise trailing whitespace is removed.
                            if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
                            {
                                strRec = strRec.TrimEnd(EntryConstants.TrimEndOfCSVRow);
                            }
                            else
                            {
                                strRec = strRec.TrimEnd();
                            }
                        }


                        // In sample mode the record is copied out and then deleted from the
                        // managed data, in this order: index slot, new record, delete. Input
                        // appends a record, and Update and Verify rewrite the record for
                        // SerialNumberInUse. Any other mode writes nothing to the managed file.
                        if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Sample)
                        {
                            InputManagedTools.AddSlotToDataIndexFileOut(suid);
                            InputManagedTools.AddNewRecordToDataManagedOut(suid, strRec);
                            InputManagedTools.DeleteRecordFromManaged(suid);
                        }
                        else if (suid.Imiu == InputModeInUse.Input)
                        {
                            InputManagedTools.AddNewRecordToDataManaged(suid, strRec);
                        }
                        else if (suid.Imiu == InputModeInUse.Update
                            || suid.Imiu == InputModeInUse.Verify)
                        {
                            InputManagedTools.UpdateRecordInDataManaged(suid, strRec, suid.SerialNumberInUse);
                        }
                    }
                    else
                    {
                        // For a plain CSV file the row is appended to the file and also added to
                        // the in-memory table, so both stay in step.
                        DataRow dr = drb.OutputCSVRow(drb.sfd, iriCurrent.DrSource);
                        HandleSpread.AddRecordToCSV(drb.sfd, dr, true);
                        drb.sfd.DtInUse.Rows.Add(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Runs the ZZZ entries that close a record. On a normal end (AtAbort false) it first
        /// counts keystrokes and runs every non-obsolete ZZZ entry. On abort it runs only those
        /// whose names begin with ZZZLQN or ZZZQFE, with case ignored.
        /// </summary>
        private void EndOfRecordZZZ(bool AtAbort)
        {
            if (!AtAbort)
            {
                CountKeystrokes();
            }

            // Entries are visited in display order, so after CAPI reordering the ZZZ entries run
            // in the order the interview used.
            for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
            {
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[i];
                Entry ent = Pdp.Entries[iwei.IndexEntry];

                if (ent.IsZZZ && !ent.IsObsoleteZZZType)
                {
                    bool doIt = !AtAbort;
                    if (AtAbort)
                    {
                        if (ent.Name.ToUpper().StartsWith("ZZZLQN"))
                        {
                            // always done so that codes counted
                            doIt = true;
                        }
                        else if (ent.Name.ToUpper().StartsWith("ZZZQFE"))
                        {
                            // if quit before this does it - to keep count again
                            doIt = true;
                        }
                    }

                    if (doIt)
                    {
                        DoZZZAtEnd(ent, iwei);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the open data file, writes a "closed" history line and closes the window.
        /// closeRequested is set in every case, including test mode and when finishing the CSV
        /// fails.
        /// </summary>
        private void InputCloseDataFile()
        {
            if (iwo.Ifo.IsManaged)
            {
                // Managed input keeps an index stream and a data stream open, and both are closed
                // here.
                suid.FileStreamIndex.Close();
                suid.FileStreamData.Close();
                HistoryFileLine hfl = new HistoryFileLine(suid.StrDataFile, AllTexts.CON_Data_Close);
                hfl.HistoryFileAdd();
            }
            else if (iwo.UsingDataInput)
            {
                if (!iwo.Ifo.IsTestMode)
                {
                    try
                    {
                        String strFull = drb.sfd.StrFullFileName;
                        // The file name is read before FinishOffCSV, so the history line uses it
                        // even if that call changes drb.sfd.
                        HandleSpread.FinishOffCSV(drb.sfd);
                        HistoryFileLine hfl = new HistoryFileLine(strFull, AllTexts.CON_Data_Close);
                        hfl.HistoryFileAdd();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            closeRequested = true;
            Close();
        }


        /// <summary>
        /// Pauses the interview with a modal dialog, then saves, aborts, jumps to an entry or
        /// returns to the current one. It does nothing when there is no current record.
        /// </summary>
        private void DoPause()
        {
            if (iriCurrent == null)
            {
                return;
            }

            // The entry-list setting is remembered because the dialog may change the options.
            // Options are re-read from suid.Iwo afterwards and the list is shown or hidden only if
            // the setting changed.
            bool showEntryListBefore = iwo.Ifo.ShowEntryList;
            // The check result is ignored; the pause goes ahead either way.
            IsCurrentAnswerOK(InputWhenChecking.Closing);
            ClearForDrawQuestions();

            WpfInputPause wpfpause = new WpfInputPause(suid, this, irb)
            {
                Owner = this
            };
            wpfpause.ShowDialog();
            iwo = suid.Iwo;
            if (showEntryListBefore != iwo.Ifo.ShowEntryList)
            {
                ShowEntryListDisplay(iwo.Ifo.ShowEntryList);
            }
            // SaveRecord can be turned into NoAction, which makes the code below fall through to
            // the return-to-entry branch at the end.
            if (wpfpause.prDoNext == InputPauseResult.SaveRecord)
            {
                if (!iwo.Ifo.IsTestMode)
                {
                    if (suid.Imiu == InputModeInUse.Verify)
                    {
                        // As in EndOfRecord, Verify mode puts back the original values by index
                        // before saving.
                        for (int i = 0; i < iriCurrent.IeiDataValues.Length; i++)
                        {
                            iriCurrent.IeiDataValues[i].ReplaceQuestionValue(0, InputEntryStatus.Existing,
                                ieiOriginalData[i].ievCurrent.ObjectValue);
                        }
                    }

                    EndOfRecordZZZ(false);

                    // In Update mode the record is not saved if any entry still needs showing
                    // between the current position and the ZZZEND position. The first such entry
                    // becomes current instead.
                    if (suid.Imiu == InputModeInUse.Update)
                    {
                        int iStart = iriCurrent.IndexRandomNow;
                        int iStop = iriCurrent.IndexRandomZZZEND;
                        // A ZZZEND index of 0 or less means searching to the end of the list; for
                        // example, with 40 entries the search covers positions IndexRandomNow to
                        // 39.
                        if (iStop <= 0)
                        {
                            iStop = iwi.IweiListRandomDo.Count;
                        }
                        for (int i = iStart; i < iStop; i++)
                        {
                            InputWindowEntryInfo iwei = iwi.IweiListRandomDo[i];
                            if (ShouldShowEntry(i, iwei, InputMoveDirection.Checking) == InputShowEntry.Yes)
                            {
                                iriCurrent.IndexRandomNow = i;
                                wpfpause.prDoNext = InputPauseResult.NoAction;
                                break;
                            }
                        }

                        // When nothing is left to show, the whole record is checked. If the check
                        // logs problems, the user sees them and must answer Yes to save anyway.
                        if (wpfpause.prDoNext != InputPauseResult.NoAction)
                        {
                            CheckRecord();
                            
                            if(suid.DataLogForRecord.HasContents)
                            {
                                ShowDataLogForRecord();
                                if(MessageBox.Show(AllTexts.QUE_Save_Go, 
                                    AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question)
                                    != MessageBoxResult.Yes)
                                {
                                    wpfpause.prDoNext = InputPauseResult.NoAction;
                                }
                            }
                        }
                    }

                    if (wpfpause.prDoNext != InputPauseResult.NoAction)
                    {
                        InputSaveCurrentRecord();
                    }
                }
                // In test mode nothing is saved, but a SaveRecord result still starts the next
                // managed record.
                if (wpfpause.prDoNext != InputPauseResult.NoAction)
                {
                    InputStartForManaged();
                    return;
                }
            }

            // Managed records in Update or Verify mode are discarded without asking. Otherwise the
            // user is asked, and any answer other than No keeps the record.
            if (wpfpause.prDoNext == InputPauseResult.AbortRecord)
            {
                bool discardRecord = true;
                if (iwo.Ifo.IsManaged == false || suid.Imiu == InputModeInUse.Input || suid.Imiu == InputModeInUse.Test)
                {
                    if (MessageBox.Show(AllTexts.QUE_Record_Keep, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                    {
                        discardRecord = false;
                    }
                }
                if (discardRecord)
                {
                    // A discarded managed record has its row deleted. A new input record is
                    // reported as not saved; an existing one has its index slot unlocked before
                    // the next managed record starts.
                    if (iwo.Ifo.IsManaged)
                    {
                        iriCurrent.DrSource.Delete();
                        iwi.IriCurrent = null;
                        iriCurrent = null;

                        if (suid.Imiu == InputModeInUse.Input)
                        {
                            InputManagedTools.AbortedNewRecordNotSaved(suid);
                        }
                        else
                        {
                            InputManagedTools.DataIndexFileSlotUnlock(suid);
                        }
                        InputStartForManaged();
                    }
                    else
                    {
                        ClearEntryDisplay();
                        if (iwo.UsingDataInput)
                        {
                            iriCurrent.DrSource.Delete();
                            iwi.IriCurrent = null;
                            iriCurrent = null;
                            InputStartForFTP();
                        }
                        else
                        {
                            // Without a data file, only a new record has its row deleted; an
                            // existing record's row is left as it is before the window closes with
                            // abortRequested set.
                            if (suid.NewRecord)
                            {
                                iriCurrent.DrSource.Delete();
                                iwi.IriCurrent = null;
                                iriCurrent = null;
                            }
                            abortRequested = true;
                            Close();
                        }
                    }
                }
                else
                {
                    // When an existing record is kept without a data file, the window just closes,
                    // with no ZZZ entries run and no end dialog.
                    if (!iwo.UsingDataInput && !suid.NewRecord)
                    {
                        Close();
                        return;
                    }
                    // The record is marked Partial unless it is already marked MARKEDOBSOLETE.
                    if (iriCurrent.IwZZZEND != InputWhyZZZEND.MARKEDOBSOLETE)
                    {
                        iriCurrent.IwZZZEND = InputWhyZZZEND.Partial;
                    }

                    SetZZZEND();
                    if (iriCurrent.IndexRandomZZZEND >= 0)
                    {
                        EndOfRecordZZZ(true);
                        MoveEntryShowingNow(iriCurrent.IndexRandomZZZEND);
                        Dispatcher.BeginInvoke(new Action(MoveForwards));
                    }
                    else
                    {
                        // Unlike CloseInterview, the end dialog here is called directly rather
                        // than posted to the Dispatcher.
                        EndOfRecord();
                    }
                }
            }
            else
            {
                // Any other result refreshes visibility and the entry list, then goes to the
                // chosen entry (base 1, as in EndOfRecord) or back to IndexRandomNow if that is
                // set.
                PrepareInputListShow(iwo);
                PrepareEntryListDisplay(iwo);
                if (wpfpause.prDoNext == InputPauseResult.GoToEntry && wpfpause.selectedEntryBase1 > 0)
                {
                    for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
                    {
                        if (iwi.IweiListRandomDo[i].IndexEntry == wpfpause.selectedEntryBase1 - 1)
                        {
                            MoveDirectToSelected(i, false);
                            return;
                        }
                    }
                }
                if (iriCurrent.IndexRandomNow >= 0)
                {
                    MoveDirectToSelected(iriCurrent.IndexRandomNow, false);
                }
            }
        }

        /// <summary>
        /// Builds IweiListRandomDo: every question, filter and variable entry in entry order. For
        /// CAPI input it then rearranges the entries between the first RandomBegin and the last
        /// RandomEnd according to the random groups. Finally it refreshes visibility and sets up
        /// the progress bar for the serial in use.
        /// </summary>
        private void PrepareInputList()
        {
            if (iwi == null)
            {
                return;
            }

            iwi.IweiListRandomDo = null;

            try
            {
                // foundRound turns true on any program entry. iFirstRandomControl and
                // iLastRandomControl are entry indexes, and firstInRandomGroup is the list
                // position reached when the first RandomBegin was seen.
                bool foundRound = false;
                int iFirstRandomControl = -1;
                int iLastRandomControl = -1;
                int firstInRandomGroup = -1;

                iwi.IweiListRandomDo = new List<InputWindowEntryInfo>();
                for (int indexEntry = 0; indexEntry < Pdp.Entries.Count; indexEntry++)
                {
                    Entry ent = Pdp.Entries[indexEntry];
                    if (ent.EntryType == EntryTypes.Program)
                    {
                        foundRound = true;
                        ProgramEntry pre = (ProgramEntry)ent;
                        if (pre.ProgramEntryType == ProgramEntryTypes.RandomBegin)
                        {
                            if (iFirstRandomControl < 0)
                            {
                                iFirstRandomControl = indexEntry;
                                firstInRandomGroup = iwi.IweiListRandomDo.Count;
                            }
                        }
                        else if (pre.ProgramEntryType == ProgramEntryTypes.RandomEnd)
                        {
                            // Each RandomEnd overwrites the value, so the last one sets the end of
                            // the span.
                            iLastRandomControl = indexEntry;
                        }
                    }
                    if (ent.EntryType == EntryTypes.Question || ent.EntryType == EntryTypes.Filter || ent.EntryType == EntryTypes.Variable)
                    {
                        InputWindowEntryInfo iwei = new InputWindowEntryInfo(indexEntry, true);
                        iwi.IweiListRandomDo.Add(iwei);
                    }
                }

                if (foundRound && iwo.Ifo.Dit == DataInputType.CAPI)
                {
                    // The span is counted in entries, program entries included. For example, a
                    // first RandomBegin at 10 and a last RandomEnd at 19 give 10 offsets, 0 to 9.
                    int iCountRandomizeAll = iLastRandomControl - iFirstRandomControl + 1;
                    if (iCountRandomizeAll > 0)
                    {
                        List<RandomProgram> rps = RandomGroups.GetRandomGroups(Pdp);
                        foreach (RandomProgram rp in rps)
                        {
                            // Each group is sorted first, using the current record, so the ranges
                            // read below are already in their final order.
                            RandomGroups.SortRandomGroup(iriCurrent, rp, iFirstRandomControl, iLastRandomControl);
                        }

                        // lsOrder starts as the identity order of offsets within the span and is
                        // rewritten once per group.
                        List<int> lsOrder = new List<int>(iCountRandomizeAll);
                        for (int i = 0; i < iCountRandomizeAll; i++)
                        {
                            lsOrder.Add(i);
                        }

                        foreach (RandomProgram rp in rps)
                        {
                            List<int> lsUpdated = new List<int>(lsOrder);
                            int iStop = 0;
                            foreach (RandomEntryRange rer in rp.rerAll)
                            {
                                // iStop counts 0, 1, 2… across all ranges of the group, and the
                                // slot now holding offset iStop receives offset i. For example,
                                // with lsOrder [0,1,2,3] and ranges giving 2, 3, 0, 1, the slot of
                                // 0 gets 2, the slot of 1 gets 3, the slot of 2 gets 0 and the
                                // slot of 3 gets 1, so the result is [2,3,0,1].
                                for(int i = rer.FromWhich - iFirstRandomControl; i <= rer.ToWhich - iFirstRandomControl; ++i)
                                {
                                    // When i equals iStop the offset is already in place and its
                                    // slot is left unchanged.
                                    if(iStop != i)
                                    {
                                        int indexBefore = lsOrder.IndexOf(iStop);
                                        int indexNow = lsOrder.IndexOf(i);
                                        lsUpdated[indexBefore] = lsOrder[indexNow];
                                    }
                                    ++iStop;
                                }
                            }
                            // The changes are written into a copy and lsOrder is only replaced
                            // afterwards, so the IndexOf lookups within one group always search
                            // the order from before that group.
                            lsOrder = lsUpdated;
                        }

                        // The reordered entries overwrite the list from the position where the
                        // random block began. Program entries in the span are skipped and use no
                        // slot, so the count of listed entries stays the same.
                        int iPass = firstInRandomGroup;

                        foreach (int i in lsOrder)
                        {
                            InputWindowEntryInfo iwei = new InputWindowEntryInfo(iFirstRandomControl + i, true);
                            Entry ent = Pdp.Entries[iwei.IndexEntry];
                            if (ent.EntryType == EntryTypes.Question || ent.EntryType == EntryTypes.Filter || ent.EntryType == EntryTypes.Variable)
                            {
                                iwi.IweiListRandomDo[iPass] = iwei;
                                iPass++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            PrepareInputListShow(iwo);
            PrepareEntryListDisplay(iwo);

            // The bar runs from 0 to the last list position. PrepareInputListShow above may
            // already have raised Minimum to the first shown entry, and this line sets it back to
            // 0.
            progressBarInput.IsEnabled = true;
            progressBarInput.Minimum = 0.0;
            progressBarInput.Maximum = iwi.IweiListRandomDo.Count - 1;
            progressText.Text = AllTexts.INF_Serial_Number + " " + iwi.SerialCurrent.ToString();
        }

        /// <summary>
        /// Sets ShowEntry on every listed entry from the entry type, the input mode and the
        /// options, and records the first shown position. It also moves the progress bar to that
        /// position and warns once about obsolete ZZZ entries. Nothing happens when there is no
        /// current record or no window info.
        /// </summary>
        internal void PrepareInputListShow(InputWindowOptions iwoUse)
        {
            if (iriCurrent == null)
            {
                return;
            }
            if (iwi == null)
            {
                return;
            }

            try
            {
                // Reset to -1 so that, if no entry ends up shown, the progress bar minimum below
                // is left as it is.
                iriCurrent.IndexFirstToShow = -1;
                String sOldZZZ = "";

                foreach (InputWindowEntryInfo iwei in iwi.IweiListRandomDo)
                {
                    Entry ent = Pdp.Entries[iwei.IndexEntry];
                    // The display settings come from iwoUse, while the warning flag, the test list
                    // and the data input type are read from the iwo field.
                    if (!iwo.WarnedOldZZZ && ent.IsZZZ && ent.IsObsoleteZZZType)
                    {
                        sOldZZZ = sOldZZZ + " " + ent.Name;
                    }

                    if (ent.EntryType == EntryTypes.Variable)
                    {
                        // Verify mode hides all variables and filters, and ZZZ questions too,
                        // whatever the options say.
                        if (suid.Imiu == InputModeInUse.Verify)
                        {
                            iwei.ShowEntry = false;
                        }
                        else
                        {
                            iwei.ShowEntry = iwoUse.Ifo.ShowVariables;
                        }
                    }
                    else if (ent.EntryType == EntryTypes.Filter)
                    {
                        if (suid.Imiu == InputModeInUse.Verify)
                        {
                            iwei.ShowEntry = false;
                        }
                        else
                        {
                            FilterEntry fe = (FilterEntry)ent;
                            if(fe.FilterEntryType == FilterEntryTypes.Hold)
                            {
                                iwei.ShowEntry = iwoUse.Ifo.ShowHoldFilters;
                            }
                            else
                            {
                                iwei.ShowEntry = iwoUse.Ifo.ShowFilters;
                            }
                        }
                    }
                    else if (ent.EntryType == EntryTypes.Question)
                    {
                        QuestionEntry qe = (QuestionEntry)ent;
                        if(qe.IsZZZ)
                        {
                            iwei.ShowEntry = iwoUse.Ifo.ShowZZZ && ! (suid.Imiu == InputModeInUse.Verify);
                        }
                        else if (qe.AnswerType == AnswerType.Verbatim)
                        {
                            iwei.ShowEntry = iwoUse.ShowVerbatim;
                        }
                        else if (qe.AnswerType == AnswerType.None)
                        {
                            // Questions with no answer type are hidden for paper input and
                            // otherwise shown; those with a picture path are flagged as needing an
                            // image.
                            if(iwo.Ifo.Dit == DataInputType.Paper)
                            {
                                iwei.ShowEntry = false;
                            }
                            else
                            {
                                iwei.ShowEntry = true;
                            }
                            iwei.NeedsImage = qe.strPictureFullPath != null;
                        }
                        else
                        {
                            iwei.ShowEntry = true;
                        }
                        // SuspendInput hides the question after every other rule, so it always
                        // wins.
                        if (qe.SuspendInput)
                        {
                            iwei.ShowEntry = false;
                        }
                    }

                    // When a list of entries to test is set, only shown entries whose names match
                    // one in the list, with case ignored, stay shown.
                    if (iwo.EcToTest != null && iwei.ShowEntry)
                    {
                        bool isToTest = false;
                        foreach (Entry ec in iwo.EcToTest)
                        {
                            if (String.Compare(ec.Name, ent.Name, true) == 0)
                            {
                                isToTest = true;
                                break;
                            }
                        }

                        if (isToTest == false)
                        {
                            iwei.ShowEntry = false;
                        }
                    }

                    if (iwei.ShowEntry && iriCurrent.IndexFirstToShow < 0)
                    {
                        // IndexOf gives this entry's position in the list, which is the index the
                        // progress bar and navigation use.
                        iriCurrent.IndexFirstToShow = iwi.IweiListRandomDo.IndexOf(iwei);
                    }
                }

                // The progress value is only raised to the first shown position, never lowered.
                if (progressBarInput.Value < iriCurrent.IndexFirstToShow)
                {
                    progressBarInput.Value = iriCurrent.IndexFirstToShow;
                }

                if (iriCurrent.IndexFirstToShow >= 0)
                {
                    progressBarInput.Minimum = iriCurrent.IndexFirstToShow;
                }

                // Obsolete ZZZ names are gathered into one warning, and WarnedOldZZZ stops it from
                // appearing again in later calls.
                if (iwo.WarnedOldZZZ == false && sOldZZZ.Length > 0)
                {
                    MessageBox.Show(AllTexts.ERR_ZZZ_Obsolete + sOldZZZ,
                        AllTexts.INF_Banner_Warning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    iwo.WarnedOldZZZ = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
