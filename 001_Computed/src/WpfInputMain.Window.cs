using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;


namespace VeldaTro.Britenix.Program
{
   public partial class WpfInputMain : Window
   {
      internal DataLog dlLogForRecord;
      public ObservableCollection<ListViewContent> lvcs;


      readonly ProjectSettings psMain;
      readonly ProjectDetailsPortable Pdp;
      readonly StartUpInputDetails suid;
      readonly List<PackagePartInfo> ppiList;
      readonly DataRecordBlock drb;               // Will be null if we are calling it.
      InputWindowOptions iwo;
      InputRecordInfo iriCurrent;
      InputEntryInfo[] ieiOriginalData;

      object[] keySerial;
      InputRecordBlock irb;
      InputWindowInfo iwi;
      InputModeInUse imiuThisRecord;  // This is the mode for just this record. It will be Add or Modify. Never Test.

      DispatcherTimer timerRedraw;

      Brush brushBackKeep;
      Brush brushErrorKeep;
      SolidColorBrush scbCurrent;
      SolidColorBrush scbFaulty, scbFaultyNotCurrent;
      SolidColorBrush scbNotReached;
      SolidColorBrush scbWhite;
      SolidColorBrush scbAnswered;

      WpfControlMediaShow WpfCMS;
      WpfControlPictureShow WpfCPS;
      InputMoveDirection imdVideo;
      SortedList<string, int> slSeeds;
      WpfInputHold wpfIH;

      string userName;
      int userNumber;
      bool hasZZZUSB, hasZZZUSC;

      int indexWhichHasFocusOnScreen;

      int questionsAnswered; 
      int keystrokesNumeric, keystrokesCharacter;

      double heightForEntry;
      double usedHeightSoFar;  // For computing how much is left
      string originalThisText;

      long serialNow;
      bool showingEntry;
      bool showingVideo;
      bool drawInProgress;
      bool doingStartup;
      bool drawingListView;

      bool abortRequested;
      public bool closeRequested;

      internal StatusBar statusBarInputMain;
      internal TextBlock toolStatusKeyed;
      internal TextBlock toolStatusMode;
      internal TextBlock toolStatusType;
      internal TextBlock toolStatusNumlock;
      internal Button buttonErrors;
      internal Button buttonPause;
      internal TextBlock progressText;
      internal ProgressBar progressBarInput;
      internal Button buttonBack;
      internal Button buttonNext;
      internal TextBlock textBlockError;
      internal Grid GridTop;
      internal Grid EntryListDisplay;
      internal ListView listViewEntries;
      internal GridSplitter SplitterTop;
      internal Grid GridForQuestions;
      internal StackPanel panelForQuestions;




      /// /////////////////////////////////////////////////////////////////////////////////////// Initialise and start  //////
      public WpfInputMain()
      {
         InitializeComponent();
      }

      public WpfInputMain(StartUpInputDetails suidIn)
         : this()
      {
         doingStartup = true;

         suid = suidIn;
         ppiList = suid.PpiList;
         psMain = suid.Ps;
         Pdp = suid.Pdp;
         drb = suid.Drb;
         iwi = suid.Iwi;
         iwo = suid.Iwo.Clone();

         // Fills Pdp only when the caller left it empty; an existing Pdp is kept.
         if (iwi.Pdp == null)
            iwi.Pdp = Pdp;
      }

      #region Layout

