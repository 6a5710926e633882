/*
 * Shows a hold filter that is true for the record, with each entry its tests name and that entry's
 * current value, and lets the user decide how to go on. The constructor walks the filter's tests
 * and adds one list line per named entry, skipping repeats. liIndexEntries keeps each line's entry
 * index in the same order as the list, so a chosen line maps back to its entry. The result is left
 * in ihr and, for DirectTo, in selectedEntryBase1.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Shown when a hold filter is true for the record: the user goes back, goes to one of
    /// the entries the hold tests, or carries on past the hold.
    /// </summary>
    public partial class WpfInputHold : Window
    {
        #region Internal members...........................................
        /// <summary>
        /// Forward carries on past the hold, Reset goes back, and DirectTo goes to the entry in
        /// selectedEntryBase1.
        /// </summary>
        public enum InputHoldResult
        {
            Forward,
            Reset,
            DirectTo
        }

        /// <summary>
        /// Read by the caller after the window closes.
        /// </summary>
        internal InputHoldResult ihr;
        internal int selectedEntryBase1;
        #endregion
        #region Private members............................................
        // the index (base 0) in the entries of each line of the list
        private readonly List<int> liIndexEntries = new List<int>();
        #endregion
        #region Constructor................................................
        public WpfInputHold(ProjectSettings psMain, InputRecordBlock irb, InputWindowEntryInfo iwei, InputWindowInfo iwi, FilterEntry Filter)
        {
            InitializeComponent();
            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);

            // closing the window goes back, as the Back button does
            ihr = InputHoldResult.Reset;
            // Counted from 1; it stays 0 unless a line is chosen.
            selectedEntryBase1 = 0;

            TextBlockHold.Text = Filter.NameAndText;
            TextBlockDefinition.Text = Filter.DefinitionTestSyntaxSpaced;

            try
            {
                // A test that compares two entries adds both, the first through the DefTestEntry
                // cast and the second through the DefTestValueCompare cast, so a compare test has
                // to be of both types.
                foreach (DefTest dt in Filter.dtc)
                {
                    if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                    {
                        AddEntry(irb, iwi, ((DefTestEntry)dt).EntryName);
                        if (dt.TestRefersToEntryCompare)
                        {
                            AddEntry(irb, iwi, ((DefTestValueCompare)dt).CompareEntryName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failing test is reported, and the lines added before it stay in the list.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
        #region Entries of the hold........................................
        /// <summary>
        /// Adds a line with the name and the value now of the named entry, once.
        /// </summary>
        private void AddEntry(InputRecordBlock irb, InputWindowInfo iwi, string strName)
        {
            // Entry names are matched without regard to case in the current culture, and only the
            // first entry with that name is used.
            for (int indexEntry = 0; indexEntry < irb.Pdp.Entries.Count; indexEntry++)
            {
                Entry entry = irb.Pdp.Entries[indexEntry];
                if (String.Compare(entry.Name, strName, StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    // An entry named by several tests gets one line only, keeping the list and
                    // liIndexEntries the same length.
                    if (liIndexEntries.Contains(indexEntry))
                    {
                        return;
                    }

                    string strValue = "";
                    // A negative column means the entry has no value in the record data, so its
                    // line shows the name with an empty value.
                    int iCol = irb.ColumnsInData[indexEntry];
                    if (iCol >= 0)
                    {
                        strValue = DataConvert.DataValueToString(iwi.IriCurrent.IeiDataValues[iCol].ievCurrent, entry);
                    }

                    // The index and the line are added together, so line n of the list always maps
                    // to liIndexEntries[n].
                    liIndexEntries.Add(indexEntry);
                    ListBoxEntries.Items.Add(entry.Name + ":  " + strValue);
                    return;
                }
            }
        }
        #endregion
        #region Button events..............................................
        private void ButtonGoTo_Click(object sender, RoutedEventArgs e)
        {
            GoToSelected();
        }

        private void ListBoxEntries_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            GoToSelected();
        }

        private void GoToSelected()
        {
            // With no line selected there is nothing to go to, so the window beeps and stays open.
            if (ListBoxEntries.SelectedIndex < 0)
            {
                SystemSounds.Beep.Play();
                return;
            }

            // The list index is counted from 0 and the result from 1: a line for the entry at
            // index 4 gives 5.
            selectedEntryBase1 = liIndexEntries[ListBoxEntries.SelectedIndex] + 1;
            ihr = InputHoldResult.DirectTo;
            Close();
        }

        private void ButtonForward_Click(object sender, RoutedEventArgs e)
        {
            ihr = InputHoldResult.Forward;
            Close();
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            ihr = InputHoldResult.Reset;
            Close();
        }
        #endregion
    }
}
