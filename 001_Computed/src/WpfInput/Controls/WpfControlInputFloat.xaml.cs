/*
 * A user control for one floating-point entry in the input window. It follows the same pattern as
 * the character control: the old value is shown through FormatForDisplay, and keyed text is parsed
 * with the current culture into iwe.IevNew, followed by the show-text and new-value events. There
 * is no MaxLength; the width is checked only in IsValueOK, on the formatted number. Text that is
 * not a number is recorded as ManualFaulty, so the window can tell an empty answer from a wrong
 * one.
 */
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
            WpfControlInputShared.HandFocusOn(this, GiveResponseFocus);

            Pdp = PdpIn;
            iwe = iweIn;

            object objOld = WpfControlInputShared.ShowEntry(iwe, TextBlockQuestion, TextBlockInstruct);

            settingValue = true;
            if (objOld != null)
            {
                // The current culture is used both here and when parsing, so the shown text parses
                // back; for example, under de-DE 3.5 is shown and read as "3,5".
                TextBoxValue.Text = ((double)objOld).ToString(iwe.Qve.FormatForDisplay, CultureInfo.CurrentCulture);
            }
            settingValue = false;

            // An entry whose old value is locked can still take the focus, but it takes no typing.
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

            // An empty or blank box passes, as no answer.
            string strText = TextBoxValue.Text.Trim();
            if (strText.Length == 0)
            {
                return true;
            }

            double dValue;
            // NumberStyles.Float accepts a sign, a decimal separator and an exponent, but no
            // thousands separators: "1.5e3" gives 1500, while "1,000" fails under en-US.
            if (!double.TryParse(strText, NumberStyles.Float, CultureInfo.CurrentCulture, out dValue))
            {
                Pdp.DoInputShowError(this, new EventArgsString("Not a number: " + strText));
                return false;
            }
            // The width is measured on the number as FormatForDisplay prints it, not on the keyed
            // text. With "0.00" and DataWidth 5, "12.5" prints as "12.50" (5 characters) and
            // passes; "123.4" prints as "123.40" (6 characters) and fails.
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

            // TextChanged is silenced here, so MakeEmpty records ManualEmpty and raises both
            // events itself.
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

            // The text is trimmed before it is judged, so a box holding only spaces counts as
            // empty; the untrimmed text is what the show-text event receives.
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
                // Faulty with a null value: there is text, but no number is passed on.
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualFaulty, null);
            }
            Pdp.DoInputShowText(this, new EventArgsString(TextBoxValue.Text));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs kea)
        {
            // Keys reach the shared window handler before the text box sees them.
            WpfControlInputShared.PassKeyToWindow(Pdp, this, kea);
        }
        #endregion
    }
}
