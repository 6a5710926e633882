/*
 * Works out which entries of the record's randomised question order can be shown, moves the
 * current position in that order, keeps the list view of entries in step with the stored values,
 * and fills the special entries whose names start with ZZZ. The shared state is the current record
 * (iriCurrent): its IndexRandomNow, IndexRandomReached, IndexRandomEndReached and
 * IndexRandomZZZEND are positions in iwi.IweiListRandomDo, and irb.ColumnsInData maps an entry
 * index to its column in IeiDataValues. A move first clamps the position with
 * BoundPositionWithinRandom and, where needed, CorrectPositionInRandom. ShouldShowEntry then
 * decides whether the entry is drawn, passed over or the move stops. The ZZZ handlers each cover
 * their own set of codes and write with ReplaceQuestionValue and SetAsZZZ status, flag the record
 * as updated and call CheckRecord so the new value is tested again.
 */
namespace VeldaTro.Britenix.Program
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using VeldaTro.Britenix.Portable.Library;

    public partial class WpfInputMain
    {
        /// <summary>
        /// Returns No to pass over the entry, Stop to halt a forward move and Yes to draw it.
        /// Entries that are not questions, and questions that hit none of the cases below, fall
        /// through to Yes; an exception also ends in Yes once its message has been shown.
        /// </summary>
        private InputShowEntry ShouldShowEntry(int indexRandomShowingNow, InputWindowEntryInfo iwei,
           InputMoveDirection imd)
        {
            try
            {
                // An entry flagged as not shown gets No before any filter or pre-select test is
                // made.
                if (!iwei.ShowEntry)
                {
                    return InputShowEntry.No;
                }

                Entry entry = Pdp.Entries[iwei.IndexEntry];
                if (entry.EntryType == EntryTypes.Question)
                {
                    QuestionEntry question = (QuestionEntry)entry;

                    // Moving backwards, a question whose value is auto-selected or constant is
                    // passed over, so the back move carries on to the entry before it rather than
                    // stopping on a value the user does not type.
                    if (imd == InputMoveDirection.Backwards &&
                       question.EntryPreSelect != null)
                    {
                        // Need to cycle round in case the value has been pre-selected.
                        if (question.EntryPreSelect.AutoSelect ||
                           question.EntryPreSelect.ConstantSelect)
                        {
                            return InputShowEntry.No;
                        }
                    }

                    // The check is built for the current random position and is what IsFiltered
                    // tests in both branches below.
                    InputRecordCheck irc = MakeInputRecordCheck(indexRandomShowingNow);

                    // Ignore this hidden entry if it has a filter
                    // unless its current value is on screen.
                    int whichColumnInData = this.irb.ColumnsInData[iwei.IndexEntry];
                    // Only a column index above zero takes the path that can clear or report a
                    // stored value; any other index is decided by the filter alone, in the else
                    // branch further down.
                    if (whichColumnInData > 0)
                    {
                        InputEntryInfo iei = this.iriCurrent.IeiDataValues[whichColumnInData];
                        InputEntryValue iev = iei.ievCurrent;
                        // Every path inside this branch returns No; the cases differ only in
                        // whether the user is asked first and whether the value is cleared.
                        if (this.irb.IsFiltered(irc))
                        {
                            if (imd == InputMoveDirection.Backwards)
                            {
                                // It is going past so no one will notice.
                                return InputShowEntry.No;
                            }

                            // A value that was typed or loaded is about to be hidden by the
                            // filter, so the user is asked whether to clear it; a null value, or
                            // one with any other status, is left as it is.
                            if (iev.ObjectValue != null &&
                                (iev.Ies == InputEntryStatus.ManualValue ||
                                iev.Ies == InputEntryStatus.Existing))
                            {
                                // There is no on-screen way to check that you
                                // do want to clear the value.
                                MessageBoxResult mbr = MessageBox.Show(
                                    question.Name + Environment.NewLine +
                                    AllTexts.QUE_Filtered_Now, AllTexts.INF_Banner_Question, 
                                    MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (mbr == MessageBoxResult.Yes)
                                {
                                    // Tidy up the data.
                                    InputEntryValue ievZero = new InputEntryValue(
                                        0, InputEntryStatus.Cleaned);
                                    // On Yes the question takes zero with Cleaned status and no
                                    // data-log item, and the record is flagged as updated. The
                                    // list row and CheckRecord come after this write, so both the
                                    // screen and the check results see the cleared record.
                                    iei.ReplaceQuestionValue(0, ievZero.Ies, 
                                        ievZero.ObjectValue);
                                    iei.dlit = DataLogItemTypes.None;
                                    iriCurrent.HasBeenUpdated = true;

                                    // Update the screen.
                                    foreach (ListViewContent lvc in this.listViewEntries.Items)
                                    {
                                        if (lvc.Name == entry.Name)
                                        {
                                            // The row gets the cleared value as text, and the loop
                                            // stops at the first row with the entry's name.
                                            lvc.Value = DataConvert.ObjValueToString(
                                                ievZero.ObjectValue, entry, true, false);
                                            break;
                                        }
                                    }

                                    // Now that the record has changed, re-test it.
                                    CheckRecord();
                                }
                            }

                            // Get it highlighted on the screen list because hidden
                            // entries are not highlighted from the Check() results.
                            foreach (ListViewContent lvc in this.listViewEntries.Items)
                            {
                                if (lvc.Name == entry.Name)
                                {
                                    // SetEntryListColour colours the row for this random position;
                                    // the entry still ends with No.
                                    SetEntryListColour(indexRandomShowingNow, entry, lvc);
                                    break;
                                }
                            }

                            // It is filtered and has now been highlighted.
                            return InputShowEntry.No;
                        }
                        else if (imd == InputMoveDirection.Forwards &&
                           iev.ObjectValue == null && iev.Ies == InputEntryStatus.Skipped)
                        {
                            // Moving forwards from an empty entry and you cannot add the entry 
                            // back in because it is now going to be skipped.
                            MessageBoxResult mbr = MessageBox.Show(question.Name +
                                Environment.NewLine + AllTexts.QUE_Filtered_Was,
                                AllTexts.INF_Banner_Question, MessageBoxButton.YesNo,
                                MessageBoxImage.Question);
                            // Moving forwards past an empty entry whose status is Skipped, the
                            // user is asked. Yes returns Stop; No falls through to the final Yes
                            // and the entry is drawn.
                            if (mbr == MessageBoxResult.Yes)
                            {
                                return InputShowEntry.Stop;
                            }
                        }
                    }
                    else
                    {
                        // With no data column there is no stored value to clear, so a filtered
                        // entry is passed over in either direction.
                        if (this.irb.IsFiltered(irc))
                        {
                            return InputShowEntry.No;
                        }
                    }
                }
            }
            catch (Exception ex2)
            {
                // The error is shown and the method goes on to return Yes, so a check that throws
                // still lets the entry be drawn.
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return InputShowEntry.Yes;
        }

        /// <summary>
        /// Clamps IndexRandomNow into 0..Count-1 of the random list. With 10 entries, -3 becomes 0
        /// and 12 becomes 9. An empty list gives -1 through the upper branch, and nothing happens
        /// when there is no current record.
        /// </summary>
        private void BoundPositionWithinRandom()
        {
            if (this.iriCurrent != null)
            {
                if (this.iriCurrent.IndexRandomNow < 0)
                {
                    this.iriCurrent.IndexRandomNow = 0;
                }
                else if (this.iriCurrent.IndexRandomNow >= this.iwi.IweiListRandomDo.Count)
                {
                    this.iriCurrent.IndexRandomNow = this.iwi.IweiListRandomDo.Count - 1;
                }
            }
        }

        /// <summary>
        /// Clamps the position to the list, then holds it back from places the record has not yet
        /// reached.
        /// </summary>
        private void CorrectPositionInRandom()
        {
            BoundPositionWithinRandom();

            // Two limits apply and only the first that matches is used: a known ZZZEND stops moves
            // past the end reached, otherwise moves are stopped at IndexRandomReached.
            if (this.iriCurrent != null)
            {
                // If the record contains an early ZZZEND and has not been
                // rejected then we do not want to move past it.
                // If you have searched back then you should be able to forward
                // to recover from an accidental ZZZEND.
                if (this.iriCurrent.IndexRandomZZZEND >= 0 &&
                   this.iriCurrent.IndexRandomNow > this.iriCurrent.IndexRandomZZZEND &&
                   this.iriCurrent.IwZZZEND != InputWhyZZZEND.Unknown &&
                   this.iriCurrent.IndexRandomNow > this.iriCurrent.IndexRandomEndReached)
                {
                    // Example: ZZZEND at 5 with a reason set, end reached 5 and a request for 8
                    // gives 5. Without that case, IndexRandomReached 6 and a request for 8 give 6.
                    this.iriCurrent.IndexRandomNow = this.iriCurrent.IndexRandomEndReached;
                }
                else if (this.iriCurrent.IndexRandomNow > this.iriCurrent.IndexRandomReached)
                {
                    // If you go gack to the last validated entry then the form
                    // carries on.
                    this.iriCurrent.IndexRandomNow = this.iriCurrent.IndexRandomReached;
                }
            }
        }

        // This moves to become the specific entry but this entry could be later in the list
        // than the record can be moved to.
        private void MoveDirectToSelected(int indexRandomNew, bool canSkip)
        {
            try
            {
                // The position is set before any clamping, so with canSkip true the caller's index
                // is kept even when it lies beyond the reached point.
                this.iriCurrent.IndexRandomNow = indexRandomNew;

                if (!canSkip)
                {
                    // In case the record is also incomplete.
                    CorrectPositionInRandom();
                }

                // Walks every on-screen entry: the one that had focus is recoloured back, and the
                // one whose random index matches the new position takes focus and gets its
                // buttons. If several match, the last one keeps the focus index.
                if (this.iwi.IweAll != null)
                {
                    int prevIndex = this.indexWhichHasFocusOnScreen;
                    // Reset to -1 so the test after the loop can tell whether any on-screen entry
                    // matched.
                    this.indexWhichHasFocusOnScreen = -1;

                    for (int n = 0; n < this.iwi.IweAll.Count; n++)
                    {
                        InputWindowEntry iwe = this.iwi.IweAll[n];

                        if (n == prevIndex)
                        {
                            SetEntryNameColour(iwe);
                        }

                        if (iwe.IndexRandomEntry == this.iriCurrent.IndexRandomNow)
                        {
                            this.indexWhichHasFocusOnScreen = n;
                            SetFocusToCurrent(InputWhenChecking.Prepare);
                            ShowButtons();
                        }
                    }
                }

                if (this.indexWhichHasFocusOnScreen < 0)
                {
                    // If the entry has been filtered back out, then find one that is showing
                    // starting from this one and going forwards.
                    int indexFilterStart = this.iriCurrent.IndexRandomNow;
                    // A negative position, such as -1 from an empty list or from the caller, is
                    // raised to 0 before FindFirstToShow searches forwards from it.
                    if (indexFilterStart < 0)
                    {
                        indexFilterStart = 0;
                    }

                    this.iriCurrent.IndexRandomNow = FindFirstToShow(indexFilterStart);
                    DrawQuestions(InputMoveDirection.Static, indexFilterStart);
                }
            }
            catch (Exception ex2)
            {
                // The error is shown and the position keeps whatever value it had when the failure
                // happened.
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Draws the entry at the clamped current position when ShouldShowEntry answers Yes; any
        /// other answer hands the move on to MoveBackwards or MoveForwards.
        /// </summary>
        private void MoveToNewEntry(InputMoveDirection imd)
        {
            BoundPositionWithinRandom();

            // Is this the item to show - again in case files or conditions have changed
            // ShouldShowEntry might change the value if it is filtered out.
            InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[this.iriCurrent.IndexRandomNow];
            if (ShouldShowEntry(this.iriCurrent.IndexRandomNow, iwei, imd) ==
               InputShowEntry.Yes)
            {
                DrawQuestions(InputMoveDirection.Static, this.iriCurrent.IndexRandomNow);
                return;
            }

            // MoveBackwards is called directly, while MoveForwards is queued with
            // Dispatcher.BeginInvoke, so it runs after the current call has returned rather than
            // inside it.
            if (imd == InputMoveDirection.Backwards)
            {
                MoveBackwards();
            }
            else
            {
                // Forwards
                this.Dispatcher.BeginInvoke(new Action(MoveForwards));
            }
        }

        // Refresh the entry that was showing in the list and highlight the one showing now.
        private void MoveEntryShowingNow(int WhichInRandomListNow)
        {
            // Nothing is done without a current record or a random list.
            if (this.iriCurrent == null || this.iwi.IweiListRandomDo == null)
            {
                return;
            }

            // IndexRandomNow changes before the ShowEntryList test, so the position moves even
            // when the entry list is hidden and no row is touched.
            int indexRandomPrevious = this.iriCurrent.IndexRandomNow;
            this.iriCurrent.IndexRandomNow = WhichInRandomListNow;
            if (!this.iwo.Ifo.ShowEntryList)
            {
                return;
            }

            try
            {
                // The previous row is restored only when the old position lay inside the list; -1
                // or an index past the end skips this step.
                if (indexRandomPrevious >= 0 &&
                   indexRandomPrevious < this.iwi.IweiListRandomDo.Count)
                {
                    InputWindowEntryInfo iweiPrev = this.iwi.IweiListRandomDo[indexRandomPrevious];
                    if (iweiPrev.ShowEntry)
                    {
                        Entry entryPrev = this.Pdp.Entries[iweiPrev.IndexEntry];

                        foreach (ListViewContent lvc in this.lvcs)
                        {
                            if (lvc.Name == entryPrev.Name)
                            {
                                SetEntryListColour(indexRandomPrevious, entryPrev, lvc);

                                // A column index of zero or more gives the row its value text from
                                // DataCountPlusString; a negative index leaves the row's value
                                // empty.
                                int whichInData = this.irb.ColumnsInData[iweiPrev.IndexEntry];
                                string strData = "";
                                if (whichInData >= 0)
                                {
                                    InputEntryValue iev = this.iriCurrent.IeiDataValues[whichInData].ievCurrent;
                                    strData = DataCountPlusString(iev, entryPrev, iweiPrev.IndexEntry);
                                }

                                lvc.Value = strData;
                                // Refresh redraws the list so the changed Value appears; the loop
                                // stops at the first row with the entry's name.
                                this.listViewEntries.Items.Refresh();
                                break;
                            }
                        }
                    }
                }

                // The row for the new position gets the HighLight background and foreground and is
                // scrolled into view; a negative position highlights nothing.
                if (this.iriCurrent.IndexRandomNow >= 0)
                {
                    InputWindowEntryInfo iweiNow = this.iwi.IweiListRandomDo[this.iriCurrent.IndexRandomNow];
                    if (iweiNow.ShowEntry)
                    {
                        Entry entryNow = this.Pdp.Entries[iweiNow.IndexEntry];

                        foreach (ListViewContent lvc in this.lvcs)
                        {
                            if (string.Compare(lvc.Name, entryNow.Name) == 0)
                            {
                                lvc.Background = "HighLight";
                                lvc.Foreground = "HighLight";
                                this.listViewEntries.ScrollIntoView(lvc);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Puts the stored current value of a shown entry into its list row and recolours the row
        /// for its random position; hidden entries, and entries with no row of that name, are left
        /// alone.
        /// </summary>
        private void ShowValueInList(InputWindowEntry iwe)
        {
            InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[iwe.IndexRandomEntry];
            if (iwei.ShowEntry)
            {
                Entry entry = this.Pdp.Entries[iwei.IndexEntry];

                foreach (ListViewContent lvc in this.lvcs)
                {
                    if (lvc.Name == entry.Name)
                    {
                        SetEntryListColour(iwe.IndexRandomEntry, entry, lvc);

                        int whichInData = this.irb.ColumnsInData[iwei.IndexEntry];
                        string strData = "";
                        if (whichInData >= 0)
                        {
                            InputEntryValue iev = this.iriCurrent.IeiDataValues[whichInData].ievCurrent;
                            strData = DataCountPlusString(iev, entry, iwei.IndexEntry);
                        }

                        lvc.Value = strData;
                        this.listViewEntries.Items.Refresh();
                        break;
                    }
                }
            }
        }

        // Replace the value bu show it as the new value in the listview.
        private void ShowNewValueInList(InputWindowEntry iwe)
        {
            // Unlike ShowValueInList, this shows IevNew, the value being entered, without looking
            // up the data column and without changing the row's colour.
            InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[iwe.IndexRandomEntry];
            if (iwei.ShowEntry)
            {
                Entry entry = this.Pdp.Entries[iwei.IndexEntry];

                foreach (ListViewContent lvc in this.lvcs)
                {
                    if (lvc.Name == entry.Name)
                    {
                        lvc.Value = DataCountPlusString(iwe.IevNew, entry, iwei.IndexEntry);
                        this.listViewEntries.Items.Refresh();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the list text for a value. A null value gives the entry's empty text. With
        /// ShowResponseText off, a Single answer shows its code and a Multi answer its codes: for
        /// [2, 5, 7] the loop builds " 2 5 7" and the result is "{x3} 2 5 7", while [4] gives "4"
        /// after TrimStart. Other answer types, and every type with ShowResponseText on, go through
        /// DataValueToString.
        /// </summary>
        private string DataCountPlusString(InputEntryValue iev, Entry entry, int IndexEntry)
        {
            if (iev.ObjectValue == null)
            {
                return DataConvert.EmptyObjToString(entry);
            }

            string strValue;
            if (!this.iwo.Ifo.ShowResponseText)
            {
                // Restricted to numbers and counting.
                if (entry.AnswerType == AnswerType.Single)
                {
                    // The cast needs the stored value to be a boxed int; the digits use the
                    // current culture.
                    return ((int)iev.ObjectValue).ToString(CultureInfo.CurrentCulture);
                }
                else if (entry.AnswerType == AnswerType.Multi)
                {
                    int[] iarray = (int[])iev.ObjectValue;
                    string strNumbers = "";
                    foreach (int i in iarray)
                    {
                        strNumbers += " " + i.ToString(CultureInfo.CurrentCulture);
                    }
                    if (iarray != null && iarray.Length > 1)
                    {
                        return "{x" + iarray.Length.ToString(CultureInfo.CurrentCulture) + "}" +
                           strNumbers;
                    }
                    return strNumbers.TrimStart();
                }
            }

            strValue = DataConvert.DataValueToString(iev, entry);
            // With response text on, a Multi value of three codes gets "{x3} " in front of the
            // converted text, so the count shows in both modes.
            if (entry.AnswerType == AnswerType.Multi)
            {
                int[] iarray2 = (int[])iev.ObjectValue;
                if (iarray2 != null && iarray2.Length > 1)
                {
                    strValue = "{x" + iarray2.Length.ToString() + "} " + strValue;
                }
            }

            // Text holding '[' is passed to CarryForwardText with the current record and the
            // one-based entry number, IndexEntry + 1.
            if (!string.IsNullOrWhiteSpace(strValue) && strValue.Contains('['))
            {
                // Replace the square brackets.
                strValue = this.irb.CarryForwardText(this.iriCurrent, IndexEntry + 1, strValue);
            }

            return strValue;
        }

        // Given the Name of the entry, find it and return this.
        private InputWindowEntryInfo FindInRandomList(string strNameToFind)
        {
            // In iwi.IweiListRandomDo
            for (int n = 0; n < this.iwi.IweiListRandomDo.Count; n++)
            {
                InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[n];

                // Names are compared ignoring case and the first match in random order is
                // returned; null means no entry in the list has that name.
                int compare = string.Compare(this.Pdp.Entries[iwei.IndexEntry].Name,
                   strNameToFind, true);
                if (compare == 0)
                {
                    return iwei;
                }
            }
            return null;
        }

        // These are the ZZZ that will show up on the input side.
        private void DoZZZStart(Entry entryZZZ, InputWindowEntryInfo iwei)
        {
            // The first six letters of the upper-cased name choose the action, so a longer name
            // beginning ZZZSEQ acts as ZZZSEQ; names shorter than six letters do nothing.
            try
            {
                if (entryZZZ.Name.Length < 6)
                {
                    return;
                }

                string strZZZ = entryZZZ.Name.ToUpper();
                string strTest = strZZZ.Substring(0, 6);

                // Find the one that contains it in data.
                int whichInData = this.irb.ColumnsInData[iwei.IndexEntry];
                // A column index of zero or below means there is no stored value to read or fill.
                if (whichInData <= 0)
                {
                    return;
                }

                InputEntryInfo iei = this.iriCurrent.IeiDataValues[whichInData];
                InputEntryValue iev = iei.ievCurrent;
                // A value already stored is read back into the record's state; an empty one is
                // filled with a value for the start of the record instead.
                if (iev.ObjectValue != null)
                {
                    // The stored name is looked up in the random list without a break, so when
                    // several entries match, the last one sets the reached points.
                    if (strTest == "ZZZLQN")
                    {
                        // Get the entry and ALL the entries that go before it.
                        if (this.iwi.IweiListRandomDo != null)
                        {
                            string strLQN = (string)iev.ObjectValue;

                            // Find which index this search is pointing to.
                            for (int n = 0; n < this.iwi.IweiListRandomDo.Count; n++)
                            {
                                InputWindowEntryInfo iweiPrev = this.iwi.IweiListRandomDo[n];
                                int compare = string.Compare(this.Pdp.Entries[iweiPrev.IndexEntry].Name,
                                   strLQN, true);
                                if (compare == 0)
                                {
                                    this.iriCurrent.IndexRandomReachedLQN = n;

                                    // Need to go past this point as the number will not
                                    // be a validated number.
                                    // But it must not go past the last entry in the list.
                                    this.iriCurrent.IndexRandomReached = n;
                                    // Example: a match at position 3 of 10 entries sets
                                    // IndexRandomReached to 4 and marks positions 0 to 4 as
                                    // reached; a match at 9, the last position, leaves it at 9.
                                    if (n < this.iwi.IweiListRandomDo.Count - 1)
                                    {
                                        this.iriCurrent.IndexRandomReached++;
                                    }

                                    // Show these as being reached so that no ZZZEND is possible.
                                    for (int i = 0; i <= this.iriCurrent.IndexRandomReached; i++)
                                    {
                                        SetEntryReached(i);
                                    }
                                }
                            }
                        }
                    }
                    else if (strZZZ == "ZZZRAN")
                    {
                        // This will have been saved in the past so we are not
                        // randomising from the clock time twice in a row.
                        this.iriCurrent.SeedToUse = HandleRandom.GetValueFrom8Hex(
                           (string)iev.ObjectValue);
                    }
                    else if (strZZZ == "ZZZVFC")
                    {
                        if (iev.ObjectValue != null)
                        {
                            // The stored count is unboxed as a long and then narrowed to int for
                            // VerifyChangesMade.
                            this.iriCurrent.VerifyChangesMade = (int)(long)iev.ObjectValue;
                        }
                    }
                }
                else
                {
                    // Fill it with the constant value we want.
                    bool bReplace = false;
                    object val = null;
                    // ZZZSEQ takes the current serialNow as its value.
                    if (strTest == "ZZZSEQ")
                    {
                        val = this.serialNow;
                        bReplace = true;
                    }
                    else if (strTest == "ZZZRAN")
                    {
                        // The seed is stored as eight upper-case hexadecimal digits, so 255 is
                        // written as "000000FF".
                        int iNewSeed = HandleRandom.GetNewSeed();
                        if (iNewSeed == 0)
                        {
                            MessageBox.Show(AllTexts.ERR_RandomEntry_Value,
                                AllTexts.INF_Banner_Request, MessageBoxButton.OK,
                                MessageBoxImage.Error);
                            iNewSeed = new DateTime().Millisecond + 2;
                        }

                        // Only an entry named exactly ZZZRAN, in any case, sets the record's seed;
                        // a longer name starting with ZZZRAN still stores a new seed value but
                        // leaves SeedToUse unchanged.
                        if (strZZZ == "ZZZRAN")
                        {
                            this.iriCurrent.SeedToUse = iNewSeed;
                        }

                        val = iNewSeed.ToString("X8");
                        bReplace = true;
                    }
                    else if (strTest == "ZZZCNS")
                    {
                        // ZZZCNS, ZZZUNS, ZZZDTS and ZZZTMS copy the machine name, user name,
                        // start date and start time held in Isd.
                        val = this.iwo.Isd.StrMachineName;
                        bReplace = true;
                    }
                    else if (strTest == "ZZZUNS")
                    {
                        val = this.iwo.Isd.StrUserName;
                        bReplace = true;
                    }
                    else if (strTest == "ZZZDTS")
                    {
                        val = this.iwo.Isd.DtAtStartup;
                        bReplace = true;
                    }
                    else if (strTest == "ZZZTMS")
                    {
                        val = this.iwo.Isd.TmAtStartup;
                        bReplace = true;
                    }
                    else if (strTest == "ZZZGNS")
                    {
                        // The location entries are filled only when GetCoordinatesStart returns
                        // true; otherwise the entry stays empty. Latitude and longitude both come
                        // from the one reading kept in GcAtStart.
                        if (GetCoordinatesStart())
                        {
                            val = this.iriCurrent.GcAtStart.Latitude;
                            bReplace = true;
                        }
                    }
                    else if (strTest == "ZZZGES")
                    {
                        if (GetCoordinatesStart())
                        {
                            val = this.iriCurrent.GcAtStart.Longitude;
                            bReplace = true;
                        }
                    }

                    // Each filled start value is written with SetAsZZZ status and no data-log
                    // item, the record is flagged as updated, and CheckRecord runs so conditions
                    // that depend on the value are tested again.
                    if (bReplace)
                    {
                        iei.ReplaceQuestionValue(0, InputEntryStatus.SetAsZZZ, val);
                        iei.dlit = DataLogItemTypes.None;
                        this.iriCurrent.HasBeenUpdated = true;
                        CheckRecord();
                    }
                }
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        // Returns false if the GPS was meant to be there but failed.
        private bool GetCoordinatesStart()
        {
            // If this is undne more than once, take the original result as it might give
            // a false reading next time.
            if (this.iriCurrent.GcAtStart != null)
            {
                // A reading already held is reused, so a second call cannot replace the first fix
                // and both coordinates stay from the same reading.
                return true;
            }

            System.Device.Location.GeoCoordinateWatcher watcher = null;
            try
            {
                // The watcher asks for high accuracy, and Start(true) suppresses the location
                // permission prompt.
                watcher = new System.Device.Location.GeoCoordinateWatcher(
                  System.Device.Location.GeoPositionAccuracy.High);
                watcher.Start(true);
                do
                {
                    // Each round polls the status twice, one second apart, on the calling thread.
                    // After about two seconds without Ready the user is asked whether to try
                    // again, and No leaves the loop with false.
                    for (int n = 0; n < 2; n++)
                    {
                        if (watcher.Status ==
                           System.Device.Location.GeoPositionStatus.Ready)
                        {
                            // The fix is stored on the record before the watcher is stopped and
                            // disposed.
                            this.iriCurrent.GcAtStart = watcher.Position.Location;
                            watcher.Stop();
                            watcher.Dispose();
                            return true;
                        }
                        System.Threading.Thread.Sleep(1000);
                    }
                } while (MessageBox.Show(AllTexts.QUE_Location_Failed,
                    AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                        MessageBoxResult.Yes);
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message, "GPS: " + AllTexts.INF_Banner_Request, 
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // After a refusal or an error, the watcher is disposed here if it was created, and
            // false is returned.
            if (watcher != null)
            {
                watcher.Dispose();
            }

            return false;
        }

        // These are the ZZZ things that might change as you go
        // but that you want to know about at various times.
        private void DoZZZDuring(Entry entryZZZ, InputWindowEntryInfo iwei)
        {
            try
            {
                string strZZZ = entryZZZ.Name.Substring(0, 6).ToUpper();
                int whichInData = this.irb.ColumnsInData[iwei.IndexEntry];
                if (whichInData <= 0)
                {
                    return;
                }

                InputEntryInfo iei = this.iriCurrent.IeiDataValues[whichInData];

                // ZZZEND ends the filling only in Input mode when the data is not entered from
                // paper. In every mode the method returns here without writing anything itself,
                // because SetZZZEND does that writing.
                if (strZZZ == "ZZZEND")
                {
                    // If you have this Why indictor, you might not have a question that
                    // shows you why the filling stopped.
                    if (this.suid.Imiu == InputModeInUse.Input &&
                       this.iwo.Ifo.Dit != DataInputType.Paper)
                    {
                        this.iriCurrent.IwZZZEND = InputWhyZZZEND.Finished;
                        SetZZZEND();
                    }

                    return;
                }

                // If someone filled it in already with a value, leave it alone.
                if (iei.ievCurrent.ObjectValue != null)
                {
                    return;
                }

                // Reaching here means the entry was empty; an entry that already holds a value
                // returned above and is never overwritten by this method.
                bool bReplace = false;
                object val = null;
                // ZZZCNA uses the machine name kept in Isd, while ZZZUNA below reads
                // Environment.UserName at the moment it runs.
                if (strZZZ == "ZZZCNA")
                {
                    val = this.iwo.Isd.StrMachineName;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZUNA")
                {
                    val = Environment.UserName;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZUSB" || strZZZ.StartsWith("ZZZUSE", StringComparison.OrdinalIgnoreCase))
                {
                    // This is the 'USer Binary'.
                    if (this.suid.Imiu != InputModeInUse.Verify)
                    {
                        // ZZZUSB, any name starting ZZZUSE, and ZZZUSC record the person entering
                        // the data and are skipped in Verify mode; ZZZUSV and ZZZUSW record the
                        // verifier and are filled only in Verify mode.
                        val = (long)this.userNumber;
                        bReplace = true;
                    }
                }
                else if (strZZZ == "ZZZUSC" && this.suid.Imiu != InputModeInUse.Verify)
                {
                    val = this.userName;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZUSV" && this.suid.Imiu == InputModeInUse.Verify)
                {
                    val = (long)this.userNumber;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZUSW" && this.suid.Imiu == InputModeInUse.Verify)
                {
                    val = this.userName;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZYMD")
                {
                    // ZZZYMD stores the full current date and time.
                    val = DateTime.Now;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZHMS")
                {
                    DateTime dtNow = DateTime.Now;
                    // Only the time of day is kept, placed on 1 January of MinimumYear; at
                    // 14:05:09 the value is that date at 14:05:09.
                    val = new DateTime(EntryConstants.MinimumYear, 1, 1, dtNow.Hour, dtNow.Minute, dtNow.Second);
                    bReplace = true;
                }
                else if (strZZZ == "ZZZSEC")
                {
                    // Gives the seconds since the last ZZZSEC stamp, rounded, so 12.6 s gives 13.
                    // The stamp is then reset, and the next ZZZSEC counts from here.
                    val = (long)Math.Round((DateTime.Now - this.iriCurrent.DtLastZZZSEC).TotalSeconds);
                    bReplace = true;
                    this.iriCurrent.DtLastZZZSEC = DateTime.Now;
                }
                else if (strZZZ == "ZZZVER")
                {
                    // Must not give a decimal point to Excel when it is only text.
                    if (entryZZZ.AnswerType == AnswerType.Integer)
                    {
                        // An Integer entry gets the five-digit integer form of the version as a
                        // long; any other answer type gets the full version text.
                        val = (long)EntryConstants.ProgramVersionAsInteger5;
                    }
                    else
                    {
                        val = EntryConstants.ProgramVersionFull;
                    }
                    bReplace = true;
                }

                if (bReplace)
                {
                    iei.ReplaceQuestionValue(0, InputEntryStatus.SetAsZZZ, val);
                    iei.dlit = DataLogItemTypes.None;
                    this.iriCurrent.HasBeenUpdated = true;
                    CheckRecord();
                }
                return;
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return;
        }

        /// <summary>
        /// Writes the end-of-record values. Unlike DoZZZDuring, it does not pass over entries that
        /// already hold a value, so each matching code overwrites what is stored, using the same
        /// write and re-check.
        /// </summary>
        private void DoZZZAtEnd(Entry entryZZZ, InputWindowEntryInfo iwei)
        {
            try
            {
                string strZZZ = entryZZZ.Name.Substring(0, 6).ToUpper();
                int whichInData = this.irb.ColumnsInData[iwei.IndexEntry];
                if (whichInData <= 0)
                {
                    return;
                }

                InputEntryInfo iei = this.iriCurrent.IeiDataValues[whichInData];
                InputEntryValue iev = iei.ievCurrent;

                bool bReplace = false;
                object val = null;
                if (strZZZ == "ZZZKSN")
                {
                    // ZZZKSN, ZZZKSC and ZZZQWA store the numeric keystroke count, the character
                    // keystroke count and the number of questions answered, each as a long.
                    val = (long)this.keystrokesNumeric;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZKSC")
                {
                    val = (long)this.keystrokesCharacter;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZQWA")
                {
                    val = (long)this.questionsAnswered;
                    bReplace = true;
                }
                else if (strZZZ == "ZZZLQN")
                {
                    // Is the name of the entry. If this entry does not have a name then 
                    // no more.
                    int SelectedQuestionNumber = 0;
                    // SelectedQuestionNumber is the position of the stored name. It stays 0 when
                    // the value is empty or no name matches, and takes the last match when several
                    // do.
                    if (iev.ObjectValue != null)
                    {
                        string strLQN = (string)iev.ObjectValue;

                        // Find which index this search is pointing to.
                        for (int n = 0; n < this.iwi.IweiListRandomDo.Count; n++)
                        {
                            InputWindowEntryInfo iweiPrev = this.iwi.IweiListRandomDo[n];
                            int compare = string.Compare(this.Pdp.Entries[iweiPrev.IndexEntry].Name,
                               strLQN, true);
                            if (compare == 0)
                            {
                                SelectedQuestionNumber = n;
                            }
                        }
                    }


                    // The name is replaced only when the reached-LQN position lies past that
                    // position. Example: stored name at 4, IndexRandomReachedLQN 7 and
                    // IndexRandomReached 12 in a list of 10 clamp to 9, and the name of the entry
                    // at 9 is stored.
                    if (this.iriCurrent.IndexRandomReachedLQN > SelectedQuestionNumber)
                    {
                        int whichReached = this.iriCurrent.IndexRandomReached;
                        if (whichReached >= this.iwi.IweiListRandomDo.Count)
                        {
                            whichReached = this.iwi.IweiListRandomDo.Count - 1;
                        }

                        if (whichReached < 0)
                        {
                            whichReached = 0;
                        }

                        InputWindowEntryInfo iweiLast = this.iwi.IweiListRandomDo[whichReached];
                        val = this.Pdp.Entries[iweiLast.IndexEntry].Name;
                        bReplace = true;
                    }
                }
                else if (strZZZ == "ZZZQFE")
                {
                    // ZZZQFE gets the name of the entry at IndexRandomClosedQFE; a negative index
                    // leaves the value as it was.
                    if (this.iriCurrent.IndexRandomClosedQFE >= 0)
                    {
                        InputWindowEntryInfo iweiLast = this.iwi.IweiListRandomDo[this.iriCurrent.IndexRandomClosedQFE];
                        val = this.Pdp.Entries[iweiLast.IndexEntry].Name;
                        bReplace = true;
                    }
                }
                else if (strZZZ == "ZZZSIT")
                {
                    // Time in the serial builds up: the stored seconds, which must be a boxed
                    // long, plus the rounded seconds since DtStartSerial. 120 stored plus 45.4 s
                    // gives 165.
                    long lTime = 0;
                    if (iev.ObjectValue != null)
                    {
                        lTime = (long)iev.ObjectValue;
                    }

                    TimeSpan ts = DateTime.Now - this.iriCurrent.DtStartSerial;
                    val = lTime + (long)Math.Round(ts.TotalSeconds);
                    bReplace = true;
                }
                else if (strZZZ == "ZZZSTU")
                {
                    // The study name is written only when one is set.
                    if (this.Pdp.strStudyName != null)
                    {
                        val = this.Pdp.strStudyName;
                        bReplace = true;
                    }
                }
                else if (this.suid.Imiu == InputModeInUse.Verify &&
                   strZZZ == "ZZZUNV")
                {
                    // Only in Verify mode are ZZZUNV, ZZZUSV, ZZZUSW and ZZZVFC written, taking
                    // Isd's user name, userNumber, userName and VerifyChangesMade in turn.
                    val = this.iwo.Isd.StrUserName;
                    bReplace = true;
                }
                else if (this.suid.Imiu == InputModeInUse.Verify &&
                   strZZZ == "ZZZUSV")
                {
                    val = (long)this.userNumber;
                    bReplace = true;
                }
                else if (this.suid.Imiu == InputModeInUse.Verify &&
                   strZZZ == "ZZZUSW")
                {
                    val = this.userName;
                    bReplace = true;
                }
                else if (this.suid.Imiu == InputModeInUse.Verify &&
                   strZZZ == "ZZZVFC")
                {
                    val = this.iriCurrent.VerifyChangesMade;
                    bReplace = true;
                }

                if (bReplace)
                {
                    iei.ReplaceQuestionValue(0, InputEntryStatus.SetAsZZZ, val);
                    iei.dlit = DataLogItemTypes.None;
                    this.iriCurrent.HasBeenUpdated = true;
                    CheckRecord();
                }
                return;
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return;
        }

        /// <summary>
        /// Marks the record as ended at IndexRandomZZZEND. It stores the reason code in that
        /// entry's column if the column is empty, re-checks the record, moves the list highlight
        /// there and records the position as the end reached. CorrectPositionInRandom then uses
        /// that end to stop forward moves past it.
        /// </summary>
        private void SetZZZEND()
        {
            int whichAtEnd = this.iriCurrent.IndexRandomZZZEND;
            // A ZZZEND at position 0, or none at all (a negative index), does nothing.
            if (whichAtEnd <= 0)
            {
                return;
            }

            if (this.suid.Imiu == InputModeInUse.Verify)
            {
                // This is the same entry so don't overwrite it.
                return;
            }

            try
            {
                // A Finished reason also moves the LQN reach point to the ZZZEND position.
                if (this.iriCurrent.IwZZZEND == InputWhyZZZEND.Finished)
                {
                    this.iriCurrent.IndexRandomReachedLQN = whichAtEnd;
                }

                InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[whichAtEnd];

                // Find the column it is.
                int whichInData = this.irb.ColumnsInData[iwei.IndexEntry];
                if (whichInData <= 0)
                {
                    return;
                }

                InputEntryInfo iei = this.iriCurrent.IeiDataValues[whichInData];
                if (iei.ievCurrent.ObjectValue == null)
                {
                    // The value is the integer of the InputWhyZZZEND reason; a value already
                    // stored is kept.
                    iei.ReplaceQuestionValue(0, InputEntryStatus.SetAsZZZ, (int)this.iriCurrent.IwZZZEND);
                    iei.dlit = DataLogItemTypes.None;
                    this.iriCurrent.HasBeenUpdated = true;
                }

                // Update the record for all that.
                CheckRecord();

                // How it says why it has finished.
                MoveEntryShowingNow(whichAtEnd);

                // This is set last, after the list has moved, so if an earlier step throws, the
                // end reached is not changed.
                this.iriCurrent.IndexRandomEndReached = whichAtEnd;
            }
            catch (Exception ex2)
            {
                MessageBox.Show(ex2.Message, AllTexts.INF_Banner_Request,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
