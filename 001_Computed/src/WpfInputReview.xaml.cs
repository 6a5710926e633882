/*
 * Review dialog that lists the entries already reached in the current record, with their text and
 * current answers, so the user can pick one to go back to. The constructor walks
 * iwi.IweiListRandomDo in order and skips hidden entries, entries not yet reached and entries that
 * irb filters out. It adds one ListViewContent row for each entry that remains. Anything written
 * to the DataLog during this pass is shown afterwards in a separate log window. Choosing a row
 * stores its entry number and closes with DialogResult true, while Go Back closes with false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;
using System.Collections.ObjectModel;

namespace VeldaTro.Britenix.Program
{
    public partial class WpfInputReview : Window
    {
        readonly ProjectSettings psMain;
        readonly StartUpInputDetails suid;
        readonly InputRecordBlock irb;
        readonly InputWindowInfo iwi;

        /// <summary>
        /// These rows are bound to listViewReview in the same order, which MoveToNewEntry relies on
        /// when it maps the selected index back to a row.
        /// </summary>
        public ObservableCollection<ListViewContent> lvcs;
        public int selectedEntryBase1;

        public WpfInputReview()
        {
            InitializeComponent();
        }
        public WpfInputReview(ProjectSettings psMainIn, StartUpInputDetails suidIn, InputRecordBlock irbIn, InputWindowInfo iwiIn)
            : this()
        {
            psMain = psMainIn;
            suid = suidIn;
            irb = irbIn;
            iwi = iwiIn;
            selectedEntryBase1 = 0;

            this.FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            this.FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
            this.listViewReview.FontFamily = WpfHandleProjectSettings.GetFontFamilyListViewWpf(psMain);
            this.listViewReview.FontSize = WpfHandleProjectSettings.GetFontSizeListViewScaledWpf(psMain);

            // The log caption combines the window title with the current serial number, and the
            // other arguments are passed through to DataLog as given.
            DataLog dataLog = new DataLog(this.Title, AllTexts.INF_Serial_Number + " " + iwi.SerialCurrent.ToString(), 1000, iwi.Pdp.FullPath);

            try
            {
                this.lvcs = new ObservableCollection<ListViewContent>();

                for (int i = 0; i < iwi.IweiListRandomDo.Count; i++)
                {
                    InputWindowEntryInfo iwei = iwi.IweiListRandomDo[i];

                    if (!iwei.ShowEntry)
                    {
                        continue;
                    }

                    // When IndexRandomZZZEND is positive, the list is split at that position.
                    // Before it, positions at or after IndexRandomReached are skipped, and after
                    // it, positions at or after IndexRandomEndReached are skipped. For example,
                    // with ZZZEND 5, Reached 3 and EndReached 7, positions 0-2 and 5-6 are listed
                    // and 3-4 and 7 onward are skipped; position 5 passes because neither branch
                    // applies.
                    if (iwi.IriCurrent.IndexRandomZZZEND > 0)
                    {
                        if (i < iwi.IriCurrent.IndexRandomZZZEND)
                        {
                            if (i >= iwi.IriCurrent.IndexRandomReached)
                            {
                                continue;
                            }
                        }
                        else if (i > iwi.IriCurrent.IndexRandomZZZEND)
                        {
                            if (i >= iwi.IriCurrent.IndexRandomEndReached)
                            {
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Without the split, only positions below IndexRandomReached are listed.
                        if (i >= iwi.IriCurrent.IndexRandomReached)
                        {
                            continue;
                        }
                    }

                    // A new check object is built for each entry and carries that entry and its
                    // value into irb.IsFiltered.
                    InputRecordCheck irc = new InputRecordCheck(0, suid.Dec, iwi.IriCurrent, dataLog);

                    // ColumnsInData maps an entry index to its data column. A negative column
                    // means the entry has no stored data, so the check gets a new Untouched entry
                    // info with value 0.
                    int indexColumn = irb.ColumnsInData[iwei.IndexEntry];
                    if (indexColumn >= 0)
                    {
                        irc.irct = new InputRecordCheck.InputRecordCheckThis(iwi.Pdp.Entries[iwei.IndexEntry], iwi.IriCurrent.IeiDataValues[indexColumn]);
                    }
                    else
                    {
                        irc.irct = new InputRecordCheck.InputRecordCheckThis(iwi.Pdp.Entries[iwei.IndexEntry], new InputEntryInfo(0, InputEntryStatus.Untouched));
                    }

                    if (irb.IsFiltered(irc))
                    {
                        continue;
                    }

                    ListViewContent iwr = new ListViewContent();
                    iwr.Name = iwi.Pdp.Entries[iwei.IndexEntry].Name;
                    // Sequence holds the 1-based entry number, so IndexEntry 4 gives "5".
                    // MoveToNewEntry parses it back to choose the entry.
                    iwr.Sequence = (iwei.IndexEntry + 1).ToString();
                    iwr.Text = iwi.Pdp.Entries[iwei.IndexEntry].Text;

                    // Only text containing '[' goes through CarryForwardText with the 1-based
                    // entry number, and the answer below gets the same treatment.
                    if (!string.IsNullOrWhiteSpace(iwr.Text) && iwr.Text.Contains("["))
                    {
                        iwr.Text = irb.CarryForwardText(iwi.IriCurrent, iwei.IndexEntry + 1, iwr.Text);
                    }

                    int indexData = irb.ColumnsInData[iwei.IndexEntry];

                    // Entries without a data column show an empty answer.
                    string strValue = "";
                    if (indexData >= 0)
                    {
                        strValue = DataConvert.DataValueToString(iwi.IriCurrent.IeiDataValues[indexData].ievCurrent, iwi.Pdp.Entries[iwei.IndexEntry]);
                        if (!string.IsNullOrWhiteSpace(strValue) && strValue.Contains("["))
                        {
                            strValue = irb.CarryForwardText(iwi.IriCurrent, iwei.IndexEntry + 1, strValue);
                        }
                    }

                    iwr.Answers = strValue;

                    lvcs.Add(iwr);
                }

                this.listViewReview.ItemsSource = lvcs;
            }
            catch (Exception ex)
            {
                // An exception ends the loop before ItemsSource is set, so the list shows none of
                // the rows built so far.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // The log window opens without blocking and appears even after an exception.
            if (dataLog.HasContents)
            {
                WpfDataLog wdl = new WpfDataLog(psMain, dataLog);
                wdl.Show();
            }

            return;
        }

        private void listViewReview_DoubleClick(object sender, RoutedEventArgs e)
        {
            MoveToNewEntry();
        }

        private void buttonGoBack_Click(object sender, RoutedEventArgs e)
        {
            // The pause dialog treats false as "stay open".
            this.DialogResult = false;
            Close();
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            MoveToNewEntry();
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            iwi.Pdp.DoHelpCall("input_review");
            rea.Handled = true;
        }

        private void MoveToNewEntry()
        {
            // With no row selected, the dialog beeps and stays open.
            if (listViewReview.SelectedItems.Count == 0)
            {
                SystemSounds.Beep.Play();
                return;
            }

            int selected = listViewReview.SelectedIndex; // index in ListView
            this.selectedEntryBase1 = int.Parse(lvcs[selected].Sequence); // use the Sequence, because of the Filtering

            // The pause dialog jumps to the entry only when DialogResult is true.
            this.DialogResult = true;
            Close();
        }

        /// <summary>
        /// Row model for the list view, where every column is a string and Sequence holds the
        /// 1-based entry number.
        /// </summary>
        public class ListViewContent
        {
            public string Name { get; set; }
            public string Sequence { get; set; }
            public string Text { get; set; }
            public string Answers { get; set; }
        }
    }
}
