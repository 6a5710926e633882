/*
 * Lays out one page of entries in the input window and moves the user through the randomised entry
 * order, keeping three shared sets of indexes in step: iriCurrent.IndexRandomNow (the position in
 * iwi.IweiListRandomDo), indexWhichHasFocusOnScreen (the position among the drawn entries in
 * iwi.IweAll), and the reached marks on iriCurrent. DrawQuestions starts at IndexRandomNow and
 * adds entries until it is stopped by a page-break rule, a hold filter, lack of height or the end
 * of the record, and it uses FirstOnScreen flags to mark where pages begin. MoveForwards,
 * MoveToEmpty and MoveBackwards first move focus within the drawn page, and they call
 * DrawQuestions only when focus leaves that page; MoveBackwards uses FindFirstToShow and the
 * FirstOnScreen flags to redraw a whole earlier page. CheckHoldFilter can open a modal hold dialog
 * whose answer continues, steps back, or jumps straight to a chosen entry. CompletedEntry queues
 * the next move on the dispatcher once an answer is accepted.
 */
using Microsoft.Win32;
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Schema;

using D = System.Drawing;


namespace VeldaTro.Britenix.Program
{
    public partial class WpfInputMain : Window
    {
        #region Drawing Follow Me Questions

        // This routine goes through the window entries and adds items to the screen.
        // It also records which entry is first on each page and thus which page we are moving to when tracking
        // backwards or forwards.

        #region DrawQuestions

