/*
 * Runs a WPF dialog where the user picks a serial number in a managed data file and chooses what
 * to do with it: add, add in the extra range, update, verify, test, renumber or delete a record,
 * or rebuild the index, refresh it, report it or back up the file. All state is shared through the
 * StartUpInputDetails object passed in: the dialog reads its index dictionary, file stream and
 * options, and writes back SerialNumberInUse, SlotNumberInUse, Imiu and the parsed record for the
 * caller. Record actions share one sequence: find the slot, lock it, read the index slot, read the
 * record, then check that the serials agree. A mismatch triggers a full index rebuild. The serial
 * list is redrawn from the in-memory dictionary, filtered by the low and high boxes, and a
 * one-shot one-second timer delays redraws while the user types. Each action that hands control
 * back sets Imiu and DialogResult and releases both front locks before Close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using VeldaTro.Britenix.Library;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    public partial class WpfInputStartManaged : Window
    {
        /// <summary>
        /// Shared state for the whole dialog, assigned only by the constructor that takes
        /// StartUpInputDetails; Window_Loaded and every handler dereference it, so the window must
        /// be built through that constructor.
        /// </summary>
        private readonly StartUpInputDetails suid;
        private readonly ProjectSettings psMain;
        private readonly ProjectDetailsPortable Pdp;

        /// <summary>
        /// One-shot debounce timer: its Tick handler stops it before redrawing, and
        /// StartListRefresh restarts it, so a burst of edits produces one redraw a second after the
        /// last edit.
        /// </summary>
        private DispatcherTimer dispatcherTimerList;
        public string StrDataFileName;

        /// <summary>
        /// Value returned by General.MaxIntegerInData for the serial width; it caps the three
        /// serial validators, is the default upper filter bound, and is the default search ceiling
        /// in GetNextSerial.
        /// </summary>
        private long maxSerial;

        /// <summary>
        /// Selects both the range and the search goal in GetNextSerial: Add and AddExtra look for
        /// an unused serial, while Delete and Unknown look for one that exists.
        /// </summary>
        private enum WhatForNextSerial { Unknown, Add, AddExtra, Delete };

        /// <summary>
        /// Current serial; the StrSerialNumberNow setter keeps it equal to suid.SerialNumberInUse,
        /// and CheckSerialPresent and the delete prompt read it.
        /// </summary>
        public long SerialNumberNow;
        /// <summary>
        /// Inclusive filter bounds applied by ListSerials to positive serials only; negative
        /// serials bypass them.
        /// </summary>
        public long SerialNumberLow;
        public long SerialNumberHigh;
        public int PercentageVerify;

        /// <summary>
        /// True while code itself writes to the list or the serial box, so
        /// SerialList_SelectionChanged does nothing and the StrSerialNumberNow setter starts no
        /// refresh; without it a redraw's selection would feed back into the serial and clear the
        /// list again.
        /// </summary>
        private bool drawingList = false;

        /// <summary>
        /// Raised through OnStartPropertyChanged by the Str* property setters so bound controls
        /// pick up the new text.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public WpfInputStartManaged()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Besides storing the shared objects, applies the general font family and scaled size from
        /// project settings before the window is shown.
        /// </summary>
        public WpfInputStartManaged(StartUpInputDetails suidIn) : this()
        {
            suid = suidIn;
            psMain = suid.Ps;
            Pdp = suid.Pdp;
            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext is set first so bindings to the Str* properties are live before the text
            // boxes are filled below.
            DataContext = this;
            // Cleared so a record log from an earlier pass is not handed back; only UpdateOrVerify
            // sets a new one on success.
            suid.DataLogForRecord = null;
            StrDataFileName = suid.StrDataFile;
            TextDataFileName.Text = StrDataFileName;
            maxSerial = General.MaxIntegerInData(Pdp.WidthSerial);

            // Validators are capped at maxSerial; the percentage is limited to 0–100.
            SerialNowValidation.Max = maxSerial;
            SerialLowValidation.Max = maxSerial;
            SerialHighValidation.Max = maxSerial;
            PercentageValidation.Min = 0;
            PercentageValidation.Max = 100;

            // Each field is assigned before its text box, so a setter reached through binding sees
            // an unchanged value and returns; drawingList additionally blocks the serial setter's
            // refresh. This matters because the timer used by StartListRefresh is only created
            // further down.
            drawingList = true;
            SerialNumberLow = 1;
            SerialLow.Text = SerialNumberLow.ToString();
            SerialNumberHigh = maxSerial;
            SerialHigh.Text = SerialNumberHigh.ToString();
            drawingList = false;
            // Outside test mode, replaces the incoming serial with the next unused one in the
            // input range, searching from just after suid.SerialNumberInUse; test mode keeps the
            // serial it was given.
            if (suid.Imiu != InputModeInUse.Test) GetNextSerial(WhatForNextSerial.Add);
            drawingList = true;
            // GetNextSerial updates both suid.SerialNumberInUse and SerialNumberNow but not the
            // text box, so the box is filled here.
            SerialNumberNow = suid.SerialNumberInUse;
            SerialNow.Text = suid.SerialNumberInUse.ToString();
            drawingList = false;
            PercentageVerify = suid.Iwo.Ifo.PercentageVerify;
            TextBoxPercentage.Text = suid.Iwo.Ifo.PercentageVerify.ToString();
            ShowSizes();
            ButtonVerify.IsEnabled = suid.Iwo.Ifo.AllowActionVerify;
            CheckBoxVerify.IsEnabled = ButtonVerify.IsEnabled;
            ButtonTest.IsEnabled = suid.Iwo.Ifo.AllowActionTest;
            ButtonAdd.IsEnabled = suid.Iwo.Ifo.AllowActionInput;
            ButtonUpdate.IsEnabled = suid.Iwo.Ifo.AllowActionUpdate;
            ButtonRenumber.IsEnabled = suid.Iwo.Ifo.AllowActionChangeSerial;
            ButtonDelete.IsEnabled = suid.Iwo.Ifo.AllowActionDelete;
            // Add-extra needs input permission and a non-null reserved-serial list on the project.
            ButtonAddExtra.IsEnabled = (suid.Iwo.Ifo.AllowActionInput && Pdp.ReservedSerials != null);

            // Created only after the fields and boxes above are filled; from here on, any filter
            // or serial edit can schedule a redraw.
            dispatcherTimerList = new DispatcherTimer();
            dispatcherTimerList.Tick += dispatcherTimer_Tick;
            dispatcherTimerList.Interval = new TimeSpan(0, 0, 1);
            ListSerials();
            // Focus and select-all let the user type over the proposed serial at once.
            if (suid.Iwo.Ifo.SerialHasFocus)
            {
                SerialNow.Focus();
                SerialNow.SelectAll();
            }
        }

        /// <summary>
        /// Shows the record count and the share of the data file not yet used. The share is (file
        /// length − header size − used size) / file length; for example 10000 − 200 − 7800 = 2000,
        /// giving "20%". Zero space shows "none", a negative result shows "?", and a zero-length
        /// file shows "{empty file}".
        /// </summary>
        private void ShowSizes()
        {
            try
            {
                // Counts every dictionary entry, including negative serials and those outside the
                // filter; TextRecordsList in ListSerials shows the filtered count.
                TextRecordsTotal.Text = suid.SerialNumbersInManaged.Count.ToString();

                long lFileLength = suid.FileStreamData.Length;
                if (lFileLength > 0)
                {
                    long spaceLeftNow = lFileLength - suid.DataHeaderSize - suid.UsedSpaceSizeNow;
                    if (spaceLeftNow > 0)
                    {
                        TextNotUsed.Text = ((double)spaceLeftNow / (double)lFileLength).ToString("0%");
                    }
                    else if (spaceLeftNow == 0)
                    {
                        TextNotUsed.Text = "none";
                    }
                    else
                    {
                        TextNotUsed.Text = "?";
                    }
                }
                else
                {
                    TextNotUsed.Text = "{empty file}";
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Stops before redrawing so the timer fires only once per StartListRefresh(true).
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            dispatcherTimerList.Stop();
            ListSerials();
        }

        /// <summary>
        /// Empties the list at once in both modes; with wait the redraw comes one second later.
        /// Stop followed by Start restarts the interval, so each further call postpones the redraw
        /// again.
        /// </summary>
        private void StartListRefresh(bool wait)
        {
            dispatcherTimerList.Stop();
            SerialList.Items.Clear();
            if (wait)
            {
                dispatcherTimerList.Start();
            }
            else
            {
                ListSerials();
            }
        }

        /// <summary>
        /// Rebuilds the list in dictionary enumeration order. Positive serials appear only inside
        /// SerialNumberLow..SerialNumberHigh, negative serials always appear, and serial 0 never
        /// does. For example, with low 100, high 200 and keys 50, 150, −3 and 0, the list shows
        /// "150" and "−3". The entry equal to SerialNumberNow is selected and scrolled into view.
        /// drawingList stays true throughout so that selection does not rewrite the serial, and
        /// finally restores the cursor and the flag even after the early return.
        /// </summary>
        private void ListSerials()
        {
            drawingList = true;
            Cursor storeCursor = Cursor;
            Cursor = Cursors.Wait;
            try
            {
                SerialList.Items.Clear();
                int selectedIndex = -1;

                foreach (SerialNumberInManaged snim in suid.SerialNumbersInManaged.Values)
                {
                    if (snim.SerialNumber > 0)
                    {
                        if (snim.SerialNumber >= SerialNumberLow && snim.SerialNumber <= SerialNumberHigh)
                        {
                            SerialList.Items.Add(snim.SerialNumber.ToString());
                            if (snim.SerialNumber == SerialNumberNow) selectedIndex = SerialList.Items.Count - 1;
                        }
                    }
                    else if (snim.SerialNumber < 0)
                    {
                        SerialList.Items.Add(snim.SerialNumber.ToString());
                        if (snim.SerialNumber == SerialNumberNow) selectedIndex = SerialList.Items.Count - 1;
                    }
                }
                if (selectedIndex >= 0 && suid.SerialNumbersInManaged.Count > 0)
                {
                    SerialList.SelectedIndex = selectedIndex;
                    SerialList.ScrollIntoView(SerialList.SelectedItem);
                }
                TextRecordsList.Text = SerialList.Items.Count.ToString();
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                Cursor = storeCursor;
                drawingList = false;
            }
        }

        /// <summary>
        /// Opens the "input_start" help topic and marks the command handled so it goes no further.
        /// </summary>
        private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Pdp.DoHelpCall("input_start");
            e.Handled = true;
        }

        /// <summary>
        /// Leaves without an action: Imiu Close and DialogResult false tell the caller nothing was
        /// chosen, and both front locks are released before closing.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimerList.Stop();
            suid.Imiu = InputModeInUse.Close;
            DialogResult = false;
            InputManagedTools.DataIndexFileFrontUnlock(suid);
            InputManagedTools.DataIndexFileFrontAddUnlock(suid);
            Close();
        }

        private void ButtonListIndex_Click(object sender, RoutedEventArgs e)
        {
            InputManagedTools.DataIndexReport(suid);
        }

        /// <summary>
        /// After confirmation, rebuilds the index file from the data, reloads it into the
        /// dictionary, and redraws the list immediately so no stale serials stay visible.
        /// </summary>
        private void ButtonRebuildIndex_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimerList.Stop();
            if (MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.QUE_Index_Rebuild, AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                InputManagedTools.BuildDataIndexFile(suid, false);
                InputManagedTools.ReadWholeDataIndexFile(suid);
                StartListRefresh(false);
            }
        }

        /// <summary>
        /// Opens the options dialog on the same Ifo object; this handler does not recompute the
        /// buttons enabled in Window_Loaded.
        /// </summary>
        private void ButtonInputOptions_Click(object sender, RoutedEventArgs e)
        {
            Window wio = new WpfInputOptions(psMain, Pdp, suid.Iwo.Ifo, false, true);
            wio.Owner = this;
            wio.ShowDialog();
        }

        /// <summary>
        /// Brings added entries into the index, releases the front lock, updates the whole index,
        /// then redraws at once rather than after the timer delay.
        /// </summary>
        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimerList.Stop();
            InputManagedTools.UpdateAddedToDataIndexFile(suid);
            InputManagedTools.DataIndexFileFrontUnlock(suid);
            InputManagedTools.UpdateWholeDataIndexFile(suid);
            StartListRefresh(false);
        }

        /// <summary>
        /// Acts only on the user's clicks. It releases the front lock, then parses the selected
        /// text; a parse failure or no selection yields 0, which is ignored. Writing
        /// StrSerialNumberNow also updates suid.SerialNumberInUse, and drawingList keeps that write
        /// from clearing the list and losing the selection.
        /// </summary>
        private void SerialList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (!drawingList)
            {
                InputManagedTools.DataIndexFileFrontUnlock(suid);
                long.TryParse((string)SerialList.SelectedItem, out long newSerialNumber);
                if (newSerialNumber != 0)
                {
                    suid.SerialNumberInUse = newSerialNumber;
                    drawingList = true;
                    StrSerialNumberNow = suid.SerialNumberInUse.ToString();
                    SerialNow.Text = StrSerialNumberNow;
                    drawingList = false;
                }
            }
        }

        /// <summary>
        /// The decrement lets the search, which always starts at stored + 1, return the current
        /// serial when it is itself free. For example, current 57 unused: stored becomes 56, the
        /// search tries 57 and keeps it.
        /// </summary>
        private void ButtonNextFree_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimerList.Stop();
            InputManagedTools.UpdateAddedToDataIndexFile(suid);
            suid.SerialNumberInUse--;
            GetNextSerial(WhatForNextSerial.Add);
            drawingList = true;
            StrSerialNumberNow = suid.SerialNumberInUse.ToString();
            SerialNow.Text = StrSerialNumberNow;
            drawingList = false;
        }

        /// <summary>
        /// Passes the current serial to the caller in Test mode with no presence or range check;
        /// the caller decides what a test does.
        /// </summary>
        private void ButtonTest_Click(object sender, RoutedEventArgs e)
        {
            dispatcherTimerList.Stop();
            DialogResult = true;
            suid.SerialNumberInUse = SerialNumberNow;
            suid.Imiu = InputModeInUse.Test;
            InputManagedTools.DataIndexFileFrontUnlock(suid);
            InputManagedTools.DataIndexFileFrontAddUnlock(suid);
            Close();
        }

        /// <summary>
        /// Before adding, refreshes the added entries, then rejects a serial already in the
        /// dictionary or outside the input range SerialLow..SerialHigh. A rejected serial is
        /// replaced by the next free one and focused for retyping. Like every action here, the
        /// normal paths return from inside try, so only an exception reaches the trailing failure
        /// message.
        /// </summary>
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dispatcherTimerList.Stop();
                InputManagedTools.UpdateAddedToDataIndexFile(suid);
                bool wrongSerial = false;
                if (IsSerialPresent(suid.SerialNumberInUse))
                {
                    MessageBox.Show(AllTexts.ERR_Serial_Duplicate, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    wrongSerial = true;
                }
                else if (suid.SerialNumberInUse < suid.Iwo.Ifo.SerialLow || suid.SerialNumberInUse > suid.Iwo.Ifo.SerialHigh)
                {
                    MessageBox.Show(suid.Iwo.Ifo.SerialLow.ToString() + "-" + suid.Iwo.Ifo.SerialHigh.ToString() + Environment.NewLine + AllTexts.ERR_Serial_OutOfRange, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    wrongSerial = true;
                }

                if (wrongSerial)
                {
                    GetNextSerial(WhatForNextSerial.Add);
                    drawingList = true;
                    StrSerialNumberNow = suid.SerialNumberInUse.ToString();
                    SerialNow.Text = StrSerialNumberNow;
                    drawingList = false;
                    SerialNow.Focus();
                    SerialNow.SelectAll();
                }
                else
                {
                    AddDataRecord();
                }
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Add record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Ignores the typed serial and always starts just below SerialLowExtra, so it picks the
        /// lowest unused serial in the extra range. When the search yields nothing usable
        /// (non-positive, or a used serial left at the range top when none is free), it searches
        /// again from there, beeps and returns without adding.
        /// </summary>
        private void ButtonAddExtra_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                dispatcherTimerList.Stop();
                InputManagedTools.UpdateAddedToDataIndexFile(suid);
                suid.SerialNumberInUse = suid.Iwo.Ifo.SerialLowExtra - 1;
                GetNextSerial(WhatForNextSerial.AddExtra);
                drawingList = true;
                StrSerialNumberNow = suid.SerialNumberInUse.ToString();
                SerialNow.Text = StrSerialNumberNow;
                drawingList = false;

                if (suid.SerialNumberInUse <= 0 || IsSerialPresent(suid.SerialNumberInUse))
                {
                    GetNextSerial(WhatForNextSerial.AddExtra);
                    drawingList = true;
                    StrSerialNumberNow = suid.SerialNumberInUse.ToString();
                    SerialNow.Text = StrSerialNumberNow;
                    drawingList = false;
                    SerialNow.Focus();
                    SerialNow.SelectAll();
                    SystemSounds.Beep.Play();
                    return;
                }
                AddDataRecord();
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Add extra record problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Reserves a slot in the index first; if that fails nothing is added and the dialog stays
        /// open. On success the new serial and the slot number from suid.SlotNumberInUse go into
        /// the dictionary, Input mode is returned, and the front locks are released. Dictionary.Add
        /// throws on a key already present, which ends in the failure messages below.
        /// </summary>
        private void AddDataRecord()
        {
            try
            {
                if (!InputManagedTools.AddSlotToDataIndexFile(suid)) return;

                SerialNumberInManaged snim = new SerialNumberInManaged
                {
                    SerialNumber = suid.SerialNumberInUse,
                    SlotNumber = suid.SlotNumberInUse
                };
                suid.SerialNumbersInManaged.Add(suid.SerialNumberInUse, snim);
                suid.Imiu = InputModeInUse.Input;
                DialogResult = true;
                InputManagedTools.DataIndexFileFrontUnlock(suid);
                InputManagedTools.DataIndexFileFrontAddUnlock(suid);
                Close();
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Add record slot problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void ButtonVerify_Click(object sender, RoutedEventArgs e)
        {
            UpdateOrVerify(true);
        }

        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            UpdateOrVerify(false);
        }

        /// <summary>
        /// Loads the selected record for the caller. The sequence is: find the slot, lock it, read
        /// the index slot, read the record line, confirm the line's serial matches the index slot,
        /// parse the line, then check user rights. Each early return after a successful lock
        /// releases the slot. On success only the front locks are released, so the slot lock stays
        /// with the caller, together with DataRowForRecord and DataLogForRecord.
        /// </summary>
        private void UpdateOrVerify(bool isVerify)
        {
            try
            {
                if (!CheckSerialPresent(out int slot)) return;
                suid.SlotNumberInUse = slot;
                if (!InputManagedTools.DataIndexFileSlotLock(suid)) return;
                if (!InputManagedTools.DataIndexFileSlotRead(suid))
                {
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    return;
                }
                // An unreadable record means the index no longer points at valid data, so besides
                // unlocking, the index is rebuilt and reloaded.
                if (!InputManagedTools.ReadRecordFromManagedData(suid, out string line))
                {
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    InputManagedTools.BuildDataIndexFile(suid, false);
                    InputManagedTools.ReadWholeDataIndexFile(suid);
                    return;
                }
                long sn = InputManagedTools.GetSerialFromLine(suid, line);
                // The serial inside the record must equal the one stored in the index slot;
                // otherwise the index is out of step with the file and is rebuilt, reloaded and
                // redrawn before returning.
                if (sn != suid.Sdis.SerialNumber)
                {
                    dispatcherTimerList.Stop();
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    MessageBox.Show(AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    InputManagedTools.BuildDataIndexFile(suid, false);
                    InputManagedTools.ReadWholeDataIndexFile(suid);
                    StartListRefresh(false);
                    return;
                }

                suid.DataLogForRecord = new DataLog(suid.StrDataFile, suid.SerialNumberInUse.ToString(), 1000L);
                DataRecordBlock drb = suid.Drb;

                // CSV records are split into columns first and then converted; fixed-layout
                // records are converted straight from the line.
                if (suid.Iwo.Ifo.Idft == InputDataFileType.CSV)
                {
                    if (!InputManagedTools.GetColumnsFromCSVRecord(line, out List<string> csvColumns))
                    {
                        InputManagedTools.DataIndexFileSlotUnlock(suid);
                        return;
                    }
                    suid.ColumnsFromRecord = csvColumns;
                    suid.DataRowForRecord = drb.ConvertColumnsToDataRow(suid, suid.DataLogForRecord);
                }
                else
                {
                    suid.DataRowForRecord = drb.ConvertFixedLayoutToDataRow(suid, suid.DataLogForRecord, line);
                }

                // When luser is null, neither rights check below applies and the action is
                // allowed.
                InputTools.GetUserZZZList(suid, out List<string> luser);
                if (isVerify)
                {
                    // Verifying is refused when the current user is in luser and verifying one's
                    // own records is not allowed.
                    if (!suid.Iwo.Ifo.AllowVerifyOwn && luser != null && luser.Contains(suid.Iwo.Isd.StrUserName))
                    {
                        MessageBox.Show(sn.ToString() + Environment.NewLine + AllTexts.ERR_Serial_Verify, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                        InputManagedTools.DataIndexFileSlotUnlock(suid);
                        suid.DataLogForRecord = null;
                        return;
                    }
                    suid.Imiu = InputModeInUse.Verify;
                }
                else
                {
                    // Updating is refused when the current user is not in luser and updating
                    // others' records is not allowed.
                    if (!suid.Iwo.Ifo.AllowUpdateOthers && luser != null && !luser.Contains(suid.Iwo.Isd.StrUserName))
                    {
                        MessageBox.Show(sn.ToString() + Environment.NewLine + AllTexts.ERR_Serial_Update, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                        InputManagedTools.DataIndexFileSlotUnlock(suid);
                        suid.DataLogForRecord = null;
                        return;
                    }
                    suid.Imiu = InputModeInUse.Update;
                }

                DialogResult = true;
                InputManagedTools.DataIndexFileFrontUnlock(suid);
                InputManagedTools.DataIndexFileFrontAddUnlock(suid);
                Close();
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Update or verify problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Changes a record's serial in place. It uses the same find, lock and read sequence as
        /// UpdateOrVerify, but checks the line's serial only when the index serial is positive; a
        /// negative index serial is taken as it is. The new serial comes from
        /// suid.SerialNumberChanged after WpfInputChangeSerial returns true, and is rejected if it
        /// is already in the dictionary.
        /// </summary>
        private void ButtonRenumber_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckSerialPresent(out int slot)) return;
                suid.SlotNumberInUse = slot;
                if (!InputManagedTools.DataIndexFileSlotLock(suid)) return;
                if (!InputManagedTools.DataIndexFileSlotRead(suid))
                {
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    return;
                }
                if (!InputManagedTools.ReadRecordFromManagedData(suid, out string line))
                {
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    InputManagedTools.BuildDataIndexFile(suid, false);
                    InputManagedTools.ReadWholeDataIndexFile(suid);
                    return;
                }
                long originalSerial;
                if (suid.Sdis.SerialNumber > 0)
                {
                    long sn = InputManagedTools.GetSerialFromLine(suid, line);
                    if (sn != suid.Sdis.SerialNumber)
                    {
                        dispatcherTimerList.Stop();
                        InputManagedTools.DataIndexFileSlotUnlock(suid);
                        MessageBox.Show(AllTexts.ERR_Index_Problem, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                        InputManagedTools.BuildDataIndexFile(suid, false);
                        InputManagedTools.ReadWholeDataIndexFile(suid);
                        StartListRefresh(false);
                        return;
                    }
                    originalSerial = sn;
                }
                else
                {
                    originalSerial = suid.Sdis.SerialNumber;
                }
                WpfInputChangeSerial wics = new WpfInputChangeSerial(suid, suid.Sdis.SerialNumber) { Owner = this };
                if (!(wics.ShowDialog() ?? false))
                {
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    return;
                }
                dispatcherTimerList.Stop();
                InputManagedTools.UpdateAddedToDataIndexFile(suid);
                // Runs after the added entries are refreshed, so serials added elsewhere since the
                // dialog opened also count as duplicates.
                if (suid.SerialNumbersInManaged.ContainsKey(suid.SerialNumberChanged))
                {
                    MessageBox.Show(AllTexts.ERR_Serial_Duplicate, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    return;
                }
                line = InputManagedTools.PutSerialToLine(suid, line);
                InputManagedTools.UpdateRecordInDataManaged(suid, line, suid.SerialNumberChanged);
                // Moves the dictionary entry to its new key while keeping its slot; for example
                // {57 → slot 4} becomes {63 → slot 4}. Remove and Add are needed because a key
                // cannot be changed in place.
                suid.SerialNumbersInManaged.TryGetValue(originalSerial, out SerialNumberInManaged snim);
                suid.SerialNumbersInManaged.Remove(originalSerial);
                snim.SerialNumber = suid.SerialNumberChanged;
                suid.SerialNumbersInManaged.Add(suid.SerialNumberChanged, snim);
                StartListRefresh(false);
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Change serial number problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Deletes after confirmation. It blanks the record in the data file, then writes serial 0
        /// into its index slot, the value ListSerials never shows, and removes the dictionary
        /// entry. The file write comes before the index write. Afterwards the selection moves to
        /// the next existing serial.
        /// </summary>
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckSerialPresent(out int slot)) return;
                if (MessageBox.Show(AllTexts.QUE_Record_Delete + " " + SerialNumberNow.ToString() + " ?", AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
                suid.SlotNumberInUse = slot;
                if (!InputManagedTools.DataIndexFileSlotLock(suid)) return;
                if (!InputManagedTools.DataIndexFileSlotRead(suid))
                {
                    InputManagedTools.DataIndexFileSlotUnlock(suid);
                    return;
                }
                InputManagedTools.WriteBlanksToManagedData(suid);
                suid.Sdis.SerialNumber = 0;
                InputManagedTools.DataIndexFileSlotWrite(suid);
                InputManagedTools.DataIndexFileSlotUnlock(suid);
                // Removes by suid.SerialNumberInUse while the check used SerialNumberNow; the
                // serial setter keeps the two equal.
                suid.SerialNumbersInManaged.Remove(suid.SerialNumberInUse);
                ShowSizes();
                // Delete mode searches for an existing serial between the smallest and largest
                // remaining keys, so the box moves on to a real record.
                GetNextSerial(WhatForNextSerial.Delete);
                drawingList = true;
                SerialNumberNow = suid.SerialNumberInUse;
                SerialNow.Text = suid.SerialNumberInUse.ToString();
                drawingList = false;
                StartListRefresh(false);
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Delete serial problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Copies only a non-empty data file, under a name built by Archive in the archive folder.
        /// File.Copy without an overwrite flag throws when that name already exists, which ends in
        /// the messages below.
        /// </summary>
        private void ButtonBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (suid.FileStreamData.Length > 0)
                {
                    string bkFileName = Archive.GetArchiveFileName(Archive.GetArchiveFolder(Pdp), suid.StrDataFile);
                    File.Copy(suid.StrDataFile, bkFileName);
                    MessageBox.Show(bkFileName + Environment.NewLine + AllTexts.INF_File_Backup, AllTexts.INF_Banner_Completed, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("backup data problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Confirms SerialNumberNow is in the dictionary and returns its slot; slot stays −1 on any
        /// failure. The added entries are refreshed first, so records added elsewhere can be found.
        /// </summary>
        private bool CheckSerialPresent(out int slot)
        {
            slot = -1;
            try
            {
                dispatcherTimerList.Stop();
                InputManagedTools.UpdateAddedToDataIndexFile(suid);
                if (!IsSerialPresent(SerialNumberNow))
                {
                    MessageBox.Show(AllTexts.ERR_Serial_NotFound, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                if (!suid.SerialNumbersInManaged.TryGetValue(SerialNumberNow, out SerialNumberInManaged snim))
                {
                    MessageBox.Show(AllTexts.ERR_Serial_NotFound, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                slot = snim.SlotNumber;
                return true;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Check serial present in file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }

        /// <summary>
        /// A failure here is reported as absent, which the add paths treat as free.
        /// </summary>
        private bool IsSerialPresent(long serialToTry)
        {
            try
            {
                if (suid.SerialNumbersInManaged.ContainsKey(serialToTry))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Is serial in file problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            return false;
        }

        /// <summary>
        /// Returns the smallest and largest keys through out parameters; for example keys {−2, 5,
        /// 40} give −2 and 40. An empty dictionary gives 0 and 0. The bool result is always false
        /// and the caller ignores it.
        /// </summary>
        private bool GetSerialLowHigh(out long low, out long high)
        {
            low = long.MaxValue;
            high = long.MinValue;
            try
            {
                foreach (long serial in suid.SerialNumbersInManaged.Keys)
                {
                    if (serial < low) low = serial;
                    if (serial > high) high = serial;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            if (low == long.MaxValue) low = 0;
            if (high == long.MinValue) high = 0;
            return false;
        }

        /// <summary>
        /// Cyclic search that starts just after suid.SerialNumberInUse and stops at the first
        /// serial matching the mode's goal. A start below low begins at low, and a start at or past
        /// high wraps to low at once. Reaching high on the second pass ends the search: Add and
        /// AddExtra show a none-free message and leave the result at high, while Delete stops
        /// silently. For example, Delete with keys {12, 80} starting from 57 tries 58 onward and
        /// stops at 80. The result is written to suid and SerialNumberNow but not to the text box.
        /// </summary>
        private void GetNextSerial(WhatForNextSerial wfns)
        {
            long stored = suid.SerialNumberInUse;
            try
            {
                long low = 1;
                long high = maxSerial;
                if (wfns == WhatForNextSerial.Add)
                {
                    low = suid.Iwo.Ifo.SerialLow;
                    high = suid.Iwo.Ifo.SerialHigh;
                }
                else if (wfns == WhatForNextSerial.AddExtra)
                {
                    low = suid.Iwo.Ifo.SerialLowExtra;
                    high = suid.Iwo.Ifo.SerialHighExtra;
                }
                else if (wfns == WhatForNextSerial.Delete)
                {
                    // With an empty dictionary this gives low = high = 0, so the loop tries serial
                    // 0 only and returns 0.
                    GetSerialLowHigh(out low, out high);
                }
                bool pass = false;
                // Starts just below low so the first serial tried is low itself.
                if (stored < low) stored = low - 1;
                if (stored >= high)
                {
                    pass = true;
                    stored = low - 1;
                }
                while (true)
                {
                    if (wfns == WhatForNextSerial.Add || wfns == WhatForNextSerial.AddExtra)
                    {
                        if (!IsSerialPresent(++stored)) break;
                    }
                    else
                    {
                        if (IsSerialPresent(++stored)) break;
                    }
                    if (stored >= high)
                    {
                        if (pass)
                        {
                            if (wfns == WhatForNextSerial.Delete) break;
                            MessageBox.Show(AllTexts.ERR_Serial_NoneFree, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
                            break;
                        }
                        pass = true;
                        stored = low - 1;
                    }
                }
                suid.SerialNumberInUse = stored;
                SerialNumberNow = stored;
                return;
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            MessageBox.Show("Get next serial problem" + Environment.NewLine + AllTexts.ERR_Managed_Failure, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        /// <summary>
        /// Ignores text that is not a number and values that have not changed. A valid change
        /// updates suid.SerialNumberInUse and schedules a delayed redraw so the matching entry gets
        /// selected, unless code is writing the value under drawingList.
        /// </summary>
        public string StrSerialNumberNow
        {
            get => SerialNumberNow.ToString();
            set
            {
                if (long.TryParse(value, out long newValue))
                {
                    if (SerialNumberNow != newValue)
                    {
                        SerialNumberNow = newValue;
                        suid.SerialNumberInUse = SerialNumberNow;
                        OnStartPropertyChanged("StrSerialNumberNow");
                        if (!drawingList) StartListRefresh(true);
                    }
                }
            }
        }

        /// <summary>
        /// Has no drawingList guard, so every real change schedules a delayed redraw; Window_Loaded
        /// avoids that by setting the field before the box.
        /// </summary>
        public string StrSerialLow
        {
            get => SerialNumberLow.ToString();
            set
            {
                if (long.TryParse(value, out long newValue))
                {
                    if (SerialNumberLow != newValue)
                    {
                        SerialNumberLow = newValue;
                        OnStartPropertyChanged("StrSerialLow");
                        StartListRefresh(true);
                    }
                }
            }
        }

        public string StrSerialHigh
        {
            get => SerialNumberHigh.ToString();
            set
            {
                if (long.TryParse(value, out long newValue))
                {
                    if (SerialNumberHigh != newValue)
                    {
                        SerialNumberHigh = newValue;
                        OnStartPropertyChanged("StrSerialHigh");
                        StartListRefresh(true);
                    }
                }
            }
        }

        /// <summary>
        /// The parsed value stays in PercentageVerify; nothing here copies it back to suid.Iwo.Ifo.
        /// </summary>
        public string StrPercentageVerify
        {
            get => PercentageVerify.ToString();
            set
            {
                if (int.TryParse(value, out int newValue))
                {
                    if (PercentageVerify != newValue)
                    {
                        PercentageVerify = newValue;
                        OnStartPropertyChanged("StrPercentageVerify");
                        StartListRefresh(true);
                    }
                }
            }
        }
        protected void OnStartPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
