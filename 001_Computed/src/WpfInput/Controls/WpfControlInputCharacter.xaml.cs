/*
 * A user control for one free-text entry in the input window. The constructor shows the entry's
 * texts through WpfControlInputShared.ShowEntry, takes the length limit and letter case from Qve,
 * and puts in the old value. Each keyed change stores a new InputEntryValue in iwe.IevNew and then
 * raises Pdp's show-text and new-value events with the entry's screen position. Keys go first to
 * PassKeyToWindow. The window calls SetTextBoxLines, IsValueOK, MakeEmpty and the border and
 * background setters. The settingValue flag keeps text set by the code from being recorded as
 * keyed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Keys a character or verbatim (String) entry in a text box of at most DataWidth characters.
    /// </summary>
    public partial class WpfControlInputCharacter : UserControl
    {
        #region Members
        /// <summary>
        /// Pdp carries this control's events to the window; iwe is the entry object shared with the
        /// window, and this control rewrites its IevNew.
        /// </summary>
        private readonly ProjectDetailsPortable Pdp;
        private readonly InputWindowEntry iwe;
        /// <summary>
        /// True while the code itself sets the text, so that TextBoxValue_TextChanged ignores the
        /// change.
        /// </summary>
        private bool settingValue;
        #endregion

        #region Constructor
        public WpfControlInputCharacter(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputWindowEntry iweIn)
        {
            InitializeComponent();
            WpfControlInputShared.HandFocusOn(this, GiveResponseFocus);

            Pdp = PdpIn;
            iwe = iweIn;

            object objOld = WpfControlInputShared.ShowEntry(iwe, TextBlockQuestion, TextBlockInstruct);

            // A DataWidth of 0 or less means no limit: MaxLength keeps its WPF default of 0, which
            // means unlimited.
            if (iwe.Qve.DataWidth > 0)
            {
                TextBoxValue.MaxLength = iwe.Qve.DataWidth;
            }
            // When both CaseUpper and CaseLower are set, upper case wins.
            if (iwe.Qve.CaseUpper)
            {
                TextBoxValue.CharacterCasing = CharacterCasing.Upper;
            }
            else if (iwe.Qve.CaseLower)
            {
                TextBoxValue.CharacterCasing = CharacterCasing.Lower;
            }

            // The flag is set around filling in the old value, so the old answer is not recorded
            // as keyed and no events are raised; the old value has to be a string for this cast.
            settingValue = true;
            if (objOld != null)
            {
                TextBoxValue.Text = (string)objOld;
            }
            settingValue = false;

            // An entry whose old value is locked can still take the focus, but it takes no typing.
            TextBoxValue.IsReadOnly = (iwe.IevOld != null && iwe.IevOld.Ies == InputEntryStatus.AnswerLock);
        }
        #endregion

        #region Called by the window
        /// <summary>
        /// Gives the text box the lines DataWidth characters need, as far as the height left on screen allows.
        /// Returns the height of the entry.
        /// </summary>
        public double SetTextBoxLines()
        {
            // Before the box has a width, for example before the first layout pass, or with no
            // DataWidth, one line is used.
            int iLines = 1;
            if (iwe.Qve.DataWidth > 0 && TextBoxValue.ActualWidth > 0)
            {
                // width of an average character
                double dWidthChar = TextBoxValue.FontSize * 0.6;
                // Example: FontSize 16 gives a character width of 9.6; an ActualWidth of 300 gives
                // 31 characters per line; a DataWidth of 80 gives (80 + 30) / 31 = 3 lines, which
                // is 80/31 rounded up.
                int iCharsPerLine = Math.Max(1, (int)(TextBoxValue.ActualWidth / dWidthChar));
                iLines = (iwe.Qve.DataWidth + iCharsPerLine - 1) / iCharsPerLine;
            }

            double dHeightLine = TextBoxValue.FontSize * TextBoxValue.FontFamily.LineSpacing;
            // The control's current height already includes one line, so only the space left over
            // is divided into line heights. Example: 200 available, 120 used and 21.3 per line
            // gives 1 + 3 = 4 lines; a negative space left over still ends at no fewer than 1
            // line.
            int iLinesFit = 1 + (int)((iwe.HeightAvailable - ActualHeight) / dHeightLine);
            if (iLines > iLinesFit)
            {
                iLines = Math.Max(1, iLinesFit);
            }

            // Equal minimum and maximum fix the box's height; UpdateLayout makes the returned
            // ActualHeight include the new lines.
            TextBoxValue.MinLines = iLines;
            TextBoxValue.MaxLines = iLines;
            UpdateLayout();
            return ActualHeight;
        }

        /// <summary>
        /// True when the text box holds text, so that a skip key is taken as text.
        /// </summary>
        public bool HasBeenSet()
        {
            // Spaces alone count as text here.
            return TextBoxValue.Text.Length > 0;
        }

        public void GiveResponseFocus()
        {
            TextBoxValue.Focus();
            // The caret is put at the end, so typing adds to the old text instead of going in
            // front of it.
            TextBoxValue.CaretIndex = TextBoxValue.Text.Length;
        }

        /// <summary>
        /// Prepare: the entry becomes the current one and takes the focus.
        /// False (with the error shown) when the text is longer than DataWidth.
        /// </summary>
        public bool IsValueOK(InputWhenChecking iwc)
        {
            if (iwc == InputWhenChecking.Prepare)
            {
                GiveResponseFocus();
            }

            // MaxLength limits only what is typed, so this catches text that is too long from
            // elsewhere, such as an old value longer than DataWidth.
            if (iwe.Qve.DataWidth > 0 && TextBoxValue.Text.Length > iwe.Qve.DataWidth)
            {
                Pdp.DoInputShowError(this, new EventArgsString("Longer than " + iwe.Qve.DataWidth.ToString() + " characters"));
                return false;
            }
            return true;
        }

        public void MakeEmpty()
        {
            // TextChanged is silenced here, so MakeEmpty records ManualEmpty and raises both
            // events itself, in the same order as the handler.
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

            // Only an empty box counts as empty; any other text, spaces included, is stored
            // untrimmed as the value.
            if (TextBoxValue.Text.Length == 0)
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            }
            else
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualValue, TextBoxValue.Text);
            }
            Pdp.DoInputShowText(this, new EventArgsString(TextBoxValue.Text));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs kea)
        {
            // PreviewKeyDown tunnels, so the shared handler sees each key before the text box
            // does.
            WpfControlInputShared.PassKeyToWindow(Pdp, this, kea);
        }
        #endregion
    }
}
