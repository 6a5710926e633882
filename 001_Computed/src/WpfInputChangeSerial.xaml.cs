/*
 * Asks for a new serial number for a record, starting from the old one, and checks it before
 * returning it. OK accepts only a whole number above zero that is no larger than
 * General.MaxIntegerInData gives for the project's serial width. An accepted number goes into
 * suid.SerialNumberChanged and the dialog closes with true; a refused one shows a message and
 * leaves the window open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Asks the new serial number of a record of a managed data file.
    /// OK puts it into suid.SerialNumberChanged; the caller checks it against the index and renumbers
    /// </summary>
    public partial class WpfInputChangeSerial : Window
    {
        #region Private members............................................
        private readonly StartUpInputDetails suid;
        private readonly long lSerialOld;
        #endregion
        #region Constructor................................................
        public WpfInputChangeSerial(StartUpInputDetails suidIn, long lSerialOldIn)
        {
            InitializeComponent();

            suid = suidIn;
            lSerialOld = lSerialOldIn;

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(suid.Ps);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(suid.Ps);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The box starts with the old number selected, so typing replaces it, while OK at once
            // returns the old number unchanged.
            TextSerialOld.Text = lSerialOld.ToString();
            TextBoxSerialNew.Text = lSerialOld.ToString();
            TextBoxSerialNew.Focus();
            TextBoxSerialNew.SelectAll();
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            suid.Pdp.DoHelpCall("input_change_serial");
            rea.Handled = true;
        }
        #endregion
        #region Button events..............................................
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Text that is no whole number, or a number of zero or less, is refused before the
            // width is checked.
            if (!long.TryParse(TextBoxSerialNew.Text.Trim(), out long lSerialNew) || lSerialNew <= 0)
            {
                ShowSerialFault(AllTexts.ERR_Serial_Faulty);
                return;
            }
            // The upper limit comes from the serial width of the project, so a number too wide to
            // be stored is refused.
            if (lSerialNew > General.MaxIntegerInData(suid.Pdp.WidthSerial))
            {
                ShowSerialFault(AllTexts.ERR_Serial_OutOfRange);
                return;
            }

            suid.SerialNumberChanged = lSerialNew;
            // Setting DialogResult closes the window shown with ShowDialog, which returns true.
            DialogResult = true;
        }

        private void ShowSerialFault(string strFault)
        {
            // The message shows the refused text above the fault, and the box is selected again
            // for a new try.
            MessageBox.Show(TextBoxSerialNew.Text + Environment.NewLine + strFault, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            TextBoxSerialNew.Focus();
            TextBoxSerialNew.SelectAll();
        }
        #endregion
    }
}
