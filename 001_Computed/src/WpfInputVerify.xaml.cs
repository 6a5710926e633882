/*
 * A WPF window that shows one question beside its previously recorded value and a newly entered
 * value, so the user can pick which one to keep. The constructor stores the startup details, the
 * input entry and both values, then applies the general font settings. Window_Loaded then calls
 * ShowDetails, which turns each boxed value into display text according to the kind of input
 * control held in the entry. Each button sets ivrDoNext and then closes the window, so ivrDoNext
 * carries the user's choice once the window has closed.
 */
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;
using System;
using System.Text;

using System.Windows;
using System.Windows.Input;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// This dialog is designed to make sure inputters do not carelessly mess up
    /// existing recordings
    /// </summary>
    public partial class WpfInputVerify : Window
    {
        #region Internal members...........................................
        /// <summary>
        /// The user's choice, set by a button handler just before Close. If the window closes any
        /// other way, it keeps the enum's default value.
        /// </summary>
        internal InputVerifyReturn ivrDoNext;
        #endregion
        #region Private members............................................
        private readonly StartUpInputDetails suid;
        private readonly InputWindowEntry iwe;

        /// <summary>
        /// Boxed values whose runtime type must match the control in iwe.Uc: an int index for
        /// single, int[] for multi, long, DateTime, double or string. Any other type makes the
        /// casts in ShowDetails throw.
        /// </summary>
        private readonly object objectOriginal;
        private readonly object objectNew;
        #endregion
        #region Constructor................................................
        /// <summary>
        /// We receive all the details we need here
        /// </summary>
        public WpfInputVerify(StartUpInputDetails suidIn, InputWindowEntry iweIn, object objectOriginalIn, object objectNewIn)
        {
            InitializeComponent();

            // Store locally...
            suid = suidIn;
            iwe = iweIn;

            objectOriginal = objectOriginalIn;
            objectNew = objectNewIn;

            // Font family and scaled size come from suid.Ps and apply to the whole window.
            FontFamily = suid.Ps.GetFontFamilyGeneralWpf();
            FontSize = suid.Ps.GetFontSizeGeneralScaledWpf();
        }
        #endregion
        #region Window events handlers.....................................
        /// <summary>
        /// The text boxes are filled on Loaded, after InitializeComponent has built them in the
        /// constructor.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowDetails();
        }

        /// <summary>
        /// This is the handler for ALL help calls on this window
        /// </summary>
        private void Help_Executed(object sender, ExecutedRoutedEventArgs erea)
        {
            // Marking the command handled stops the help request from routing any further.
            suid.Pdp.DoHelpCall("input_verify"); erea.Handled = true; 
        }
        #endregion
        #region Show details................................................
        private void ShowDetails()
        {
            // A failed cast or lookup is caught below and shown in a message box. Text boxes
            // filled before the failure keep their text.
            try
            {
                // Just the basic show at this stage
                TextBoxQuestion.Text = iwe.Qve.NameAndText;

                // Do the OLD
                if (objectOriginal == null)
                {
                    // A null value shows the empty-cell text whatever the control type.
                    TextBoxOld.Text = AllTexts.INF_Cell_Empty;
                }
                else if (iwe.Uc is WpfControlInputSingle)
                {
                    // A single response is stored as a 1-based position. For example, a value of 3
                    // displays ResponseList[2].
                    int intTemp = (int)objectOriginal;
                    Response response = iwe.Qve.ResponseList[intTemp - 1];

                    // Newlines in the response text become spaces, so the key and the text fit on
                    // one line.
                    TextBoxOld.Text = response.InputKeyDisplay + "  " + response.Text.Replace(System.Environment.NewLine, " ");
                }
                else if (iwe.Uc is WpfControlInputMulti)
                {
                    // Each stored 1-based index becomes its own output line. For example, {1, 4}
                    // gives two lines, from ResponseList[0] and ResponseList[3]. An empty array
                    // leaves the box empty.
                    int[] intTemp = (int[])objectOriginal;

                    StringBuilder sb = new StringBuilder();

                    foreach (int i in intTemp)
                    {
                        Response response = iwe.Qve.ResponseList[i - 1];

                        // Add
                        string strAdd = "";
                        // A response whose text is blank shows only its key followed by the
                        // separator.
                        if (!string.IsNullOrWhiteSpace(response.Text) == true)
                        {
                            strAdd = response.Text.Replace(System.Environment.NewLine, " ");
                        }
                        sb.Append(response.InputKeyDisplay + "  " + strAdd + System.Environment.NewLine);
                    }

                    TextBoxOld.Text = sb.ToString();
                }
                else if (iwe.Uc is WpfControlInputInteger)
                {
                    // Integer answers are unboxed as long, so a boxed int here would throw an
                    // InvalidCastException.
                    TextBoxOld.Text = ((long)objectOriginal).ToString();
                }
                else if (iwe.Uc is WpfControlInputDate)
                {
                    // Dates and times are both stored as DateTime and differ only in the short
                    // format used.
                    TextBoxOld.Text = ((DateTime)objectOriginal).ToShortDateString();
                }
                else if (iwe.Uc is WpfControlInputTime)
                {
                    TextBoxOld.Text = ((DateTime)objectOriginal).ToShortTimeString();
                }
                else if (iwe.Uc is WpfControlInputFloat)
                {
                    TextBoxOld.Text = ((double)objectOriginal).ToString();
                }
                else if (iwe.Uc is WpfControlInputCharacter)
                {
                    TextBoxOld.Text = (string)objectOriginal;
                }

                // Do the NEW
                if (objectNew == null)
                {
                    TextBoxNew.Text = AllTexts.INF_Cell_Empty;
                }
                else if (iwe.Uc is WpfControlInputSingle)
                {
                    int intTemp = (int)objectNew;
                    Response response = iwe.Qve.ResponseList[intTemp - 1];

                    TextBoxNew.Text = response.InputKeyDisplay + " " + response.Text.Replace(System.Environment.NewLine, " ");
                }
                else if (iwe.Uc is WpfControlInputMulti)
                {
                    int[] intTemp = (int[])objectNew;

                    StringBuilder sb = new StringBuilder();

                    foreach (int i in intTemp)
                    {
                        Response response = iwe.Qve.ResponseList[i - 1];

                        // Add
                        string strAdd = "";
                        if (!string.IsNullOrWhiteSpace(response.Text) == true)
                        {
                            strAdd = response.Text.Replace(System.Environment.NewLine, " ");
                        }
                        sb.Append(response.InputKeyDisplay + " " + strAdd + System.Environment.NewLine);
                    }

                    TextBoxNew.Text = sb.ToString();
                }
                else if (iwe.Uc is WpfControlInputInteger)
                {
                    TextBoxNew.Text = ((long)objectNew).ToString();
                }
                else if (iwe.Uc is WpfControlInputDate)
                {
                    TextBoxNew.Text = ((DateTime)objectNew).ToShortDateString();
                }
                else if (iwe.Uc is WpfControlInputTime)
                {
                    TextBoxNew.Text = ((DateTime)objectNew).ToShortTimeString();
                }
                else if (iwe.Uc is WpfControlInputFloat)
                {
                    TextBoxNew.Text = ((double)objectNew).ToString();
                }
                else if (iwe.Uc is WpfControlInputCharacter)
                {
                    TextBoxNew.Text = (string)objectNew;
                }
            }
            catch (Exception ex)
            {
                // The error is reported under the request banner title, and the window stays open.
                System.Windows.MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
        #region Button events..............................................
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // OK, Cancel and Back all return GoBack, so only the Old and New buttons record a
            // choice of value.
            ivrDoNext = InputVerifyReturn.GoBack;
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ivrDoNext = InputVerifyReturn.GoBack;
            Close();
        }

        private void ButtonOld_Click(object sender, RoutedEventArgs e)
        {
            // Keep the previously recorded value.
            ivrDoNext = InputVerifyReturn.Original;
            Close();
        }

        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            // Accept the newly entered value.
            ivrDoNext = InputVerifyReturn.New;
            Close();
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            ivrDoNext = InputVerifyReturn.GoBack;
            Close();
        }
        #endregion
    }
}
