using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Keys a time entry in a text box, in the time format of the machine.
    /// The value is a DateTime on the first day of EntryConstants.MinimumYear.
    /// </summary>
    public partial class WpfControlInputTime : UserControl
    {
        #region Members
        private readonly ProjectDetailsPortable Pdp;
        private readonly InputWindowEntry iwe;
        private bool settingValue;
        #endregion

        #region Constructor
        public WpfControlInputTime(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputWindowEntry iweIn)
        {
            InitializeComponent();

            Pdp = PdpIn;
            iwe = iweIn;

            // the value stays the one before keying until the user changes it
            object objOld = (iwe.IevOld != null) ? iwe.IevOld.ObjectValue : null;
            iwe.IevNew = new InputEntryValue(0, InputEntryStatus.Untouched, objOld);

            TextBlockQuestion.Text = iwe.StrQuestion;
            if (String.IsNullOrEmpty(iwe.StrInstruct))
            {
                TextBlockInstruct.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlockInstruct.Text = iwe.StrInstruct;
                if (iwe.SbrInstruct != null && iwe.SbrInstruct.Color.A != 0)
                {
                    TextBlockInstruct.Foreground = iwe.SbrInstruct;
                }
            }
            TextBlockFormat.Text = "(" + CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + ")";

            settingValue = true;
            if (objOld != null)
            {
                TextBoxValue.Text = ((DateTime)objOld).ToString("T", CultureInfo.CurrentCulture);
            }
            settingValue = false;

            TextBoxValue.IsReadOnly = (iwe.IevOld != null && iwe.IevOld.Ies == InputEntryStatus.AnswerLock);
        }
        #endregion

        #region Called by the window
        public void GiveResponseFocus()
        {
            TextBoxValue.Focus();
            TextBoxValue.CaretIndex = TextBoxValue.Text.Length;
        }

        /// <summary>
        /// Prepare: the entry becomes the current one and takes the focus.
        /// False (with the error shown) when the text is not a time.
        /// </summary>
        public bool IsValueOK(InputWhenChecking iwc)
        {
            if (iwc == InputWhenChecking.Prepare)
            {
                GiveResponseFocus();
            }

            string strText = TextBoxValue.Text.Trim();
            DateTime dtValue;
            if (strText.Length > 0 &&
                !DateTime.TryParse(strText, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out dtValue))
            {
                Pdp.DoInputShowError(this, new EventArgsString("Not a time: " + strText + " " + TextBlockFormat.Text));
                return false;
            }
            return true;
        }

        public void MakeEmpty()
        {
            settingValue = true;
            TextBoxValue.Text = "";
            settingValue = false;

            iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            Pdp.DoInputShowText(this, new EventArgsString(""));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));
        }

        public void SetBorder(Brush brush)
        {
            BorderEntry.BorderBrush = brush;
        }

        public void SetBackground(Brush brush)
        {
            BorderEntry.Background = brush;
        }
        #endregion

        #region Keying
        private void TextBoxValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (settingValue)
            {
                return;
            }

            string strText = TextBoxValue.Text.Trim();
            DateTime dtValue;
            if (strText.Length == 0)
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            }
            else if (DateTime.TryParse(strText, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out dtValue))
            {
                // a time is kept on the first day of the minimum year, as the library does
                DateTime dtTime = new DateTime(EntryConstants.MinimumYear, 1, 1, dtValue.Hour, dtValue.Minute, dtValue.Second);
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualValue, dtTime);
            }
            else
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualFaulty, null);
            }
            Pdp.DoInputShowText(this, new EventArgsString(TextBoxValue.Text));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));
        }

        /// <summary>
        /// Moving and skipping keys go to the window (the text box would keep Up, Down and Page Down).
        /// </summary>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs kea)
        {
            if (kea.Key == Key.Up || kea.Key == Key.Down)
            {
                Pdp.DoInputUpDown(this, kea);
                kea.Handled = true;
            }
            else if (kea.Key == Key.Next)
            {
                Pdp.DoInputCompletedEntry(this, new EventArgsComplete(true, true));
                kea.Handled = true;
            }
            else if (kea.Key == Key.F5)
            {
                Pdp.DoInputSkipEntry(this);
                kea.Handled = true;
            }
            else if (kea.Key == Key.NumLock)
            {
                Pdp.DoInputNumlock(this, kea);
                kea.Handled = true;
            }
        }
        #endregion
    }
}
