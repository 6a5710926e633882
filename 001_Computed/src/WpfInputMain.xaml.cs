/*
 * Handles all user input for a data-entry window. Key presses, typed characters, mouse clicks,
 * buttons, a redraw timer and events raised by Pdp all act on the entry that has focus, found by
 * indexing iwi.IweAll with indexWhichHasFocusOnScreen. Before any move, IsCurrentAnswerOK may
 * close the interview when an answer routes to its end. It then calls IsThisAnswerOK, which checks
 * the value through the entry's typed control and the local checks. On success, UpdateRecord
 * copies the new values into iriCurrent and CheckRecord reruns the serial checks into
 * dlLogForRecord. The drawInProgress, showingEntry and showingVideo flags are shared across
 * handlers and make them wait or hand off to the video path.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Collections.ObjectModel;



using Microsoft.Win32;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Interaction logic for WpfInputMain.xaml
    /// </summary>
    public partial class WpfInputMain : Window
    {
        /// <summary>
        /// Subscribes the window's keyboard events, the redraw timer and seven Pdp input events.
        /// Calling this twice without ClearHandlers in between adds each delegate twice, so every
        /// handler would then run twice per event.
        /// </summary>
        private void SetHandlers()
        {
            // KeyDown handles navigation and control keys here, while printable characters are
            // handled through PreviewTextInput below.
            this.KeyDown += WpfInputMain_KeyDown;
            // PreviewTextInput tunnels from the window down, so typed characters reach this
            // handler before the focused child control sees them.
            this.PreviewTextInput += WpfInputMain_TextInput;
            timerRedraw.Tick += TimerRedraw_Tick;
            Pdp.EhInputCompletedEntry += OnInputCompletedEntry;
            Pdp.EhInputSkipEntry += OnInputSkipEntry;
            Pdp.EhInputNumlock += OnInputNumlock;
            Pdp.EhInputUpDown += OnInputUpDown;
            Pdp.EhInputShowText += OnInputShowText;
            Pdp.EhInputShowError += OnInputShowError;
            Pdp.EhInputNewValue += OnInputNewValue;
        }

        /// <summary>
        /// Mirrors SetHandlers one for one. Any handler added there must also be removed here, or
        /// the window keeps reacting to Pdp events after it is cleared.
        /// </summary>
        private void ClearHandlers()
        {
            this.KeyDown -= WpfInputMain_KeyDown;
            this.PreviewTextInput -= WpfInputMain_TextInput;
            timerRedraw.Tick -= TimerRedraw_Tick;
            Pdp.EhInputCompletedEntry -= OnInputCompletedEntry;
            Pdp.EhInputSkipEntry -= OnInputSkipEntry;
            Pdp.EhInputNumlock -= OnInputNumlock;
            Pdp.EhInputUpDown -= OnInputUpDown;
            Pdp.EhInputShowText -= OnInputShowText;
            Pdp.EhInputShowError -= OnInputShowError;
            Pdp.EhInputNewValue -= OnInputNewValue;        
        }

        //========== START OF INTERFACE ROUTINES ==========================================

        #region Event Handlers

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            // Passes the fixed help topic key "input_data". Marking the event handled stops the
            // command from routing any further.
            Pdp.DoHelpCall("input_data");
            rea.Handled = true;
        }

        /// <summary>
        /// Forwards both flags from the event args to CompletedEntry, the same call the keyboard
        /// and button paths use.
        /// </summary>
        private void OnInputCompletedEntry(object sender, EventArgsComplete eac)
        {
            this.CompletedEntry(eac.UsedEnter, eac.MoveOn);
        }

        /// <summary>
        /// Behaves like F5 in KeyDown. It beeps when SkipQuestion returns false, which happens when
        /// nothing has focus, a character control already holds a value, or an exception was
        /// caught.
        /// </summary>
        private void OnInputSkipEntry(object sender)
        {
            if (!this.SkipQuestion())
                System.Media.SystemSounds.Beep.Play();
        }

        private void OnInputNumlock(object sender, KeyEventArgs kea)
        {
            // The status indicator is visible only while NumLock is off and collapsed while it is
            // on. The same logic appears in the NumLock branch of KeyDown.
            if (Keyboard.IsKeyToggled (Key.NumLock))
                toolStatusNumlock.Visibility = Visibility.Collapsed;
            else
                toolStatusNumlock.Visibility = Visibility.Visible;
        }

        private void OnInputUpDown(object sender, KeyEventArgs kea)
        {
            UseArrow(kea.Key);
        }

        private void OnInputShowText(object sender, EventArgsString eas)
        {
            // While drawInProgress is set, the text is dropped, so neither the status bar nor
            // NoteDataChanged is touched during a draw.
            if (!drawInProgress)
            {
                toolStatusKeyed.Text = eas.EventString;
                NoteDataChanged();
            }
        }

        private void OnInputShowError(object sender, EventArgsString eas)
        {
            ShowInputError(eas.EventString);
        }

        private void OnInputNewValue(object sender, EventArgsInt eai)
        {
            // The event value is a position in iwi.IweAll, not a random-order index. Positions at
            // or past Count are dropped: with three entries on screen, a value of 3 is ignored.
            int indexOnScreen = eai.EventInt;
            if (iwi.IweAll.Count > 0)
            {
                if (indexOnScreen < iwi.IweAll.Count)
                    ShowNewValueInList(iwi.IweAll[indexOnScreen]);
            }
        }

        //================ HANDLES =============================================

        public void Video_Ending(object sender, EventArgs ea)
        {
            try
            {
                // Clears the flag first, so the redraw timer no longer takes the StopMedia branch
                // for this video.
                showingVideo = false;
                // mark as video has been shown
                iwi.IweiListRandomDo[iwi.IweAll[0].IndexRandomEntry].Iess = InputEntryShowingStatus.OK;
            }
            catch (Exception excp)
            {
                // A failure while marking the entry is reported, but it does not stop the
                // navigation queued below.
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // BeginInvoke defers VideoHasFinished until the current handler has returned, so the
            // move or redraw runs after the media-ending event is complete.
            this.Dispatcher.BeginInvoke(new Action(VideoHasFinished));
        }

        private void VideoHasFinished()
        {
            // Acts on the direction stored in imdVideo, which the Back button or the redraw timer
            // set before stopping the media. Static, or any other value, redraws the current
            // position instead of moving.
            if (imdVideo == InputMoveDirection.Backwards)
                MoveBackwards();
            else if (imdVideo == InputMoveDirection.Forwards)
                MoveForwards();
            else if (imdVideo == InputMoveDirection.NextEmpty)
                MoveToEmpty();
            else
                DrawQuestions (InputMoveDirection.Static, iriCurrent.IndexRandomNow);
        }

        /// <summary>
        /// THE MAIN KEYBOARD HANDLER
        /// ######  Called when any key is pressed down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="kea"></param>
        internal void WpfInputMain_KeyDown (object sender, KeyEventArgs kea)
        {
            // The checks run in a fixed order: ignored keys, Page Down, Enter, F5, NumLock, Ctrl
            // combinations, the up and down arrows, then Backspace. Any key that reaches the end
            // is left unhandled.
            string strKey;
            Key key = kea.Key;

            if (WpfTools.InputIgnoreKey(key))
                return;

            // Key.Next is the Page Down key. It always completes the entry as if Enter were used
            // and moves on, whatever the UseEnterKey setting is.
            if (key == Key.Next) // code 34
            {
                this.CompletedEntry (true, true);
                kea.Handled = true;
                return;
            }

            if (key == Key.Return)
            {
                // When UseEnterKey is off, Enter acts as the Down arrow. UseArrow then also beeps
                // if no later entry can be shown.
                if (suid.Iwo.Ifo.UseEnterKey)
                {
                    this.CompletedEntry (true, true);
                    kea.Handled = true;
                }
                else
                {
                    this.UseArrow (Key.Down);
                    kea.Handled = true;
                }
                return;
            }

            if (key == Key.F5)
            {
                // F5 is a skip key, like '*' typed in TextInput and the Pdp skip event. The beep
                // marks a skip that SkipQuestion refused.
                if (!this.SkipQuestion())
                    System.Media.SystemSounds.Beep.Play();
                kea.Handled = true;
                return;
            }

            if (key == Key.NumLock)
            {
                if (Keyboard.IsKeyToggled(Key.NumLock))
                    toolStatusNumlock.Visibility = Visibility.Collapsed;
                else
                    toolStatusNumlock.Visibility = Visibility.Visible;
                // NumLock is not marked handled, so it still reaches other handlers.
                return;
            }

            // Compares the key by its enum name, so Ctrl+A gives "A".
            strKey = key.ToString();
            // Every Ctrl combination returns here. Ctrl with the arrows or Backspace therefore
            // never reaches the branches below, and only Ctrl+A is marked handled.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (strKey == "A")
                {
                    this.InputDoControlA();
                    kea.Handled = true;
                }
                return;
            }

            if (key == Key.Up || key == Key.Down)
            {
                this.UseArrow (key);
                kea.Handled = true;
                return;
            }

            // Backspace is marked handled only when the focused control reports that it used it.
            // Otherwise it stays unhandled for any other receiver.
            if (kea.Key == Key.Back)
            {
                InputKeyUsed ikr = this.RemovedCharacter();
                if (ikr == InputKeyUsed.Used)
                    kea.Handled = true;
                return;
            }

            return;
        }

        /// <summary>
        /// ###### Called when any alpha keyboard key is pressed down: handles all keys, regardless of which control
        /// or property sheet box has focus.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="tcea"></param>
        internal void WpfInputMain_TextInput(object sender, TextCompositionEventArgs tcea)
        {
            char charTyped;
            InputKeyUsed ikr;

            // Only the first character of the composed text is used.
            charTyped = tcea.Text[0];

            // When the skip is refused, '*' is left unhandled and is not passed to
            // AddedCharacterMain.
            if (charTyped == '*')
            {
                if (SkipQuestion())
                {
                    tcea.Handled = true;
                }
                return;
            }

            // Used means the control took the character. Completed also finishes the entry with
            // both flags false: not via Enter, and no move on. Faulty beeps. Ignored leaves the
            // text unhandled for the focused control.
            ikr = this.AddedCharacterMain (charTyped);
            if (ikr == InputKeyUsed.Used)
            {
                tcea.Handled = true;
            }
            else if (ikr == InputKeyUsed.Completed)
            {
                tcea.Handled = true;
                this.CompletedEntry (false, false);
            }
            else if (ikr == InputKeyUsed.Faulty)
            {
                tcea.Handled = true;
                SystemSounds.Beep.Play();
            }
        }

        /// <summary>
        /// Only a multi-choice control supports Ctrl+A, through SetAll. Any other focused control
        /// beeps, and with nothing focused the key does nothing.
        /// </summary>
        private void InputDoControlA()
        {
            try
            {
                if (indexWhichHasFocusOnScreen >= 0)
                {
                    WpfControlInputMulti wcim = iwi.IweAll[indexWhichHasFocusOnScreen].Uc as WpfControlInputMulti;
                    if (wcim != null)
                    {
                        wcim.SetAll();
                    }
                    else
                        System.Media.SystemSounds.Beep.Play();
                }
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void GridForQuestions_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes during startup are ignored. Later ones restart the timer, so a
            // continuous resize yields one redraw after the timer interval.
            if (!doingStartup)
                this.StartTimerRedraw ();

            return;
        }

        /// <summary>
        /// ====== Called when the user selects an item from the listview
        /// </summary>
        private void ListViewSelection_changed(object sender, SelectionChangedEventArgs e)
        {
            // do nothing if not real event
            if (drawingListView || listViewEntries.SelectedItems.Count <= 0)
                return;

            // Maps the selected row to its content through lvcs by position, so lvcs must stay in
            // the same order as the list view's rows.
            ListViewContent lvc = lvcs[listViewEntries.SelectedIndex];

            // Checks in Backwards mode, which skips the routing-to-end test. The jump is blocked
            // only when that check fails.
            if (!this.IsCurrentAnswerOK (InputWhenChecking.Backwards))
                return;

            this.MoveDirectToSelected (lvc.IndexRandom, false);
        }

        #region MOUSE CLICKED
        /// <summary>
        /// Finds the first entry whose control is under the mouse. Clicking the entry that already
        /// has focus does nothing.
        /// </summary>
        private void PanelForQuestions_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (iwi.IweAll != null)
            {
                for (int i = 0; i < iwi.IweAll.Count; i++)
                {
                    InputWindowEntry iwe = iwi.IweAll[i];
                    UserControl uc = iwe.Uc;
                    if (uc.IsMouseOver)
                    {
                        if (i != indexWhichHasFocusOnScreen)
                        {
                            // A failed Leaving check sets e.Handled, so the click never reaches
                            // the other control and focus stays on the faulty entry.
                            if (this.IsCurrentAnswerOK(InputWhenChecking.Leaving))
                            {
                                // Records how far the interview has reached before jumping to the
                                // clicked entry.
                                GetOnScreenReached ();
                                MoveDirectToSelected(iwe.IndexRandomEntry, true);
                            }
                            else
                                e.Handled = true;
                        }
                        break;
                    }
                }
            }
            return;
        }
        #endregion

        /// <summary>
        /// ====== Called when timer interval expired: chooses to show questions
        /// </summary>
        private void TimerRedraw_Tick(object sender, EventArgs e)
        {
            // Stops the timer first so that each StartTimerRedraw gives one tick. If an entry or a
            // draw is still in progress, the timer is re-armed to try again later.
            timerRedraw.Stop();
            if (showingEntry || drawInProgress)
            {
                StartTimerRedraw();
                return;
            }

            if (showingVideo)
            {
                // Setting Static means VideoHasFinished redraws in place rather than moving.
                imdVideo = InputMoveDirection.Static;
                WpfCMS.StopMedia();
            }
            else
                DrawQuestions(InputMoveDirection.Static, iriCurrent.IndexRandomNow);
        }

        /// <summary>
        /// ====== Called when something has finished changing (e.g. window size) which  requires screen to be redrawn
        /// </summary>
        private void StartTimerRedraw()
        {
            // Stopping before starting restarts the countdown, so each call pushes the redraw back
            // by a full interval.
            if (timerRedraw.IsEnabled)
                timerRedraw.Stop();
               
            timerRedraw.Start();
            return;
        }

        #endregion
  
        #region Button Actions

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            // A failed Backwards check blocks the move. During a video, the direction is stored
            // for VideoHasFinished and the media is stopped, instead of moving at once.
            if (!this.IsCurrentAnswerOK(InputWhenChecking.Backwards))
                return;

            if (showingVideo)
            {
                imdVideo = InputMoveDirection.Backwards;
                WpfCMS.StopMedia();
                return;
            }

            this.MoveBackwards();
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            // Same call as the Down arrow, but without the check for an available later entry and
            // its beep.
            this.CompletedEntry(false, true);
        }

        private void ButtonErrors_Click(object sender, RoutedEventArgs e)
        {
            // Opens a log window only when the latest CheckRecord wrote entries to dlLogForRecord.
            if (dlLogForRecord != null && dlLogForRecord.HasContents)
            {
                WpfDataLog wdl = new WpfDataLog(this.psMain, dlLogForRecord);
                wdl.Show();
            }
        }

        private void ButtonPause_Click(object sender, RoutedEventArgs e)
        {

            this.DoPause();
        }

#endregion

        //========== END OF INTERFACE ROUTINES ==========================================

        /// <summary>
        /// SUPPORT and UTILITY ROUTINES
        /// </summary>

        #region Code for the different ways to move around on screen

        private bool SkipQuestion()
        {
            // Returns true when the key was consumed. Entries with AnswerType None move forward
            // without touching any value. Locked answers beep but still move forward. A character
            // control that already holds a value returns false, so the caller beeps. Otherwise the
            // entry is blanked when allowed.
            if (indexWhichHasFocusOnScreen >=0 )
            {
                try
                {
                    InputWindowEntry iwe = iwi.IweAll[indexWhichHasFocusOnScreen];

                    if (iwe.Qve != null)
                    {
                        if (iwe.Qve.AnswerType == AnswerType.None)
                        {
                            // BeginInvoke defers MoveForwards until the current key event has
                            // finished.
                            this.Dispatcher.BeginInvoke(new Action(MoveForwards));
                            return true;
                        }
                    }
                    if (iwe.IevOld.Ies == InputEntryStatus.AnswerLock)
                    {
                        System.Media.SystemSounds.Beep.Play();
                        this.Dispatcher.BeginInvoke(new Action(MoveForwards));
                        return true;
                    }

                    // all other screens, keys pressed get through to screen controls
                    WpfControlInputCharacter wcic = iwe.Uc as WpfControlInputCharacter;
                    // A character control that already holds a value is not cleared by a skip.
                    if (wcic != null)
                    {
                        if (wcic.HasBeenSet())
                            return false;
                    }

                    // A blank is accepted for paper input, for entries with no Qve, or when the
                    // question allows it. Otherwise the method beeps but still returns true, so
                    // the caller does not beep a second time.
                    if (iwo.Ifo.Dit == DataInputType.Paper || iwe.Qve == null || iwe.Qve.BlankAllowed)
                        this.MakeEmpty();
                    else
                        System.Media.SystemSounds.Beep.Play();
                    return true;
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            return false;
        }

        /// <summary>
        /// Records an empty (i.e skipped) answer for the current screen.
        /// 
        /// SHOULD ONLY BE USED IN SIMPLE SCREENS, I.E INTEGER, FLOAT, STRING, CHARACTER
        /// </summary>
        /// <returns></returns>
        private bool MakeEmpty()
        {
            // Non-question entries return false without completing. For questions, the control is
            // checked against each of seven control types, and every one that matches is emptied.
            if (indexWhichHasFocusOnScreen < 0)
                return false;

            try
            {
                InputWindowEntry iwe = iwi.IweAll[indexWhichHasFocusOnScreen];

                if (iwe.Entry.EntryType == EntryTypes.Question)
                {
                    if (iwe.Uc != null)
                    {
                        WpfControlInputSingle wcis = iwe.Uc as WpfControlInputSingle;
                        if (wcis != null)
                            wcis.MakeEmpty();
                        WpfControlInputMulti wcim = iwe.Uc as WpfControlInputMulti;
                        if (wcim != null)
                            wcim.MakeEmpty();
                        WpfControlInputInteger wcii = iwe.Uc as WpfControlInputInteger;
                        if (wcii != null)
                            wcii.MakeEmpty();
                        WpfControlInputDate wcid = iwe.Uc as WpfControlInputDate;
                        if (wcid != null)
                            wcid.MakeEmpty();
                        WpfControlInputTime wcit = iwe.Uc as WpfControlInputTime;
                        if (wcit != null)
                            wcit.MakeEmpty();
                        WpfControlInputFloat wcif = iwe.Uc as WpfControlInputFloat;
                        if (wcif != null)
                            wcif.MakeEmpty();
                        WpfControlInputCharacter wcic = iwe.Uc as WpfControlInputCharacter;
                        if (wcic != null)
                            wcic.MakeEmpty();
                    }
                }
                else
                    return false;
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            // Runs even after a caught exception, or when Uc is null, so the entry is still
            // completed and moved past.
            this.CompletedEntry(false, true);
            return true;
        }

        /// <summary>
        /// Relays a character to the appropriate screen handler, depending on the answer type for the screen.  Not every screen will accept
        /// characters, but all characters typed are suppressed (except enter, which is still sent in both cases)
        /// </summary>
        /// <param name="charTyped"></param>
        /// <returns></returns>
        private InputKeyUsed AddedCharacterMain(char charTyped)
        {
            // Nothing is relayed while no entry has focus or the screen holds no entries.
            if (indexWhichHasFocusOnScreen < 0 || iwi.IweAll == null || iwi.IweAll.Count == 0)
            {
                return InputKeyUsed.Ignored;
            }

            try
            {
                // A focus index at or past Count falls through to Ignored.
                if (indexWhichHasFocusOnScreen >= 0 && indexWhichHasFocusOnScreen < iwi.IweAll.Count)
                {
                    InputWindowEntry iwe = iwi.IweAll[indexWhichHasFocusOnScreen];
                    // A locked answer returns Faulty, so TextInput beeps and suppresses the
                    // character.
                    if (iwe.IevOld.Ies == InputEntryStatus.AnswerLock)
                        return InputKeyUsed.Faulty;

                    // Only single and multi controls take characters here. Other question controls
                    // get Ignored, so the text goes on to the control itself. Non-question entries
                    // return Faulty.
                    if (iwe.Entry.EntryType == EntryTypes.Question)
                    {
                        WpfControlInputSingle wcis = iwe.Uc as WpfControlInputSingle;
                        if (wcis != null)
                        {
                            return wcis.AddedCharacter(charTyped);
                        }
                        WpfControlInputMulti wcim = iwe.Uc as WpfControlInputMulti;
                        if (wcim != null)
                        {
                            return wcim.AddedCharacter(charTyped);
                        }
                    }
                    else
                        return InputKeyUsed.Faulty;
                }
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return InputKeyUsed.Ignored;
        }

        /// <summary>
        /// Relays a Backspace key command to the appropriate screen handler, depending on the answer type for the screen.
        /// 
        /// The Backspace key is an excption, as it is ALWAYS used in the property sheet controls, because it will be required whether or not a number
        /// is being input... therefore, no relaying if it is being used for going backward (unless the relay is handled false)
        /// </summary>
        /// <returns></returns>
        private InputKeyUsed RemovedCharacter()
        {
            // Mirrors AddedCharacterMain: only single and multi controls consume Backspace. Every
            // other case returns Ignored, leaving the key unhandled.
            if (indexWhichHasFocusOnScreen >= 0)
            {
                try
                {
                    InputWindowEntry iwe = iwi.IweAll[indexWhichHasFocusOnScreen];
                    if (iwe.Entry.EntryType == EntryTypes.Question)
                    {
                        if (iwe.Uc != null)
                        {
                            WpfControlInputSingle wcis = iwe.Uc as WpfControlInputSingle;
                            if (wcis != null)
                            {
                                return wcis.RemovedCharacter();
                            }
                            WpfControlInputMulti wcim = iwe.Uc as WpfControlInputMulti;
                            if (wcim != null)
                            {
                                return wcim.RemovedCharacter();
                            }
                        }
                    }
                    return InputKeyUsed.Ignored;
                }
                catch (Exception excp)
                {
                    MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            return InputKeyUsed.Ignored;
        }

        private void UseArrow(Key key)
        {
            // The Up arrow always moves back. A failed check only paints the border
            // FaultyNotCurrent; it does not block the move.
            if (key == Key.Up)
            {
                if (!this.IsCurrentAnswerOK(InputWhenChecking.Backwards))
                {
                    InputWindowEntry iweCurrent = iwi.IweAll[indexWhichHasFocusOnScreen];
                    SetInputBorder(iweCurrent.Uc, InputStatusColour.FaultyNotCurrent);
                }
                this.MoveBackwards();
            }
            else if (key == Key.Down)
            {
                // Down decides whether any later entry exists only to choose whether to beep.
                // CompletedEntry is called whether or not one exists.
                if (iwi.IweAll == null)
                    return;

                bool HaveOneAvailableForward = false;
                int indexForwards = indexWhichHasFocusOnScreen;
                // A focus index past the end is clamped to the last entry and then scanned. An
                // index below the last position is directly available: with three entries and
                // focus on 1, the scan is skipped because 1 < 2.
                if (indexForwards >= iwi.IweAll.Count)
                    indexForwards = iwi.IweAll.Count - 1;

                // easy option using indexes on the line screen
                else if (indexForwards < iwi.IweAll.Count - 1)
                    HaveOneAvailableForward = true;

                if (!HaveOneAvailableForward && indexForwards >= 0)
                {
                    // Scans the random-order list after the last on-screen entry for one that
                    // ShouldShowEntry would show going forwards. A negative focus index skips the
                    // scan and beeps.
                    for (int j = iwi.IweAll[indexForwards].IndexRandomEntry + 1; j < iwi.IweiListRandomDo.Count; j++)
                    {
                        InputWindowEntryInfo iweiStored = iwi.IweiListRandomDo[j];
                        if (ShouldShowEntry(j, iweiStored, InputMoveDirection.Forwards) == InputShowEntry.Yes)
                        {
                            HaveOneAvailableForward = true;
                            break;
                        }
                    }
                }
                if (!HaveOneAvailableForward)
                    System.Media.SystemSounds.Beep.Play();

                this.CompletedEntry(false, true);
            }
            return;
        }

        private bool IsCurrentAnswerOK(InputWhenChecking iwc)
        {
            InputWindowEntry iwe;

            // With no entries or no focus there is nothing to check, so moving is allowed.
            if (iwi.IweAll == null || iwi.IweAll.Count == 0)
                return true;

            if (indexWhichHasFocusOnScreen < 0)
                return true;

            iwe = iwi.IweAll[indexWhichHasFocusOnScreen];

            // ignore this check if doing a manual background or forward move (prev or next buttons clicked)
            if (iwc != InputWhenChecking.Backwards && iwc != InputWhenChecking.Closing)
            {
                // The routing-to-end test runs for every mode except Backwards and Closing.
                InputWhyZZZEND iwz = InputWhyZZZEND.Unknown;

                // check to see if answer closes survey
                WpfControlInputSingle wcis = iwe.Uc as WpfControlInputSingle;
                if (wcis != null)
                    iwz = wcis.IsRoutingToEnd();
                else
                {
                    WpfControlInputMulti wcim = iwe.Uc as WpfControlInputMulti;
                    if (wcim != null)
                        iwz = wcim.IsRoutingToEnd();
                }

                // When the answer routes to the end, the interview is closed and false is
                // returned, so the caller does not also move.
                if (iwz != InputWhyZZZEND.Unknown)
                {
                    iriCurrent.IndexRandomClosedQFE = iwe.IndexRandomEntry;
                    // Marks the interview as reached one past the closing entry: a closing entry
                    // at random index 12 gives 13.
                    iriCurrent.IndexRandomReached = iwe.IndexRandomEntry + 1;
                    this.CloseInterview(iwz);
                    return false;
                }

                else
                {
                    // When the interview was previously closed from this same entry, and the
                    // answer no longer routes to the end, the close markers are cleared.
                    if (iriCurrent.IwZZZEND != InputWhyZZZEND.Unknown)
                    {
                        if (iriCurrent.IndexRandomClosedQFE == iwe.IndexRandomEntry)
                        {
                            iriCurrent.IndexRandomClosedQFE = -1;
                            iriCurrent.IwZZZEND = InputWhyZZZEND.Unknown;
                            int indexBack = iriCurrent.IndexRandomZZZEND;
                            // The stored value at the end marker is reset, except in Verify mode
                            // or when the marker is 0. A data column of 0 is also skipped.
                            if (indexBack > 0 && suid.Imiu != InputModeInUse.Verify)
                            {
                                try
                                {
                                    InputWindowEntryInfo iweiStored = iwi.IweiListRandomDo[indexBack];
                                    int ColEntryBack = irb.ColumnsInData[iweiStored.IndexEntry];
                                    if (ColEntryBack > 0)
                                    {
                                        InputEntryInfo ieiEntryBack = iriCurrent.IeiDataValues[ColEntryBack];
                                        ieiEntryBack.ReplaceQuestionValue(0, InputEntryStatus.Untouched, 0);
                                        ieiEntryBack.ievCurrent.ObjectValue = null;
                                        iriCurrent.HasBeenUpdated = true;
                                    }
                                }
                                catch (Exception excp)
                                {
                                    MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                        }
                    }
                }
            }

            // Runs the full check with error display. Only a passing answer is shown in the list
            // view.
            bool blRet = this.IsThisAnswerOK(iwc, iwe, true);
            #region code to colour list view by status of screens
            // if answer is ok, show list view
            if (blRet)
                this.ShowValueInList(iwe);
            #endregion

            return blRet;
        }


        /// <summary>
        /// Checks the answer of the given entry through its input control and the local checks.
        /// </summary>
        /// <param name="iwc"></param>
        /// <param name="iwe"></param>
        /// <param name="DoShowError"></param>
        /// <returns></returns>
        private bool IsThisAnswerOK(InputWhenChecking iwc, InputWindowEntry iwe, bool DoShowError)
        {
            try
            {
                // Looks up the entry's showing status in random order. Failures below set it to
                // Faulty, and success sets it to OK.
                InputWindowEntryInfo iwei = iwi.IweiListRandomDo[iwe.IndexRandomEntry];

                // first see if the internal values are known to interrogator code
                bool doLocalAssesment = true;
                // On a backwards move, the control checks are skipped unless the value was set by
                // hand or is flagged ManualFaulty, so going back past an untouched entry never
                // blocks.
                if (iwc == InputWhenChecking.Backwards)
                {
                    if (iwe.IevNew == null ||
                        (!InputTools.EntryValueManualSet(iwe.IevNew.Ies) && iwe.IevNew.Ies != InputEntryStatus.ManualFaulty))
                    {
                        doLocalAssesment = false;
                    }
                }

                // call the control to do the checks needed if any (and it can handle the situation),
                //    if problem then it focusses and returns false, ready for action
                if (iwe.Uc != null && doLocalAssesment)
                {
                    // Tries the control types in a fixed order, and the first type that matches
                    // decides. A failing control takes focus, ready for correction.
                    bool isFaulty = false;
                    WpfControlInputSingle wcis = iwe.Uc as WpfControlInputSingle;
                    if (wcis != null)
                    {
                        if (!wcis.IsValueOK(iwc))
                        {
                            wcis.Focus();
                            isFaulty = true;
                        }
                    }
                    else
                    {
                        WpfControlInputMulti wcim = iwe.Uc as WpfControlInputMulti;
                        if (wcim != null)
                        {
                            if (!wcim.IsValueOK(iwc))
                            {
                                wcim.Focus();
                                isFaulty = true;
                            }
                        }
                        else
                        {
                            WpfControlInputInteger wcii = iwe.Uc as WpfControlInputInteger;
                            if (wcii != null)
                            {
                                if (!wcii.IsValueOK(iwc))
                                {
                                    wcii.Focus();
                                    isFaulty = true;
                                }
                            }
                            else
                            {
                                WpfControlInputDate wcid = iwe.Uc as WpfControlInputDate;
                                if (wcid != null)
                                {
                                    if (!wcid.IsValueOK(iwc))
                                    {
                                        wcid.Focus();
                                        isFaulty = true;
                                    }
                                }
                                else
                                {
                                    WpfControlInputTime wcit = iwe.Uc as WpfControlInputTime;
                                    if (wcit != null)
                                    {
                                        if (!wcit.IsValueOK(iwc))
                                        {
                                            wcit.Focus();
                                            isFaulty = true;
                                        }
                                    }
                                    else
                                    {
                                        WpfControlInputFloat wcif = iwe.Uc as WpfControlInputFloat;
                                        if (wcif != null)
                                        {
                                            if (!wcif.IsValueOK(iwc))
                                            {
                                                wcif.Focus();
                                                isFaulty = true;
                                            }
                                        }
                                        else
                                        {
                                            WpfControlInputCharacter wcic = iwe.Uc as WpfControlInputCharacter;
                                            if (wcic != null)
                                            {
                                                if (!wcic.IsValueOK(iwc))
                                                {
                                                    wcic.Focus();
                                                    isFaulty = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Beeps only when errors are to be shown, then sets Faulty status and a Faulty
                    // border and returns false. A passing control gets the HasFocusNow border.
                    if (isFaulty)
                    {
                        // messsage must have been shown inside the input control just checked
                        if (DoShowError)
                            System.Media.SystemSounds.Beep.Play();
                        iwei.Iess = InputEntryShowingStatus.Faulty;
                        SetInputBorder(iwe.Uc, InputStatusColour.Faulty);
                        return false;
                    }
                    else
                        SetInputBorder(iwe.Uc, InputStatusColour.HasFocusNow);
                }

                // further checks are now possible using local and serial checks
                if (iwe.Entry.EntryType == EntryTypes.Question)
                    irb.CheckQuestionInput(iwe.Irc, iwe.IevNew);

                // local check flagged an exception?
                if (iwe.Irc.dlLog.HasContents)
                {
                    iwe.Uc.Focus();
                    // After the log has been shown, it is replaced with an empty one, so the next
                    // check starts clean. When errors are not shown, the old log is kept.
                    if (DoShowError)
                    {
                        WpfDataLog wdl = new WpfDataLog(this.psMain, iwe.Irc.dlLog);
                        wdl.Show();
                        iwe.Irc.dlLog = new DataLog(this.Title, Pdp.Entries[iwei.IndexEntry].Name, 1000, Pdp.FullPath);
                    }
                    iwei.Iess = InputEntryShowingStatus.Faulty;
                    // not ok..
                    return false;
                }

                // answer is ok: this should remove any error indications from property sheet
                iwei.Iess = InputEntryShowingStatus.OK;

                // update the main datafile with the answer provided
                this.UpdateRecord();

                // check new values
                this.CheckRecord();

                return true;
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }

        /// <summary>
        /// Transfer all new answers directly to the main data structure for the interview.
        /// </summary>
        private void UpdateRecord()
        {
            // An exception aborts the loop, and later entries on the screen are then not copied.
            try
            {
                if (iwi.IweAll != null)
                {
                    // Only entries whose IevNew is not Untouched are copied. For example, entry 4
                    // mapped by ColumnsInData to column 9 is written into IeiDataValues[9],
                    // together with its Dlit.
                    foreach (InputWindowEntry iwe in iwi.IweAll)
                    {
                        // only those which provide a new value are passed across
                        if (iwe.IevNew.Ies != InputEntryStatus.Untouched)
                        {
                            // The column for this value in the interview info is mapped as the 
                            //  column for this fundamental entry will have been set to in the data
                            int iCol = irb.ColumnsInData[iwe.IndexEntry];

                            // the value may be numerical or may be the next index in the numeric value choice list
                            // it is placed in the data interview record                      
                            InputEntryInfo ieiDataValue = iriCurrent.IeiDataValues[iCol];

                            // Writes both the status and the value, so a manually blank or faulty
                            // status is stored as well.
                            ieiDataValue.ReplaceQuestionValue(0, iwe.IevNew.Ies, iwe.IevNew.ObjectValue);
                            ieiDataValue.dlit = iwe.Dlit;

                            // this marks the interview info as containing more data than at the outset
                            iriCurrent.HasBeenUpdated = true;
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        #endregion

        #region Code to re-run all checks and to draw - and re-draw - the questions

        /// <summary>
        /// Use the main field check routine for the interview data - done on leaving any page which is answered.
        /// </summary>
        private void CheckRecord()
        {
            try
            {
                // A new log is created on each call, so dlLogForRecord and the errors button
                // reflect only the latest serial check.
                dlLogForRecord = new DataLog(this.Title, "CheckRecord", 100, Pdp.FullPath);
                irb.InputCheckSerial(0, iriCurrent, suid.Dec, dlLogForRecord);

                // Refreshes the buttons after the serial check.
                ShowButtons();
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Clears away all user controls and starts from the beginning: used before filtering the questions again.
        /// </summary>
        private void ClearForDrawQuestions()
        {
            // Assigns a new empty collection rather than clearing the old one, so code still
            // holding the previous collection keeps its entries. The display is then cleared.
            iwi.IweAll = new Collection<InputWindowEntry>();
            ClearEntryDisplay();
        }

        #endregion
    }
}