        // The returned value only be true to tell the user to continue after reaching the end.
        // Returns false if the show this again
        private bool DrawQuestions(InputMoveDirection imd, int IndexRandomToShow)
        {
            // The flag is cleared on every return path here except the DirectTo return below; in
            // that case CheckHoldFilter has already cleared it before jumping.
            drawInProgress = true;

            // Reset before drawing so that the first entry actually shown in this pass can be
            // recorded further down; it stays -1 if nothing is shown.
            iriCurrent.IndexRandomFirstShowing = -1;
            try
            {
                ClearForDrawQuestions();

                // With no window info or no record there is nothing to draw; returning true stops
                // the redraw loop in MoveBackwards from stepping further.
                if (iwi == null || iriCurrent == null)
                {
                    drawInProgress = false;
                    return true;
                }
                // The NumLock warning indicator is visible only while NumLock is off.
                if (Keyboard.IsKeyToggled(Key.NumLock))
                {
                    toolStatusNumlock.Visibility = Visibility.Collapsed;
                }
                else
                {
                    toolStatusNumlock.Visibility = Visibility.Visible;
                }

                // Drawing starts at the current position; a negative position is clamped to 0 on
                // the first pass.
                int indexRandom = iriCurrent.IndexRandomNow;

                while (indexRandom < iwi.IweiListRandomDo.Count)
                {
                    if (indexRandom < 0)
                    {
                        indexRandom = 0;
                    }
                    InputWindowEntryInfo iwei = iwi.IweiListRandomDo[indexRandom];
                    // Cleared on each entry visited so that the flags reflect only this drawing;
                    // the first drawn entry and the entry where drawing stops are flagged again
                    // later.
                    iwei.FirstOnScreen = false;

                    Entry entry = Pdp.Entries[iwei.IndexEntry];

                    // ColumnsInData maps an entry to its column in the results table; a value of 0
                    // or less means there is no stored value, so iev stays null.
                    int IndexInResultsTable = irb.ColumnsInData[iwei.IndexEntry];

                    InputEntryValue iev = null;
                    if (IndexInResultsTable > 0)
                    {
                        iev = iriCurrent.IeiDataValues[IndexInResultsTable].ievCurrent;
                    }

                    // are we dropping to a ZZZ, no more text boxes appear
                    // because the record has terminated.
                    if (entry.IsZZZ && !entry.IsObsoleteZZZType)
                    {
                        // A ZZZ end marker ends the page when entries are already drawn;
                        // DoZZZDuring runs only when the marker is met before anything is drawn.
                        if (iwi.IweAll.Count > 0)
                        {
                            break;
                        }
                        DoZZZDuring(entry, iwei);
                    }

                    // Is this a new page and we filled previous page then stop
                    if (iwi.IweAll.Count > 0 && iwei.ShowEntry)
                    {
                        // When any of these checks is true, the current entry must begin a new
                        // page: it is left undrawn, and after the loop it is flagged FirstOnScreen
                        // as the start of the next page.
                        if (InputTools.CarryForwardCheck(iwi, indexRandom))
                        {
                            break;
                        }

                        if (InputTools.FilterUsedCheck(iwi, indexRandom))
                        {
                            break;
                        }

                        if (entry.EntryType == EntryTypes.Question)
                        {
                            if (entry.AnswerType == AnswerType.None)
                            {
                                // A question with no answer type that needs an image also starts
                                // its own page.
                                if (iwei.NeedsImage)
                                {
                                    break;
                                }
                            }
                            if (InputTools.PreSelectCheck(iwi, indexRandom))
                            {
                                break;
                            }
                        }
                        else if (entry.EntryType == EntryTypes.Variable)
                        {
                            if (InputTools.VariableRefersCheck(iwi, indexRandom))
                            {
                                break;
                            }
                        }
                        else if (entry.EntryType == EntryTypes.Filter)
                        {
                            if (InputTools.FilterRefersCheck(iwi, indexRandom))
                            {
                                break;
                            }
                        }
                    }

                    // careful we only want questions, filter holds affect whether to proceed, but don't get drawn.
                    if (entry.EntryType == EntryTypes.Filter && ((FilterEntry)entry).FilterEntryType == FilterEntryTypes.Hold)
                    {
                        // Even if the entry is SHOW:NO / HIDDEN it can be forced because it is a Selected answer
                        if (iwi.IweAll.Count > 0)
                        {
                            // A hold filter has to open a page, so meeting one after other entries
                            // are drawn ends this page.
                            break;
                        }
                        // Holds are evaluated only when not moving backwards; a backwards draw
                        // passes over them without opening the dialog.
                        if (imd != InputMoveDirection.Backwards)
                        {
                            WpfInputHold.InputHoldResult ihr = CheckHoldFilter(iwei, iev);

                            // Forward skips the hold, advances the reached marks from
                            // IndexRandomNow rather than from the local index, and restarts the
                            // page from the following entry on an emptied grid.
                            if (ihr == WpfInputHold.InputHoldResult.Forward)
                            {
                                indexRandom++;
                                MoveReached();
                                ClearForDrawQuestions();
                                continue;
                            }
                            // Reset discards this page, MoveBackwards redraws from an earlier
                            // position, and this loop stops.
                            if (ihr == WpfInputHold.InputHoldResult.Reset)
                            {
                                ClearForDrawQuestions();
                                MoveBackwards();
                                break;
                            }
                            // DirectTo is returned only after CheckHoldFilter has jumped and
                            // cleared drawInProgress, so this draw ends at once with true.
                            if (ihr == WpfInputHold.InputHoldResult.DirectTo)
                            {
                                return true;
                            }
                        }
                    }

                    InputShowEntry ise = ShouldShowEntry(indexRandom, iwei, InputMoveDirection.Forwards);
                    if (ise == InputShowEntry.Yes)
                    {
                        // Normal Entry (when we still have space onscreen)
                        // might be a hidden output that is forced visible
                        double HeightToCheck = GridForQuestions.ActualHeight - usedHeightSoFar;

                        if (iwi.IweAll.Count == 0)
                        {
                            // The first entry drawn becomes the current position.
                            MoveEntryShowingNow(indexRandom);
                        }
                        else
                        {
                            // Once entries are drawn, less than 20 units of free height ends the
                            // page before this entry.
                            if (HeightToCheck < 20 && iwi.IweAll.Count > 0)
                            {
                                break;
                            }
                        }

                        // Verify mode and the one-question option allow only a single entry per
                        // page.
                        if ((suid.Imiu == InputModeInUse.Verify || suid.Iwo.Ifo.OneQuestionOnScreen) &&
                            iwi.IweAll.Count > 0)
                        {
                            break;  // end of first page
                        }

                        // to be used later for SET forwards and previous question information
                        if (iriCurrent.IndexRandomFirstShowing < 0)
                        {
                            iriCurrent.IndexRandomFirstShowing = indexRandom;
                        }

                        // The current count of drawn entries is passed as the new entry's position
                        // on the screen.
                        InputEntryNeeded ien = ShowAnEntry(iwi.IweAll.Count, HeightToCheck, indexRandom, imd);
                        if (ien == InputEntryNeeded.DoNotShow)
                        {
                            // An entry that is not shown is stepped over; while nothing is drawn
                            // yet, the reached marks still move past it.
                            indexRandom++;
                            if (iwi.IweAll.Count == 0)
                            {
                                MoveReached();
                            }
                            continue;
                        }

                        // A count of 1 means this entry was the first one drawn, so it marks the
                        // start of the page for FindFirstToShow.
                        if (iwi.IweAll.Count == 1)
                        {
                            iwei.FirstOnScreen = true;
                        }

                        if (ien == InputEntryNeeded.StopDrawingHere)
                        {
                            // The index is not advanced here, so this entry is flagged as the next
                            // page's start after the loop, and its value is not shown in the list.
                            break;
                        }

                        // - If entry would not be shown then there would be a blank entry (but we need the preceding one).
                        // - Notice we must have a value added to at least AddIndex entries so that the navigation buttons can work
                        ShowValueInList(iwi.IweAll[iwi.IweAll.Count - 1]);

                        // The height was measured before this entry was added, so a grid that was
                        // nearly full stops after it.
                        if (HeightToCheck < 20)
                        {
                            break;
                        }
                    }
                    indexRandom++;

                    // While a video is showing, the loop stops after a single pass.
                    if (showingVideo)
                    {
                        break;
                    }
                }
                // When nothing could be drawn from the start position, the record has finished; an
                // end reason that is already set is kept.
                if (iwi.IweAll.Count == 0)
                {
                    if (iriCurrent.IwZZZEND == InputWhyZZZEND.Unknown)
                    {
                        iriCurrent.IwZZZEND = InputWhyZZZEND.Finished;
                    }
                    EndOfRecord();
                }
                else
                {
                    if (indexRandom < iwi.IweiListRandomDo.Count)
                    {
                        // Flags the entry where the loop stopped as the start of the following
                        // page, which gives FindFirstToShow a page boundary to walk back to.
                        iwi.IweiListRandomDo[indexRandom].FirstOnScreen = true;
                    }

                    // If the IndexRandomNow is after all of the items on screen, and subsequently
                    // we hide the last good entry on screen, then move backwards should go past it.
                    bool foundIndexOnScreen = false;
                    // Focus goes to the first drawn entry at or after the target. For example,
                    // drawn entries at random indexes 4, 5 and 7 with a target of 6 put focus on
                    // screen index 2.
                    for (int i = 0; i < iwi.IweAll.Count; i++)
                    {
                        if (iwi.IweAll[i].IndexRandomEntry >= IndexRandomToShow)
                        {
                            foundIndexOnScreen = true;
                            indexWhichHasFocusOnScreen = i;
                            break;
                        }
                    }
                    if (!foundIndexOnScreen)
                    {
                        // The target lies past this page while moving backwards. IndexRandomNow is
                        // set to one before the stop point; the loop in MoveBackwards then
                        // increments it and draws the next page, and this repeats until the target
                        // is drawn.
                        if (imd == InputMoveDirection.Backwards)
                        {
                            // ok we decremented the index Now so that we check all backwards from this point properly
                            iriCurrent.IndexRandomNow = indexRandom - 1;
                            drawInProgress = false;
                            return false;
                        }
                        else
                        {
                            // When moving forwards, focus rests on the last drawn entry.
                            indexWhichHasFocusOnScreen = iwi.IweAll.Count - 1;
                        }
                    }
                    DrawFinished();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported in a dialog, and the method still clears the flag and
                // returns true.
                System.Windows.MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            drawInProgress = false;
            return true;
        }

        #endregion DrawQuestions

        public void DrawFinished()
        {
            // Runs after a page is drawn: it prepares the focused entry, then refreshes the
            // navigation buttons.
            SetFocusToCurrent(InputWhenChecking.Prepare);
            ShowButtons();
        }

        #endregion Drawing Questions

        #region Helper functions

        // during the drawquestions if a variable or selected filter then require extra wpf to show
        private WpfInputHold.InputHoldResult CheckHoldFilter(InputWindowEntryInfo iwei, InputEntryValue iev)
        {
            // The entry is cast to FilterEntry; both callers shown check for a hold filter before
            // calling.
            Entry entry = Pdp.Entries[iwei.IndexEntry];
            FilterEntry fe = (FilterEntry)entry;

            // The hold opens only when its stored value is true, meaning it was pre-selected;
            // otherwise Forward is returned and the hold is passed over.
            if (iev.ObjectValue != null && (bool)iev.ObjectValue == true)
            {
                // it has been pre-selected 
                bool foundInSelected = true;
                // When SelectedOnly is set, the hold must also match an entry in iwo.EcToTest by
                // name, ignoring case.
                if (iwo.SelectedOnly)
                {
                    foundInSelected = false;
                    foreach (Entry eSel in iwo.EcToTest)
                    {
                        if (String.Compare(eSel.Name, entry.Name, true) == 0)
                        {
                            foundInSelected = true;
                            break;
                        }
                    }
                }
                if (foundInSelected)
                {
                    // The dialog is modal and owned by this window. Its ihr field holds the user's
                    // choice after it closes, and wpfIH remains in the field so that MoveToEmpty
                    // can read selectedEntryBase1.
                    wpfIH = new WpfInputHold(psMain, irb, iwei, iwi, fe)
                    {
                        Owner = this,
                    };
                    wpfIH.ShowDialog();
                    if (wpfIH.ihr == WpfInputHold.InputHoldResult.Forward)
                    {
                        return WpfInputHold.InputHoldResult.Forward;
                    }
                    else if (wpfIH.ihr == WpfInputHold.InputHoldResult.Reset)
                    {
                        return WpfInputHold.InputHoldResult.Reset;
                    }
                    else if (wpfIH.ihr == WpfInputHold.InputHoldResult.DirectTo)
                    {

                        // selectedEntryBase1 is one-based, and a value of 0 or less falls through
                        // to Forward. The search finds the first position in the random order
                        // whose IndexEntry is one less; for example, 5 matches IndexEntry 4. If no
                        // position matches, the jump targets the current position.
                        if (wpfIH.selectedEntryBase1 > 0)
                        {
                            int IndexRandomToGoTo = iriCurrent.IndexRandomNow;
                            for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
                            {
                                if (iwi.IweiListRandomDo[i].IndexEntry ==
                                        wpfIH.selectedEntryBase1 - 1)
                                {
                                    IndexRandomToGoTo = i;
                                    break;
                                }
                            }
                            MoveDirectToSelected(IndexRandomToGoTo, false);
                            // DrawQuestions returns straight away on DirectTo, so the flag is
                            // cleared here.
                            drawInProgress = false;
                            return WpfInputHold.InputHoldResult.DirectTo;
                        }
                    }
                }
            }
            // An unselected hold, a hold not in the selected list, or any other dialog result lets
            // the caller continue past the hold.
            return WpfInputHold.InputHoldResult.Forward;
        }

        private void CompletedEntry(bool UsedEnterKey, bool MoveOn)
        {
            // Called when an answer is finished: it records that data changed, then either ends
            // video playback or checks the answer and moves on.
            NoteDataChanged();

            if (showingVideo)
            {
                // While a video plays, the move is stored in imdVideo and stopping the media ends
                // this call; the Enter key means the next empty entry.
                if (UsedEnterKey)
                {
                    imdVideo = InputMoveDirection.NextEmpty;
                }
                else
                {
                    imdVideo = InputMoveDirection.Forwards;
                }
                WpfCMS.StopMedia();
                return;
            }

            // SetFocusToCurrent with Leaving returns false for an answer that cannot be left yet,
            // and that case only beeps.
            if (SetFocusToCurrent(InputWhenChecking.Leaving))
            {
                // CAPI input always moves on after an accepted answer; other input types move on
                // only when MoveOn is set.
                if (MoveOn || iwo.Ifo.Dit == DataInputType.CAPI)
                {
                    if (UsedEnterKey)
                    {
                        // BeginInvoke queues the move to run after the current input event has
                        // been handled, not inside it.
                        this.Dispatcher.BeginInvoke(new Action(MoveToEmpty));
                    }
                    else
                    {
                        this.Dispatcher.BeginInvoke(new Action(MoveForwards));
                    }
                }
            }
            else
            {
                System.Media.SystemSounds.Beep.Play();
            }
        }

        #endregion Helper functions
        #region Moving Through Q list

        private int GetOnScreenReached()
        {
            // Walks the drawn entries in order. Each entry with status OK becomes the current
            // position and has its name colour set, but the reached marks advance only until the
            // first entry that is not OK. Returns that entry's screen index, or the drawn count if
            // all are OK. For example, statuses OK, not OK, OK return 1, call MoveReached for
            // entry 0 only, and leave IndexRandomNow at the third entry.
            int IndexAtStart = indexWhichHasFocusOnScreen;
            int indexFirstSkipped = iwi.IweAll.Count;
            for (int i = 0; i < iwi.IweAll.Count; i++)
            {
                InputWindowEntry iwe = iwi.IweAll[i];
                if (iwi.IweiListRandomDo[iwe.IndexRandomEntry].Iess == InputEntryShowingStatus.OK)
                {
                    iriCurrent.IndexRandomNow = iwe.IndexRandomEntry;
                    // Focus is moved past the entry while it is coloured, then restored to its
                    // starting value after the loop.
                    indexWhichHasFocusOnScreen = i + 1;

                    SetEntryNameColour(iwe);
                    if (indexFirstSkipped == iwi.IweAll.Count)
                    {
                        MoveReached();
                    }
                }
                else if (indexFirstSkipped == iwi.IweAll.Count)
                {
                    indexFirstSkipped = i;
                }
            }
            indexWhichHasFocusOnScreen = IndexAtStart;
            return indexFirstSkipped;

        }

        private void MoveReached()
        {
            // Advances the progress marks from IndexRandomNow. A position after the ZZZEND marker
            // pushes IndexRandomEndReached; a position before it, or any position when there is no
            // marker (a negative value), pushes IndexRandomReached; at the marker itself nothing
            // changes. The marks only grow and are held one past the position: Now 7 with Reached
            // 5 gives Reached 8, and the entry at position 8 is flagged as reached.
            if (iriCurrent != null)
            {
                try
                {
                    if (iriCurrent.IndexRandomZZZEND >= 0 && iriCurrent.IndexRandomNow > iriCurrent.IndexRandomZZZEND)
                    {
                        if (iriCurrent.IndexRandomNow >= iriCurrent.IndexRandomEndReached)
                        {
                            iriCurrent.IndexRandomEndReached = iriCurrent.IndexRandomNow + 1;
                            SetEntryReached(iriCurrent.IndexRandomEndReached);
                        }
                    }
                    else if (iriCurrent.IndexRandomZZZEND < 0 || iriCurrent.IndexRandomNow < iriCurrent.IndexRandomZZZEND)
                    {
                        if (iriCurrent.IndexRandomNow >= iriCurrent.IndexRandomReached)
                        {
                            iriCurrent.IndexRandomReached = iriCurrent.IndexRandomNow + 1;
                            SetEntryReached(iriCurrent.IndexRandomReached);
                        }

                        if (iriCurrent.IndexRandomNow >= iriCurrent.IndexRandomReachedLQN)
                        {
                            // IndexRandomReachedLQN records the position of the last question that
                            // has an answer type and is not ZZZ; it stores the position itself,
                            // not one past it.
                            InputWindowEntryInfo iwei = iwi.IweiListRandomDo[iriCurrent.IndexRandomNow];
                            Entry e = Pdp.Entries[iwei.IndexEntry];

                            if (e.EntryType == EntryTypes.Question &&
                                    e.AnswerType != AnswerType.None && !e.IsZZZ)
                            {
                                iriCurrent.IndexRandomReachedLQN = iriCurrent.IndexRandomNow;
                            }
                            if (iriCurrent.IndexRandomNow >= iriCurrent.IndexRandomReached)
                            {
                                iriCurrent.IndexRandomReached = iriCurrent.IndexRandomNow + 1;
                                SetEntryReached(iriCurrent.IndexRandomReached);
                            }
                        }

                    }

                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void SetEntryReached(int IndexRandomReached)
        {
            // Positions out of range, entries outside ColumnsInData, and entries with no results
            // column (0 or less) are ignored.
            if (IndexRandomReached >= 0 && IndexRandomReached < iwi.IweiListRandomDo.Count)
            {
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[IndexRandomReached];
                int Index = iwei.IndexEntry;
                if (Index >= 0 && Index < irb.ColumnsInData.Length)
                {
                    int IndexInResultsTable = irb.ColumnsInData[Index];
                    if (IndexInResultsTable > 0)
                    {
                        iriCurrent.ReachedEntry[IndexInResultsTable] = true;
                    }
                }
            }
        }

        private void MoveForwards()
        {
            if (iriCurrent == null)
            {
                return;
            }

            // An answer that fails the leaving check keeps the user on the current entry.
            if (!IsCurrentAnswerOK(InputWhenChecking.Leaving))
            {
                return;
            }

            if (iwi.IweAll != null && iwi.IweAll.Count > 0)
            {
                // Moving on from a preset value accepts it, so its status becomes ManualValue.
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[iriCurrent.IndexRandomNow];
                if (irb.ColumnsInData[iwei.IndexEntry] >= 0)
                {
                    InputEntryInfo iei = iriCurrent.IeiDataValues[irb.ColumnsInData[iwei.IndexEntry]];
                    if (iei != null && iei.ievCurrent != null && iei.ievCurrent.Ies == InputEntryStatus.Preset)
                    {
                        iei.ievCurrent.Ies = InputEntryStatus.ManualValue;
                    }
                }

                // An earlier drawn entry that is not OK takes focus, with a beep, before the user
                // may go further.
                int indexFirstSkipped = GetOnScreenReached();
                if (indexFirstSkipped < indexWhichHasFocusOnScreen)
                {
                    System.Media.SystemSounds.Beep.Play();
                    indexWhichHasFocusOnScreen = indexFirstSkipped;
                    SetFocusToCurrent(InputWhenChecking.Prepare);
                    return;
                }

                // Focus moves down the page, and only leaving the last entry redraws. For example,
                // with three drawn entries and focus 2, focus becomes 3, so IndexRandomNow moves
                // to the last drawn entry and the draw starts one after it.
                indexWhichHasFocusOnScreen++;
                if (indexWhichHasFocusOnScreen < iwi.IweAll.Count)
                {
                    SetFocusToCurrent(InputWhenChecking.Prepare);
                    ShowButtons();
                    return;
                }
                else
                {
                    iriCurrent.IndexRandomNow =
                            iwi.IweAll[iwi.IweAll.Count - 1].IndexRandomEntry;
                }
            }

            if (iriCurrent != null)
            {
                iriCurrent.IndexRandomNow++;

                DrawQuestions(InputMoveDirection.Forwards, iriCurrent.IndexRandomNow);
            }
        }

        private void MoveToEmpty()
        {
            // Works like MoveForwards, but jumps to the next entry that still needs input,
            // searching first on the drawn page and then beyond it.
            if (iriCurrent == null)
            {
                return;
            }

            if (!IsCurrentAnswerOK(InputWhenChecking.Leaving))
            {
                return;
            }

            if (iwi.IweAll != null && iwi.IweAll.Count > 0)
            {
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[iriCurrent.IndexRandomNow];
                if (irb.ColumnsInData[iwei.IndexEntry] >= 0)
                {
                    InputEntryInfo iei = iriCurrent.IeiDataValues[irb.ColumnsInData[iwei.IndexEntry]];
                    if (iei != null && iei.ievCurrent != null && iei.ievCurrent.Ies == InputEntryStatus.Preset)
                    {
                        iei.ievCurrent.Ies = InputEntryStatus.ManualValue;
                    }
                }
                int indexFirstSkipped = GetOnScreenReached();
                if (indexFirstSkipped < indexWhichHasFocusOnScreen)
                {
                    System.Media.SystemSounds.Beep.Play();
                    indexWhichHasFocusOnScreen = indexFirstSkipped;
                    SetFocusToCurrent(InputWhenChecking.Prepare);
                    return;
                }
                // Verify mode skips the on-page search and only searches beyond the page.
                if (suid.Imiu != InputModeInUse.Verify)
                {
                    while (++indexWhichHasFocusOnScreen < iwi.IweAll.Count)
                    {
                        InputWindowEntry iwe = iwi.IweAll[indexWhichHasFocusOnScreen];
                        InputWindowEntryInfo iweInfo = iwi.IweiListRandomDo[iwe.IndexRandomEntry];
                        // Entries with no results column are passed over on the screen.
                        if (irb.ColumnsInData[iweInfo.IndexEntry] != 0)
                        {
                            InputEntryInfo ieiInfo = iriCurrent.IeiDataValues[irb.ColumnsInData[iweInfo.IndexEntry]];
                            if (ieiInfo != null && ieiInfo.ievCurrent != null)
                            {
                                // The stopping rules are: Skipped is passed over; Untouched stops
                                // only if it would be shown; a manually set value stops only when
                                // ShouldShowEntry returns Stop; any other status, or missing value
                                // info, stops and takes focus.
                                if (ieiInfo.ievCurrent.Ies == InputEntryStatus.Skipped)
                                {
                                    continue;
                                }

                                InputShowEntry ise = ShouldShowEntry(iwe.IndexRandomEntry, iweInfo,
                                                                    InputMoveDirection.NextEmpty);

                                if (ieiInfo.ievCurrent.Ies == InputEntryStatus.Untouched)
                                {
                                    if (ise != InputShowEntry.Yes)
                                    {
                                        continue;
                                    }
                                    break;
                                }

                                else if (InputTools.EntryValueManualSet(ieiInfo.ievCurrent.Ies))
                                {
                                    if (ise != InputShowEntry.Stop)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            }

                            SetFocusToCurrent(InputWhenChecking.Prepare);
                            ShowButtons();
                            return;
                        }
                    }
                }
                // No entry on the page qualifies, so the search continues from the last drawn
                // entry.
                iriCurrent.IndexRandomNow = iwi.IweAll[iwi.IweAll.Count - 1].IndexRandomEntry;
            }

            // CheckRecord runs before the search continues past the page.
            CheckRecord();

            // Hold filters met on the way are evaluated just as in drawing, and Skipped, Preset
            // and ZZZ entries are passed over. An entry with no results column stops the scan only
            // if it needs an image. Running off the end leaves IndexRandomNow equal to the list
            // count; that draws nothing and so ends the record.
            while (++iriCurrent.IndexRandomNow < iwi.IweiListRandomDo.Count)
            {
                InputWindowEntryInfo iweiNow = iwi.IweiListRandomDo[iriCurrent.IndexRandomNow];
                int Index = irb.ColumnsInData[iweiNow.IndexEntry];
                if (Index > 0)
                {
                    InputEntryInfo ieiInfo = iriCurrent.IeiDataValues[Index];
                    if (ieiInfo != null && ieiInfo.ievCurrent != null)
                    {
                        InputEntryValue ievNow = ieiInfo.ievCurrent;

                        Entry eNow = Pdp.Entries[iweiNow.IndexEntry];
                        if (eNow.EntryType == EntryTypes.Filter &&
                            ((FilterEntry)eNow).FilterEntryType == FilterEntryTypes.Hold)
                        {
                            WpfInputHold.InputHoldResult ihr = CheckHoldFilter(iweiNow, ievNow);
                            if (ihr == WpfInputHold.InputHoldResult.Forward)
                            {
                                continue;
                            }
                            else if (ihr == WpfInputHold.InputHoldResult.Reset)
                            {
                                // Reset abandons this move and steps back instead.
                                ClearForDrawQuestions();
                                MoveBackwards();
                                return;
                            }
                            else if (ihr == WpfInputHold.InputHoldResult.DirectTo)
                            {
                                if (wpfIH.selectedEntryBase1 > 0)
                                {
                                    int IndexRandomToGoTo = iriCurrent.IndexRandomNow;
                                    for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
                                    {
                                        if (iwi.IweiListRandomDo[i].IndexEntry ==
                                                wpfIH.selectedEntryBase1 - 1)
                                        {
                                            IndexRandomToGoTo = i;
                                            break;
                                        }
                                    }
                                    MoveDirectToSelected(IndexRandomToGoTo, false);
                                    return;
                                }
                                break;
                            }
                        }

                        if (ievNow.Ies != InputEntryStatus.Skipped &&
                                ievNow.Ies != InputEntryStatus.Preset && !eNow.IsZZZ)
                        {
                            InputShowEntry ise = ShouldShowEntry(iriCurrent.IndexRandomNow, iweiNow,
                                                    InputMoveDirection.NextEmpty);
                            if (ievNow.Ies == InputEntryStatus.Untouched)
                            {
                                if (ise != InputShowEntry.Yes)
                                {
                                    continue;
                                }
                            }
                            else if (InputTools.EntryValueManualSet(ievNow.Ies))
                            {
                                if (ise != InputShowEntry.Stop)
                                {
                                    continue;
                                }
                            }
                            break;
                        }
                    }
                }
                else if (iweiNow.NeedsImage)
                {
                    break;
                }
            }

            DrawQuestions(InputMoveDirection.Forwards, iriCurrent.IndexRandomNow);
        }

        private void MoveBackwards()
        {
            // The entry to focus after the redraw; it defaults to the current position.
            int IndexRandomToShow = iriCurrent.IndexRandomNow;

            try
            {
                if (iwi.IweAll != null && iwi.IweAll.Count > 0)
                {
                    // Focus first steps up within the page, and the entry being left is refreshed
                    // in the list.
                    if (indexWhichHasFocusOnScreen >= 0 && indexWhichHasFocusOnScreen < iwi.IweAll.Count)
                    {
                        InputWindowEntry iwe = iwi.IweAll[indexWhichHasFocusOnScreen];
                        indexWhichHasFocusOnScreen--;
                        ShowValueInList(iwe);
                    }
                    if (indexWhichHasFocusOnScreen >= 0 && indexWhichHasFocusOnScreen < iwi.IweAll.Count)
                    {
                        SetFocusToCurrent(InputWhenChecking.Prepare);
                        ShowButtons();
                        ShowInputError("");
                        return;
                    }
                    else
                    {
                        // At the top of the page the search starts before the first drawn entry;
                        // at the very start of the list there is nowhere to go, so focus stays on
                        // the first entry with a beep.
                        int IndexRandomFirst = iwi.IweAll[0].IndexRandomEntry - 1;
                        if (IndexRandomFirst < 0)
                        {
                            System.Media.SystemSounds.Beep.Play();
                            indexWhichHasFocusOnScreen = 0;
                            SetFocusToCurrent(InputWhenChecking.Prepare);
                            ShowButtons();
                            return;
                        }
                        // Set one past the target because the loop below decrements before it
                        // tests.
                        iriCurrent.IndexRandomNow = IndexRandomFirst + 1;
                    }
                }

                do
                {
                    iriCurrent.IndexRandomNow--;
                    // Position 0 ends the search whether or not that entry would be shown.
                    if (iriCurrent.IndexRandomNow <= 0)
                    {
                        iriCurrent.IndexRandomNow = 0;
                        break;
                    }
                    // Stepping back onto the ZZZEND marker jumps to just before
                    // IndexRandomReached. For example, with the marker at 10 and Reached at 6, the
                    // next position tested is 5, so 6 to 10 are passed over.
                    if (iriCurrent.IndexRandomZZZEND >= 0 && iriCurrent.IndexRandomNow == iriCurrent.IndexRandomZZZEND)
                    {
                        iriCurrent.IndexRandomNow = iriCurrent.IndexRandomReached - 1;
                    }
                } while (iriCurrent.IndexRandomNow < 0 || ShouldShowEntry(iriCurrent.IndexRandomNow,
                        iwi.IweiListRandomDo[iriCurrent.IndexRandomNow], InputMoveDirection.Backwards)
                                                            != InputShowEntry.Yes);

                // The found entry receives focus, but the draw starts at the beginning of its page
                // so that the whole page reappears.
                IndexRandomToShow = iriCurrent.IndexRandomNow;
                iriCurrent.IndexRandomNow = FindFirstToShow(iriCurrent.IndexRandomNow);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            ShowInputError("");
            // DrawQuestions returns false while the target lies beyond the page it drew, having
            // already set IndexRandomNow to one before its stop point; the increment therefore
            // makes the next draw start on the following page.
            while (!DrawQuestions(InputMoveDirection.Backwards, IndexRandomToShow))
            {
                iriCurrent.IndexRandomNow++;
            }
        }

        // When the index is on a certain value, it tries to find the first
        // question shown on page so that we can see all questions when pressing <PAGE>
        // Normally the first question should actually be shown, as it is where we want to jump to,
        // but not necessarily.
        private int FindFirstToShow(int IndexRandomToShow)
        {
            int indexRandom = IndexRandomToShow;
            InputWindowEntryInfo iwei = iwi.IweiListRandomDo[indexRandom];
            // If the target itself starts a page, it is used as is.
            if (iwei.FirstOnScreen)
            {
                return indexRandom;
            }
            // Walks back to the nearest page start that would be shown when moving backwards,
            // ending at 0 if none is found. Crossing the ZZZEND marker jumps to
            // IndexRandomReached, without the minus one used in MoveBackwards. For example, a
            // target of 9 with page starts flagged at 3 and 7 returns 7 if entry 7 would be shown.
            while (indexRandom > 0)
            {
                indexRandom--;
                if (indexRandom >= iwi.IweiListRandomDo.Count)
                {
                    indexRandom = iwi.IweiListRandomDo.Count - 1;
                }
                if (iriCurrent.IndexRandomZZZEND >= 0 && indexRandom == iriCurrent.IndexRandomZZZEND)
                {
                    indexRandom = iriCurrent.IndexRandomReached;
                }
                iwei = iwi.IweiListRandomDo[indexRandom];
                if (iwei.FirstOnScreen &&
                        ShouldShowEntry(indexRandom, iwei,
                        InputMoveDirection.Backwards) == InputShowEntry.Yes)
                {
                    break;
                }
            }

            return indexRandom;
        }
        
        #endregion Moving Through Q list
    }
}
