/*
 * Drives the side list of entries in the input window and the status colour of each entry, and
 * checks the entry that has focus before the window moves on. PrepareEntryListDisplay builds one
 * row for each shown entry from the random-order entry list and colours it through
 * SetEntryListColour, which also sets the matching input control's border through SetInputBorder.
 * SetFocusToCurrent validates the focused control and, in verify mode, compares its value with the
 * original data using IsVerifyAnswerDifferent and a dialog. Accepted values go into the current
 * record through UpdateRecordForEntry. The methods share indexWhichHasFocusOnScreen, which indexes
 * IweAll, and irb.ColumnsInData, which maps an entry index to its data column.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program {
  public partial class WpfInputMain : Window {

    private void PrepareEntryListDisplay(InputWindowOptions iwoUse) {
      drawingListView = true;
      try {
        this.ShowEntryListDisplay(iwoUse.Ifo.ShowEntryList);
        this.lvcs.Clear();
        // If there is no window info or no random list, lvcs is left empty and is still bound
        // below.
        if (this.iwi != null && this.iwi.IweiListRandomDo != null) {
          // Rows follow the random order, not the order of Pdp.Entries. Entries with ShowEntry
          // false get no row.
          for (int index = 0; index < this.iwi.IweiListRandomDo.Count; index++) {
            InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[index];
            Entry entry = this.Pdp.Entries[iwei.IndexEntry];
            if (iwei.ShowEntry) {
              ListViewContent lvc = new ListViewContent();
              // A negative column means the entry has no data column, so the row's value stays the
              // empty string.
              int dataColumn = this.irb.ColumnsInData[iwei.IndexEntry];
              string s = "";
              if (dataColumn >= 0) {
                InputEntryValue inputEntryValue = this.iriCurrent.IeiDataValues[dataColumn].ievCurrent;
                s = this.DataCountPlusString(inputEntryValue, entry, iwei.IndexEntry);
              }
              lvc.Name = this.Pdp.Entries[iwei.IndexEntry].Name;
              lvc.Text = entry.Text;
              lvc.Value = s;
              // IndexRandom is the position in IweiListRandomDo, not the row position. For
              // example, if the entry at position 1 is hidden, the third row carries IndexRandom
              // 2.
              lvc.IndexRandom = index;
              this.SetEntryListColour(index, entry, lvc);
              this.lvcs.Add(lvc);
            }
          }
        }
        this.listViewEntries.ItemsSource = this.lvcs;
      } catch (Exception ex) {
        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      this.drawingListView = false;
    }

    /// <summary>
    /// Column 0 holds the list: 200 wide when shown and 1 when hidden. The splitter is 5 or 1 wide,
    /// and column 2 takes the rest as star width. UpdateLayout runs the layout pass at once, so the
    /// new sizes apply before later code measures anything.
    /// </summary>
    private void ShowEntryListDisplay(bool ShowList) {
      if (ShowList) {
        this.EntryListDisplay.Visibility = Visibility.Visible;
        this.SplitterTop.Width = 5.0;
        this.GridTop.ColumnDefinitions[0].Width = new GridLength(200.0);
        this.GridTop.ColumnDefinitions[2].Width = new GridLength( 1.0, GridUnitType.Star);
        this.GridForQuestions.UpdateLayout();
      } else {
        this.EntryListDisplay.Visibility = Visibility.Collapsed;
        this.SplitterTop.Width = 1.0;
        this.GridTop.ColumnDefinitions[0].Width = new GridLength(1.0);
        this.GridTop.ColumnDefinitions[2].Width = new GridLength( 1.0, GridUnitType.Star);
        this.GridForQuestions.UpdateLayout();
      }
    }

    /// <summary>
    /// Finds the row by matching entry names and recolours only the first match. If two rows share
    /// a name, any later one keeps its old colour.
    /// </summary>
    private void SetEntryNameColour(InputWindowEntry iwe) {
      foreach (ListViewContent listViewContent in this.listViewEntries.Items) {
        if (listViewContent.Name == iwe.Entry.Name) {
          this.SetEntryListColour(iwe.IndexRandomEntry, iwe.Entry, listViewContent);
          break;
        }
      }
    }

    /// <summary>
    /// Chooses the row's background name and the border of the input control that shows the entry
    /// at WhichInRandomList in the random list.
    /// </summary>
    private void SetEntryListColour(
      int WhichInRandomList,
      Entry entry,
      ListViewContent lvc) {
      bool isCurrentEntry = false;
      UserControl uc = null;
      if (this.iwi.IweAll != null) {
        // The loop has no break, so if several controls carry the same random index, the last one
        // supplies uc. The entry counts as current when any match sits at the focus index, which
        // indexes IweAll.
        for (int index = 0; index < this.iwi.IweAll.Count; index++) {
          InputWindowEntry iwe = this.iwi.IweAll[index];
          if (iwe.IndexRandomEntry == WhichInRandomList) {
            uc = iwe.Uc;
            if (index == this.indexWhichHasFocusOnScreen)
              isCurrentEntry = true;
          }
        }
      }
      lvc.Foreground = "Control";
      if (isCurrentEntry) {
        // Selecting the item in code is done with the flag raised, and the earlier value is put
        // back afterwards. When PrepareEntryListDisplay is the caller, the flag therefore stays
        // true.
        bool wasDrawingListView = this.drawingListView;
        this.drawingListView = true;
        this.listViewEntries.SelectedItem = lvc;
        this.drawingListView = wasDrawingListView;
        lvc.Background = "Current";
        if (uc != null)
          this.SetInputBorder(uc, InputStatusColour.HasFocusNow);
      } else {
        // An entry with no answer in data returns here, before the data lookup below. Its control
        // still gets the Answered colours.
        if (!entry.HasAnswerInData) {
          lvc.Background = "Control";
          if (uc != null)
            this.SetInputBorder(uc, InputStatusColour.Answered);
          return;
        }
        InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[WhichInRandomList];
        // The record's value info for this entry is found through the entry index and then its
        // data column.
        InputEntryInfo iei =
            this.iriCurrent.IeiDataValues[this.irb.ColumnsInData[iwei.IndexEntry]];
        if (iei != null && iei.ievCurrent != null) {
          // Skipped, Cleaned and ManualEmpty are tested before the two InputTools helpers, so
          // these three statuses keep their own colours whatever the helpers return for them.
          // ManualFaulty is tested only after both helpers.
          if (iei.ievCurrent.Ies == InputEntryStatus.Skipped) {
            lvc.Background = "Skipped";
            if (uc != null)
              this.SetInputBorder(uc, InputStatusColour.NotAnswered);
          } else if (iei.ievCurrent.Ies == InputEntryStatus.Cleaned) {
            lvc.Background = "Cleaned";
            if (uc != null)
              this.SetInputBorder(uc, InputStatusColour.NotAnswered);
          } else if (iei.ievCurrent.Ies == InputEntryStatus.ManualEmpty) {
            lvc.Background = "ManualEmpty";
            if (uc != null)
              this.SetInputBorder(uc, InputStatusColour.Answered);
          } else if (InputTools.EntryValueManualSet(iei.ievCurrent.Ies)) {
            lvc.Background = "Answered";
            if (uc != null)
              this.SetInputBorder(uc, InputStatusColour.Answered);
          } else if (InputTools.EntryValuePreSet(iei.ievCurrent.Ies)) {
            lvc.Background = "Preset";
            if (uc != null)
              this.SetInputBorder(uc, InputStatusColour.Answered);
          } else if (iei.ievCurrent.Ies == InputEntryStatus.ManualFaulty) {
            lvc.Background = "Faulty";
            if (uc != null)
              this.SetInputBorder(uc, InputStatusColour.Faulty);
          } else {
            // Any status not caught above shows as NotReached.
            lvc.Background = "NotReached";
            if (uc == null)
              return;
            this.SetInputBorder(uc, InputStatusColour.NotAnswered);
          }
        } else {
          // No value info or no current value also counts as NotReached.
          lvc.Background = "NotReached";
          if (uc == null)
            return;
          this.SetInputBorder(uc, InputStatusColour.NotAnswered);
        }
      }
    }

    /// <summary>
    /// Returns whether the focused entry's value is accepted, and returns true when there are no
    /// controls. Leaving means an attempt to move on, and Backwards means stepping back.
    /// </summary>
    private bool SetFocusToCurrent(InputWhenChecking iwc) {
      if (this.iwi.IweAll == null)
        return true;
      InputWindowEntry iwe = this.iwi.IweAll[this.indexWhichHasFocusOnScreen];
      bool isContinueAttempt = iwc == InputWhenChecking.Leaving;
      bool skippingBack = iwc == InputWhenChecking.Backwards;
      bool isValueOK = true;
      // This text stays in the status bar unless a branch below sends focus back to the control.
      string strStatusType = AllTexts.INF_Question_Marks;
      if (iwe.Uc is WpfControlInputSingle) {
        WpfControlInputSingle uc = (WpfControlInputSingle) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        // Because ! binds tighter than & and & tighter than ||, focus returns to the control when
        // stepping back, or when the value is invalid on a Leaving attempt.
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = AllTexts.INF_Input_Single;
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputMulti) {
        WpfControlInputMulti uc = (WpfControlInputMulti) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = AllTexts.INF_Input_Multi;
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputInteger) {
        WpfControlInputInteger uc = (WpfControlInputInteger) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = AllTexts.INF_Input_Integer;
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputDate) {
        WpfControlInputDate uc = (WpfControlInputDate) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = "";
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputTime) {
        WpfControlInputTime uc = (WpfControlInputTime) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = "";
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputFloat) {
        WpfControlInputFloat uc = (WpfControlInputFloat) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = AllTexts.INF_Input_Float;
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputCharacter) {
        WpfControlInputCharacter uc = (WpfControlInputCharacter) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = "";
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputNone) {
        WpfControlInputNone uc = (WpfControlInputNone) iwe.Uc;
        isValueOK = uc.IsValueOK(iwc);
        if (skippingBack || !isValueOK & isContinueAttempt) {
          strStatusType = "";
          uc.Focus();
          uc.GiveResponseFocus();
        }
      } else if (iwe.Uc is WpfControlInputLogic) {
        WpfControlInputLogic uc = (WpfControlInputLogic) iwe.Uc;
        if (isContinueAttempt | skippingBack) {
          strStatusType = "";
          uc.GiveResponseFocus();
        }
      }
      this.toolStatusType.Text = strStatusType;
      // Verification runs only in Verify mode, for an accepted value, when the move is not
      // backwards. The comparison is against ieiOriginalData, not against the current record.
      if (!skippingBack & isValueOK && this.suid.Imiu == InputModeInUse.Verify) {
        object oldQuestionValue =
            this.ieiOriginalData[this.irb.ColumnsInData[iwe.IndexEntry]].ievCurrent.ObjectValue;
        bool removedSupplemental = false;
        object original = oldQuestionValue;
        if (iwe.Entry.HasResponseFromList) {
          QueVarEntry qve = (QueVarEntry) iwe.Entry;
          // An original answer equal to the supplemental reject number counts as no answer for the
          // comparison. For example, with reject number 9, an original of 9 or {9} becomes null,
          // so a new 3 is reported as different; {9,3} is left as it is.
          if (qve.HasSupplementalReject && oldQuestionValue != null) {
            if (qve.AnswerType == AnswerType.Single) {
              if ((int) oldQuestionValue == qve.SupplementalRejectNumber) {
                oldQuestionValue = null;
                removedSupplemental = true;
              }
            } else if (qve.AnswerType == AnswerType.Multi) {
              int[] aiOld = (int[]) oldQuestionValue;
              if (aiOld.Length == 1 && aiOld[0] == qve.SupplementalRejectNumber) {
                oldQuestionValue = null;
                removedSupplemental = true;
              }
            }
          }
        }
        object newQuestionValue = iwe.IevNew.ObjectValue;
        // The dialog opens only when the values differ. GoBack rejects the value. Original writes
        // the old value, including a removed reject number, back into the entry and redraws. New
        // stores the new value as the original and counts one verify change.
        if (this.IsVerifyAnswerDifferent(iwe, oldQuestionValue, newQuestionValue)) {
          WpfInputVerify wpfInputVerify = new WpfInputVerify(this.suid, iwe,
              oldQuestionValue, newQuestionValue);
          wpfInputVerify.Owner = this;
          wpfInputVerify.ShowDialog();
          if (wpfInputVerify.ivrDoNext == InputVerifyReturn.GoBack) {
            isValueOK = false;
          } else if (wpfInputVerify.ivrDoNext == InputVerifyReturn.Original) {
            if (removedSupplemental)
              oldQuestionValue = original;
            // The page is redrawn starting from its first shown question. The focus index is then
            // restored to its value before the redraw, so the rest of this method still works on
            // the same entry.
            int prior = this.indexWhichHasFocusOnScreen;
            iwe.IevNew.ObjectValue = oldQuestionValue;
            this.UpdateRecordForEntry(iwe);
            this.ShowValueInList(iwe);
            int indexRandomNow = this.iriCurrent.IndexRandomNow;
            this.iriCurrent.IndexRandomNow = this.iriCurrent.IndexRandomFirstShowing;
            this.DrawQuestions(InputMoveDirection.Static, indexRandomNow);
            this.indexWhichHasFocusOnScreen = prior;
            isValueOK = true;
          } else if (wpfInputVerify.ivrDoNext == InputVerifyReturn.New) {
            this.ieiOriginalData[this.irb.ColumnsInData[iwe.IndexEntry]].ievCurrent.ObjectValue =
                newQuestionValue;
            ++this.iriCurrent.VerifyChangesMade;
          }
        }
      }
      if (isValueOK) {
        if (isContinueAttempt) {
          int prior = this.indexWhichHasFocusOnScreen;
          // For these calls the focus index is set to -1, which matches no IweAll index. Any
          // colouring through SetEntryListColour therefore shows the entry's status colour, not
          // the current colour. The real index is restored afterwards.
          this.indexWhichHasFocusOnScreen = -1;
          this.UpdateRecordForEntry(iwe);
          this.ShowValueInList(iwe);
          this.indexWhichHasFocusOnScreen = prior;
        } else {
          this.ShowValueInList(iwe);
        }
      } else if (!skippingBack) {
        // An invalid value gets the Faulty border, except when stepping back.
        this.SetInputBorder(iwe.Uc, InputStatusColour.Faulty);
      }
      return isValueOK;
    }

    /// <summary>
    /// Nulls are settled first. After that, the control type decides how the two boxed values are
    /// cast and compared.
    /// </summary>
    private bool IsVerifyAnswerDifferent(
      InputWindowEntry iwe,
      object objectOriginal,
      object objectNew) {
      try {
        if (objectOriginal == null && objectNew != null)
          return true;
        if (objectOriginal != null && objectNew == null)
          return true;
        if (objectOriginal == null && objectNew == null)
          return false;
        if (iwe.Uc is WpfControlInputSingle) {
          if ((int) objectNew != (int) objectOriginal)
            return true;
        } else if (iwe.Uc is WpfControlInputMulti) {
          int[] aiOriginal = (int[]) objectOriginal;
          int[] aiNew = (int[]) objectNew;
          // Multi answers are compared position by position, so {1,2} and {2,1} count as
          // different.
          if (aiOriginal.Length != aiNew.Length)
            return true;
          for (int index = 0; index < aiOriginal.Length; ++index) {
            if (aiNew[index] != aiOriginal[index])
              return true;
          }
        } else if (iwe.Uc is WpfControlInputInteger) {
          if ((long) objectNew != (long) objectOriginal)
            return true;
        } else if (iwe.Uc is WpfControlInputDate) {
          if ((DateTime) objectNew != (DateTime) objectOriginal)
            return true;
        } else if (iwe.Uc is WpfControlInputTime) {
          if ((DateTime) objectNew != (DateTime) objectOriginal)
            return true;
        } else if (iwe.Uc is WpfControlInputFloat) {
          // Floats are compared exactly, with no tolerance.
          if ((double) objectNew != (double) objectOriginal)
            return true;
        } else if (iwe.Uc is WpfControlInputCharacter &&
                   (string) objectNew != (string) objectOriginal) {
          return true;
        }
        // Logic and None controls, and equal values, report no difference.
        return false;
      } catch (Exception ex) {
        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        // A cast that fails, for example on a boxed type other than the one expected, is reported
        // in a message box. It then counts as different, so the verify dialog still opens.
        return true;
      }
    }

    /// <summary>
    /// Maps a status to a border and background brush pair. Focus and faulty states give a coloured
    /// border on white, while Answered and every other state give a white border on a coloured
    /// background.
    /// </summary>
    private void SetInputBorder(UserControl uc, InputStatusColour isc) {
      SolidColorBrush scbBorder, scbBackground;
      if (isc == InputStatusColour.HasFocusNow) {
        scbBorder = this.scbCurrent;
        scbBackground = this.scbWhite;
      } else if (isc == InputStatusColour.Faulty) {
        scbBorder = this.scbFaulty;
        scbBackground = this.scbWhite;
      } else if (isc == InputStatusColour.FaultyNotCurrent) {
        scbBorder = this.scbFaultyNotCurrent;
        scbBackground = this.scbWhite;
      } else if (isc == InputStatusColour.Answered) {
        scbBorder = this.scbWhite;
        scbBackground = this.scbAnswered;
      } else {
        scbBorder = this.scbWhite;
        scbBackground = this.scbNotReached;
      }
      if (uc is WpfControlInputSingle) {
        ((WpfControlInputSingle) uc).SetBorder(scbBorder);
        ((WpfControlInputSingle) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputMulti) {
        ((WpfControlInputMulti) uc).SetBorder(scbBorder);
        ((WpfControlInputMulti) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputInteger) {
        ((WpfControlInputInteger) uc).SetBorder(scbBorder);
        ((WpfControlInputInteger) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputDate) {
        ((WpfControlInputDate) uc).SetBorder(scbBorder);
        ((WpfControlInputDate) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputTime) {
        ((WpfControlInputTime) uc).SetBorder(scbBorder);
        ((WpfControlInputTime) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputFloat) {
        ((WpfControlInputFloat) uc).SetBorder(scbBorder);
        ((WpfControlInputFloat) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputCharacter) {
        ((WpfControlInputCharacter) uc).SetBorder(scbBorder);
        ((WpfControlInputCharacter) uc).SetBackground(scbBackground);
      } else if (uc is WpfControlInputNone) {
        ((WpfControlInputNone) uc).SetBorder(scbBorder);
        ((WpfControlInputNone) uc).SetBackground(scbBackground);
      } else {
        // A control of any other type is left unchanged.
        if (!(uc is WpfControlInputLogic))
          return;
        ((WpfControlInputLogic) uc).SetBorder(scbBorder);
        ((WpfControlInputLogic) uc).SetBackground(scbBackground);
      }
    }

    private void UpdateRecordForEntry(InputWindowEntry iwe) {
      try {
        // An Untouched value leaves the record alone, so the record is not marked as updated.
        if (iwe.IevNew.Ies == InputEntryStatus.Untouched)
          return;
        InputEntryInfo ie = this.iriCurrent.IeiDataValues[
            this.irb.ColumnsInData[iwe.IndexEntry]];
        // Writes the status and value into the record's entry for this column and copies Dlit. It
        // then marks the record as updated and runs CheckRecord on it.
        ie.ReplaceQuestionValue(0, iwe.IevNew.Ies, iwe.IevNew.ObjectValue);
        ie.dlit = iwe.Dlit;
        this.iriCurrent.HasBeenUpdated = true;
        this.CheckRecord();
      } catch (Exception ex) {
        // Failures are shown in a message box and are not rethrown, so the calling code goes on as
        // if the write had happened.
        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }
  }
}