      private void InitializeComponent()
      {
         DockPanel dockMain = new DockPanel();

         // Status bar along the bottom.
         statusBarInputMain = new StatusBar();
         DockPanel.SetDock(statusBarInputMain, Dock.Bottom);
         toolStatusKeyed = new TextBlock();
         toolStatusMode = new TextBlock();
         toolStatusType = new TextBlock();
         toolStatusNumlock = new TextBlock { Text = "NumLock off" };
         buttonErrors = new Button { Content = "Errors" };
         buttonPause = new Button { Content = "Pause" };
         buttonErrors.Click += ButtonErrors_Click;
         buttonPause.Click += ButtonPause_Click;
         progressText = new TextBlock();
         progressBarInput = new ProgressBar();
         progressBarInput.Width = 150;
         progressBarInput.Height = 16;
         statusBarInputMain.Items.Add(new StatusBarItem { Content = toolStatusKeyed });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = toolStatusMode });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = toolStatusType });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = toolStatusNumlock });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = buttonErrors });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = buttonPause });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = progressText });
         statusBarInputMain.Items.Add(new StatusBarItem { Content = progressBarInput });
         dockMain.Children.Add(statusBarInputMain);

         // Navigation row above the status bar.
         Grid gridButtons = new Grid();
         DockPanel.SetDock(gridButtons, Dock.Bottom);
         gridButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
         gridButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
         gridButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
         buttonBack = new Button { Content = "Back" };
         buttonBack.Margin = new Thickness(4);
         buttonBack.Click += ButtonBack_Click;
         Grid.SetColumn(buttonBack, 0);
         textBlockError = new TextBlock();
         textBlockError.Margin = new Thickness(4);
         textBlockError.TextWrapping = TextWrapping.Wrap;
         textBlockError.VerticalAlignment = VerticalAlignment.Center;
         Grid.SetColumn(textBlockError, 1);
         buttonNext = new Button { Content = "Next" };
         buttonNext.Margin = new Thickness(4);
         buttonNext.Click += ButtonNext_Click;
         Grid.SetColumn(buttonNext, 2);
         gridButtons.Children.Add(buttonBack);
         gridButtons.Children.Add(textBlockError);
         gridButtons.Children.Add(buttonNext);
         dockMain.Children.Add(gridButtons);

         // Entry list on the left, questions on the right, with a splitter between them.
         GridTop = new Grid();
         GridTop.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(200.0) });
         GridTop.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
         GridTop.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

         EntryListDisplay = new Grid();
         Grid.SetColumn(EntryListDisplay, 0);
         listViewEntries = new ListView();
         listViewEntries.SelectionChanged += ListViewSelection_changed;
         // a row's Background and Foreground hold the name of its state (SetEntryListColour, MoveEntryShowingNow): each name has its colours
         string[] astrState = { "Control", "Answered", "Current", "Faulty", "Preset", "Cleaned", "NotReached", "Skipped", "ManualEmpty", "HighLight" };
         Brush[] abrState = { Brushes.White, Brushes.Thistle, Brushes.Yellow, Brushes.Red, Brushes.SkyBlue, Brushes.CadetBlue, Brushes.White, Brushes.LightCoral, Brushes.Lavender, SystemColors.HighlightBrush };
         Brush[] abrStateFore = { Brushes.Black, Brushes.Black, Brushes.Black, Brushes.Black, Brushes.Black, Brushes.Black, Brushes.Black, Brushes.Black, Brushes.Black, SystemColors.HighlightTextBrush };
         Style styleRow = new Style(typeof(ListViewItem));
         for (int i = 0; i < astrState.Length; i++)
         {
            DataTrigger dtState = new DataTrigger { Binding = new System.Windows.Data.Binding("Background"), Value = astrState[i] };
            dtState.Setters.Add(new Setter(Control.BackgroundProperty, abrState[i]));
            styleRow.Triggers.Add(dtState);
            DataTrigger dtStateFore = new DataTrigger { Binding = new System.Windows.Data.Binding("Foreground"), Value = astrState[i] };
            dtStateFore.Setters.Add(new Setter(Control.ForegroundProperty, abrStateFore[i]));
            styleRow.Triggers.Add(dtStateFore);
         }
         listViewEntries.ItemContainerStyle = styleRow;
         EntryListDisplay.Children.Add(listViewEntries);
         GridTop.Children.Add(EntryListDisplay);

         SplitterTop = new GridSplitter();
         SplitterTop.Width = 5;
         SplitterTop.VerticalAlignment = VerticalAlignment.Stretch;
         SplitterTop.ResizeDirection = GridResizeDirection.Columns;
         Grid.SetColumn(SplitterTop, 1);
         GridTop.Children.Add(SplitterTop);

         GridForQuestions = new Grid();
         Grid.SetColumn(GridForQuestions, 2);
         GridForQuestions.SizeChanged += GridForQuestions_SizeChanged;
         panelForQuestions = new StackPanel();
         panelForQuestions.PreviewMouseDown += PanelForQuestions_PreviewMouseDown;
         GridForQuestions.Children.Add(panelForQuestions);
         GridTop.Children.Add(GridForQuestions);

         dockMain.Children.Add(GridTop);

         Content = dockMain;

         Loaded += Window_Loaded;
         Closing += Window_Closing;
         CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.ApplicationCommands.Help, Help_Executed));
      }

      #endregion


      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         // Set up the main window size as we like it.

         FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
         FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
         iriCurrent = iwi.IriCurrent;
         Pdp.Entries.GetAllSpecialResponseNumbers();

         suid.Partsllcc = RawDataDetails.GetCharacterQuestionsList(Pdp);

         lvcs = new ObservableCollection<ListViewContent>();

         // -1 means no on-screen entry has the focus yet.
         indexWhichHasFocusOnScreen = -1;
         // FromView keeps whatever ShowVerbatim came with the options.
         if (suid.Iwo.Ifo.Diwt != DataInputWhereTo.FromView)
         {
            iwo.ShowVerbatim = suid.Iwo.Ifo.Idft == InputDataFileType.CSV;
         }

         if (iwo.UsingDataInput && !iwo.Ifo.IsManaged)
         {
            ShowInTaskbar = true;
         }


         // Slot 1 is boxed as a long (1L), not an int, because it is later unboxed with
         // (long)keySerial[1]. Unboxing a boxed int as long throws InvalidCastException, so any
         // new value put in this slot must stay a long.
         keySerial = new object[5];
         keySerial[0] = 0;
         keySerial[1] = 1L;
         keySerial[2] = 0;
         // Captured before any serial suffix is added. ChangeRecord always builds the title from
         // this, so repeated calls do not stack suffixes.
         originalThisText = Title.ToString();
         brushBackKeep = SystemColors.ControlBrush;
         brushErrorKeep = buttonErrors.Foreground;

         timerRedraw = new DispatcherTimer();
         timerRedraw.Interval = TimeSpan.FromMilliseconds(500); // 1/2 Second

         scbCurrent = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.YellowGreen);
         scbFaulty = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Tomato);
         scbFaultyNotCurrent = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.LavenderBlush);
         scbWhite = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
         scbAnswered = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Honeydew);
         scbNotReached = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.WhiteSmoke);

         if (suid.WindowPosition != null && suid.WindowPosition.HasBeenSet())
         {
            if (suid.WindowPosition.Normal)
               WindowState = System.Windows.WindowState.Normal;
            Left = suid.WindowPosition.Left;
            Top = suid.WindowPosition.Top;
            Width = suid.WindowPosition.Width;
            Height = suid.WindowPosition.Height;
         }

         // Prepare the Input Record structure, always needed for counting keystrokes.

         DataLog dlLogStart = new DataLog(Title, "WpfInputMain_Loaded", 1000, Pdp.FullPath);
         irb = new InputRecordBlock(Pdp, dlLogStart, iwo);
         if (dlLogStart.HasContents)
         {
            WpfDataLog WindLogViewer = new WpfDataLog(psMain, dlLogStart);
            WindLogViewer.Show();
         }

         SetTestModeVisuals(iwo.Ifo.IsTestMode);

         SetHandlers();

         #region Start different input modes.
         // BeginInvoke queues the start routine to run after Loaded returns, so the window and its
         // handlers are set up first.
         if (iwo.Ifo.Diwt == DataInputWhereTo.FromView)
         {
            // From View request:
            this.Dispatcher.BeginInvoke(new Action(InputStartFromView));
         }
         else if (iwo.Ifo.Diwt == DataInputWhereTo.FTP)
         {
            // We may get back with a future record sent, needing a record add routine.
            suid.Imiu = InputModeInUse.Input;                    // This option overrides everything else.
            this.Dispatcher.BeginInvoke(new Action(InputStartForFTP));

            // Valid for test mode.
         }
         else if (iwo.Ifo.IsManaged)
         {
            // Prepare the data files
            if (!GetZZZUSBC(suid))
            {
               // closeRequested must be set before Close(). Otherwise Window_Closing, when
               // UsingDataInput is set and test mode is off, cancels the close and queues DoPause
               // instead.
               closeRequested = true;
               DialogResult = false;
               Close();
               return;
            }

            // The two flags cannot both be set here, so exactly one of these lines runs, or
            // neither.
            if (hasZZZUSB) suid.Iwo.Isd.StrUserName = userNumber.ToString();
            if (hasZZZUSC) suid.Iwo.Isd.StrUserName = userName;

            if (suid.Iwo.Ifo.Idft != InputDataFileType.CSV)
                Pdp.EntryLocsReplaceAll ();
            // Reset to 0L rather than 0 so that the (long) unbox in InputStartForManaged still
            // works.
            keySerial[1] = 0L;
            if (!InputManagedTools.OpenManagedDataFiles(suid, Pdp.ProjectDirectory, false))
            {
               // Same rule: set closeRequested first, or the close is turned into a pause.
               closeRequested = true;
               Close();
               return;
            }

            // Ensure that the index file contains the same start as the data file ...
            if (!InputManagedTools.CheckIntegrityOfIndexFile(suid))
            {
               closeRequested = true;
               Close();
               return;
            }

            // If transfer is from managed to managed, must ensure that index file contains the same start.
            if (suid.Iwo.Ifo.Diwt == DataInputWhereTo.Sample)
            {
               if (!InputManagedTools.CheckIntegrityOfIndexFileOut(suid))
               {
                  closeRequested = true;
                  Close();
                  return;
               }
            }
            // Leaves the loop only when the index file reads, or when the user declines a rebuild.
            // Each failed pass reads the file twice, once at the top and once in the while test.
            // If rebuilds keep failing, the question is asked again each time round.
            do
            {
               if (InputManagedTools.ReadWholeDataIndexFile(suid)) break;

               // Watch out: this might have failed if there is no index file present.
               // If so, it should be rebuilt.

               if (MessageBox.Show(suid.StrDataFile + Environment.NewLine + AllTexts.QUE_Index_Rebuild,
                  AllTexts.INF_Banner_Question, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
               {
                  closeRequested = true;
                  Close();
                  return;
               }
               InputManagedTools.BuildDataIndexFile(suid, false);

            } while (!InputManagedTools.ReadWholeDataIndexFile(suid));

            // Queued for the same reason; it runs after the index file has been read.
            Dispatcher.BeginInvoke(new Action(InputStartForManaged));  // Fill in serial number in main window title
         }
      }
      #endregion


      /// <summary>
      /// Returns true when no user-ID entries exist, and no prompt is shown then. Returns false on
      /// differing widths, on a mix of kinds, on a cancelled ID dialog, or on any exception. On
      /// false the caller closes the window.
      /// </summary>
      private bool GetZZZUSBC(StartUpInputDetails suid)
      {
         try
         {
            hasZZZUSB = false;
            hasZZZUSC = false;
            int LengthZZZs = 0;
            foreach (Entry e in Pdp.Entries)
            {
               QuestionEntry qe = e as QuestionEntry;
               if (qe != null)
               {
                  bool hasFound = false;
                  // Names of six characters or more only, so Substring(0, 6) cannot throw. "ZZZUS"
                  // alone is never matched.
                  if (qe.Name.Length > 5)
                  {
                     string uppercase = qe.Name.Substring(0, 6).ToUpper();
                     // ZZZUSB, ZZZUSE and ZZZUSV ask for a numeric user number. ZZZUSC and ZZZUSW
                     // (below) ask for a user name.
                     if (uppercase.StartsWith("ZZZUSB") ||
                        uppercase.StartsWith("ZZZUSE") || uppercase.StartsWith("ZZZUSV"))
                     {
                        hasZZZUSB = true;
                        hasFound = true;
                     }
                     if (uppercase.StartsWith("ZZZUSC") ||
                        uppercase.StartsWith("ZZZUSW"))
                     {
                        hasZZZUSC = true;
                        hasFound = true;
                     }
                     if (hasFound)
                     {
                        // The first match sets the width that every later match must equal. For
                        // example, widths 4 and 6 are rejected. A first match of width 0 counts as
                        // unset, so the next match's width is taken instead.
                        if (LengthZZZs == 0)
                           LengthZZZs = qe.DataWidth;
                        else if (qe.DataWidth != LengthZZZs)
                        {
                           MessageBox.Show(AllTexts.ERR_ZZZUS_Fault + ": different entry widths", AllTexts.INF_Banner_Selection, MessageBoxButton.OK, MessageBoxImage.Error);
                           return false;
                        }
                     }
                  }
               }
            }

            // Only one kind may be present, since the ID dialog asks either for a number or for a
            // name.
            if (hasZZZUSB && hasZZZUSC)
            {
               MessageBox.Show(AllTexts.ERR_ZZZUS_Fault + ": mixed entry types", AllTexts.INF_Banner_Selection, MessageBoxButton.OK, MessageBoxImage.Error);
               return false;
            }
            if (hasZZZUSB || hasZZZUSC)
            {
               userNumber = 0;
               userName = "";
               WpfInputID wpfUsers = new WpfInputID(Pdp, psMain, hasZZZUSB, LengthZZZs);

               if (wpfUsers.ShowDialog() != true)
               {
                  return false;
               }
               if (hasZZZUSB)
               {
                  userNumber = wpfUsers.intValueToReturn;
               }
               else
               {
                  userName = wpfUsers.strValueToReturn;
               }
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
         }

         return true;
      }

      private void SetTestModeVisuals(bool isTest)
      {
         try
         {
            if (isTest)
            {
               toolStatusMode.Background = System.Windows.Media.Brushes.Tomato;
               toolStatusMode.Text = AllTexts.INF_Input_TestMode;
            }
            else
            {
               toolStatusMode.Background = brushBackKeep;
               toolStatusMode.Text = "";
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      /// /////////////////////////////////////////////////////////////////////////////////////// Initial run routines //////
      /// /////////////////////////////////////////////////////////////////////////////////////// Initial run routines //////
      /// /////////////////////////////////////////////////////////////////////////////////////// Initial run routines //////

      #region Initial run routines

      public void InputStartFromView()
      {
         // Special case - just used for viewing the data.
         try
         {
            // Slot 1 of the data values holds the serial as a boxed long. Any other content throws
            // and is reported by the catch.
            serialNow = (long)iriCurrent.IeiDataValues[1].ievCurrent.ObjectValue;
            iwi.SerialCurrent = serialNow;  // Just for the appearance of the top title.

            ChangeRecord(suid.IndexBase1AtStart);
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }


      internal void InputStartForFTP()
      {
         lvcs = new ObservableCollection<ListViewContent>();

         try
         {
            WpfInputSerial wfs = new WpfInputSerial(psMain, Pdp, iwo, drb, keySerial);
            wfs.Owner = this;

            if (wfs.ShowDialog() != true)
            {
               InputCloseDataFile();
               return;
            }

            if (wfs.recordAddRequested)
            {
               imiuThisRecord = InputModeInUse.Input; // Not required in the thread, obviously. Need for DataSetNewRecordInput etcetera
               DataRow drNew = null;
               DataNewRecordInputMain(suid, keySerial, ref drNew, 0);
               ChangeRecord(0);
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }



      #endregion
      internal void InputStartForManaged()
      {
         lvcs = new ObservableCollection<ListViewContent>();

         try
         {
            // Rows from earlier records are dropped each time a managed record starts, so the
            // table holds only the current one.
            if (drb.DataTable != null)
               drb.DataTable.Rows.Clear(); // The use of these is random far too anemic, so we don't clutter up the program with records.


            suid.SerialNumberInUse = (long)keySerial[1];

            Title = originalThisText;

            drawingListView = true;
            lvcs.Clear();
            listViewEntries.ItemsSource = lvcs;
            drawingListView = false;

            ClearEntryDisplay();

            WpfInputStartManaged wsm = new WpfInputStartManaged(suid);
            wsm.Owner = this;

            if (wsm.ShowDialog() != true)
            {
               InputCloseDataFile();
               Close();
               return;
            }

            // From here on, iwo and suid.Iwo are the same object. The IsTestMode changes below are
            // also seen through suid.Iwo.
            iwo = suid.Iwo; // We may have changed it!
            iwo.ShowVerbatim = suid.Iwo.Ifo.Idft == InputDataFileType.CSV ||
                               (suid.Iwo.Ifo.Diwt == DataInputWhereTo.FromView && suid.Iwo.ShowVerbatim);

            // A fresh array leaves slots 3 and 4 null. Slot 1 takes suid.SerialNumberInUse, which
            // is a long, so the unbox rule for slot 1 still holds.
            keySerial = new object[5];    // This reinitialises all of them to null.
            keySerial[0] = 0;
            keySerial[1] = suid.SerialNumberInUse;
            keySerial[2] = 0;

            // Test mode follows the mode chosen in the start dialog, not the options the window
            // opened with.
            if (suid.Imiu == InputModeInUse.Test)
            {
               iwo.Ifo.IsTestMode = true;
               SetTestModeVisuals(true);
            }
            else
            {
               iwo.Ifo.IsTestMode = false;
               SetTestModeVisuals(false);
            }

            if (suid.Imiu == InputModeInUse.Input || suid.Imiu == InputModeInUse.Test)
            {
               // Just normal record addition.
               suid.NewRecord = true;
               imiuThisRecord = InputModeInUse.Input; // Not required in the thread, obviously. Need for DataSetNewRecordInput etcetera.
               DataRow drNew = null;
               DataNewRecordInputMain(suid, keySerial, ref drNew, 0);
               ChangeRecord(0);
            }
            else if (suid.Imiu == InputModeInUse.Update || suid.Imiu == InputModeInUse.Verify)
            {
               // Modify specified record.
               suid.NewRecord = false;

               imiuThisRecord = suid.Imiu; // Not required in the thread, obviously.
               iwi.IriCurrent = drb.DataRowToInputRecordInfo(suid.DataRowForRecord, 0, suid.DataLogForRecord, false); // Base1
               iwi.IriCurrent.VerifyChangesMade = 0;  // Ensure ZZZEND when edited back, encrypted fields only
               iriCurrent = iwi.IriCurrent;

               if (suid.Imiu == InputModeInUse.Update)
               {
                  CheckRecord();

                  // Now display any messages about things done during encryption, decryption, etcetera.
                  if (suid.DataLogForRecord.HasContents)
                     Dispatcher.BeginInvoke(new Action(ShowDataLogForRecord));
               }

               serialNow = (long)iriCurrent.IeiDataValues[1].ievCurrent.ObjectValue;
               iwi.SerialCurrent = serialNow;  // Just for the appearance of the top title.

               // The clones are taken before the loop below blanks the values, so ieiOriginalData
               // keeps the record as it was read.
               if (suid.Imiu == InputModeInUse.Verify)
               {
                  // We do not check the existing values before loading
                  // Also we will check the ZZZEND flag at the end, as below.

                  ieiOriginalData = new InputEntryInfo[iriCurrent.IeiDataValues.Length];  
                  // We will argue that it can be the base used by undo-do stacking, as required.

                  for (int indexValue = 0; indexValue < iriCurrent.IeiDataValues.Length; indexValue++)
                     ieiOriginalData[indexValue] = iriCurrent.IeiDataValues[indexValue].Clone();

                  // Now ensure that any unprotected variables allow new values to be entered, no matter what.
                  // Ensure that all ZZZEND, ZZZDET or ZZZHLD truly have no reasonable values 
                  // NOTE: Only do this if it is a managed response record; no need to worry about this with other data files.
                  for (int indexEntry = 0; indexEntry < drb.EntryCollection.Count; indexEntry++)
                  {
                     // When records are read by index, the arrangement of them actually
                     // can change to suit the list columns. The ZZZEND entry must be resolved in
                     // physical entry numbers, hence the need to change to iterate through the
                     // data value indices instead.
                     int indexBase0 = drb.ColumnsInData[indexEntry];
                     // Skips slot 0 and negative indices, which belong to entries that have no
                     // data column.
                     if (indexBase0 > 0)
                     {
                        Entry entryCheck = drb.EntryCollection[indexEntry];
                        // ZZZ entries keep their stored values. Filters become Skipped, and other
                        // entries become Untouched with a null value, so they are keyed again.
                        if (!entryCheck.Name.ToUpper().StartsWith("ZZZ"))
                        {
                           if (entryCheck.EntryType == EntryTypes.Filter)
                           {
                              iriCurrent.IeiDataValues[indexBase0] =
                                 new InputEntryInfo(0, InputEntryStatus.Skipped, false);
                           }
                           else
                           {
                              iriCurrent.IeiDataValues[indexBase0] =
                                 new InputEntryInfo(0, InputEntryStatus.Untouched, null);
                           }
                        }
                     }
                  }
                  // Verify starts with no entry chosen. Update passes 1, which moves to entry
                  // index 0 (1 - 1).
                  ChangeRecord(0);
               }
               else
                  ChangeRecord(1);
            }
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
         }
   }

      public void ShowDataLogForRecord()
      {
      if (suid.DataLogForRecord.HasContents)
         {
            WpfDataLog wld = new WpfDataLog(suid.Ps, suid.DataLogForRecord);
            wld.Show();
         }
      }

      #region Define each new data record.

      public void DataNewRecordInputMain(StartUpInputDetails suid, object[] keySerial, ref DataRow drNew, int indexBase1)
      {
         try
         {
            // The record file name is only used in an error message.
            string recordFile = "Test Input";
            if (!iwo.Ifo.IsTestMode)
            {
               if (iwo.Ifo.IsManaged)
                  recordFile = suid.StrDataFile;
               else if (iwo.UsingDataInput)
                  recordFile = drb.sfd.StrFullFileName;
               else
                  recordFile = drb.DataName;
            }

            DataLog dlConfirm = new DataLog(AllTexts.INF_Log_Update, recordFile, 100, Pdp.FullPath);
            drNew = drb.MakeDataRow(keySerial, dlConfirm);
            if (dlConfirm.HasContents)
            {
               WpfDataLog wld = new WpfDataLog(suid.Ps, dlConfirm);
               wld.Show();
            }
            // In test mode there is no DataTable, so the new row is made but never stored.
            if (drNew != null && drb.DataTable != null) // The latter clause prevents TestMode from crashing on an attempt to add a new record.
            {
               drb.DataTable.Rows.Add(drNew);
               drb.DataTable.AcceptChanges();
            }

            suid.Iwi = new InputWindowInfo();
            suid.Iwi.Pdp = drb.PdpForData;
            iwi = suid.Iwi;

            // Slight change now to manage the scenario of both being new - picking up the data we actually want.
            // ALSO since zzzend is stored as a verbatim variable now, we must not keep old spare record data 

            if (drNew[4] == DBNull.Value)  // Only on a new record is this true.
            {
               DataLog dlAdd = new DataLog(Title, "DataNewRecordInput", 100, Pdp.FullPath);
               iwi.IriCurrent = drb.DataRowToInputRecordInfo(drNew, indexBase1, dlAdd, true);
               if (dlAdd.HasContents)
               {
                  WpfDataLog wld = new WpfDataLog(suid.Ps, dlAdd);
                  wld.Show();
               }

               // Set from Count before the Add, so it equals the new item's index. For example,
               // with 3 items held, the new one is stored at 3.
               drNew[4] = suid.IriAll.Count;
               suid.IriAll.Add(iwi.IriCurrent);
            }
            else
            {
               // An existing row reuses its stored record info instead of building new info from
               // the row.
               iwi.IriCurrent = suid.IriAll[GetCell.GetIntFromDR(drNew[4])];
            }
            iriCurrent = iwi.IriCurrent;
            CheckRecord();
         }
         catch (Exception ex)
         {
            MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }
      #endregion
      /// /////////////////////////////////////////////////////////////////////////////////////// Change record functions //////
      /// /////////////////////////////////////////////////////////////////////////////////////// Change record functions //////
      /// /////////////////////////////////////////////////////////////////////////////////////// Change record functions //////
      #region Change Record
      public bool ChangeRecord(int IndexBase1)
      {
         // Stamped before the title is worked out, so it is set even when the serial cannot be
         // read.
         iriCurrent.DtStartSerial = DateTime.Now;
         string newTitle;
         try
         {
            serialNow = (long)iriCurrent.IeiDataValues[1].ievCurrent.ObjectValue;
            iwi.SerialCurrent = serialNow;  // Just for the appearance of the top title.
            newTitle = originalThisText + " [" + AllTexts.INF_Serial_Number + " " + serialNow.ToString() + "]";
         }
         catch
         {
            newTitle = originalThisText;
         }
         if (iwo.Ifo.IsTestMode)
         {
            Title = newTitle + AllTexts.INF_Input_TestMode;
         }
         else
         {
            Title = newTitle;
         }

         CheckRecord();

         // Entries starting with ZZZ can have predefined values, need processing now.
         // Rules are :
         //    * if this is a new record the routines will always be run, since we never leave new records as null and they
         //      have been forced to be absolute values anyway.
         //    * if this is an existing record, and the variable is a ZZZ variable protected in the options as false
         //      we must see if this is the first time this record has been entered. Type TypeOpen is imbued
         //      with special meaning - respondent protect MIGHT be set, but would not exactly mean that this
         //      was the first entry. Unlike all other entry types, we check warning
         //      flag type to determine whether the respondent has already passed here.

         // The real issue here is preventing end-of-record entries from overwriting pre-entered stuff, when the record
         // is initially entered but without the respondent having passed the ZZZ entries.
         // The issue does not arise with other entries because they are prevented from getting re-written by the
         // respondent protection value set - this is normal practice - but calculated entries are always rewritten, and
         // ZZZend IS a calculated entry. The warning just here is about setting the ZZZend item or not, nothing else.


         if (suid.Imiu == InputModeInUse.Input)
         {
            for (int X = 0; X < Pdp.Entries.Count; X++)
            {
               Entry e = Pdp.Entries[X];
               // Ignore those that are no longer relevant, although it would do little harm to run them.
               if (e.IsZZZ && !e.IsObsoleteZZZType)
               {
                  InputWindowEntryInfo iweiBlank = new InputWindowEntryInfo(X, true);
                  // we could pass a dummy for the location of this in the original listings, since we are only adding a record, 
                  // but we may as well get it right just the same!  Also, we may as well pass the real object, just in case.
                  DoZZZStart(e, iweiBlank);
               }
            }
         }

         // An unset seed becomes the serial, so a record's random groups repeat for the same
         // serial. The int cast keeps only the low 32 bits of serials beyond the int range.
         if (iriCurrent.SeedToUse == 0)
            iriCurrent.SeedToUse = (int)serialNow;
         slSeeds = RandomGroups.GetNamedRandomSeeds(Pdp, iriCurrent, irb);

         // A temporary maximum, replaced once ZZZEND's position is known.
         progressBarInput.Maximum = Pdp.Entries.Count - 1;
         PrepareInputList(); // Now prepare the screen layouts for whatever the entries are for this pass.
         // -1 clears the current entry before the new list is walked.
         MoveEntryShowingNow(-1); // Empty situation.

         // Now start to move around the entries until we reach the end. The variable iweiListRandomDo is a list showing the 
         // play order, possibly including ZZZ entries from before but leaving out missing random entries.
         for (int X = 0; X < iwi.IweiListRandomDo.Count; X++)
         {
            InputWindowEntryInfo iwei = iwi.IweiListRandomDo[X];
            Entry e = Pdp.Entries[iwei.IndexEntry];
            // IndexBase1 is the entry index plus one; for example, 3 selects entry 2. Any value
            // above 0 also marks every entry FirstOnScreen.
            if (IndexBase1 > 0)
            {
               iwei.FirstOnScreen = true;
               if (iwei.IndexEntry == IndexBase1 - 1)
               {
                  MoveEntryShowingNow(X);
               }
            }
            // Records where ZZZEND falls in the play order. If several match, the last one wins.
            if (e.IsZZZ && !e.IsObsoleteZZZType && e.Name.Substring(0, 6).ToUpper() == "ZZZEND")
               iriCurrent.IndexRandomZZZEND = X;
         }

         // Nothing to show for this record, so the window closes and the caller gets false.
         if (iriCurrent.IndexFirstToShow < 0)
         {
            MessageBox.Show(AllTexts.ERR_Selected_None, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            Close();
            return false;
         }

         progressBarInput.Minimum = iriCurrent.IndexFirstToShow;
         // The bar stops just before ZZZEND; with ZZZEND at position 20, the maximum is 19.
         if (iriCurrent.IndexRandomZZZEND >= 0)
            progressBarInput.Maximum = iriCurrent.IndexRandomZZZEND - 1;
         else
            progressBarInput.Maximum = iwi.IweiListRandomDo.Count - 1;

         // Now go back to the last entry, and find the last one that gives an answer. If this is not the one showing the focus, the answers are regarded as not
         // complete. This is going to be unpopular when reading back from a set of records!

         // workaround for recognising records that have been keyed, witout this ZZZend-within-range proves insufficiet and shows as unanswered and truncated

         int lim;
         // The scan starts just before ZZZEND, or at the end of the list when there is none.
         if (iriCurrent.IndexRandomZZZEND >= 0)
            lim = iriCurrent.IndexRandomZZZEND;
         else
            lim = iwi.IweiListRandomDo.Count;
         // Walks backwards to the last shown non-ZZZ question that holds a value. A Single answer
         // equal to the reject response does not count; a Multi answer counts unless the reject
         // response is its only value.
         for (int i = lim - 1; i >= 0; i--)
         {
            InputWindowEntryInfo iwei = iwi.IweiListRandomDo[i];
            if (iwei.ShowEntry)
            {
               Entry e = Pdp.Entries[iwei.IndexEntry];

               if (!e.IsZZZ && e.EntryType == EntryTypes.Question)
               {
                  int dataVarIndex = irb.ColumnsInData[iwei.IndexEntry];
                  if (dataVarIndex >= 0)
                  {
                     QuestionEntry qe = (QuestionEntry)e;
                     InputEntryValue iev = iriCurrent.IeiDataValues[dataVarIndex].ievCurrent;
                     if (iev.ObjectValue != null)
                     {
                        if (qe.AnswerType == AnswerType.Single)
                        {
                           int val1Base = (int)iev.ObjectValue;
                           if (qe.RejectResponseBase1 == val1Base)
                              continue;
                        }
                        if (qe.AnswerType == AnswerType.Multi)
                        {
                           int[] vals1Base = (int[])iev.ObjectValue;
                           if (vals1Base.Length == 1 && qe.RejectResponseBase1 == vals1Base[0])
                              continue;
                        }
                        // Set one past the answer found; an answer at position 7 gives a reached
                        // value of 8.
                        iriCurrent.IndexRandomReached = i + 1;
                        break;  // Drop out of this loop, early...
                     }
                  }
               }
            }
         }

         // If nothing has been positioned yet, move to the reached point. When nothing was
         // answered, the reached value takes the same negative value as IndexRandomNow.
         if (iriCurrent.IndexRandomNow < 0)
         {
            if (iriCurrent.IndexRandomReached > 0)
               MoveEntryShowingNow(iriCurrent.IndexRandomReached);
            else
               iriCurrent.IndexRandomReached = iriCurrent.IndexRandomNow;
         }

         // Cleared before drawing, so DrawQuestions runs as a normal pass and not as startup.
         doingStartup = false;
         DrawQuestions(InputMoveDirection.Checking, iriCurrent.IndexRandomNow);
         return true;
      }
      #endregion
      /// /////////////////////////////////////////////////////////////////////////////////////// Up and away //////
      /// /////////////////////////////////////////////////////////////////////////////////////// Up and away //////
      /// /////////////////////////////////////////////////////////////////////////////////////// Up and away //////

      private void Window_Closing(object sender, CancelEventArgs e)
      {
         // The position is saved on every closing attempt, including attempts that are cancelled
         // below.
         bool normalState = WindowState == System.Windows.WindowState.Normal;
         suid.WindowPosition = new WindowPos(normalState, Left, Top, Width, Height);

         if (iwo.UsingDataInput)
         {
            // Without closeRequested, a close outside test mode becomes a pause. In test mode with
            // managed files, it starts a new record instead. Either way the close is cancelled.
            // Test mode without managed files falls through and closes.
            if (!closeRequested)
            {
               // We can still close via the pause button, if allowed - but an error message will have no choice but to get through.
               // However, the red X option will now work because we have closeRequested indicator.
               if (!iwo.Ifo.IsTestMode)
               {
                  Dispatcher.BeginInvoke(new Action(DoPause));
                  e.Cancel = true;
                  return;
               }
               else
               {
                  if (iwo.Ifo.IsManaged)
                  {
                     Dispatcher.BeginInvoke(new Action(InputStartForManaged));
                     e.Cancel = true;
                     return;
                  }
               }
            }

            ClearHandlers();
            suid.Iwi = null;
            // Cleared so the garbage collector can reclaim the record data when the window is
            // restarted.
            iwi = null;           // Lets garbage collector get this in case of restarts.
            PackageHandling.DeletePackageTempFiles(ppiList);
         }
         else // Skip this section below for individual data entry using Playpen
         {
            ClearHandlers();
            if (abortRequested)
            {
               // Something has changed it back to view mode - it was changing in Add mode as well and removing the serial index from the iwi.iri
               // now it does not, added the !suid.NewRecord.
               if (!suid.NewRecord)
               {
                  DataLog dlLogCloseWindow = new DataLog(Title, "WpfInputMain_Closing", 100, Pdp.FullPath);
                  InputRecordInfo iri = drb.DataRowToInputRecordInfo(iriCurrent.DrSource, 0, dlLogCloseWindow, false); // ZZZend by recalculation ... base1
                  int indexIriCurrent = GetCell.GetIntFromDR(iriCurrent.DrSource[4]);
                  suid.IriAll[indexIriCurrent] = iri;
               }
            }
            else if (!closeRequested) // Ensures no double operation; this stops the logic being repeated when the red X is used to stop, but the popup
            {
               // comes up saying missing variable or whatever.
               IsCurrentAnswerOK(InputWhenChecking.Closing);
               if (suid.NewRecord)
                  EndOfRecordZZZ(false);  // Leave out physical encryption until saving the data
               InputSaveCurrentRecord();
            }

            // Managed files are closed on every close that is not cancelled, whether the record
            // was aborted or saved.
            if (iwo.Ifo.IsManaged)
            {
               InputManagedTools.CloseManagedDataFiles(suid);
            }
         }
      }
   }
}
