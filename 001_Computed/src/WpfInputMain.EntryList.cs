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
        if (this.iwi != null && this.iwi.IweiListRandomDo != null) {
          for (int index = 0; index < this.iwi.IweiListRandomDo.Count; index++) {
            InputWindowEntryInfo iwei = this.iwi.IweiListRandomDo[index];
            Entry entry = this.Pdp.Entries[iwei.IndexEntry];
            if (iwei.ShowEntry) {
              ListViewContent lvc = new ListViewContent();
              int dataColumn = this.irb.ColumnsInData[iwei.IndexEntry];
              string s = "";
              if (dataColumn >= 0) {
                InputEntryValue inputEntryValue = this.iriCurrent.IeiDataValues[dataColumn].ievCurrent;
                s = this.DataCountPlusString(inputEntryValue, entry, iwei.IndexEntry);
              }
              lvc.Name = this.Pdp.Entries[iwei.IndexEntry].Name;
              lvc.Text = entry.Text;
              lvc.Value = s;
              lvc.IndexRandom = index;
              this.SetEntryListColour(index, entry, lvc);
              this.lvcs.Add(lvc);
            }
          }
        }
        this.listViewEntries.ItemsSource = (System.Collections.IEnumerable) this.lvcs;
      } catch (Exception ex) {
        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
      this.drawingListView = false;
    }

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

    private void SetEntryNameColour(InputWindowEntry iwe) {
      foreach (ListViewContent listViewContent in (System.Collections.IEnumerable) this.listViewEntries.Items) {
        if (listViewContent.Name == iwe.Entry.Name) {
          this.SetEntryListColour(iwe.IndexRandomEntry, iwe.Entry, listViewContent);
          break;
        }
      }
    }

    private void SetEntryListColour(
      int WhichInRandomList,
      Entry entry,
      ListViewContent lvc) {
      bool isCurrentEntry = false;
      UserControl uc = (UserControl) null;
      if (this.iwi.IweAll != null) {
        for (int index = 0; index < this.iwi.IweAll.Count; index++) {
          InputWindowEntry iweAll = this.iwi.IweAll[index];
          if (iweAll.IndexRandomEntry == WhichInRandomList) {
            uc = (UserControl) iweAll.Uc;
            if (index == this.indexWhichHasFocusOnScreen)
              isCurrentEntry = true;
          }
        }
      }
      lvc.Foreground = "Control";
      if (isCurrentEntry) {
        bool dl = this.drawingListView;
        this.drawingListView = true;
        this.listViewEntries.SelectedItem = (object) lvc;
        this.drawingListView = dl;
        lvc.Background = "Current";
        if (uc != null)
          this.SetInputBorder(uc, InputStatusColour.HasFocusNow);
      } else {
        if (!entry.HasAnswerInData) {
          lvc.Background = "Control";
          if (uc != null)
            this.SetInputBorder(uc, InputStatusColour.Answered);
          return;
        }
        InputWindowEntryInfo iiey = this.iwi.IweiListRandomDo[WhichInRandomList];
        InputEntryInfo iei =
            this.iriCurrent.IeiDataValues[this.irb.ColumnsInData[iiey.IndexEntry]];
        if (iei != null && iei.ievCurrent != null) {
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
            lvc.Background = "NotReached";
            if (uc == null)
              return;
            this.SetInputBorder(uc, InputStatusColour.NotAnswered);
          }
        } else {
          lvc.Background = "NotReached";
          if (uc == null)
            return;
          this.SetInputBorder(uc, InputStatusColour.NotAnswered);
        }
      }
    }

    private bool SetFocusToCurrent(InputWhenChecking iwc) {
      if (this.iwi.IweAll == null)
        return true;
      InputWindowEntry iweAll = this.iwi.IweAll[this.indexWhichHasFocusOnScreen];
      bool isContinueAttempt = iwc == InputWhenChecking.Leaving;
      bool skippingBack = iwc == InputWhenChecking.Backwards;
      bool flag1 = true;
      string str = AllTexts.INF_Question_Marks;
      if (iweAll.Uc is WpfControlInputSingle) {
        WpfControlInputSingle uc = (WpfControlInputSingle) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = AllTexts.INF_Input_Single;
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputMulti) {
        WpfControlInputMulti uc = (WpfControlInputMulti) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = AllTexts.INF_Input_Multi;
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputInteger) {
        WpfControlInputInteger uc = (WpfControlInputInteger) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = AllTexts.INF_Input_Integer;
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputDate) {
        WpfControlInputDate uc = (WpfControlInputDate) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = "";
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputTime) {
        WpfControlInputTime uc = (WpfControlInputTime) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = "";
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputFloat) {
        WpfControlInputFloat uc = (WpfControlInputFloat) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = AllTexts.INF_Input_Float;
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputCharacter) {
        WpfControlInputCharacter uc = (WpfControlInputCharacter) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = "";
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputNone) {
        WpfControlInputNone uc = (WpfControlInputNone) iweAll.Uc;
        flag1 = uc.IsValueOK(iwc);
        if (skippingBack || !flag1 & isContinueAttempt) {
          str = "";
          ((UIElement) uc).Focus();
          uc.GiveResponseFocus();
        }
      } else if (iweAll.Uc is WpfControlInputLogic) {
        WpfControlInputLogic uc = (WpfControlInputLogic) iweAll.Uc;
        if (isContinueAttempt | skippingBack) {
          str = "";
          uc.GiveResponseFocus();
        }
      }
      this.toolStatusType.Text = str;
      if (!skippingBack & flag1 && this.suid.Imiu == InputModeInUse.Verify) {
        object oldQuestionValue =
            this.ieiOriginalData[this.irb.ColumnsInData[iweAll.IndexEntry]].ievCurrent.ObjectValue;
        bool removedSupplemental = false;
        object original = oldQuestionValue;
        if (iweAll.Entry.HasResponseFromList) {
          QueVarEntry qve = (QueVarEntry) iweAll.Entry;
          if (qve.HasSupplementalReject && oldQuestionValue != null) {
            if (qve.AnswerType == AnswerType.Single) {
              if ((int) oldQuestionValue == qve.SupplementalRejectNumber) {
                oldQuestionValue = (object) null;
                removedSupplemental = true;
              }
            } else if (qve.AnswerType == AnswerType.Multi) {
              int[] objectValue = (int[]) oldQuestionValue;
              if (objectValue.Length == 1 && objectValue[0] == qve.SupplementalRejectNumber) {
                oldQuestionValue = (object) null;
                removedSupplemental = true;
              }
            }
          }
        }
        object newQuestionValue = iweAll.IevNew.ObjectValue;
        if (this.IsVerifyAnswerDifferent(iweAll, oldQuestionValue, newQuestionValue)) {
          WpfInputVerify wpfInputVerify = new WpfInputVerify(this.suid, iweAll,
              oldQuestionValue, newQuestionValue);
          wpfInputVerify.Owner = (Window) this;
          wpfInputVerify.ShowDialog();
          if (wpfInputVerify.ivrDoNext == InputVerifyReturn.GoBack) {
            flag1 = false;
          } else if (wpfInputVerify.ivrDoNext == InputVerifyReturn.Original) {
            if (removedSupplemental)
              oldQuestionValue = original;
            int prior = this.indexWhichHasFocusOnScreen;
            iweAll.IevNew.ObjectValue = oldQuestionValue;
            this.UpdateRecordForEntry(iweAll);
            this.ShowValueInList(iweAll);
            int atTime = this.iriCurrent.IndexRandomNow;
            this.iriCurrent.IndexRandomNow = this.iriCurrent.IndexRandomFirstShowing;
            this.DrawQuestions(InputMoveDirection.Static, atTime);
            this.indexWhichHasFocusOnScreen = prior;
            flag1 = true;
          } else if (wpfInputVerify.ivrDoNext == InputVerifyReturn.New) {
            this.ieiOriginalData[this.irb.ColumnsInData[iweAll.IndexEntry]].ievCurrent.ObjectValue =
                newQuestionValue;
            ++this.iriCurrent.VerifyChangesMade;
          }
        }
      }
      if (flag1) {
        if (isContinueAttempt) {
          int prior = this.indexWhichHasFocusOnScreen;
          this.indexWhichHasFocusOnScreen = -1;
          this.UpdateRecordForEntry(iweAll);
          this.ShowValueInList(iweAll);
          this.indexWhichHasFocusOnScreen = prior;
        } else {
          this.ShowValueInList(iweAll);
        }
      } else if (!skippingBack) {
        this.SetInputBorder((UserControl) iweAll.Uc, InputStatusColour.Faulty);
      }
      return flag1;
    }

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
          int[] numArray1 = (int[]) objectOriginal;
          int[] numArray2 = (int[]) objectNew;
          if (numArray1.Length != numArray2.Length)
            return true;
          for (int index = 0; index < numArray1.Length; ++index) {
            if (numArray2[index] != numArray1[index])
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
          if ((double) objectNew != (double) objectOriginal)
            return true;
        } else if (iwe.Uc is WpfControlInputCharacter &&
                   (string) objectNew != (string) objectOriginal) {
          return true;
        }
        return false;
      } catch (Exception ex) {
        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        return true;
      }
    }

    private void SetInputBorder(UserControl uc, InputStatusColour isc) {
      SolidColorBrush x, b;
      if (isc == InputStatusColour.HasFocusNow) {
        x = this.scbCurrent;
        b = this.scbWhite;
      } else if (isc == InputStatusColour.Faulty) {
        x = this.scbFaulty;
        b = this.scbWhite;
      } else if (isc == InputStatusColour.FaultyNotCurrent) {
        x = this.scbFaultyNotCurrent;
        b = this.scbWhite;
      } else if (isc == InputStatusColour.Answered) {
        x = this.scbWhite;
        b = this.scbAnswered;
      } else {
        x = this.scbWhite;
        b = this.scbNotReached;
      }
      if (uc is WpfControlInputSingle) {
        ((WpfControlInputSingle) uc).SetBorder(x);
        ((WpfControlInputSingle) uc).SetBackground(b);
      } else if (uc is WpfControlInputMulti) {
        ((WpfControlInputMulti) uc).SetBorder(x);
        ((WpfControlInputMulti) uc).SetBackground(b);
      } else if (uc is WpfControlInputInteger) {
        ((WpfControlInputInteger) uc).SetBorder(x);
        ((WpfControlInputInteger) uc).SetBackground(b);
      } else if (uc is WpfControlInputDate) {
        ((WpfControlInputDate) uc).SetBorder(x);
        ((WpfControlInputDate) uc).SetBackground(b);
      } else if (uc is WpfControlInputTime) {
        ((WpfControlInputTime) uc).SetBorder(x);
        ((WpfControlInputTime) uc).SetBackground(b);
      } else if (uc is WpfControlInputFloat) {
        ((WpfControlInputFloat) uc).SetBorder(x);
        ((WpfControlInputFloat) uc).SetBackground(b);
      } else if (uc is WpfControlInputCharacter) {
        ((WpfControlInputCharacter) uc).SetBorder(x);
        ((WpfControlInputCharacter) uc).SetBackground(b);
      } else if (uc is WpfControlInputNone) {
        ((WpfControlInputNone) uc).SetBorder(x);
        ((WpfControlInputNone) uc).SetBackground(b);
      } else {
        if (!(uc is WpfControlInputLogic))
          return;
        ((WpfControlInputLogic) uc).SetBorder(x);
        ((WpfControlInputLogic) uc).SetBackground(b);
      }
    }

    private void UpdateRecordForEntry(InputWindowEntry iwe) {
      try {
        if (iwe.IevNew.Ies == InputEntryStatus.Untouched)
          return;
        InputEntryInfo ie = this.iriCurrent.IeiDataValues[
            this.irb.ColumnsInData[iwe.IndexEntry]];
        ie.ReplaceQuestionValue(0, iwe.IevNew.Ies, iwe.IevNew.ObjectValue);
        ie.dlit = iwe.Dlit;
        this.iriCurrent.HasBeenUpdated = true;
        this.CheckRecord();
      } catch (Exception ex) {
        MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
      }
    }
  }
}
