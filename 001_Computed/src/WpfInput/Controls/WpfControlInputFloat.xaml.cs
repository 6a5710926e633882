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
    /// Keys a number with decimals (Double) entry in a text box.
    /// </summary>
    public partial class WpfControlInputFloat : UserControl
    {
        #region Members
        private readonly ProjectDetailsPortable Pdp;
        private readonly InputWindowEntry iwe;
        private bool settingValue;
        #endregion

        #region Constructor
        public WpfControlInputFloat(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputWindowEntry iweIn)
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

            settingValue = true;
            if (objOld != null)
            {
                TextBoxValue.Text = ((double)objOld).ToString(iwe.Qve.FormatForDisplay, CultureInfo.CurrentCulture);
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
        /// False (with the error shown) when the text is not a number that fits in DataWidth characters.
        /// </summary>
        public bool IsValueOK(InputWhenChecking iwc)
        {
            if (iwc == InputWhenChecking.Prepare)
            {
                GiveResponseFocus();
            }

            string strText = TextBoxValue.Text.Trim();
            if (strText.Length == 0)
            {
                return true;
            }

            double dValue;
            if (!double.TryParse(strText, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                Pdp.DoInputShowError(this, new EventArgsString("Not a number: " + strText));
                return false;
            }
            if (iwe.Qve.DataWidth > 0 && dValue.ToString(iwe.Qve.FormatForDisplay).Length > iwe.Qve.DataWidth)
            {
                Pdp.DoInputShowError(this, new EventArgsString("Longer than " + iwe.Qve.DataWidth.ToString() + " characters: " + strText));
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
            double dValue;
            if (strText.Length == 0)
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            }
            else if (double.TryParse(strText, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualValue, dValue);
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
