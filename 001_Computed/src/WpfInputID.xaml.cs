/*
 * Asks who is inputting, either a number or a name, limited to the data width of the user entries,
 * and returns it to the caller. Window_Loaded picks the prompt that fits and sets the box's length
 * limit. OK checks the text for the kind asked and, when it passes, fills only the matching one of
 * intValueToReturn and strValueToReturn before closing with true; a refused text shows a message
 * and leaves the window open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Asks who is inputting, for the questionnaire's user entries: a number for ZZZUSB,
    /// a name for ZZZUSC, either no wider than the entries
    /// </summary>
    public partial class WpfInputID : Window
    {
        #region Internal members...........................................
        /// <summary>
        /// Set only when a number is asked and accepted; it stays 0 otherwise.
        /// </summary>
        internal int intValueToReturn;
        /// <summary>
        /// Set only when a name is asked and accepted, trimmed; it stays empty otherwise.
        /// </summary>
        internal string strValueToReturn;
        #endregion
        #region Private members............................................
        private readonly ProjectDetailsPortable Pdp;
        private readonly bool isNumber;
        /// <summary>
        /// The data width of the user entries; zero or less sets no limit.
        /// </summary>
        private readonly int iLength;
        #endregion
        #region Constructor................................................
        /// <param name="isNumberIn">true: a number is asked (ZZZUSB), false: a name (ZZZUSC)</param>
        /// <param name="iLengthIn">the data width of the user entries</param>
        public WpfInputID(ProjectDetailsPortable PdpIn, ProjectSettings psMain, bool isNumberIn, int iLengthIn)
        {
            InitializeComponent();

            Pdp = PdpIn;
            isNumber = isNumberIn;
            iLength = iLengthIn;
            intValueToReturn = 0;
            strValueToReturn = "";

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The number prompt shows by default, so a name swaps the prompts.
            if (!isNumber)
            {
                TextAskNumber.Visibility = Visibility.Collapsed;
                TextAskName.Visibility = Visibility.Visible;
            }
            if (iLength > 0)
            {
                // The limit applies to what is typed whether a number or a name is asked.
                TextBoxID.MaxLength = iLength;      // a name no wider than the entries
            }
            TextBoxID.Focus();
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            Pdp.DoHelpCall("input_id");
            rea.Handled = true;
        }
        #endregion
        #region Button events..............................................
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            string strValue = TextBoxID.Text.Trim();

            if (isNumber)
            {
                // With no width the number may go up to int.MaxValue; with a width, to the smaller
                // of that and what General.MaxIntegerInData gives for the width, because the value
                // is returned as an int.
                long lMax = iLength > 0 ? Math.Min(General.MaxIntegerInData(iLength), int.MaxValue) : int.MaxValue;
                // Text that is no int, including a number too large for int, gets the same message
                // as zero, a negative number or a number above the limit.
                if (!int.TryParse(strValue, out int iValue) || iValue <= 0 || iValue > lMax)
                {
                    ShowFault("Type a number from 1 to " + lMax.ToString() + ".");
                    return;
                }
                intValueToReturn = iValue;
            }
            else
            {
                // A name of spaces alone trims to nothing and is refused.
                if (strValue.Length == 0)
                {
                    ShowFault("Type your name.");
                    return;
                }
                strValueToReturn = strValue;
            }

            // Closing with true tells the caller which returned field to read.
            DialogResult = true;
        }

        private void ShowFault(string strFault)
        {
            MessageBox.Show(strFault, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            TextBoxID.Focus();
            TextBoxID.SelectAll();
        }
        #endregion
    }
}
