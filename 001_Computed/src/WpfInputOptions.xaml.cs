/*
 * Shows the options of an input file and writes them back into the same InputFileOptions only when
 * OK succeeds. Window_Loaded copies each option into its control and locks any the file's Allow
 * flags forbid changing; the start group, test mode and input type, opens only when the file is
 * being opened and not while input runs. The managed group shows only for managed files. OK first
 * checks the percentage, and because it returns before any write, a refused percentage, like
 * Cancel, leaves the options as they were.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// The options of an input file (its InputFileOptions). What the file does not allow to change
    /// (its Allow* flags) is shown but locked. OK writes the options back into the InputFileOptions
    /// given (DialogResult true), Cancel leaves them as they were
    /// </summary>
    public partial class WpfInputOptions : Window
    {
        #region Private members............................................
        private readonly ProjectDetailsPortable Pdp;
        private readonly InputFileOptions ifo;
        /// <summary>
        /// True while the input file is being opened, so test mode and the input type may be
        /// chosen.
        /// </summary>
        private readonly bool atOpen;
        /// <summary>
        /// True while input is running, which locks test mode and the input type even when atOpen
        /// is true.
        /// </summary>
        private readonly bool inInput;
        #endregion
        #region Constructor................................................
        /// <param name="atOpenIn">the input file is being opened: test mode and the input type can be chosen</param>
        /// <param name="inInputIn">asked while the input runs: test mode and the input type are shown, locked</param>
        public WpfInputOptions(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputFileOptions ifoIn, bool atOpenIn, bool inInputIn)
        {
            InitializeComponent();

            Pdp = PdpIn;
            ifo = ifoIn;
            atOpen = atOpenIn;
            inInput = inInputIn;

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBoxTestMode.IsChecked = ifo.IsTestMode;
            RadioPaper.IsChecked = ifo.Dit == DataInputType.Paper;
            RadioCAPI.IsChecked = ifo.Dit == DataInputType.CAPI;
            GroupStart.IsEnabled = atOpen && !inInput;
            // Test mode can be switched only when the file allows both input and test runs.
            CheckBoxTestMode.IsEnabled = ifo.AllowActionInput && ifo.AllowActionTest;
            // When it cannot be switched at open, the box is forced: a file that forbids input
            // starts in test mode, and one that allows input but not tests starts outside it.
            if (GroupStart.IsEnabled && !CheckBoxTestMode.IsEnabled)
            {
                CheckBoxTestMode.IsChecked = !ifo.AllowActionInput;
            }
            RadioPaper.IsEnabled = ifo.AllowChangeType;
            RadioCAPI.IsEnabled = ifo.AllowChangeType;

            CheckBoxOneQuestion.IsChecked = ifo.OneQuestionOnScreen;
            CheckBoxUseEnter.IsChecked = ifo.UseEnterKey;
            CheckBoxResponseText.IsChecked = ifo.ShowResponseText;
            CheckBoxResponseKeys.IsChecked = ifo.ShowResponseKeys;
            CheckBoxResponseKeys.IsEnabled = ifo.AllowChangeResponseKeys;
            CheckBoxEntryList.IsChecked = ifo.ShowEntryList;
            CheckBoxEntryList.IsEnabled = ifo.AllowChangeShowList;
            CheckBoxFilters.IsChecked = ifo.ShowFilters;
            // The filters, hold filters and variables boxes are locked and unlocked together by
            // AllowChangeShowFV.
            CheckBoxFilters.IsEnabled = ifo.AllowChangeShowFV;
            CheckBoxHoldFilters.IsChecked = ifo.ShowHoldFilters;
            CheckBoxHoldFilters.IsEnabled = ifo.AllowChangeShowFV;
            CheckBoxVariables.IsChecked = ifo.ShowVariables;
            CheckBoxVariables.IsEnabled = ifo.AllowChangeShowFV;
            CheckBoxZZZ.IsChecked = ifo.ShowZZZ;
            CheckBoxZZZ.IsEnabled = ifo.AllowChangeShowZZZ;

            if (ifo.IsManaged)
            {
                CheckBoxSerialFocus.IsChecked = ifo.SerialHasFocus;
                TextBoxPercentage.Text = ifo.PercentageVerify.ToString();
                TextBoxPercentage.IsEnabled = ifo.AllowChangePercentage;
            }
            else
            {
                // A file that is not managed hides the serial and verify options, and OK leaves
                // them untouched.
                GroupManaged.Visibility = Visibility.Collapsed;
            }
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            Pdp.DoHelpCall("input_options");
            rea.Handled = true;
        }
        #endregion
        #region Button events..............................................
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // The stored percentage is kept unless it can be changed, so a locked or hidden box is
            // never parsed.
            int iPercentage = ifo.PercentageVerify;
            if (ifo.IsManaged && ifo.AllowChangePercentage)
            {
                // 0 and 100 are allowed; "101", "-1" or text that is no number are refused and the
                // box is selected again.
                if (!int.TryParse(TextBoxPercentage.Text.Trim(), out iPercentage) || iPercentage < 0 || iPercentage > 100)
                {
                    MessageBox.Show(TextBoxPercentage.Text + Environment.NewLine + "The percentage to verify must be a number from 0 to 100.",
                        AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    TextBoxPercentage.Focus();
                    TextBoxPercentage.SelectAll();
                    return;
                }
            }

            // Test mode and the input type are written only when the start group could be changed.
            if (GroupStart.IsEnabled)
            {
                ifo.IsTestMode = CheckBoxTestMode.IsChecked == true;
                if (ifo.AllowChangeType)
                {
                    // When neither radio button is checked, the input type stays as it was.
                    if (RadioPaper.IsChecked == true)
                    {
                        ifo.Dit = DataInputType.Paper;
                    }
                    else if (RadioCAPI.IsChecked == true)
                    {
                        ifo.Dit = DataInputType.CAPI;
                    }
                }
            }

            // These are written back even when locked; a locked box still holds the value it was
            // loaded with, so its option keeps that value.
            ifo.OneQuestionOnScreen = CheckBoxOneQuestion.IsChecked == true;
            ifo.UseEnterKey = CheckBoxUseEnter.IsChecked == true;
            ifo.ShowResponseText = CheckBoxResponseText.IsChecked == true;
            ifo.ShowResponseKeys = CheckBoxResponseKeys.IsChecked == true;
            ifo.ShowEntryList = CheckBoxEntryList.IsChecked == true;
            ifo.ShowFilters = CheckBoxFilters.IsChecked == true;
            ifo.ShowHoldFilters = CheckBoxHoldFilters.IsChecked == true;
            ifo.ShowVariables = CheckBoxVariables.IsChecked == true;
            ifo.ShowZZZ = CheckBoxZZZ.IsChecked == true;

            if (ifo.IsManaged)
            {
                ifo.SerialHasFocus = CheckBoxSerialFocus.IsChecked == true;
                // iPercentage is either the checked new value or the stored one from above.
                ifo.PercentageVerify = iPercentage;
            }

            // Setting DialogResult closes the dialog, and true tells the caller that the options
            // were written.
            DialogResult = true;
        }
        #endregion
    }
}
