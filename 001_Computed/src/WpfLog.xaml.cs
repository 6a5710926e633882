/*
 * A window that lists the faults of one entry log. A header line shows the log's occasion, its
 * details and its time in local time, and a second line shows the error and warning counts. The
 * faults are copied into a new list that is sorted only when a comparer was given, and that list
 * fills the list view.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Shows the faults of an entry log (information, warnings, errors), e.g. of checking the definitions on load
    /// </summary>
    public partial class WpfLog : Window
    {
        #region Private members............................................
        private readonly ProjectDetailsPortable Pdp;
        private readonly EntryLog elShow;
        private readonly EntryLog.EntryLogFaultSort elfsOrder;
        #endregion
        #region Constructor................................................
        /// <param name="elfsOrderIn">the order to show the faults in; null: the order they were logged in</param>
        public WpfLog(ProjectDetailsPortable PdpIn, ProjectSettings psMain, EntryLog elShowIn, EntryLog.EntryLogFaultSort elfsOrderIn)
        {
            InitializeComponent();

            // Must be set after InitializeComponent, which would otherwise apply the name from the
            // markup.
            Name = "WpfLog";        // WpfProjectOpen.CloseAllDialogs leaves the logs open
            Pdp = PdpIn;
            elShow = elShowIn;
            elfsOrder = elfsOrderIn;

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
                // ToLocalTime treats a DateTime of Unspecified kind as UTC.
                TextOccasion.Text = elShow.Occasion + "   " + elShow.Details + "   " + elShow.DateTime.ToLocalTime().ToString();
                TextCounts.Text = "Errors: " + elShow.ErrorsCount.ToString() + "   Warnings: " + elShow.WarningsCount.ToString();

                // With no fault collection the list view stays empty, while the header and the
                // counts are still shown.
                if (elShow.EntryLogFaults != null)
                {
                    // Sorting a copy leaves the log's own collection in the order the faults were
                    // logged.
                    List<EntryLog.EntryLogFault> lsFaults = new List<EntryLog.EntryLogFault>(elShow.EntryLogFaults);
                    if (elfsOrder != null)
                    {
                        // List.Sort is not stable, so faults that the comparer ranks as equal may
                        // change their relative order.
                        lsFaults.Sort(elfsOrder);
                    }
                    listViewLog.ItemsSource = lsFaults;
                }
            }
            catch (Exception ex)
            {
                // A failure part way leaves the window open with whatever had been filled in
                // before it.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            Pdp.DoHelpCall("log");
            rea.Handled = true;
        }
        #endregion
    }
}
