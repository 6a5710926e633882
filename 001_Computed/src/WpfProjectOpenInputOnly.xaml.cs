#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Deployment.Application;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;

using Microsoft.Win32;

using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

#endregion


namespace VeldaTro.Britenix.Program

  {
  /// <summary>
  /// Interaction logic for WpfProjectOpen.xaml
  /// </summary>
  public partial class WpfProjectOpen : Window
    {
    #region Constants

    /// <summary>
    /// These are limits for the recent-files file used by ShowRecentList. MaxUsedLines is the
    /// number of entries kept when the list is trimmed.
    /// </summary>
    private const int MaxUsedLines  = 100;
    /// <summary>
    /// A rewrite happens when the file has more than this many lines beyond the usable ones. Lines
    /// for missing files and repeated paths are the ones that are not usable.
    /// </summary>
    private const int MaxWastedLines = 30;
    /// <summary>
    /// Up to this many entries above MaxUsedLines are tolerated. For example, 121 usable entries
    /// are trimmed to 100, while 120 are left alone.
    /// </summary>
    private const int MaxExtraLines  = 20;

    #endregion

    #region fields
    internal ProjectSettings psMain;

    private WpfProjectOpen        mainClass;
    private string                sStartDirectory    = null;
    private string                sLastOnList        = null;

    private bool                  ascendingPathList = false;
    private bool                  ascendingNameList = false;

    /// <summary>
    /// The path of the input file to open. It is set from the recent list, the file dialog or the
    /// command line, and read by FileOpen and GetInputOptions.
    /// </summary>
    internal string               sProjectToOpen     = null;

    /// <summary>
    /// Keeps the input window's position from one input session to the next during this run.
    /// </summary>
    private WindowPos             inputWindowPos     = null;

    public ObservableCollection<ListViewContentOpen>  lvcs = null;
    internal DataFileDataCollection                   dfdc = null;
    internal Random  random;

    private System.IO.FileSystemWatcher  fswQDF;
    private DateTime                     dtAskedReloadQDF = DateTime.MinValue;
    private string                       sFullPathStart = null;

    private ArrayList  alRecentWanted = null;
    private ArrayList  alRecentAll    = null;

    ListCollectionView listSort       = null;    // for sorting

    private ProjectDetailsPortable Pdp   = null;    // used for standalone data entry

    private List<PackagePartInfo>  ppiList = null;
    /// <summary>
    /// Set once the command-line file has been handed to data entry. From then on, StartUp skips
    /// the command line and DataInputData closes this window instead of showing the list again.
    /// </summary>
    private bool useNamedFile = false;

    #endregion

    public enum InputFileImage { InputFile, other};

    /// <summary>
    /// constructor
    /// </summary>
    public WpfProjectOpen()
      {
      InitializeComponent();
      // The rest of the setup is queued on the dispatcher, so it runs after the constructor has
      // returned.
      Dispatcher.BeginInvoke(new Action(WpfProjectOpenDo));
      }

    public void WpfProjectOpenDo()

      {
      mainClass = this;
      sFullPathStart = null;

      psMain = WpfHandleProjectSettings.LoadSettings();

      // IntPtr.Size is 8 only in a 64-bit process.
      if (IntPtr.Size == 8)
        this.Title += " 64";

      // and finally the button

      if (ApplicationDeployment.IsNetworkDeployed)
        MenuUpdate.Visibility = System.Windows.Visibility.Visible;

      // assign program folder

      try
        {
        Module[] aModules = Assembly.GetExecutingAssembly().GetModules();
        Module mainModule = aModules[0];
        // The first module of the executing assembly gives its folder. Any failure is ignored, and
        // ProgramExecutingFolder keeps its loaded value.
        psMain.ProgramExecutingFolder = System.IO.Path.GetDirectoryName(mainModule.FullyQualifiedName);
        }

      catch
        {}

      // adjust start directories

      sStartDirectory   = GetProjectDirectory();

      // Now, do everything else.  Adapt size of strings for adding revision.

      if (ApplicationDeployment.IsNetworkDeployed)
        this.Title += (" " + ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString());
      else
        this.Title += (" " + EntryConstants.ProgramVersionFull);

      this.ContentRendered += (WpfProjectOpen_ContentRendered);
      // This Pdp serves help calls until an input file is opened and InputOpenQPSMRinp replaces
      // it.
      Pdp = new ProjectDetailsPortable(Environment.UserName);

      Pdp.EhHelpCall += new ProjectDetailsPortable.EventHandlerHelpCall(pdp_ehHelpCall);

      }    // end of MainWindow

    /// <summary>
    /// Handles the ContentRendered event, which is raised after the window has first been shown.
    /// Starts the startup on the dispatcher.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void WpfProjectOpen_ContentRendered(object sender, EventArgs e)

      {
      // StartUp is queued rather than called, so the first render finishes before any dialog or
      // file work starts.
      Dispatcher.BeginInvoke(new Action(StartUp));

      } // end of WpfProjectOpen_ContentRendered

    /// <summary>
    /// Runs on the first show and again after every input session from the list.
    /// </summary>
    private void StartUp()
      {
      if (!useNamedFile && CompanionInputStart())
        {
        useNamedFile = true;
        return;
        }

      lvcs = new ObservableCollection<ListViewContentOpen>();

      sLastOnList = null;

      alRecentWanted = null;
      alRecentAll    = null;

      this.FontFamily   = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
      this.FontSize     = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
      this.listViewRecent.FontFamily = WpfHandleProjectSettings.GetFontFamilyListViewWpf(psMain);
      this.listViewRecent.FontSize   = WpfHandleProjectSettings.GetFontSizeListViewScaledWpf(psMain);

      this.Closing += new CancelEventHandler(WpfProjectOpen_Closing);

      ShowRecentList();

      // OK stays disabled when the recent list holds no input files.
      if (alRecentWanted == null || alRecentWanted.Count == 0)
        {
        this.buttonOK.IsEnabled = false;
        return;
        }

      this.buttonOK.IsEnabled = true;


      } // end of StartUp

    /// <summary>
    /// Handles a file passed on the command line. Returns true only when data entry has been
    /// queued. A file that cannot be opened queues Close and returns false. No argument, or a
    /// different extension, returns false so that the recent list is shown.
    /// </summary>
    private bool CompanionInputStart()

      {
      dtAskedReloadQDF   = DateTime.MinValue;
      dfdc    = new DataFileDataCollection();
      random  = new Random();

      // if just plain input with open directly, and redirect to open, then we are offering just for input

      object oFileSet = Application.Current.Properties["FirstArgAsFileName"];
      if (oFileSet != null)
        sFullPathStart = oFileSet.ToString();

      if (!string.IsNullOrWhiteSpace(sFullPathStart))
        {
        string sExt = System.IO.Path.GetExtension(sFullPathStart);
        // This comparison is case-sensitive, so only the lower-case extension is taken as input
        // here.
        if (string.Compare(sExt, ".qpsmrinp") == 0)     // its just input
          {
          sProjectToOpen = sFullPathStart;
          // Returns null when the read fails, a check fails, or the options dialog is cancelled.
          Pdp = InputOpenQPSMRinp(sFullPathStart);

          if (Pdp != null)
            {
            Pdp.ProjectDirectory   = System.IO.Path.GetDirectoryName(sFullPathStart);
            RecentList.AddToRecentList(psMain, sFullPathStart);
            // DataEntryOnly is set by GetInputOptions once the options have been accepted.
            if (Pdp.DataEntryOnly)
              {
              this.Dispatcher.BeginInvoke(new Action(DoDataEntry));
              return true;
              }
            }
          else
            this.Dispatcher.BeginInvoke(new Action(Close));
          }
        }
      return false;
      } // end of CompanionInputStart

    // for ClickOnce installation

    private void InstallUpdateSyncWithInfo()
      {
      // Checks for a ClickOnce update and installs it when the user agrees or when the update is
      // required. Each kind of check failure is reported and ends the method. A successful install
      // restarts the program.
      string ErrorMsg;
      UpdateCheckInfo info = null;

      if (ApplicationDeployment.IsNetworkDeployed)
        {
        ApplicationDeployment ad = ApplicationDeployment.CurrentDeployment;

          try
            {
            info = ad.CheckForDetailedUpdate();
            }
          catch (DeploymentDownloadException dde)
            {
            ErrorMsg = AllTexts.ERR_ClickOnce_Cannot + dde.Message;
            MessageBox.Show(ErrorMsg, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
            }
          catch (InvalidDeploymentException ide)
            {
            ErrorMsg = AllTexts.ERR_ClickOnce_Invalid + ide.Message;
            MessageBox.Show(ErrorMsg, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
            }
          catch (InvalidOperationException ioe)
            {
            ErrorMsg = AllTexts.ERR_ClickOnce_Not + ioe.Message;
            MessageBox.Show(ErrorMsg, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            return;
            }

        if (!info.UpdateAvailable)
          {
          MessageBox.Show(AllTexts.INF_ClickOnce_None, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
          return;
          }

        Boolean doUpdate = true;

        if (!info.IsUpdateRequired)
          {
          MessageBoxResult dialogResult = MessageBox.Show(AllTexts.QUE_ClickOnce_Update + info.AvailableVersion.ToString(), AllTexts.INF_Banner_Question, MessageBoxButton.YesNo);
          if (dialogResult != MessageBoxResult.Yes)
            doUpdate = false;     // don't update
          }
        else
          // Display a message that the app MUST reboot. Display the minimum required version.
          MessageBox.Show("This application has detected a mandatory update from your current " +
              "version to version " + info.MinimumRequiredVersion.ToString() +
            ". The application will now install the update and restart.",
              "Update Available", MessageBoxButton.OK, MessageBoxImage.Information);

        if (doUpdate)
          {
          Cursor saveCursor = this.Cursor;
          this.Cursor = Cursors.Wait;

          try
            {
            // The saved cursor is restored on both the failure path and the success path.
            ad.Update();
            }
          catch (DeploymentDownloadException dde)
            {
            MessageBox.Show(AllTexts.ERR_ClickOnce_Error + dde.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            this.Cursor = saveCursor;
            return;
            }

          this.Cursor = saveCursor;

          MessageBox.Show(AllTexts.INF_ClickOnce_Done, AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
          // Restart starts a new instance, and Shutdown then ends this one.
          System.Windows.Forms.Application.Restart();
          System.Windows.Application.Current.Shutdown();
          }
        }
      }

    /// <summary>
    /// this called if a help request is raised from within the project support file.
    ///  It then calls the help
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="eahc"></param>
    public void pdp_ehHelpCall(object sender, EventArgsHelpCall eahc)
      {

      // Help is shown only once the settings have been loaded.
      if (psMain != null)
        WpfHelp.ContextHelpShow(eahc.strTopic);
      }

    /// <summary>
    /// FileOpen -- this is the event that starts the ball rolling from the command shelf
    ///  after the file has been properly selected.  It opens data entry only
    /// </summary>
    public void FileOpen()

      {
      try
        {
        // Only .qpsmrinp files are opened. Any other extension does nothing.
        string sExt = Path.GetExtension(sProjectToOpen);
        if (string.Compare(sExt, ".qpsmrinp") == 0)     // its just input
          {
          // ppiList is cleared first. The read fills it again through its out parameter.
          ppiList = null;
          Pdp     = InputOpenQPSMRinp(sProjectToOpen);
          if (Pdp == null)
            return;
          DoDataEntry();
          }
        }

      catch (System.Exception eFileOpen)
        {
        System.Windows.MessageBox.Show(eFileOpen.Message, AllTexts.INF_Banner_Request, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
        }

      return;
      } // end of FileOpen

    /// <summary>
    /// Look at project, projects folder, and the Project Settings to
    /// determine which directory is indeed to be used for project startup.
    /// </summary>
    /// <returns>returns the directory to be used</returns>
    public string GetProjectDirectory()

      {
      // The folder of an opened input file takes precedence over the folder from the settings.
      string  sProjectDirectory = psMain.ProjectFolder;

      if (Pdp != null)
        {
        if (Pdp.ProjectDirectory != null)
          sProjectDirectory = Pdp.ProjectDirectory;
        }

      return sProjectDirectory;
      } // end of GetProjectDirectory

    /// <summary>
    /// InputOpenQPSMRinp -- Open data, called from FileOpen
    /// </summary>
    /// <param name="sProjectToOpen">file name to open</param>
    private ProjectDetailsPortable InputOpenQPSMRinp(string sProjectToOpen)

      {
      // This local shadows the field. The caller assigns the result.
      ProjectDetailsPortable Pdp = null;

      Cursor saveCursor = this.Cursor;
      this.Cursor = Cursors.Wait;

      InputFileDefinition  ifd = new InputFileDefinition();
      InputFileCheck       ifc = new InputFileCheck();
      InputFileOptions     ifo = new InputFileOptions();

      try
        {
        // The check data (ifc) has to agree with the definition (ifd) and with the loaded project.
        // Any mismatch is reported as tampered input and returns null.
        bool bReadOK = PackageHandling.ReadQPSMRinp(sProjectToOpen, out Pdp, out ppiList, out ifd, out ifc, out ifo);

        if (!bReadOK)
          {
          this.Cursor = saveCursor;
          return null;
          }

        Pdp.StrInpFileName = System.IO.Path.GetFileNameWithoutExtension(sProjectToOpen);

        // a few constant selects -- check the check data against the truth

        if (ifc.DateCreated != ifd.DateCreated ||
          ifc.ProjectName  != ifd.ProjectName  ||
          ifc.UserCreated  != ifd.UserCreated)
          {
          System.Windows.MessageBox.Show(AllTexts.ERR_Tampered_Input, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
          this.Cursor = saveCursor;
          return null;
          }

        string sDescriptor, sRemarks, sAuthor;
        PackagePortable.GetProjectNames(Pdp, out sDescriptor, out sRemarks, out sAuthor);

        Pdp.EhHelpCall += new ProjectDetailsPortable.EventHandlerHelpCall(pdp_ehHelpCall);

        // The options dialog runs between the checks. Cancelling it returns null.
        if (!GetInputOptions(Pdp, ifo))
          {
          this.Cursor = saveCursor;
          return null;
          }

        // An unknown destination defaults to FTP.
        if (ifo.Diwt == DataInputWhereTo.Unknown)
          ifo.Diwt = DataInputWhereTo.FTP;

        if (ifc.EntryLength != Pdp.Entries.Count)
          {
          System.Windows.MessageBox.Show(AllTexts.ERR_Tampered_Input, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
          this.Cursor = saveCursor;
          return null;
          }

        if (ifc.Name1 != sDescriptor ||
            ifc.Name2 != sRemarks    ||
            ifc.Name3 != sAuthor)
          {
          System.Windows.MessageBox.Show(AllTexts.ERR_Tampered_Input, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
          this.Cursor = saveCursor;
          return null;
          }
        this.Cursor = saveCursor;
        }
      catch (System.Exception eOpen)
        {
        this.Cursor = saveCursor;
        System.Windows.MessageBox.Show(eOpen.Message, AllTexts.INF_Banner_Request, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

      return Pdp;
      } // end of InputOpenQPSMRinp

    private bool GetInputOptions(ProjectDetailsPortable Pdp, InputFileOptions ifo)

      {
      // get the options first

      RebuildDefinitionsInput(Pdp, sProjectToOpen);
      Window iop = new WpfInputOptions(psMain, Pdp, ifo, true, false);

      iop.Owner = this;
      // Closing the dialog without OK gives false.
      bool bHaveOptions = iop.ShowDialog().GetValueOrDefault();

      if (bHaveOptions)
        {
        // DoDataEntry later reads the options back from Pdp.ifo.
        Pdp.ifo = ifo;     // and store for next time
        Pdp.ftiu = FileTypeInUse.QPSMRinput;    // were opening an input file
        GeneralProject.SetProjectFullPath(Pdp, sProjectToOpen);
        Pdp.DataEntryOnly = true;
        }
      else
        return false;
      return true;
      } // end of GetInputOptions

    /// <summary>
    /// reenter data for updating purposes
    /// </summary>
    private void DoDataEntry()

      {
      // Data entry is refused when there are no entries, and the window is closed through the
      // dispatcher.
      if (Pdp.Entries == null || Pdp.Entries.Count == 0)
        {
        System.Windows.MessageBox.Show(AllTexts.ERR_Faulty_Input, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
        this.Dispatcher.BeginInvoke(new Action(Close));
        return;
        }

      DataInputData(Pdp.ifo);

      } // end of DoDataEntry

    /// <summary>
    /// RebuildDefinitionsInput -- re-creates methods and indices into entries for faster program execution
    /// </summary>
    /// <param name="Pdp"></param>
    /// <param name="strFullName"></param>
    private void RebuildDefinitionsInput(ProjectDetailsPortable Pdp, string strFullName)

      {
      // The dictionary is filled before the definitions are checked.
      Pdp.Entries.AddAllToDict();

      EntryLog el = new EntryLog(AllTexts.INF_Log_Load, strFullName);

      try
        {
        CheckDefinitionsClass.CheckBuildDefsAll(el, Pdp);
        }
      catch (Exception eBuild)
        {
        el.AddFault(strFullName, AllTexts.ERR_Check_Fail, eBuild);
        }

      // The log is shown modally only when the check logged something. Loading continues after it
      // is closed, whatever it reported.
      if (el.HasContents)
        {
        Window wpfLog = new WpfLog(Pdp, psMain, el, null);
        wpfLog.Owner = this;
        wpfLog.ShowDialog();
        }

      return;
      } // end of RebuildDefinitionsInput

    internal void WarningSupplemental(WarningsToShow wts)
      {
      Pdp.WarningSupplemental = wts;
      }

    internal void WarningVerbatim(WarningsToShow wts)
      {
      Pdp.WarningVerbatim = wts;
      }

    /// <summary>
    ///  DataInputData -- manage input after preliminary setup
    ///   This subroutine and code is largely shared by the main menu
    /// </summary>
    private void DataInputData(InputFileOptions ifo)

      {
      try
        {

        // we get to use preferences, just lock the basics we don't want diverted

        bool UsingDataInput  = true;
        bool SelectedOnly    = false;

        // Data-input mode on all records is fixed here, whatever the preferences say.
        InputWindowOptions iwo = new InputWindowOptions(ifo, true);

        iwo.UsingDataInput = UsingDataInput;
        iwo.SelectedOnly   = SelectedOnly;

        // now produce a data set which is a collection of fixed data records, but with named fields

        DataEditChecks dec = DataGeneral.DataEditChecksNormal(Pdp.RejectUnallocated);

        iwo.Isd = DataStartup.SetStartupInfo(null);

        StartUpInputDetails suid = new StartUpInputDetails();

        suid.IriAll  = new List<InputRecordInfo>();
        suid.Ps      = psMain;
        suid.PpiList = this.ppiList;

        suid.Pdp = Pdp;
        suid.Iwo = iwo;
        suid.Iwi = new InputWindowInfo();
        suid.Dec = dec;
        suid.EpZZZ = new EntryPositionsZZZ(Pdp);

        suid.Iwo.Ifo.StrDataFileName = ifo.StrDataFileName;

        suid.Drb = new DataRecordBlock(Pdp);
        suid.Drb.dlLog = new DataLog(AllTexts.INF_Test_Input, AllTexts.INF_Test_Input, 100);

        // The data set is built before any FTP data file is created.
        suid.Drb.MakeDataSet();

        // save the file user and path

        if (!iwo.Ifo.IsTestMode)     // don't bother with this stuff (and hassles) if only testing
          {
          if (iwo.Ifo.Diwt == DataInputWhereTo.FTP || iwo.Ifo.Diwt == DataInputWhereTo.Unknown)    // create new data file if FTP
            {
            InputTools.CreateNewDataFileFTP(suid);  // execute this FTP command
            }
          }

        // Cloned so that changes made by the input window do not touch the stored position until
        // it closes.
        if (inputWindowPos != null && inputWindowPos.HasBeenSet())
          suid.WindowPosition = inputWindowPos.Clone();

        // This window is hidden while the modal input window is open.
        this.Visibility = System.Windows.Visibility.Hidden;

        WpfInputMain wi = new WpfInputMain(suid);
        wi.ShowDialog();

        if (suid.WindowPosition != null && suid.WindowPosition.HasBeenSet())
          inputWindowPos = suid.WindowPosition.Clone();

        // A command-line session ends by closing this window. Otherwise the list reappears, and
        // StartUp reads the recent file again.
        if (useNamedFile)
          Close();
        else
          {
          this.Visibility = System.Windows.Visibility.Visible;
          this.Dispatcher.BeginInvoke(new Action(StartUp));
          }
        return;
        }

      catch (System.Exception eData)
        {
        System.Windows.MessageBox.Show(eData.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
        }

      return;
      } // end of DataInputData

    /// <summary>
    /// refresh screen
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonRefresh_Click(object sender, RoutedEventArgs e)
      {
      ShowRecentList();
      }

    /// <summary>
    /// Handle buttonOptions click, and toolstrip variant
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonOptions_Click(object sender, RoutedEventArgs e)
      {
      ToolsOptions(false);
      }

    /// <summary>
    /// if buttonExit_Click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonExit_Click(object sender, RoutedEventArgs e)
      {
      menuFileExit();
      }

    /// <summary>
    /// HelpAbout_Click -- help about box
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HelpAbout_Click(object sender, RoutedEventArgs e)

      {
      WpfHelpAbout aboutBox = new WpfHelpAbout(psMain);

      aboutBox.Owner = this;
      aboutBox.ShowDialog();
      } // end of HelpAbout_Click

    /// <summary>
    /// Update_Click -- when clickOnce and UI button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Update_Click(object sender, RoutedEventArgs e)

      {
      InstallUpdateSyncWithInfo();
      } // end of Update_Click

    /// <summary>
    /// HelpContent_Click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="rea"></param>
    private void HelpContent_Click(object sender, RoutedEventArgs rea)

      {
      try
        {
        WpfHelp.ContextHelpShow("input_open_project");
        rea.Handled = true; // so we don't trigger the CommandBinding for it.
        }
      catch (System.Exception eHelpCon)
        {
        System.Windows.MessageBox.Show(eHelpCon.Message, AllTexts.INF_Banner_Request, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
        }
      } // end of HelpContent_Click

    /// <summary>
    ///  ButtonOK_Click -- when the user clicks buttonOK
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonOK_Click(object sender, RoutedEventArgs e)
      {
      int indexHighLighted = this.listViewRecent.SelectedIndex;

      // SelectedIndex is -1 when nothing is selected.
      if (indexHighLighted >= 0 && indexHighLighted < this.listViewRecent.Items.Count)
        {
        string strProjectToOpenExisting = ((ListViewContentOpen)(this.listViewRecent.Items[indexHighLighted])).PathProjectFile;

        // The file is checked again at click time, because it may have gone since the list was
        // built.
        if (!File.Exists(strProjectToOpenExisting))
          {
          MessageBox.Show(AllTexts.ERR_File_NotExist + System.Environment.NewLine + strProjectToOpenExisting, AllTexts.INF_Banner_Request, 
            MessageBoxButton.OK, MessageBoxImage.Error);
          return;
          }

        sProjectToOpen = strProjectToOpenExisting;

        // No new line is added for the file that is already newest, so repeated opens do not grow
        // the file.
        if (sProjectToOpen != sLastOnList)
          {
          // now open -- called eitherensemble or existing
          RecentList.AddToRecentList(psMain, sProjectToOpen);
          ShowRecentList();
          }

        // since this is designated as the default button, enter moves here, we complete what the 
        //  input has to do, exit, and then start the input if possible.
        this.Dispatcher.BeginInvoke(new Action(FileOpen));

        }
      } // end of ButtonOK_Click

    /// <summary>
    /// handle Cancel click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Cancel_Click(object sender, RoutedEventArgs e)

      {
      menuFileExit();

      } // end of Cancel_Click

    /// <summary>
    ///  handle the Close function so that the sub-dialogs are not left hanging
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void WpfProjectOpen_Closing(object sender, System.ComponentModel.CancelEventArgs e)

      {
      menuFileExit();
      } // end of WpfProjectOpen_Closing

    /// <summary>
    /// open an input file
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonOpenInput_Click(object sender, RoutedEventArgs e)

      {
      OpenFileDialog ofd = new OpenFileDialog();
      ofd.Title = AllTexts.INF_Open_Input;
      ofd.InitialDirectory = sStartDirectory;
      ofd.DefaultExt = ".qpsmrinp";
      ofd.Filter = AllTexts.INF_File_Input + "|*.qpsmrinp";

      ofd.InitialDirectory = sStartDirectory;
      ofd.RestoreDirectory = false;
      bool? bFile = ofd.ShowDialog();
      if (bFile == true)
        {
        sProjectToOpen = ofd.FileName;
        if (sProjectToOpen != sLastOnList)
          RecentList.AddToRecentList(psMain, sProjectToOpen);

        this.Dispatcher.BeginInvoke(new Action(FileOpen));
        }
      }

    /// <summary>
    /// on double click from ListView, experimental, but also erroroneous when none selected
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void listViewRecent_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)

      {
      // Acts only on a single selection in a non-empty list.
      if (this.listViewRecent.SelectedItems.Count == 1 && alRecentWanted != null && alRecentWanted.Count > 0)
        {
        int indexHighLighted = this.listViewRecent.SelectedIndex;

        if (indexHighLighted >= 0 && indexHighLighted < this.listViewRecent.Items.Count)
          {
          string strProjectToOpenExisting = ((ListViewContentOpen)(this.listViewRecent.Items[indexHighLighted])).PathProjectFile;

          if (!File.Exists(strProjectToOpenExisting))
            {
            MessageBox.Show(AllTexts.ERR_File_NotExist + System.Environment.NewLine + strProjectToOpenExisting, AllTexts.INF_Banner_Request,
              MessageBoxButton.OK, MessageBoxImage.Error);
            return;
            }

          sProjectToOpen = strProjectToOpenExisting;

          if (sProjectToOpen != sLastOnList)
            {
            // now open -- called either ensemble or existing
            RecentList.AddToRecentList(psMain, sProjectToOpen);
            ShowRecentList();
            }

          // since this is designated as the default button, enter moves here, we complete what the 
          //  input has to do, exit, and then start the input if possible.
          this.Dispatcher.BeginInvoke(new Action(FileOpen));
          }
        }
      } // end of listViewRecent_DoubleClick

      
    private void listViewRecentHeader_Click(object sender, RoutedEventArgs e)
      {
      // Clicks whose original source is not a column header are ignored.
      GridViewColumnHeader column = e.OriginalSource as GridViewColumnHeader;
      if (column == null) return;

      if (column.Column == FileNameHeader)
        SortName();
      else if (column.Column == FilePathHeader)
        SortPath();
      else
        return;

      } // end of listViewRecentHeader_Click

    /// <summary>
    /// Sort the File name
    /// </summary>
    private void SortName()
      {
      // Each click flips the direction, and the first click sorts ascending. The name and path
      // toggles are independent.
      if (!this.ascendingNameList)
        {
        // A fresh view is created over lvcs each time, so lvcs itself stays in file order.
        this.listSort = new ListCollectionView(this.lvcs);
        this.listSort.SortDescriptions.Clear();
        this.listSort.SortDescriptions.Add(new SortDescription("NameOfProjectFile", ListSortDirection.Ascending));
        this.listViewRecent.ItemsSource = this.listSort;
        this.ascendingNameList = true;
        }
      else
        {
        this.listSort = new ListCollectionView(this.lvcs);
        this.listSort.SortDescriptions.Clear();
        this.listSort.SortDescriptions.Add(new SortDescription("NameOfProjectFile", ListSortDirection.Descending));
        this.listViewRecent.ItemsSource = this.listSort;
        this.ascendingNameList = false;
        }

      } // end of SortName

    /// <summary>
    /// Sort the file path
    /// </summary>
    private void SortPath()
      {
      if (!this.ascendingPathList)
        {
        this.listSort = new ListCollectionView(this.lvcs);
        this.listSort.SortDescriptions.Clear();
        this.listSort.SortDescriptions.Add(new SortDescription("PathProjectFile", ListSortDirection.Ascending));
        this.listViewRecent.ItemsSource = this.listSort;
        this.ascendingPathList = true;
        }
      else
        {
        this.listSort = new ListCollectionView(this.lvcs);
        this.listSort.SortDescriptions.Clear();
        this.listSort.SortDescriptions.Add(new SortDescription("PathProjectFile", ListSortDirection.Descending));
        this.listViewRecent.ItemsSource = this.listSort;
        this.ascendingPathList = false;
        }

      } // end of SortPath

    /// <summary>
    /// call the generic options routine
    /// </summary>
    /// <param name="setClassic"></param>
    private void ToolsOptions(bool setClassic)

      {
      try
        {
        WpfOptions oWin = new WpfOptions(Pdp, psMain, setClassic);

        if (oWin.ShowDialog().GetValueOrDefault())
          {
          // WpfOptions saved a clone, so the settings are reloaded from file to pick up the
          // change.
          psMain = WpfHandleProjectSettings.LoadSettings();
          this.FontFamily   = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
          this.FontSize     = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
          this.listViewRecent.FontFamily = WpfHandleProjectSettings.GetFontFamilyListViewWpf(psMain);
          this.listViewRecent.FontSize   = WpfHandleProjectSettings.GetFontSizeListViewScaledWpf(psMain);
          }
        }
      catch (System.Exception eToolOptions)
        {
        System.Windows.MessageBox.Show(eToolOptions.Message, AllTexts.INF_Banner_Request, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
        }

      return;
      } // end of ToolsOptions

    /// <summary>
    /// show what we have in the recent list scrolled to bottom
    /// </summary>
    private void ShowRecentList()

      {
      // Builds the list from the recent file. Each line is combined with sStartDirectory, and only
      // existing files are kept. A repeated path keeps its last position. Each value is prefixed
      // with its 6-digit line number, so the string sort orders by line and the reverse puts the
      // newest first. For lines a, b, a the values are 000002b and 000003a, and the list shows a,
      // then b.
      int iUsed   = 0;
      int iWasted = 0;
      alRecentAll = null;
      sLastOnList = "";

      // empty current list

      this.lvcs.Clear();

      this.listViewRecent.ItemsSource = null;

      StreamReader sr = null;

      Cursor saveCursor = this.listViewRecent.Cursor;
      this.listViewRecent.Cursor = Cursors.Wait;

      try
        {
        if (File.Exists(psMain.RecentFileComp))
          {
          sr = new StreamReader(psMain.RecentFileComp);

          if (sr != null)
            {
            Hashtable hsTop = new Hashtable();
            bool bAlreadyWarned = false;

            while (true)
              {
              string sLine = sr.ReadLine();

              if (sLine == null)
                break;
              // iWasted counts every line read, including blank, missing and repeated ones. It
              // also serves as the 1-based line number.
              iWasted++;

              try
                {
                // Path.Combine returns the line itself when the line holds a rooted path.
                string strFullPath = Path.Combine(sStartDirectory, sLine.Trim());    // full name of file

                if (File.Exists(strFullPath))
                  {
                  if (hsTop.ContainsKey(strFullPath))       // if exists, remove so we can bring up to end
                    {
                    hsTop.Remove(strFullPath);
                    iUsed--;
                    }
                  // Six digits keep string order equal to numeric order up to 999999 lines.
                  hsTop.Add(strFullPath, (iWasted.ToString("000000") + strFullPath));   // put adjusted index number
                  iUsed++;
                  }
                }

              catch (System.Exception eRece)
                {
                // Only the first bad line of a read is reported.
                if (!bAlreadyWarned)
                  {
                  System.Windows.MessageBox.Show(eRece.Message, AllTexts.INF_Banner_Screen, System.Windows.MessageBoxButton.OK, MessageBoxImage.Error);
                  bAlreadyWarned = true;
                  }
                }
              } // end of read lines

            if (hsTop.Count > 0)
              {
              alRecentAll = new ArrayList(hsTop.Values);
              alRecentAll.Sort();
              alRecentAll.Reverse();

              // sLastOnList is the newest entry of any type, taken before filtering.
              this.sLastOnList = ((string)alRecentAll[0]).Remove(0, 6);

              this.alRecentWanted = (ArrayList)alRecentAll.Clone();

              // delete non-wanted types

              for (int i = alRecentWanted.Count - 1; i >= 0; i--)
                {
                // This extension check ignores case.
                string strFileExt = Path.GetExtension(((string)alRecentWanted[i]).Remove(0, 6));
                if (string.Compare(strFileExt, ".qpsmrinp", true) != 0)
                  alRecentWanted.RemoveAt(i);
                }

              for (int i = 0; i < alRecentWanted.Count; i++)
                {
                ListViewContentOpen newContent = new ListViewContentOpen();
                string strPathPlusNumber = alRecentWanted[i].ToString();
                string strPath           = strPathPlusNumber.Remove(0, 6);

                // now assemble all the various parts

                string strFileName = System.IO.Path.GetFileNameWithoutExtension(strPath);

                newContent.Sequence = int.Parse(strPathPlusNumber.Substring(0, 6));
                newContent.WhichImage = InputFileImage.InputFile;
                newContent.PathProjectFile = System.IO.Path.GetFullPath(strPath);
                newContent.NameOfProjectFile = strFileName;

                this.lvcs.Add(newContent);
                }     // end of repeat

              this.listViewRecent.ItemsSource = this.lvcs;
              } // end of have contents
            } // end of open
          }   // end of file exists!!!
        }

      catch (System.Exception eCatch)
        {
        System.Windows.MessageBox.Show(eCatch.Message, AllTexts.INF_Banner_Screen, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }
      finally
        {
        if (sr != null)
          sr.Close();
        listViewRecent.Cursor = saveCursor;
        }

      // A rewrite keeps the newest iWrite entries of every type. They are written oldest first, so
      // new lines appended later stay newest. With 130 usable entries, indexes 99 down to 0 are
      // written. With 40 lines and 5 usable, 40 exceeds 35, so the 5 are rewritten.
      if (alRecentAll != null)
        {
        bool bRewrite = false;

        // iUsed equals alRecentAll.Count at this point.
        int iWrite = iUsed;
        if (iWasted > (iUsed + MaxWastedLines))
          bRewrite = true;

        if (iUsed > (MaxUsedLines + MaxExtraLines))
          {
          bRewrite = true;
          iWrite   = MaxUsedLines;
          }

        if (bRewrite)
          {
          StreamWriter sw = null;

          try
            {
            // The file is overwritten as UTF-8 with a byte order mark.
            sw = new StreamWriter(psMain.RecentFileComp, false, new UTF8Encoding(true, false));

            if (sw != null)
              {
              for (int i = iWrite - 1; i >= 0; i--)
                {
                string sEntry = alRecentAll[i].ToString().Remove(0, 6);    // 6 is index
                sw.WriteLine(sEntry);
                }
              }
            // The finally block still closes the writer after this return.
            return;
            }

          catch (System.Exception eCatch)
            {
            System.Windows.MessageBox.Show(eCatch.Message, AllTexts.INF_Banner_Screen, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
          finally
            {
            if (sw != null)
              sw.Close();
            }
          }     // end of can't close
        }     // end of can't close
      } // end of ShowRecentList

    /// <summary>
    /// close the data and shut the application down
    /// </summary>
    public void menuFileExit()
      {
      // Shutdown happens only when FileClose returns true.
      if (FileClose())
        Application.Current.Shutdown();
      return;
      } // end of menuFileExit

    /// <summary>
    /// close the data
    /// </summary>
    private bool FileClose()

      {
      // Failures during cleanup are swallowed.
      try
        {
        CloseAllDialogs();

        if (this.fswQDF != null)
          {
          // Events are stopped before the watcher reference is dropped.
          this.fswQDF.EnableRaisingEvents = false;
          this.fswQDF = null;
          }

        if (Pdp != null)  // only for stand-alone data entry modeling
          {
          this.Pdp.ClearAll();     // release all memory
          }

        this.Content = AllTexts.CON_Company_Name + " "+ AllTexts.CON_Program_Short+ " "+ EntryConstants.ProgramVersionFull;

        }
      catch
        {
        }
      return true;
      }

    private void CloseAllDialogs()
      {
      // Windows named WpfLog or WpfDataLog are left open.
      foreach (Window wd in OwnedWindows)
        {
        if (wd.Name != "WpfLog" && wd.Name != "WpfDataLog")
          wd.Close();
        }
      }

    #region from Help command

    private void Help_Executed(object sender, RoutedEventArgs rea)
      {
      WpfHelp.ContextHelpShow("input_open_project");
      rea.Handled = true; // so we don't trigger the CommandBinding for it.
      return;
      }
    #endregion

    #region helper classes

    public class ListViewContentOpen
      {
      public string       NameOfProjectFile  { get; set; }    // file name without extension, for display
      public string       PathProjectFile    { get; set; }    // full path for manipulation inside the program
      public InputFileImage WhichImage         { get; set; }
      /// <summary>
      /// Sequence holds the entry's line number in the recent file.
      /// </summary>
      public int         Sequence           { get; set; }    // most recent at the top
      }

    #endregion

    }     // end of class
  }
