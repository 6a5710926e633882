/*
 * Pause dialog opened during input, where the user can save, discard or abort the current record,
 * review the answers and jump to one, open the options or simply carry on. Each button stores its
 * outcome in prDoNext and then closes the window, so the caller reads prDoNext, and
 * selectedEntryBase1 for a jump, after the dialog has ended. The settings, options and window info
 * all come from the StartUpInputDetails passed in. The main input window is kept so it can prepare
 * the entry list before the review opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    public partial class WpfInputPause : Window
    {
        internal InputPauseResult prDoNext;
        /// <summary>
        /// Set only when a review selection closes this dialog. It holds the 1-based entry number
        /// taken from the chosen review row's Sequence.
        /// </summary>
        internal int selectedEntryBase1;

        readonly StartUpInputDetails suid;
        readonly ProjectSettings psMain;
        readonly WpfInputMain   fimClass;
        readonly InputRecordBlock irb;
        readonly InputWindowOptions iwo;
        readonly InputWindowInfo iwi;
        /// <summary>
        /// Decides whether OK reports ChangedShow or NoAction, and it is reset to false each time
        /// the window loads.
        /// </summary>
        bool changedShow;

        public WpfInputPause(StartUpInputDetails suidIn, WpfInputMain fimClassIn, InputRecordBlock irbIn)
        {
            InitializeComponent();
            suid = suidIn;
            fimClass = fimClassIn;
            irb = irbIn;
            psMain = suid.Ps;
            iwo = suid.Iwo;
            iwi = suid.Iwi;

            this.FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            this.FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only for managed input in Input or Update mode are Save and Discard shown and Abort
            // hidden. In every other case the buttons keep their XAML visibility.
            if (iwo.Ifo.IsManaged)
            {
                switch (suid.Imiu)
                {
                    case InputModeInUse.Input:
                    case InputModeInUse.Update:
                        this.ButtonSave.Visibility = Visibility.Visible;
                        this.ButtonDiscard.Visibility = Visibility.Visible;
                        this.ButtonAbort.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        break;
                }
            }

            changedShow = false;

            return;
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            iwi.Pdp.DoHelpCall("input_pause");
            rea.Handled = true;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            prDoNext = InputPauseResult.SaveRecord;
            Close();
        }

        private void ButtonDiscard_Click(object sender, RoutedEventArgs e)
        {
            // Discard and Abort return the same result, and the mode-dependent visibility decides
            // which of the two the user sees.
            prDoNext = InputPauseResult.AbortRecord;
            Close();
        }
        private void ButtonAbort_Click(object sender, RoutedEventArgs e)
        {
            prDoNext = InputPauseResult.AbortRecord;
            Close();
        }
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            if (changedShow)
            {
                prDoNext = InputPauseResult.ChangedShow;
            }
            else
            {
                prDoNext = InputPauseResult.NoAction;
            }
            Close();
        }
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            prDoNext = InputPauseResult.NoAction;
            Close();
        }

        private void ButtonReview_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The main window prepares its list first, because the review constructor builds
                // its rows straight away from iwi.
                fimClass.PrepareInputListShow(iwo);
                WpfInputReview wir = new WpfInputReview(psMain, suid, irb, iwi);
                wir.Owner = this;
                bool? reviewResult = wir.ShowDialog();

                // A false result (Go Back) leaves this pause dialog open, while true closes it
                // with GoToEntry. A null result does neither.
                if (reviewResult == false)
                {
                    return;
                }
                else if (reviewResult == true)
                {
                    this.selectedEntryBase1 = wir.selectedEntryBase1;
                    this.prDoNext = InputPauseResult.GoToEntry;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception while preparing or showing the review is shown in a message box,
                // and the pause dialog stays open with prDoNext unchanged.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void ButtonOptions_Click(object sender, RoutedEventArgs e)
        {
            // The options dialog's result is ignored, so prDoNext does not change here.
            WpfInputOptions wio = new WpfInputOptions(psMain, suid.Pdp, iwo.Ifo, false, true);
            wio.ShowDialog();
        }

    }
}
