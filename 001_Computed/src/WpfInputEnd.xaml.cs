/*
 * Asks what happens once a record is finished and hands the answer to the caller in eorrResult,
 * together with selectedEntryBase1 when an entry is to be reached. The next-record and close-input
 * buttons set their result and close the window. The review button opens WpfInputReview over this
 * window; only an entry picked there sets GoToEntry and closes, otherwise this window stays open.
 * Any other way of closing leaves the NoAction set in the constructor.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Asked at the end of a record: save it and go on with the next, save it and close the input,
    /// go to an entry of it (through the review), or go back to it (Go back, Esc or closing: NoAction)
    /// </summary>
    public partial class WpfInputEnd : Window
    {
        #region Internal members...........................................
        /// <summary>
        /// Read by the caller after the window closes; it is NoAction unless a button sets it.
        /// </summary>
        internal EndOfRecordResult eorrResult;
        /// <summary>
        /// The entry to go to, counted from 1, used only with GoToEntry; 0 means none.
        /// </summary>
        internal int selectedEntryBase1;
        #endregion
        #region Private members............................................
        private readonly ProjectSettings psMain;
        private readonly StartUpInputDetails suid;
        private readonly InputRecordBlock irb;
        private readonly InputWindowOptions iwo;
        private readonly InputWindowInfo iwi;
        #endregion
        #region Constructor................................................
        public WpfInputEnd(ProjectSettings psMainIn, StartUpInputDetails suidIn, InputRecordBlock irbIn, InputWindowOptions iwoIn, InputWindowInfo iwiIn)
        {
            InitializeComponent();

            psMain = psMainIn;
            suid = suidIn;
            irb = irbIn;
            iwo = iwoIn;
            iwi = iwiIn;

            eorrResult = EndOfRecordResult.NoAction;
            selectedEntryBase1 = 0;

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TextSerial.Text = AllTexts.INF_Serial_Number + " " + iwi.SerialCurrent.ToString();
            // The test-mode label is shown only when the input file runs in test mode.
            if (iwo.Ifo.IsTestMode)
            {
                TextTestMode.Visibility = Visibility.Visible;
            }
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            WpfHelp.ContextHelpShow("input_end");
            rea.Handled = true;
        }
        #endregion
        #region Button events..............................................
        private void ButtonNextRecord_Click(object sender, RoutedEventArgs e)
        {
            eorrResult = EndOfRecordResult.NextRecord;
            Close();
        }

        private void ButtonCloseInput_Click(object sender, RoutedEventArgs e)
        {
            eorrResult = EndOfRecordResult.CloseInput;
            Close();
        }

        private void ButtonReview_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WpfInputReview wir = new WpfInputReview(psMain, suid, irb, iwi)
                {
                    Owner = this
                };
                // Closing the review without a choice, or with entry 0, keeps this window open and
                // its result unchanged.
                if (wir.ShowDialog() == true && wir.selectedEntryBase1 > 0)
                {
                    selectedEntryBase1 = wir.selectedEntryBase1;
                    eorrResult = EndOfRecordResult.GoToEntry;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // A failure while reviewing is shown in a message, and the window stays open with
                // its result unchanged.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
    }
}
