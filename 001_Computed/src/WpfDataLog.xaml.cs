/*
 * Shows one data log in a window. The constructor keeps the log and sets the fonts from the
 * project settings, and the list view gets fonts of its own. Window_Loaded then fills the header
 * texts and binds the list to the log's items, so the log must be complete before the window
 * loads.
 */
using System;
using System.Windows;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Shows the items of a data log: for each the serial, entry, problem and details.
    /// Mostly shown modeless (Show), beside the input
    /// </summary>
    public partial class WpfDataLog : Window
    {
        #region Private members............................................
        /// <summary>
        /// Kept from the constructor because the texts and the list are filled only when the window
        /// has loaded.
        /// </summary>
        private readonly DataLog dlShow;
        #endregion
        #region Constructor................................................
        public WpfDataLog(ProjectSettings psMain, DataLog dlShowIn)
        {
            InitializeComponent();

            Name = "WpfDataLog";        // WpfProjectOpen.CloseAllDialogs leaves the logs open
            dlShow = dlShowIn;

            // The window takes the general font and size, and the list view below takes the list
            // view font and size.
            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
            listViewLog.FontFamily = WpfHandleProjectSettings.GetFontFamilyListViewWpf(psMain);
            listViewLog.FontSize = WpfHandleProjectSettings.GetFontSizeListViewScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The log's time is shown in the machine's local time.
                TextOccasion.Text = dlShow.Occasion + "   " + dlShow.Details + "   " + dlShow.DateTime.ToLocalTime().ToString();
                // Reads, for example, "50 of 120 shown" when the log holds 120 items but shows
                // only 50 of them.
                TextCounts.Text = dlShow.TotalToShow.ToString() + " of " + dlShow.TotalAdded.ToString() + " shown";
                listViewLog.ItemsSource = dlShow.DataLogItems;
            }
            catch (Exception ex)
            {
                // Any failure while filling the window is shown in a message, and the window stays
                // open, possibly partly filled.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
        #region Button events..............................................
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
