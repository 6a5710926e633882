/*
 * A dialog that asks for the serial of a new record and returns it through the shared keySerial
 * array. On load it proposes one past the highest serial among the live rows of the data table,
 * starting from keySerial[1] or from 1. On OK it runs four checks in order: the text is a positive
 * long, it fits the serial width, it lies in the input file's range, and it is not in the data
 * yet. Only when all four pass does it write keySerial[1], set recordAddRequested and set
 * DialogResult to true.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Asks the serial number of a new record (input to a new data file). OK puts the serial,
    /// a number above 0 that fits the serial's width and is not in the data yet, into keySerial[1]
    /// </summary>
    public partial class WpfInputSerial : Window
    {
        #region Internal members...........................................
        /// <summary>
        /// Set to true only by a successful OK, so a cancel or a closed window leaves it false.
        /// </summary>
        internal bool recordAddRequested;
        #endregion
        #region Private members............................................
        private readonly ProjectDetailsPortable Pdp;
        private readonly InputWindowOptions iwo;
        private readonly DataRecordBlock drb;
        /// <summary>
        /// The caller's own array, not a copy: index 1 carries the starting serial in and the
        /// accepted serial out.
        /// </summary>
        private readonly object[] keySerial;
        #endregion
        #region Constructor................................................
        public WpfInputSerial(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputWindowOptions iwoIn, DataRecordBlock drbIn, object[] keySerialIn)
        {
            InitializeComponent();

            Pdp = PdpIn;
            iwo = iwoIn;
            drb = drbIn;
            keySerial = keySerialIn;
            recordAddRequested = false;

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Offer the serial after the highest one in the data, or the one we were given.
            long lSerial = keySerial[1] == null ? 1L : Convert.ToInt64(keySerial[1]);
            // Each live row whose serial is at or above the running proposal lifts the proposal to
            // that serial plus one, so row order does not matter. For example, starting at 1 with
            // rows 3, 7, 5: row 3 gives 4, row 7 gives 8, row 5 is passed over, and 8 is proposed.
            // A given keySerial of 10 with the same rows stays 10.
            if (drb != null && drb.DataTable != null)
            {
                foreach (DataRow dr in drb.DataTable.Rows)
                {
                    // RowState is tested first so dr[1] is never read on a deleted row, which
                    // would throw; null serials are skipped.
                    if (dr.RowState != DataRowState.Deleted && dr[1] != DBNull.Value && Convert.ToInt64(dr[1]) >= lSerial)
                    {
                        lSerial = Convert.ToInt64(dr[1]) + 1;
                    }
                }
            }
            TextBoxSerial.Text = lSerial.ToString();
            TextBoxSerial.Focus();
            // Selecting the proposal lets typing replace it outright.
            TextBoxSerial.SelectAll();
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            Pdp.DoHelpCall("input_serial");
            rea.Handled = true;
        }
        #endregion
        #region Button events..............................................
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Blanks are trimmed before parsing; zero, negatives and non-numbers all fail here.
            if (!long.TryParse(TextBoxSerial.Text.Trim(), out long lSerial) || lSerial <= 0)
            {
                ShowSerialFault(AllTexts.ERR_Serial_Faulty);
                return;
            }
            if (lSerial > General.MaxIntegerInData(Pdp.WidthSerial))
            {
                ShowSerialFault(AllTexts.ERR_Serial_OutOfRange);
                return;
            }
            // A SerialHigh of 0 or below means no range is set; otherwise both ends are inclusive,
            // so 100-199 accepts 100 and 199 but not 200.
            if (iwo.Ifo.SerialHigh > 0 && (lSerial < iwo.Ifo.SerialLow || lSerial > iwo.Ifo.SerialHigh))
            {
                ShowSerialFault(iwo.Ifo.SerialLow.ToString() + "-" + iwo.Ifo.SerialHigh.ToString() + Environment.NewLine + AllTexts.ERR_Serial_OutOfRange);
                return;
            }
            if (IsSerialInData(lSerial))
            {
                ShowSerialFault(AllTexts.ERR_Serial_Duplicate);
                return;
            }

            // Stored as a boxed long, whatever type index 1 held on entry.
            keySerial[1] = lSerial;
            recordAddRequested = true;
            DialogResult = true;
        }
        #endregion
        #region Checks.....................................................
        /// <summary>
        /// The new record's row goes into drb.DataTable, whose key holds the serial: it must not be there yet
        /// </summary>
        private bool IsSerialInData(long lSerial)
        {
            // With no table there is nothing to clash with, so every serial passes.
            if (drb == null || drb.DataTable == null)
            {
                return false;
            }
            foreach (DataRow dr in drb.DataTable.Rows)
            {
                // Same filter as Window_Loaded: a deleted row's serial does not count as taken and
                // can be used again.
                if (dr.RowState != DataRowState.Deleted && dr[1] != DBNull.Value && Convert.ToInt64(dr[1]) == lSerial)
                {
                    return true;
                }
            }
            return false;
        }

        private void ShowSerialFault(string strFault)
        {
            // The rejected text is shown above the reason, then refocused and selected so the user
            // can retype at once.
            MessageBox.Show(TextBoxSerial.Text + Environment.NewLine + strFault, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            TextBoxSerial.Focus();
            TextBoxSerial.SelectAll();
        }
        #endregion
    }
}
