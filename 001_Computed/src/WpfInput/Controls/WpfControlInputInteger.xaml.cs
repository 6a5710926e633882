/*
 * A user control for one whole-number entry in the input window. It follows the same pattern as
 * the character and float controls: MaxLength limits typing to DataWidth, each keyed change is
 * parsed with the current culture into iwe.IevNew, and the show-text and new-value events follow.
 * When Qve.MoveOnFull is set, a valid number that fills DataWidth also raises the completed-entry
 * event, so keying can move on without a key press.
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
    /// Keys a whole number (Int64) entry in a text box of at most DataWidth characters.
    /// </summary>
    public partial class WpfControlInputInteger : UserControl
    {
        #region Members
        private readonly ProjectDetailsPortable Pdp;
        private readonly InputWindowEntry iwe;
        private bool settingValue;
        #endregion

        #region Constructor
        public WpfControlInputInteger(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputWindowEntry iweIn)
        {
            InitializeComponent();
            WpfControlInputShared.HandFocusOn(this, GiveResponseFocus);

            Pdp = PdpIn;
            iwe = iweIn;

            object objOld = WpfControlInputShared.ShowEntry(iwe, TextBlockQuestion, TextBlockInstruct);

            // A DataWidth of 0 or less leaves MaxLength at 0, which means unlimited, and also
            // turns off the width check and the move-on-full step below.
            if (iwe.Qve.DataWidth > 0)
            {
                TextBoxValue.MaxLength = iwe.Qve.DataWidth;
            }

            settingValue = true;
            if (objOld != null)
            {
                // ToString with a format provider and no format string writes no group separators,
                // so the text parses back under NumberStyles.Integer.
                TextBoxValue.Text = ((long)objOld).ToString(CultureInfo.CurrentCulture);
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
        /// False (with the error shown) when the text is not a whole number of at most DataWidth characters.
        /// </summary>
        public bool IsValueOK(InputWhenChecking iwc)
        {
            if (iwc == InputWhenChecking.Prepare)
            {
                GiveResponseFocus();
            }

            string strText = TextBoxValue.Text.Trim();
            // An empty or blank box passes, as no answer.
            if (strText.Length == 0)
            {
                return true;
            }

            long lValue;
            // NumberStyles.Integer accepts surrounding spaces and a leading sign only: "1,000" and
            // "1.0" fail, and so does anything outside the Int64 range, such as
            // "9223372036854775808".
            if (!long.TryParse(strText, NumberStyles.Integer, CultureInfo.CurrentCulture, out lValue))
            {
                Pdp.DoInputShowError(this, new EventArgsString("Not a whole number: " + strText));
                return false;
            }
            // The width is counted on the parsed number, so a minus sign counts and leading zeros
            // and '+' do not: "-123" is 4 characters, while "007" is 1 and "+12" is 2.
            if (iwe.Qve.DataWidth > 0 && lValue.ToString().Length > iwe.Qve.DataWidth)
            {
                Pdp.DoInputShowError(this, new EventArgsString("More than " + iwe.Qve.DataWidth.ToString() + " digits: " + strText));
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

            // The text is trimmed before it is judged, so spaces alone count as empty and do not
            // make the entry faulty.
            string strText = TextBoxValue.Text.Trim();
            long lValue;
            if (strText.Length == 0)
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            }
            else if (long.TryParse(strText, NumberStyles.Integer, CultureInfo.CurrentCulture, out lValue))
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualValue, lValue);
            }
            else
            {
                // Faulty with a null value: there is text, but no whole number is passed on.
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualFaulty, null);
            }
            Pdp.DoInputShowText(this, new EventArgsString(TextBoxValue.Text));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));

            // a full entry completes itself
            if (iwe.Qve.MoveOnFull && iwe.Qve.DataWidth > 0 && strText.Length == iwe.Qve.DataWidth &&
                iwe.IevNew.Ies == InputEntryStatus.ManualValue)
            {
                // This is raised after the new-value event, so the window already holds the value.
                // It needs the trimmed text to be exactly DataWidth long and to have parsed: with
                // DataWidth 4, "2024" completes on its fourth digit, while " 123" does not.
                Pdp.DoInputCompletedEntry(this, new EventArgsComplete(false, false));
            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs kea)
        {
            // Keys reach the shared window handler before the text box sees them.
            WpfControlInputShared.PassKeyToWindow(Pdp, this, kea);
        }
        #endregion
    }
}
