/*
 * Holds one project's settings together with its list of entries and a derived table of data
 * locations, and provides the operations that edit them. Each add, insert, removal or reset of an
 * entry also adds or strips that entry's cells in dlicLocs, while EntryLocsGlobalChanged rebuilds
 * the job-name, serial and card cells from the global layout values. DataLocationsAllocate gives
 * entries their positions in three placement passes through NextFreeDataLocation, which steps over
 * reserved columns and, in card format, adds cards it needs. Definition tests are turned back into
 * readable text by looking entries up by name with a remembered base-1 hint. Per-entry undo and
 * redo stacks are swapped and applied through ImplementUndo, and listeners hear of changes through
 * events raised by the Do and PostEvent methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Windows.Input;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
	#region ProjectDetails Class

	/// <summary>
	/// XmlSerializer writes public read/write properties only, so private state reaches XML only
	/// through public properties that lack XmlIgnore, such as ProjectName, Switches, RecordLength
	/// and DataCodeOrder; the XmlType attribute names the element type ProjectDetails.
	/// </summary>
	[DataContract]
	[XmlSerializerFormat]
	[XmlType("ProjectDetails")]
	public class ProjectDetailsPortable
	{
		#region Delegates

		/// <summary>
		/// Signature for EhHelpCall, which carries the help topic string that DoHelpCall wraps in
		/// EventArgsHelpCall.
		/// </summary>
		public delegate void EventHandlerHelpCall(object sender, EventArgsHelpCall e);
		/// <summary>
		/// Signature for EhReloadRequested, raised with plain EventArgs by
		/// ReloadRequestedPostEvent.
		/// </summary>
		public delegate void EventHandlerReloadRequested(object sender, EventArgs e);

		#endregion

		#region Events

		/// <summary>
		/// Every event is raised through a null-conditional invoke in the Do and PostEvent methods,
		/// so raising one with no subscriber does nothing.
		/// </summary>
		public event EventHandlerSelectedChanged EhSelectedChanged = null;
		public event EventHandlerReloadRequested EhReloadRequested = null;
		public event EventHandlerHelpCall EhHelpCall = null;
		public event EventHandlerInputCompletedEntry EhInputCompletedEntry = null;
		public event EventHandlerInputSkipEntry EhInputSkipEntry = null;
		public event EventHandlerInputNumlock EhInputNumlock = null;
		public event EventHandlerInputUpDown EhInputUpDown = null;
		public event EventHandlerInputShowText EhInputShowText = null;
		public event EventHandlerInputShowError EhInputShowError = null;
		public event EventHandlerInputCloseInterview EhInputCloseInterview = null;
		public event EventHandlerInputNewValue EhInputNewValue = null;
		public event EventHandlerEntryChanged EhEntryChanged = null;

		#endregion

		#region Fields
		/// <summary>
		/// ClearAll stamps this with DateTime.UtcNow; it is read and written through
		/// DtLastChangedQDF.
		/// </summary>
		private DateTime dtLastChanged { get; set; }
		/// <summary>
		/// Card list used in card format; it stays null until GlobalReplace, DataLocationsAllocate
		/// or NextFreeDataLocation creates or fills it, and each card's number times
		/// DigitsForCardDivisor gives the base location of that card.
		/// </summary>
		private CardNumberCollection cnc { get; set; }
		/// <summary>
		/// Derived table of occupied data cells, one DataLocInfo per column or response code; it is
		/// rebuilt from ec and the global layout rather than edited directly, and
		/// DataLocationsAllocate and EntryLocsReplaceAll replace it wholesale.
		/// </summary>
		private DataLocInfoCollection dlicLocs { get; set; }
		/// <summary>
		/// The project's entries in display order; base-1 positions used throughout this class are
		/// index plus one into this collection.
		/// </summary>
		private EntryCollection ec { get; set; }
		/// <summary>
		/// Selection list for editors; the data and export clones reset it to null rather than
		/// sharing it.
		/// </summary>
		private EntryListInfoCollection elicSelected { get; set; }
		private EntryListInfoCollection elicFlagged { get; set; }
		/// <summary>
		/// When this is Manual, NextFreeDataLocation seeds a fixed card 1 in a new card list and
		/// ImplementUndo recomputes response locations after a response list is restored.
		/// </summary>
		private DataLocationTreatments dlt { get; set; }
		/// <summary>
		/// Bit set behind the boolean switch properties; ClearAll starts it as QuestionNames plus
		/// ClassicInput.
		/// </summary>
		private GlobalFlags gf { get; set; }
		/// <summary>
		/// Each character is one data code per column, so its length is how many codes
		/// NextFreeDataCode fits in one location before moving to the next column.
		/// </summary>
		private string sDataCodeOrder { get; set; }
		private string sDataFullPath { get; set; }
		/// <summary>
		/// Not touched by ClearAll or GlobalReplace, so it keeps its value across a reset.
		/// </summary>
		private string sDataFullPathAtStart { get; set; }
		private string sFooter { get; set; }
		/// <summary>
		/// Its length is the number of columns the job name reserves, starting at locationJob.
		/// </summary>
		private string sJobName { get; set; }
		private string sSerialCSVHeader { get; set; }
		private string sJobTitle { get; set; }
		private string sProjectDirectory { get; set; }
		private string sProjectFullPath { get; set; }
		private string sProjectName { get; set; }
		private string sProjectTitle { get; set; }
		private string sPRSQuestionnaires { get; set; }
		private string sPRSReports { get; set; }
		private string sPRSTables { get; set; }
		private string sQuotaFullPath { get; set; }
		private string sTablesFullPath { get; set; }


		private string sVersion { get; set; }
		private string sRejectText { get; set; }

		/// <summary>
		/// Set by ProjectChangedPostEvent when asked and by EntryChangedPostEvent on every call;
		/// ClearAll clears it.
		/// </summary>
		private bool hasChanged { get; set; }
		private bool hasBeenLocked { get; set; }
		private bool hasFailedToLock { get; set; }
		private bool gridsConverted { get; set; }
		private bool isClipboard { get; set; }

		private WarningsToShow warningSupplemental { get; set; }
		private WarningsToShow warningVerbatim { get; set; }

		/// <summary>
		/// In card format the highest usable column on each card; in plain format
		/// DataLocationsAllocate sets it to the last used location.
		/// </summary>
		private Int32 recordLength { get; set; }
		/// <summary>
		/// Job, serial and card positions are 1-based columns, card-relative in card format; 0
		/// means the field has no reserved columns.
		/// </summary>
		private Int32 locationJob { get; set; }
		private Int32 locationSerial { get; set; }
		private Int32 locationCard { get; set; }
		private Int32 minimumToShow { get; set; }
		private Int32 widthSerial { get; set; }
		private Int32 widthCard { get; set; }
		/// <summary>
		/// Only 2 or 3 through DigitsForCard, selecting a card divisor of 100 or 1000.
		/// </summary>
		private Int32 digitsForCard { get; set; }
		private Int32 entryNameMax { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Starts from the ClearAll defaults; strUserName stays null because ClearAll does not set
		/// it.
		/// </summary>
		public ProjectDetailsPortable()
		{
			ClearAll();
		}

		/// <summary>
		/// ClearAll runs first, then the user name is stored, since ClearAll leaves strUserName
		/// alone either way.
		/// </summary>
		public ProjectDetailsPortable(string strUserNameStart)
		{
			ClearAll();
			strUserName = strUserNameStart;
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Shallow copy for global settings work: the card list is cloned, entries and locations
		/// are replaced by fresh collections, and every other reference member, including
		/// GlobalLayoutValues, egc, the option objects and the key arrays, stays shared with this
		/// object. Event subscribers carry over because MemberwiseClone copies the event backing
		/// fields.
		/// </summary>
		public ProjectDetailsPortable CloneGlobal()
		{
			ProjectDetailsPortable pdNew = (ProjectDetailsPortable)this.MemberwiseClone();

			if (cnc != null)
			{
				pdNew.cnc = cnc.Clone();
			}

			pdNew.ec = new EntryCollection();
			pdNew.dlicLocs = new DataLocInfoCollection();
			return pdNew;
		}

		/// <summary>
		/// Copy for data work: entries are cloned one by one, skipping those IsEntryHidden reports
		/// when excludeHidden is true, and the location table is cloned from this project's table
		/// rather than rebuilt from the copied entries. When ec is null the clone keeps this
		/// object's ec and dlicLocs references. Group list is cloned and both selection lists are
		/// cleared.
		/// </summary>
		public ProjectDetailsPortable CloneForData(bool excludeHidden)
		{
			ProjectDetailsPortable pdNew = (ProjectDetailsPortable)this.MemberwiseClone();

			if (cnc != null)
			{
				pdNew.cnc = cnc.Clone();
			}

			if (ec != null)
			{
				pdNew.ec = new EntryCollection();
				foreach (Entry eLoop in ec)
				{
					if (!excludeHidden || !IsEntryHidden(eLoop))
					{
						pdNew.ec.Add(eLoop.Clone());
					}
				}

				if (dlicLocs != null)
				{
					pdNew.dlicLocs = dlicLocs.Clone();
				}
			}

			if (egc != null) pdNew.egc = egc.Clone();
			pdNew.elicSelected = null;
			pdNew.elicFlagged = null;
			return pdNew;
		}

		/// <summary>
		/// Copy for export that drops the card list and entries entirely; dlicLocs and other
		/// references stay shared, while the group list is cloned so the copy can change it on its
		/// own.
		/// </summary>
		public ProjectDetailsPortable CloneForExport()
		{
			ProjectDetailsPortable pdNew = (ProjectDetailsPortable)this.MemberwiseClone();

			pdNew.cnc = null;
			pdNew.ec = null;

			if (egc != null)
			{
				pdNew.egc = egc.Clone();
			}

			pdNew.elicSelected = null;
			pdNew.elicFlagged = null;
			return pdNew;
		}
		#endregion

		#region Security
				/// <summary>
				/// All nine byte-array members here carry XmlIgnore, so XmlSerializer never writes
				/// them; SetTempValues and ClearAll size them, with 32 bytes for the file keys, 16
				/// for the IVs and 16 each for Key1 to Key4.
				/// </summary>
				[System.Xml.Serialization.XmlIgnore]
		public byte[] InputFileKey { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] InputFileIV { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] Key3 { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] Key4 { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] InputFileWhich { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] Key1 { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] Key2 { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] AnalysisFileKey { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public byte[] AnalysisFileIV { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the object to a new-project state. SetTempValues runs first, defaults follow,
		/// fresh collections and option objects are made, format tables are built, and
		/// EntryLocsGlobalChanged runs last because it reads JobName, the serial and card settings
		/// and dlicLocs. With the defaults, JobName null and card format off, that last call adds
		/// nine serial cells in columns 1 to 9, matching recordLength 9.
		/// </summary>
		public void ClearAll()
		{
			SetTempValues();

			PDVersion = 1;
			ftiu = FileTypeInUse.UnicodeQDF;
			dtLastChanged = DateTime.UtcNow;
			cnc = null;
			dlt = DataLocationTreatments.Automatic;
			gf = GlobalFlags.QuestionNames | GlobalFlags.ClassicInput ;
			elicSelected = null;
			elicFlagged = null;

			sDataFullPath = null;
			// Goes through the Footer setter, which turns null into a null sFooter.
			Footer = null;
			sJobName = null;
			sSerialCSVHeader = null;
			sJobTitle = null;
			sProjectDirectory = null;
			sProjectFullPath = null;
			sProjectName = null;
			sProjectTitle = null;
			sPRSQuestionnaires = null;
			sPRSReports = null;
			sPRSTables = null;
			sQuotaFullPath = null;
			sTablesFullPath = null;
			sRejectText = null;

			hasChanged = false;
			hasBeenLocked = false;
			hasFailedToLock = false;
			gridsConverted = false;
			isClipboard = false;

			locationJob = 0;
			locationCard = 0;
			minimumToShow = 0;
			widthCard = 0;
			// Two card digits give DigitsForCardDivisor 100, so card 3 column 5 is location 305.
			digitsForCard = 2 ;
			// Serial width 9 at column 1 makes LocationSerialEnd 9, and recordLength 9 covers
			// exactly those columns.
			widthSerial = 9;
			locationSerial = 1;
			recordLength = 9;
			entryNameMax = 30;
			// Defaults for values that GlobalReplace copies between projects; MaxCharsIdentifiers
			// starts at 1.
			SecondsWaitForPDS = 90;
			HoursWaitForMeAPP = 0;
			MaxCharsIdentifiers = 1;

			strStudyName = null;
			NeedsDialler = false;
			NeedsCallEndInfo = false;
			strDiallerAddress = null;
			strDiallerPort = null;
			NeedsPipe = false;
			HasCSVData = false;
			strPipeName = null;
			strPipeType = null;
			UniText = false;
			OldStyleLabelsSTP = false;
			PreferTextTables = false;
			MarkerSep = false;

			// sVersion and sDataCodeOrder are set to program constants here, so a reset project
			// reports the running program's version.
			sVersion = EntryConstants.ProgramVersionFull;
			sDataCodeOrder = EntryConstants.StrDataCodeOrderDefault;
			// A new block each reset; GlobalReplace later copies values into this instance field
			// by field instead of swapping it.
			GlobalLayoutValues = new LayoutValuesBlock() {
				ValueQuestBefore = EntryConstants.ValueQuestBeforeDefault,
				ValueQuestCols = EntryConstants.ValueQuestColsDefault,
				ValueQuestGridWidth = EntryConstants.ValueQuestGridWidthDefault,
				ValueQuestLength = EntryConstants.ValueQuestLengthDefault,
				ValueQuestWidth = EntryConstants.ValueQuestWidthDefault,
				ValueTabsLength = EntryConstants.ValueTabsLengthDefault,
				ValueTabsWidth = EntryConstants.ValueTabsWidthDefault,
			};

			// New empty entry and location collections, plus paper-type input options and default
			// analysis options.
			ec = new EntryCollection();
			dlicLocs = new DataLocInfoCollection();
			ifo = new InputFileOptions(DataInputType.Paper);
			afo = new AnalysisFileOptions();

			ReservedSerials = null;
			IurlUpload = null;

			// Runs after the option objects and flags are in place, receiving the whole object to
			// build its format tables.
			HandleFormats.MakeFormatInfoArray(this);

			Key1 = new byte[16];
			Key2 = new byte[16];
			Key3 = new byte[16];
			Key4 = new byte[16];

			// Rebuilds the job, serial and card cells in the new location table from the defaults
			// set above.
			EntryLocsGlobalChanged();
		}

		/// <summary>
		/// Resets working values that carry XmlIgnore: the extended-warning, data-entry-only and
		/// analysis-only flags and the input and analysis key material, which is replaced with new
		/// arrays rather than cleared in place.
		/// </summary>
		public void SetTempValues()
		{
			NoWarningExtended = false;
			DataEntryOnly = false;
			AnalysisOnly = false;
			InputFileKey = new byte[32];

			InputFileIV = new byte[16];

			InputFileWhich = new byte[] { 0x0D, 0x0B, 0x11, 0x07, 0x12, 0x09 };
			AnalysisFileKey = new byte[32];

			AnalysisFileIV = new byte[16];
		}

		/// <summary>
		/// Zero clears every switch at once, including the QuestionNames and ClassicInput bits that
		/// ClearAll turns on.
		/// </summary>
		public void ClearGlobalFlags()
		{
			gf = 0;
		}

		/// <summary>
		/// Copies project-wide settings from another instance without touching entries, the
		/// location table, the group list or file-type state. The card list reference is shared,
		/// not cloned, while layout values go field by field into this object's existing block.
		/// Nothing here rebuilds dlicLocs, so changed job, serial or card positions reach the
		/// location table only after EntryLocsGlobalChanged or EntryLocsReplaceAll runs.
		/// </summary>
		public void GlobalReplace(ProjectDetailsPortable pdNewGlobal)
		{
			cnc = pdNewGlobal.cnc;
			gf = pdNewGlobal.gf;
			dlt = pdNewGlobal.dlt;
			OldStyleLabelsSTP = pdNewGlobal.OldStyleLabelsSTP;
			PreferTextTables = pdNewGlobal.PreferTextTables;
			MarkerSep = pdNewGlobal.MarkerSep;
			MaxCharsIdentifiers = pdNewGlobal.MaxCharsIdentifiers;
			sDataCodeOrder = pdNewGlobal.sDataCodeOrder;
			sDataFullPath = pdNewGlobal.sDataFullPath;
			sFooter = pdNewGlobal.sFooter;
			sJobName = pdNewGlobal.sJobName;
			sSerialCSVHeader = pdNewGlobal.sSerialCSVHeader;
			sJobTitle = pdNewGlobal.sJobTitle;
			sProjectDirectory = pdNewGlobal.sProjectDirectory;
			sProjectFullPath = pdNewGlobal.sProjectFullPath;
			sProjectName = pdNewGlobal.sProjectName;
			sProjectTitle = pdNewGlobal.sProjectTitle;
			sPRSQuestionnaires = pdNewGlobal.sPRSQuestionnaires;
			sPRSReports = pdNewGlobal.sPRSReports;
			sPRSTables = pdNewGlobal.sPRSTables;
			sQuotaFullPath = pdNewGlobal.sQuotaFullPath;
			sTablesFullPath = pdNewGlobal.sTablesFullPath;
			recordLength = pdNewGlobal.recordLength;
			locationJob = pdNewGlobal.locationJob;
			locationSerial = pdNewGlobal.locationSerial;
			locationCard = pdNewGlobal.locationCard;
			
			strStudyName = pdNewGlobal.strStudyName;
			minimumToShow = pdNewGlobal.minimumToShow;


			UsesDownload = pdNewGlobal.UsesDownload;
			UsesDownloadSFTP = pdNewGlobal.UsesDownloadSFTP;
			StrDownloadURL = pdNewGlobal.StrDownloadURL;
			StrDownloadUser = pdNewGlobal.StrDownloadUser;
			StrDownloadPassword = pdNewGlobal.StrDownloadPassword;
			StrDownloadFolder = pdNewGlobal.StrDownloadFolder;

			UsesUpload = pdNewGlobal.UsesUpload;
			UsesUploadSFTP = pdNewGlobal.UsesUploadSFTP;
			StrUploadURL = pdNewGlobal.StrUploadURL;
			StrUploadUser = pdNewGlobal.StrUploadUser;
			StrUploadPassword = pdNewGlobal.StrUploadPassword;
			StrUploadFolder = pdNewGlobal.StrUploadFolder;

			UsesExecute = pdNewGlobal.UsesExecute;
			StrExecuteFile = pdNewGlobal.StrExecuteFile;

			NeedsDialler = pdNewGlobal.NeedsDialler;
			SocketToUse = pdNewGlobal.SocketToUse;
			NeedsCallEndInfo = pdNewGlobal.NeedsCallEndInfo;
			strDiallerAddress = pdNewGlobal.strDiallerAddress;
			strDiallerPort = pdNewGlobal.strDiallerPort;
			SecondsWaitForPDS = pdNewGlobal.SecondsWaitForPDS;
			HoursWaitForMeAPP = pdNewGlobal.HoursWaitForMeAPP;

			ResponseAppStart = pdNewGlobal.ResponseAppStart;
			ResponseAppEnd = pdNewGlobal.ResponseAppEnd;
			ResponseDeadStart = pdNewGlobal.ResponseDeadStart;
			ResponseDeadEnd = pdNewGlobal.ResponseDeadEnd;

			NeedsPipe = pdNewGlobal.NeedsPipe;
			strPipeName = pdNewGlobal.strPipeName;
			strPipeType = pdNewGlobal.strPipeType;

			HasCSVData = pdNewGlobal.HasCSVData;

			// Field-by-field copy keeps this object's GlobalLayoutValues instance, so anything
			// already holding that block sees the new values.
			GlobalLayoutValues.ValueQuestBefore = pdNewGlobal.GlobalLayoutValues.ValueQuestBefore;
			GlobalLayoutValues.ValueQuestCols = pdNewGlobal.GlobalLayoutValues.ValueQuestCols;
			GlobalLayoutValues.ValueQuestGridWidth = pdNewGlobal.GlobalLayoutValues.ValueQuestGridWidth;
			GlobalLayoutValues.ValueQuestLength = pdNewGlobal.GlobalLayoutValues.ValueQuestLength;
			GlobalLayoutValues.ValueQuestWidth = pdNewGlobal.GlobalLayoutValues.ValueQuestWidth;
			GlobalLayoutValues.ValueTabsLength = pdNewGlobal.GlobalLayoutValues.ValueTabsLength;
			GlobalLayoutValues.ValueTabsWidth = pdNewGlobal.GlobalLayoutValues.ValueTabsWidth;

			widthSerial = pdNewGlobal.widthSerial;
			widthCard = pdNewGlobal.widthCard;
			digitsForCard = pdNewGlobal.digitsForCard;
			entryNameMax = pdNewGlobal.entryNameMax;

			// A new list is made so later edits to either project's reserved serials do not show
			// in the other; null in the source gives null here.
			ReservedSerials = null;
			if (pdNewGlobal.ReservedSerials != null)
			{
				ReservedSerials = new List<long>(pdNewGlobal.ReservedSerials);
			}

			// Cloned instead of shared, for the same reason as the reserved serial list.
			IurlUpload = null;
			if (pdNewGlobal.IurlUpload != null)
			{
				IurlUpload = pdNewGlobal.IurlUpload.Clone();
			}
		}

		/// <summary>
		/// True when ec is null or holds no entries.
		/// </summary>
		public Boolean IsProjectEmpty()
		{
			if (ec != null && ec.Count > 0) return false;
			return true;
		}

		/// <summary>
		/// A project counts as named once FullPath holds a non-empty string.
		/// </summary>
		public Boolean IsProjectNamed()
		{
			if (!string.IsNullOrEmpty(sProjectFullPath)) return true;
			return false;
		}
		#endregion

		#region Properties
		#region Security


		#endregion

		#region Temporary


		#region Non-serialising
		public string[] StrDataFilesUsed { get; set; }

		public string StrProjectKey { get; set; }

		public string StrPasswordKey { get; set; }

		public string StrKeyIdentifier { get; set; }
		#endregion
		#endregion

		#region On Serialisation
		/// <summary>
		/// Public auto-properties without XmlIgnore; XmlSerializer writes and reads these directly.
		/// </summary>
		public Int32 columnCSVSerial { get; set; }
		public Int32 PDVersion { get; set; }

		public Int32 SecondsWaitForPDS { get; set; }
		public Int32 HoursWaitForMeAPP { get; set; }
		public Int32 ResponseAppStart { get; set; }
		public Int32 ResponseAppEnd { get; set; }
		public Int32 ResponseDeadStart { get; set; }
		public Int32 ResponseDeadEnd { get; set; }
		public Int32 MaxCharsIdentifiers { get; set; }

		public Boolean NeedsDialler { get; set; }
		public Boolean UsesDownload { get; set; }
		public Boolean UsesDownloadSFTP { get; set; }
		public Boolean UsesUpload { get; set; }
		public Boolean UsesUploadSFTP { get; set; }
		public Boolean UsesExecute { get; set; }
		public Boolean NeedsCallEndInfo { get; set; }
		public Boolean NeedsPipe { get; set; }
		public Boolean HasCSVData { get; set; }
		public Boolean MarkerSep { get; set; }
		public Boolean HasErrors { get; set; }
		public Boolean HasWarnings { get; set; }
		public Boolean HasDuplicates { get; set; }
		public Boolean UniText { get; set; }
		public Boolean OldStyleLabelsSTP { get; set; }
		public Boolean PreferTextTables { get; set; }

		/// <summary>
		/// GlobalReplace copies this list into a new one; ClearAll sets it to null.
		/// </summary>
		public List<Int64> ReservedSerials { get; set; }
		public SocketCATI SocketToUse { get; set; }

		/// <summary>
		/// Set by the one-argument constructor and not reset by ClearAll.
		/// </summary>
		public string strUserName { get; set; }
		public string strStudyName { get; set; }
		public string strDiallerAddress { get; set; }
		public string strDiallerPort { get; set; }
		public string strPipeName { get; set; }
		public string strPipeType { get; set; }
		public string StrUploadURL { get; set; }
		public string StrUploadUser { get; set; }
		public string StrUploadPassword { get; set; }
		public string StrUploadFolder { get; set; }
		public string StrDownloadURL { get; set; }
		public string StrDownloadUser { get; set; }
		public string StrDownloadPassword { get; set; }
		public string StrDownloadFolder { get; set; }
		public string StrExecuteFile { get; set; }

		public LayoutValuesBlock GlobalLayoutValues { get; set; }
		public InputFileOptions ifo { get; set; }
		public AnalysisFileOptions afo { get; set; }
		public FileTypeInUse ftiu { get; set; }
		/// <summary>
		/// Project-wide entry groups; null until GetEntryGroup is called with addIfMissing set, and
		/// IsEntryHidden treats a null list as nothing hidden.
		/// </summary>
		public EntryGroupCollection egc { get; set; }
		public InfoURL IurlUpload { get; set; }
		#endregion

		#region Not On Serialisation

		/// <summary>
		/// XmlIgnore members here are working state only and are absent from the XML form.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Int32 GotoDest { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public Dictionary<string, Int32> DictFormats { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public FormatInfo[] FiDefaults { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public FormatInfo[] FiDefaultsForTables { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public FormatSetting[] TfBlockDefaults { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public string StrGlobalFormats { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public string StrInpFileName { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public Boolean NoWarningExtended { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public Boolean WarnedProjectErrors { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public Boolean DataEntryOnly { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public Boolean CLOnly { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public Boolean AnalysisOnly { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public bool IsMakingReflect { get; set; }
		[System.Xml.Serialization.XmlIgnore]
		public bool ProjectIsReflect { get; set; }
		#endregion

		#region Serialising Marked Properties
		#region General
		/// <summary>
		/// Wrappers over private state carry XmlIgnore, so these values are not written by
		/// XmlSerializer.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Boolean IsClipboard
		{
			get { return this.isClipboard; }
			set { this.isClipboard = value; }
		}
		#endregion

		#region Dates
		[System.Xml.Serialization.XmlIgnore]
		public DateTime DtLastChangedQDF
		{
			get { return this.dtLastChanged; }
			set { this.dtLastChanged = value; }
		}
		#endregion

		#region Project Details
		[System.Xml.Serialization.XmlIgnore]
		public Boolean GridsConverted
		{
			get { return this.gridsConverted; }
			set { this.gridsConverted = value; }
		}

		/// <summary>
		/// Trims a non-null path before storing it; null is stored as null.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string DataFullPath
		{
			get { return this.sDataFullPath; }
			set
			{
				if (value == null)
				{
					sDataFullPath = null;
				}
				else
				{
					this.sDataFullPath = value.Trim();
				}
				return;
			}
		}

		/// <summary>
		/// Trims the value before storing it.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string DataFullPathAtStart
		{
			get { return sDataFullPathAtStart; }
			set { sDataFullPathAtStart = value.Trim(); }
		}

		// Assume Project File has full path
		[System.Xml.Serialization.XmlIgnore]
		public string FullPath
		{
			get { return sProjectFullPath; }
			set { sProjectFullPath = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public string TablesFullPath
		{
			get { return this.sTablesFullPath; }
			set { sTablesFullPath = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public string QuotaFullPath
		{
			get { return this.sQuotaFullPath; }
			set { sQuotaFullPath = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HasChanged
		{
			get { return this.hasChanged; }
			set { this.hasChanged = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HasBeenLocked
		{
			get { return this.hasBeenLocked; }
			set { this.hasBeenLocked = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HasFailedToLock
		{
			get { return this.hasFailedToLock; }
			set { this.hasFailedToLock = value; }
		}

		// Show warning that supplemental responses have been used

		[System.Xml.Serialization.XmlIgnore]
		public WarningsToShow WarningSupplemental
		{
			get { return this.warningSupplemental; }
			set { this.warningSupplemental = value; }
		}


		/// <summary>
		/// Unlike WarningSupplemental this property has no XmlIgnore, so XmlSerializer writes it.
		/// </summary>
		public WarningsToShow WarningVerbatim
		{
			get { return this.warningVerbatim; }
			set { this.warningVerbatim = value; }
		}

		/// <summary>
		/// Read-only: callers see the live table, but only this class replaces it.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DataLocInfoCollection DataLocs
		{
			get { return this.dlicLocs; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public EntryListInfoCollection EntryListInfoSelected
		{
			get { return this.elicSelected; }
			set { this.elicSelected = value; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public EntryListInfoCollection EntryListInfoFlagged
		{
			get { return this.elicFlagged; }
			set { this.elicFlagged = value; }
		}
		#endregion

		#region Global Flags
		/// <summary>
		/// Each switch property reads one bit of gf, and its setter sets or clears only that bit
		/// with |= or &amp;= ~, leaving the others intact. All carry XmlIgnore; the bits reach XML
		/// through the Switches property instead.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Boolean BinaryDataFormat
		{
			get { return (gf & GlobalFlags.BinaryDataFormat) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.BinaryDataFormat; }
				else { gf &= ~GlobalFlags.BinaryDataFormat; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean CardDataFormat
		{
			get { return (gf & GlobalFlags.CardDataFormat) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.CardDataFormat; }
				else { gf &= ~GlobalFlags.CardDataFormat; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean LocationsInInput
		{
			get { return (gf & GlobalFlags.LocationsInInput) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.LocationsInInput; }
				else { gf &= ~GlobalFlags.LocationsInInput; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean RejectUnallocated
		{
			get { return (gf & GlobalFlags.RejectUnallocated) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.RejectUnallocated; }
				else { gf &= ~GlobalFlags.RejectUnallocated; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean UseAllDigits
		{
			get { return (gf & GlobalFlags.UseAllDigits) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.UseAllDigits; }
				else { gf &= ~GlobalFlags.UseAllDigits; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean MeansAsQuestion
		{
			get { return (gf & GlobalFlags.MeansAsQuestion) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.MeansAsQuestion; }
				else { gf &= ~GlobalFlags.MeansAsQuestion; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean QuestionNames
		{
			get { return (gf & GlobalFlags.QuestionNames) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.QuestionNames; }
				else { gf &= ~GlobalFlags.QuestionNames; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean AllowEmptyTexts
		{
			get { return (gf & GlobalFlags.AllowEmptyTexts) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.AllowEmptyTexts; }
				else { gf &= ~GlobalFlags.AllowEmptyTexts; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean IgnoreCarryForward
		{
			get { return (gf & GlobalFlags.IgnoreCarryForward) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.IgnoreCarryForward; }
				else { gf &= ~GlobalFlags.IgnoreCarryForward; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean IgnoreAmbiguous
		{
			get { return (gf & GlobalFlags.IgnoreAmbiguous) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.IgnoreAmbiguous; }
				else { gf &= ~GlobalFlags.IgnoreAmbiguous; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean IgnoreReject
		{
			get { return (gf & GlobalFlags.IgnoreReject) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.IgnoreReject; }
				else { gf &= ~GlobalFlags.IgnoreReject; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean BlankAsZero
		{
			get { return (gf & GlobalFlags.BlankAsZero) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.BlankAsZero; }
				else { gf &= ~GlobalFlags.BlankAsZero; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean StartAsZero
		{
			get { return (gf & GlobalFlags.StartAsZero) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.StartAsZero; }
				else { gf &= ~GlobalFlags.StartAsZero; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean FarEast
		{
			get { return (gf & GlobalFlags.FarEast) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.FarEast; }
				else { gf &= ~GlobalFlags.FarEast; };
			}
		}


		[System.Xml.Serialization.XmlIgnore]
		public Boolean NamesUpper
		{
			get { return (gf & GlobalFlags.NamesUpper) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.NamesUpper; }
				else { gf &= ~GlobalFlags.NamesUpper; };
			}
		}


		[System.Xml.Serialization.XmlIgnore]
		public Boolean NoExportUnallocated
		{
			get { return (gf & GlobalFlags.NoExportUnallocated) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.NoExportUnallocated; }
				else { gf &= ~GlobalFlags.NoExportUnallocated; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean NoExportEmpty
		{
			get { return (gf & GlobalFlags.NoExportEmpty) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.NoExportEmpty; }
				else { gf &= ~GlobalFlags.NoExportEmpty; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean NoScanBeforeSave
		{
			get { return (gf & GlobalFlags.NoScanBeforeSave) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.NoScanBeforeSave; }
				else { gf &= ~GlobalFlags.NoScanBeforeSave; };
			}
		}


		[System.Xml.Serialization.XmlIgnore]
		public Boolean IndividualForNew
		{
			get { return (gf & GlobalFlags.IndividualForNew) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.IndividualForNew; }
				else { gf &= ~GlobalFlags.IndividualForNew; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean ZeroFillResponses
		{
			get { return (gf & GlobalFlags.ZeroFillResponses) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.ZeroFillResponses; }
				else { gf &= ~GlobalFlags.ZeroFillResponses; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean ClassicInput
		{
			get { return (gf & GlobalFlags.ClassicInput) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.ClassicInput; }
				else { gf &= ~GlobalFlags.ClassicInput; };
			}
		}


		[System.Xml.Serialization.XmlIgnore]
		public Boolean MultiFixedResponses
		{
			get { return (gf & GlobalFlags.MultiFixedResponses) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.MultiFixedResponses; }
				else { gf &= ~GlobalFlags.MultiFixedResponses; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean PasteAsMulti
		{
			get { return (gf & GlobalFlags.PasteAsMulti) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.PasteAsMulti; }
				else { gf &= ~GlobalFlags.PasteAsMulti; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean PhoneNumbersHide
		{
			get { return (gf & GlobalFlags.PhoneNumbersHide) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.PhoneNumbersHide; }
				else { gf &= ~GlobalFlags.PhoneNumbersHide; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HideButtonNotTried
		{
			get { return (gf & GlobalFlags.HideButtonNotTried) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.HideButtonNotTried; }
				else { gf &= ~GlobalFlags.HideButtonNotTried; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean BackupEveryRecord
		{
			get { return (gf & GlobalFlags.BackupEveryRecord) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.BackupEveryRecord; }
				else { gf &= ~GlobalFlags.BackupEveryRecord; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HideButtonAddSerial
		{
			get { return (gf & GlobalFlags.HideButtonAddSerial) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.HideButtonAddSerial; }
				else { gf &= ~GlobalFlags.HideButtonAddSerial; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HideButtonPDS
		{
			get { return (gf & GlobalFlags.HideButtonPDS) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.HideButtonPDS; }
				else { gf &= ~GlobalFlags.HideButtonPDS; };
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public Boolean HideButtonSample
		{
			get { return (gf & GlobalFlags.HideButtonSample) != 0; }
			set
			{
				if (value) { gf |= GlobalFlags.HideButtonSample; }
				else { gf &= ~GlobalFlags.HideButtonSample; };
			}
		}
		#endregion

		#region General Values
		/// <summary>
		/// Same pattern as the other text properties below: a value that is null, empty or only
		/// whitespace is stored as null, anything else is trimmed, so getters never return
		/// surrounding spaces.
		/// </summary>
		public string ProjectName
		{
			get { return this.sProjectName; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					sProjectName = value.Trim();
				}
				else
				{
					sProjectName = null;
				}
			}
		}

		public string ProjectTitle
		{
			get { return this.sProjectTitle; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					sProjectTitle = value.Trim();
				}
				else
				{
					sProjectTitle = null;
				}
			}
		}

		/// <summary>
		/// The trimmed length sets how many columns the job name reserves in the location table and
		/// in NextFreeDataLocation.
		/// </summary>
		public string JobName
		{
			get { return this.sJobName; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					this.sJobName = value.Trim();
				}
				else
				{
					sJobName = null;
				}
			}
		}

		public string SerialCSVHeader
		{
			get { return this.sSerialCSVHeader; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					this.sSerialCSVHeader = value.Trim();
				}
				else
				{
					sSerialCSVHeader = null;
				}
			}
		}

		public string RejectText
		{
			get { return this.sRejectText; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					sRejectText = value.Trim();
				}
				else
				{
					sRejectText = null;
				}
			}
		}

		/// <summary>
		/// Stored in sJobTitle, so GlobalReplace copies it together with the job title.
		/// </summary>
		public string AnalysisTitle
		{
			get { return this.sJobTitle; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					this.sJobTitle = value.Trim();
				}
				else
				{
					sJobTitle = null;
				}
			}
		}

		public string ProjectDirectory
		{
			get { return this.sProjectDirectory; }
			set { sProjectDirectory = value; }
		}

		public DataLocationTreatments DataLocationTreatment
		{
			get { return this.dlt; }
			set { dlt = value; }
		}

		/// <summary>
		/// Whole flag word, and the property through which the switches are serialised.
		/// </summary>
		public GlobalFlags Switches
		{
			get { return this.gf; }
			set { gf = value; }
		}

		/// <summary>
		/// The position and width setters here clamp negatives to 0, which marks the field as
		/// unused.
		/// </summary>
		public Int32 RecordLength
		{
			get { return this.recordLength; }
			set { if (value >= 0) { recordLength = value; } else { recordLength = 0; } }
		}

		public Int32 LocationJob
		{
			get { return this.locationJob; }
			set { if (value >= 0) { locationJob = value; } else { locationJob = 0; } }
		}

		public Int32 LocationSerial
		{
			get { return this.locationSerial; }
			set { if (value >= 0) { locationSerial = value; } else { locationSerial = 0; } }
		}

		public Int32 WidthSerial
		{
			get { return this.widthSerial; }
			set { if (value >= 0) { widthSerial = value; } else { widthSerial = 0; } }
		}

		/// <summary>
		/// Last column of the job name, e.g. LocationJob 1 and a four-character JobName give 1 + 4
		/// - 1 = 4; 0 when either is unset.
		/// </summary>
		public Int32 LocationJobEnd
		{
			get
			{
				if (this.locationJob > 0 && !string.IsNullOrEmpty(sJobName))
				{
					return (this.locationJob + sJobName.Length - 1);
				}
				return 0;
			}
		}

		/// <summary>
		/// Last serial column, e.g. 1 + 9 - 1 = 9 with the defaults; 0 when position or width is 0.
		/// </summary>
		public Int32 LocationSerialEnd
		{
			get
			{
				if (this.locationSerial > 0 && widthSerial > 0)
				{
					return (locationSerial + widthSerial - 1);
				}
				return 0;
			}
		}

		public Int32 LocationCard
		{
			get { return this.locationCard; }
			set { if (value >= 0) { locationCard = value; } else { locationCard = 0; } }
		}

		public Int32 WidthCard
		{
			get { return this.widthCard; }
			set { if (value >= 0) { widthCard = value; } else { widthCard = 0; } }
		}

		/// <summary>
		/// Any value other than 3, including 0 or negatives, is stored as 2.
		/// </summary>
		public Int32 DigitsForCard
		{
			get { return this.digitsForCard; }
			set
			{ 	if (value == 3)
				{
					this.digitsForCard = 3;
				}
				else
				{
					this.digitsForCard = 2;
				}
			}
		}

		/// <summary>
		/// Card n starts at n times this value, e.g. 2 digits give 100 and card 4 column 12 is 412.
		/// </summary>
		public Int32 DigitsForCardDivisor
		{
			get
			{
				if (this.digitsForCard == 3) return 1000;
				return 100;
			}
		}

		/// <summary>
		/// Last card-number column, e.g. LocationCard 10 and WidthCard 2 give 11; 0 when either is
		/// unset.
		/// </summary>
		public Int32 LocationCardEnd
		{
			get
			{
				if (this.locationCard > 0 && widthCard > 0)
				{
					return (locationCard + widthCard - 1);
				}
				return 0;
			}
		}

		public Int32 MinimumToShow
		{
			get { return this.minimumToShow; }
			set { minimumToShow = value; }
		}

		public Int32 EntryNameMax
		{
			get { return this.entryNameMax; }
			set { this.entryNameMax = value; }
		}

		/// <summary>
		/// A blank value falls back to the program default instead of becoming null, so
		/// DataCodeOrder.Length is always available to NextFreeDataCode.
		/// </summary>
		public string DataCodeOrder
		{
			get { return this.sDataCodeOrder; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					this.sDataCodeOrder = value.Trim();
				}
				else
				{
					this.sDataCodeOrder = EntryConstants.StrDataCodeOrderDefault;
				}
			}
		}

		public string ProgramVersion
		{
			get { return this.sVersion; }
			set { sVersion = value; }
		}

		public string Footer
		{
			get { return this.sFooter; }
			set
			{
				if (!string.IsNullOrWhiteSpace(value))
				{
					this.sFooter = value.Trim();
				}
				else
				{
					sFooter = null;
				}
			}
		}

		public string PRSQuestionnaires
		{
			get { return this.sPRSQuestionnaires; }
			set { sPRSQuestionnaires = value; }
		}

		public string PRSReports
		{
			get { return this.sPRSReports; }
			set { sPRSReports = value; }
		}

		public string PRSTables
		{
			get { return this.sPRSTables; }
			set { sPRSTables = value; }
		}

		public CardNumberCollection CardNumberCollection
		{
			get { return this.cnc; }
			set { this.cnc = value; }
		}

		/// <summary>
		/// Replacing the collection does not rebuild dlicLocs; EntryLocsReplaceAll does that.
		/// </summary>
		public EntryCollection Entries
		{
			get { return this.ec; }
			set { this.ec = value; }
		}

		#endregion
		#endregion
		#endregion

		#region Entry List Methods

		/// <summary>
		/// Builds a stand-alone serial-number entry whose width follows WidthSerial; it is not
		/// added to ec, and TestDefinitionToTextValue uses it for tests on the serial name.
		/// </summary>
		public VariableEntry MakeSerialEntry()
		{
			VariableEntry veSerial = new VariableEntry()
			{
				Name = EntryConstants.SerialName,
				AnswerType = AnswerType.Integer,
				Text = AllTexts.INF_Serial_Number,
				DataWidth = widthSerial,
			};
			return veSerial;
		}

		/// <summary>
		/// Makes a name not yet used in Entries from a trimmed name. If the name is free it is
		/// returned as is; otherwise a trailing number is incremented, a trailing letter is
		/// advanced, and if that is still taken, _2, _3 and so on are appended to the original. Any
		/// exception in the middle step, such as a name made only of digits, is swallowed and the
		/// suffix loop takes over.
		/// </summary>
		public string NewNameForCopy(string OldName)
		{
			if (OldName == null)
			{
				return "";
			}

			string source = OldName.Trim();
			Int32 LastIndex = source.Length;

			if (LastIndex < 0)
			{
				return "";
			}

			string result = source;
			if (!Entries.IsNameUsed(result))
			{
				return result;
			}

			try
			{
				// E.g. "Q9" walks back over the digit run "9", parses it, adds 1 and gives "Q10".
				if (char.IsDigit(source[LastIndex - 1]))
				{
					Int32 workingIndex = LastIndex;
					while (char.IsDigit(source[workingIndex - 1]))
					{
						if (workingIndex-- <= 0)
						{
							break;
						}
					}
					// The digit run is from workingIndex to the end; for "Q19" that is "19",
					// giving 20 and "Q20".
					Int32 num = Convert.ToInt32(source.Substring(workingIndex, LastIndex - workingIndex)) + 1;
					result = source.Substring(0, workingIndex) + num.ToString();
				}
				else if (char.IsLetter(source[LastIndex - 1]))
				{
					char lastLetter = source[LastIndex - 1];
					char nextLetter = lastLetter;
					// Advances the character code by one: "QA" becomes "QB", while "Qz" gives '{',
					// which is not a letter, so the lowercase branch appends "a" to make "Qza".
					nextLetter++;
					if (char.IsLetter(nextLetter))
					{
						result = source.Substring(0, (LastIndex - 1)) + nextLetter.ToString();
					}
					else if (char.IsLower(lastLetter))
					{
						result = source + "a";
					}
					else if (char.IsUpper(lastLetter))
					{
						result = source + "A";
					}
				}
			}
			catch
			{
				;
			}

			if (!Entries.IsNameUsed(result))
			{
				return result;
			}

			// Suffixes start at 2 and count up until IsNameUsed reports a free name, e.g. "Q1_2",
			// then "Q1_3".
			Int32 i = 2;
			while (true)
			{
				result = source + "_" + i.ToString() ;
				if (!Entries.IsNameUsed(result))
				{
					break;
				}
				i++;
			}

			return result;
		}

		/// <summary>
		/// Appends an entry, upper-casing its name first when NamesUpper is set. ec.Count, read
		/// after the add, is the new entry's base-1 position for the name dictionary. JustAdd true
		/// skips the DataLocsChanged notification so batch callers can notify once. Returns the
		/// 0-based index.
		/// </summary>
		public Int32 AddEntry(Entry eNew, Boolean JustAdd)
		{
			if (NamesUpper && !string.IsNullOrEmpty(eNew.Name))
			{
				eNew.Name = eNew.Name.ToUpper();
			}

			ec.Add(eNew);
			ec.AddToDict(eNew, ec.Count);
			EntryLocsAdd(eNew, JustAdd);
			return (ec.Count - 1);
		}

		/// <summary>
		/// Inserts at a 0-based index and adds the entry's cells with the default JustAdd false, so
		/// the location table raises its change notification.
		/// </summary>
		public void InsertEntry(Int32 index, Entry eNew)
		{
			if (NamesUpper && !string.IsNullOrEmpty(eNew.Name))
			{
				eNew.Name = eNew.Name.ToUpper();
			}

			ec.Insert(index, eNew);
			EntryLocsAdd(eNew);
		}

		/// <summary>
		/// The entry is fetched before RemoveAt so its cells can still be matched by reference and
		/// stripped.
		/// </summary>
		public void RemoveEntryBase1(Int32 indexBase1)
		{
			EntryLocsRemove(ec[indexBase1 - 1]);
			ec.RemoveAt(indexBase1 - 1);
		}

		/// <summary>
		/// Re-derives one entry's cells after its location or size changed; an entry that cannot be
		/// found, index 0, is left alone.
		/// </summary>
		public void EntryLocsReset(Entry entryChanged, Int32 lastKnownBase1)
		{
			Int32 index = EntryFindEntryBase1(entryChanged, lastKnownBase1);
			if (index > 0)
			{
				EntryLocsRemove(ec[index - 1]);
				EntryLocsAdd(entryChanged, false);
			}
		}

		#region PostEvents

		public void SelectedChangedPostEvent()
		{
			this.EhSelectedChanged?.Invoke(this, new EventArgs());
		}

		public void ReloadRequestedPostEvent()
		{
			this.EhReloadRequested?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Listeners receive whoChanged as sender, not this project; hasChanged is set only when
		/// markAsChanged is true.
		/// </summary>
		public void ProjectChangedPostEvent(Boolean markAsChanged, Object whoChanged)
		{
			if (markAsChanged)
			{
				hasChanged = true;
			}
			this.EhEntryChanged?.Invoke(whoChanged, new EventArgsEntryChanged());
		}

		/// <summary>
		/// Always marks the project changed before raising EhEntryChanged with the entry attached.
		/// </summary>
		public void EntryChangedPostEvent(Object whoChanged, Entry entryChanged)
		{
			hasChanged = true;
			this.EhEntryChanged?.Invoke(whoChanged, new EventArgsEntryChanged(entryChanged));
		}

		public void DoHelpCall(string strTopic)
		{
			this.EhHelpCall?.Invoke(this, new EventArgsHelpCall(strTopic));
		}

		public void DoInputCompletedEntry(Object sender, EventArgsComplete eac)
		{
			this.EhInputCompletedEntry?.Invoke(sender, eac);
		}

		public void DoInputSkipEntry(Object sender)
		{
			this.EhInputSkipEntry?.Invoke(sender);
		}

		public void DoInputNumlock(object sender, KeyEventArgs kea)
		{
			this.EhInputNumlock?.Invoke(sender, kea);
		}

		public void DoInputUpDown(object sender, KeyEventArgs kea)
		{
			this.EhInputUpDown?.Invoke(sender, kea);
		}

		public void DoInputShowText(object sender, EventArgsString eas)
		{
			this.EhInputShowText?.Invoke(sender, eas);
		}

		public void DoInputShowError(object sender, EventArgsString eas)
		{
			this.EhInputShowError?.Invoke(sender, eas);
		}

		public void DoInputCloseInterview(object sender, EventArgsInt eai)
		{
			this.EhInputCloseInterview?.Invoke(sender, eai);
		}

		public void DoInputNewValue(object sender, EventArgsInt eai)
		{
			this.EhInputNewValue?.Invoke(sender, eai);
		}

		#endregion

		/// <summary>
		/// Tries the entry by reference first and falls back to its name, so an entry object
		/// replaced by an equal-named one is still found; null gives 0.
		/// </summary>
		public Int32 EntryFindEntryOrNameBase1(Entry entry, Int32 lastKnownBase1)
		{
			if (entry == null)
			{
				return 0;
			}

			Int32 index = EntryFindEntryBase1(entry, lastKnownBase1);

			if (index <= 0)
			{
				index = EntryFindEntryBase1(entry.Name, lastKnownBase1);
			}

			return index;
		}

		/// <summary>
		/// Blank names return null without searching; otherwise the base-1 result is turned back
		/// into an entry.
		/// </summary>
		public Entry FindEntry(string nameToFind)
		{
			if (string.IsNullOrWhiteSpace(nameToFind)) return null;
			Int32 index = EntryFindEntryBase1(nameToFind, 0);
			if (index > 0)
			{
				return ec[index - 1];
			}
			return null;
		}

		public Int32 EntryFindEntryBase1(string nameToFind)
		{
			return EntryFindEntryBase1(nameToFind, 0);
		}

		public Int32 EntryFindEntryBase1(Entry entry)
		{
			return EntryFindEntryBase1(entry, 0);
		}

		/// <summary>
		/// The name search itself belongs to EntryCollection; a null ec gives 0, meaning not found.
		/// </summary>
		public Int32 EntryFindEntryBase1(string nameToFind, Int32 lastKnownBase1)
		{
			if (ec != null)
			{
				return ec.EntryFindEntryBase1(nameToFind, lastKnownBase1);
			}
			return 0;
		}

		/// <summary>
		/// A hint that is positive and below ec.Count is checked first by reference, e.g. hint 3
		/// returns 3 when ec[2] is the entry; otherwise IndexOf + 1 gives the position, or 0 when
		/// missing. ec must not be null here.
		/// </summary>
		public Int32 EntryFindEntryBase1(Entry entry, Int32 lastKnownBase1)
		{
			// Return base-1 index to entry
			if (entry == null)
			{
				return 0;
			}

			if (lastKnownBase1 > 0 && lastKnownBase1 < ec.Count)
			{
				if (ReferenceEquals(ec[lastKnownBase1 - 1], entry))
				{
					return lastKnownBase1;
				}
			}

			return (ec.IndexOf(entry) + 1);
		}

		/// <summary>
		/// The out parameter has the same name as the field elicSelected but is a new list, so the
		/// field is untouched. An exception stops filling quietly, and the count returned is what
		/// was added before it.
		/// </summary>
		public Int32 GetEntryListInfoAll(out EntryListInfoCollection elicSelected)
		{
			elicSelected = new EntryListInfoCollection();

			try
			{
				for (Int32 i = 0; i < ec.Count; i++)
				{
					elicSelected.AddKnownBase1(i + 1, ec[i]);
				}
			}
			catch
			{
				;
			}

			return elicSelected.Count;
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Shows the project path, or a fixed text when no path is set.
		/// </summary>
		public override string ToString()
		{
			if (sProjectFullPath == null) return AllTexts.INF_Path_Unknown;
			return sProjectFullPath;
		}

		#endregion

		#region Data Location Methods
		/// <summary>
		/// Rebuilds the whole table: a new collection, the global cells first, then every entry
		/// added with JustAdd true so no per-entry notification fires.
		/// </summary>
		public void EntryLocsReplaceAll()
		{
			dlicLocs = new DataLocInfoCollection();
			EntryLocsGlobalChanged();
			if (ec != null)
			{
				foreach (Entry eLoop in ec)
				{
					EntryLocsAdd(eLoop, true);
				}
			}
		}

		/// <summary>
		/// Adds cells for one entry, one per column or response code. Filters take one cell when
		/// stored in data; fixed-width questions and numeric variables take DataWidth cells in a
		/// row; Single and Multi take DataWidth cells, times DataRepeats for Multi, unless a
		/// question uses individual locations, in which case each response needing a location gets
		/// one cell with its own code. Entries with a location of 0 add nothing, and any failure is
		/// rethrown as ArgumentException.
		/// </summary>
		private void EntryLocsAdd(Entry entryIn, Boolean JustAdd = false)
		{
			try
			{
				if (dlicLocs == null)
				{
					dlicLocs = new DataLocInfoCollection();
				}

				Int32 datalocation;
				QuestionEntry qe;
				VariableEntry ve;
				DataLocInfo dliNew;
				EntryTypes entryType = entryIn.EntryType;

				switch (entryType)
				{
					case EntryTypes.Filter:
						if (((FilterEntry)entryIn).StoreInData)
						{
							datalocation = entryIn.DataLocation;
							if (datalocation > 0)
							{
								dliNew = new DataLocInfo(entryIn, entryIn.AnswerType, datalocation);
								dlicLocs.Add(dliNew);
								if (!JustAdd)
								{
									dlicLocs.DataLocsChanged();
								}
							}
						}
						break;

					case EntryTypes.Question:
						qe = (QuestionEntry)entryIn;
						switch (qe.AnswerType)
						{
							case AnswerType.Integer:
							case AnswerType.Float:
							case AnswerType.Character:
							case AnswerType.Date:
							case AnswerType.Time:
								datalocation = qe.DataLocation;
								if (datalocation > 0)
								{
									for (Int32 i = 0; i < qe.DataWidth; i++)
									{
										 // Post-increment gives consecutive columns, e.g. width 3
										 // at 25 fills 25, 26 and 27.
										 dliNew = new DataLocInfo(qe, qe.AnswerType, datalocation++);
										dlicLocs.Add(dliNew);
									}

									if (!JustAdd)
									{
										dlicLocs.DataLocsChanged();
									}
								}
								break;

							case AnswerType.Multi:
							case AnswerType.Single:
								if (qe.IndividualLocations)
								{
									if (qe.ResponseList != null)
									{
										Int32 dataCodeNext = 0;
										foreach (QuestionResponse qrLoop in qe.ResponseList)
										{
											if (qrLoop.NeedsDataLocation)
											{
												// A response with no valid code is given code 1
												// before its cell is made, so this call can change
												// the response.
												if (qrLoop.DataCodeAsIntBase1(DataCodeOrder) < 1)
												{
													qrLoop.SetDataCodeAsIntBase1(DataCodeOrder, 1);
												}
												// dataCodeNext counts responses needing a location,
												// giving each cell a 1-based ordinal independent of
												// its stored code.
												dliNew = new DataLocInfo(qe, qe.AnswerType, ++dataCodeNext, qrLoop.DataLocationGet(qe.DataLocation), qrLoop.DataCodeAsIntBase1(DataCodeOrder), qrLoop.DataCodeAsCharUser);
												dlicLocs.Add(dliNew);
											}
										}
									}
								}
								else
								{
									datalocation = qe.DataLocation;
									if (datalocation > 0)
									{
										Int32 maxLoc = 1;
										if (qe.AnswerType == AnswerType.Multi)
										{
											maxLoc = qe.DataRepeats;
										}

										// Multi fills DataWidth times DataRepeats cells, e.g.
										// width 2, three repeats at 40 fills 40 to 45.
										for (Int32 map = 0; map < maxLoc; map++)
										{
											for (Int32 i = 0; i < qe.DataWidth; i++)
											{
												dliNew = new DataLocInfo(qe, qe.AnswerType, datalocation++);
												dlicLocs.Add(dliNew);
											}
										}
									}
								}

								if (!JustAdd)
								{
									dlicLocs.DataLocsChanged();
								}
								break;

							default:
								break;
						}

						break;

					case EntryTypes.Variable:
						ve = (VariableEntry)entryIn;
						// Variables not stored in data get no cells, and among stored ones only
						// Integer, Float, Single and Multi add any.
						if (ve.StoreInData)
						{
							switch (ve.AnswerType)
							{
								case AnswerType.Integer:
								case AnswerType.Float:
									datalocation = ve.DataLocation;
									if (datalocation > 0)
									{
										for (Int32 i = 0; i < ve.DataWidth; i++)
										{
											dliNew = new DataLocInfo(ve, ve.AnswerType, datalocation++);
											dlicLocs.Add(dliNew);
										}

										if (!JustAdd)
										{
											dlicLocs.DataLocsChanged();
										}
									}
									break;

								case AnswerType.Multi:
								case AnswerType.Single:
									datalocation = ve.DataLocation;
									if (datalocation > 0)
									{
										Int32 maxLoc = 1;
										if (ve.AnswerType == AnswerType.Multi)
										{
											maxLoc = ve.DataRepeats;
										}

										for (Int32 map = 0; map < maxLoc; map++)
										{
											for (Int32 i = 0; i < ve.DataWidth; i++)
											{
												dliNew = new DataLocInfo(ve, ve.AnswerType, datalocation++);
												dlicLocs.Add(dliNew);
											}
										}
									}

									if (!JustAdd)
									{
										dlicLocs.DataLocsChanged();
									}
									break;

								default:
									break;
							}
						}

						break;

					// These entry types hold no data and add nothing.
					case EntryTypes.GridIn:
					case EntryTypes.Program:
					case EntryTypes.Syntax:
					case EntryTypes.Table:
						break;

					default:
						// Thrown inside the try, so the catch rewraps it with the location-check
						// text.
						throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DataLocInfoCollection");

				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException(AllTexts.ERR_Location_Check + " - " + ex.ToString());
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift cells not yet visited, and notifies only when
		/// at least one cell was removed.
		/// </summary>
		private void EntryLocsRemove(Entry entryIn)
		{
			try
			{
				if (dlicLocs != null)
				{
					Int32 count = dlicLocs.Count;
					Boolean removedAny = false;
					for (Int32 i = count - 1; i >= 0; i--)
					{
						if (ReferenceEquals( dlicLocs[i].Entry, entryIn))
						{
							removedAny = true;
							dlicLocs.RemoveAt(i);
						}
					}

					if (removedAny)
					{
						dlicLocs.DataLocsChanged();
					}
				}
			}
			catch (Exception ex)
			{
				throw new ArgumentException(AllTexts.ERR_Location_Check + " - " + ex.ToString());
			}
		}

		/// <summary>
		/// Removes every cell that is not an entry cell and re-adds job, serial and card cells from
		/// the current settings, then notifies. In card format each card repeats them at card
		/// number times divisor, e.g. card 2, divisor 100, serial at 1 width 9 gives 201 to 209;
		/// plain format adds job and serial cells only. Does nothing when dlicLocs is null.
		/// </summary>
		public void EntryLocsGlobalChanged()
		{
			if (dlicLocs != null)
			{
				for (Int32 i = dlicLocs.Count - 1; i >= 0; i-- )
				{
					if (dlicLocs[i].DataLocInfoSpecial != DataLocInfoSpecials.Entry)
					{
						dlicLocs.RemoveAt(i);
					}
				}

				if (CardDataFormat)
				{
					if (CardNumberCollection != null)
					{
						foreach (CardNumber cnLoop in CardNumberCollection)
						{
							// Base location of this card; reserved columns are added on top of it.
							Int32 cardStart = (cnLoop.CardNumberValue) * DigitsForCardDivisor;
							DataLocInfo dliWork;

							if (!string.IsNullOrEmpty(JobName) && LocationJob > 0)
							{
								Int32 workingLoc = cardStart + LocationJob;
								for (Int32 i = 0; i < JobName.Length; i++)
								{
									dliWork = new DataLocInfo(DataLocInfoSpecials.JobNumber, workingLoc++);
									dlicLocs.Add(dliWork);
								}
							}

							if (WidthSerial > 0 && LocationSerial > 0)
							{
								Int32 workingLoc = cardStart + LocationSerial;
								for (Int32 i = 0; i < WidthSerial; i++)
								{
									dliWork = new DataLocInfo(DataLocInfoSpecials.SerialNumber, workingLoc++);
									dlicLocs.Add(dliWork);
								}
							}

							if (WidthCard > 0 && LocationCard > 0)
							{
								Int32 workingLoc = cardStart + LocationCard;
								for (Int32 i = 0; i < WidthCard; i++)
								{
									dliWork = new DataLocInfo(DataLocInfoSpecials.CardNumber, workingLoc++);
									dlicLocs.Add(dliWork);
								}
							}
						}
					}
				}
				else
				{
					DataLocInfo dliWork;
					if (!string.IsNullOrEmpty(JobName) && LocationJob > 0)
					{
						Int32 workingLoc = LocationJob;
						for (Int32 i = 0; i < JobName.Length; i++)
						{
							dliWork = new DataLocInfo(DataLocInfoSpecials.JobNumber, workingLoc++);
							dlicLocs.Add(dliWork);
						}
					}

					if (WidthSerial > 0 && LocationSerial > 0)
					{
						Int32 workingLoc = LocationSerial;
						for (Int32 i = 0; i < WidthSerial; i++)
						{
							dliWork = new DataLocInfo(DataLocInfoSpecials.SerialNumber, workingLoc++);
							dlicLocs.Add(dliWork);
						}
					}
				}

				dlicLocs.DataLocsChanged();
			}

		}

		/// <summary>
		/// Reassigns response keys on every question with a response list; an exception ends the
		/// loop quietly at that entry.
		/// </summary>
		public void ResponseKeysSet()
		{
			try
			{
				for (Int32 i = 0; i < ec.Count; i++)
				{
					Entry entry = ec[i];

					if (entry.EntryType == EntryTypes.Question && entry.HasResponseFromList)
					{
						((QuestionEntry)entry).AllocateResponseKeys(UseAllDigits);
					}
				}
			}
			catch
			{
				;
			}
		}

		/// <summary>
		/// Returns the project's group with this name, adding it when addIfMissing is true or
		/// returning null otherwise. A probe group is built first and matched with Contains and
		/// IndexOf; when found, the existing instance is returned and the probe dropped. A newly
		/// added group named "HIDE" gets HideGroup set.
		/// </summary>
		public EntryGroup GetEntryGroup(string strGroupName, Boolean addIfMissing)
		{
			EntryGroup egToUse = new EntryGroup(strGroupName);

			if (egc == null)
			{
				if (!addIfMissing)
				{
					return null;
				}

				egc = new EntryGroupCollection();
				if (egToUse.strGroupName == "HIDE")
				{
					egToUse.HideGroup = true;
				}
				egc.Add(egToUse);
				return egToUse;
			}

			if (egc.Contains(egToUse))
			{
				return egc[egc.IndexOf(egToUse)];
			}

			if (!addIfMissing)
			{
				return null;
			}

			if (egToUse.strGroupName == "HIDE")
			{
				egToUse.HideGroup = true;
			}
			egc.Add(egToUse);

			return egToUse;

		}

		/// <summary>
		/// Sorts the groups and zeroes their counts, then replaces each entry's group references
		/// with the project's own instances, adding missing ones, and counts entries per group.
		/// After this, HideGroup set on a project group is seen through every entry that refers to
		/// it. Any failure becomes an ArgumentException.
		/// </summary>
		public void MakeEntryGroupList()
		{
			try
			{
				if (egc != null && egc.Count > 0)
				{
					egc.Sort();
					foreach (EntryGroup egLoop in egc)
					{
						egLoop.NumberOfEntries = 0;
					}
				}

				foreach (Entry eLoop in Entries)
				{
					if (eLoop.HasEntryGroups && eLoop.EntryGroupCollection != null)
					{
						for (Int32 i = 0; i < eLoop.EntryGroupCollection.Count; i++)
						{
							EntryGroup egKey = eLoop.EntryGroupCollection[i];
							EntryGroup egUsed = GetEntryGroup(egKey.strGroupName, true);
							eLoop.EntryGroupCollection[i] = egUsed;
							egUsed.NumberOfEntries++;
						}
					}
				}
			}
			catch
			{
				throw new ArgumentException(AllTexts.ERR_Program_Arg + " - MakeEntryGroupList");
			}
		}

		public Int32 CountHiddenEntries()
		{
			Int32 numberHidden = 0;
			foreach (Entry eLoop in Entries)
			{
				if (IsEntryHidden(eLoop))
				{
					numberHidden++;
				}
			}
			return numberHidden;
		}

		/// <summary>
		/// Checks the entry's own group objects for HideGroup, so it depends on MakeEntryGroupList
		/// having linked them to project instances; nothing counts as hidden while egc is null.
		/// </summary>
		public Boolean IsEntryHidden(Entry entry)
		{
			if (entry.EntryGroupCollection != null && this.egc != null)
			{
				foreach (EntryGroup egProject in entry.EntryGroupCollection)
				{
					if (egProject.HideGroup) return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Matches groups by NameAsString against the given collection, so it works with entries
		/// whose groups are separate copies.
		/// </summary>
		public Boolean IsEntryHidden(Entry entry, EntryGroupCollection egcToUse)
		{
			if (entry.EntryGroupCollection != null && egcToUse != null)
			{
				foreach (EntryGroup egProject in entry.EntryGroupCollection)
				{
					foreach (EntryGroup egLoop in egcToUse)
					{
						if (egProject.NameAsString == egLoop.NameAsString && egLoop.HideGroup) return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Builds an unsaved derived variable from an entry. A filter becomes a one-response Single
		/// testing that filter. A question or variable keeps its filters without response bases,
		/// and then becomes a count, a score, a copy of its responses, an arithmetic copy of its
		/// value, or an empty Multi. A free name is then chosen. Exceptions are swallowed and the
		/// partly built variable is returned.
		/// </summary>
		public VariableEntry MakeVariableFrom(Entry entryFrom, Boolean IsCount, Boolean IsScore)
		{
			VariableEntry ve = new VariableEntry();

			try
			{
				string sourceName = entryFrom.Name;
				if (sourceName == null)
				{
					sourceName = "";
				}

				sourceName = sourceName.Trim();
				string workingName = sourceName;

				// QuestionNames chooses whether the text includes the source name.
				if (this.QuestionNames)
				{
					ve.Text = entryFrom.NameAndText;
				}
				else
				{
					ve.Text = entryFrom.Text;
				}

				if (entryFrom.EntryGroupCollection != null && entryFrom.EntryGroupCollection.Count > 0)
				{
					ve.EntryGroupCollection = new EntryGroupCollection();
					foreach (EntryGroup egLoop in entryFrom.EntryGroupCollection)
					{
						ve.EntryGroupCollection.Add(egLoop.Clone());
					}
				}

				if (entryFrom.EntryType == EntryTypes.Filter)
				{
					ve.AnswerType = AnswerType.Single;
					ve.ResponseListMake();

					VariableResponse vr = new VariableResponse()
					{
						Text = entryFrom.Text,
					};
					// One-value test of 1 against the filter's name, converted to integer form
					// before it is stored on the response.
					DefTestValue dtv = new DefTestValue(sourceName, false, DefTestTypes.OneValue, 1d);
					dtv.DefToInteger();
					vr.dtc = new DefTestCollection(dtv);
					ve.ResponseList.Add(vr);
					ve.AllocateResponseNumbers();
				}

				if (entryFrom.IsQuestionOrVariable)
				{
					QueVarEntry qveFrom = (QueVarEntry)entryFrom;
					if (qveFrom.FiltersApplied != null)
					{
						ve.FiltersApplied = qveFrom.FiltersApplied.Clone();
						if (ve.FiltersApplied.BaseCount > 0)
						{
							// Backwards removal keeps the indices of bases not yet visited valid
							// while Responses and NotResponses bases are dropped.
							for (int iBase = (ve.FiltersApplied.BaseCount - 1); iBase >= 0; iBase--)
							{
								BaseFilter bf = ve.FiltersApplied.BaseList[iBase];
								if (bf.FilterType == FilterTypes.NotResponses || bf.FilterType == FilterTypes.Responses)
								{
									ve.FiltersApplied.BaseList.RemoveAt(iBase);
								}
							}
						}
					}

					if (qveFrom.HasResponseFromList)
					{
						// With both flags set, IsCount wins and the variable becomes an Integer
						// count named with the count suffix.
						if (IsCount | IsScore)
						{
							if (IsCount)
							{
								workingName = sourceName + AllTexts.CON_Entry_CT;
								ve.Text = AllTexts.CON_Entry_CT + " " + sourceName;
								ve.AnswerType = AnswerType.Integer;
								DefArithEntry defArith = new DefArithEntry(DefArithTypes.FunctionCount, sourceName);
								ve.dac = new DefArithCollection(defArith);
							}
							else if (IsScore)
							{
								workingName = sourceName + AllTexts.CON_Entry_SCORE;
								ve.Text = AllTexts.CON_Entry_SCORE + " " + sourceName;
								ve.AnswerType = AnswerType.Float;
								DefArithEntry defArith = new DefArithEntry(DefArithTypes.FunctionScore, sourceName);
								ve.dac = new DefArithCollection(defArith);
							}
						}
						else
						{
							ve.ResponseListMake();
							ve.AnswerType = qveFrom.AnswerType;
							// With PasteAsMulti set, a Single source yields a Multi variable so
							// responses can be combined.
							if (this.PasteAsMulti && qveFrom.AnswerType == AnswerType.Single)
							{
								ve.AnswerType = AnswerType.Multi;
							}
							if (qveFrom.HasOnePlusResponses)
							{
								foreach (Response rLoop in qveFrom.ResponseList)
								{
									VariableResponse vr = MakeVariableResponseFrom(entryFrom, rLoop);
									ve.ResponseList.Add(vr);
								}
								ve.AllocateResponseNumbers();
							}
						}
					}
					else if (entryFrom.HasResponseAsValue)
					{
						// A Float source keeps Float; every other value type becomes Integer,
						// taking its value through arithmetic on the source name.
						if (qveFrom.AnswerType == AnswerType.Float)
						{
							ve.AnswerType = AnswerType.Float;
						}
						else
						{
							ve.AnswerType = AnswerType.Integer;
						}

						DefArithEntry defArith = new DefArithEntry(sourceName);
						ve.dac = new DefArithCollection(defArith);
					}
					else
					{
						ve.AnswerType = AnswerType.Multi;
						ve.ResponseListMake();
					}
				}

				// Name is first set from the unchanged working name; the leading underscore and
				// upper-casing below apply only to the numbered names tried after it.
				string prefix = AllTexts.CON_Variable_Prefix;
				ve.Name = prefix + workingName;
				// An empty source name makes this index throw, so the variable comes back named
				// with the prefix alone.
				if (Char.IsDigit(workingName[0]))
				{
					workingName = "_" + workingName;
				}

				if (NamesUpper)
				{
					workingName = workingName.ToUpper();
				}

				// The plain name is kept only when the prefix + "1" + name form is also free;
				// otherwise numbering starts at 2, e.g. prefix + "2Q1", prefix + "3Q1".
				if (!Entries.IsNameUsed(ve.Name))
				{
					if (!Entries.IsNameUsed(prefix + "1" + workingName))
					{
						return ve;
					}
				}

				Int32 i = 2;
				while (true)
				{
					ve.Name = prefix + i.ToString() + workingName;
					if (!Entries.IsNameUsed(ve.Name))
					{
						return ve;
					}
					i++;
				}
			}
			catch
			{
				;
			}

			return ve;
		}

		/// <summary>
		/// Copies display and ranking settings from a response and gives the new response a test on
		/// the source entry. With RejectSupplemental and a response number above 1 the test covers
		/// 1 to number minus 1 with the flag argument true, e.g. response 4 gives 1 to 3; otherwise
		/// it is a one-value test on the response number.
		/// </summary>
		public VariableResponse MakeVariableResponseFrom(Entry entryFrom, Response response)
		{
			VariableResponse vr = new VariableResponse()
			{
				Text = response.Text,
				Score = response.Score,
				Suppress = response.Suppress,
				ZeroSuppress = response.ZeroSuppress,
				RankBegin = response.RankBegin,
				RankEnd = response.RankEnd,
				RankLevel = response.RankLevel,
				PageThrow = response.PageThrow,
				BaseForFollowing = response.BaseForFollowing,
				NoFigures = response.NoFigures,
				Sum = response.Sum,
				Ignore = response.Ignore,
			};

			DefTestValue dtv;
			if (response.RejectSupplemental && response.ResponseNumber > 1)
			{
				dtv = new DefTestValue(entryFrom.Name, true, 1d, response.ResponseNumber - 1d);
			}
			else
			{
				dtv = new DefTestValue(entryFrom.Name, false, DefTestTypes.OneValue, (double)response.ResponseNumber);
			}

			dtv.DefToInteger();
			vr.dtc = new DefTestCollection(dtv);
			return vr;
		}

		/// <summary>
		/// Builds a question with the variable's name, type, text, cloned filters and converted
		/// responses; data locations are left for allocation.
		/// </summary>
		public QuestionEntry MakeQuestionFromVariable(VariableEntry ve)
		{
			QuestionEntry qe = new QuestionEntry()
			{
				Name = ve.Name,
				AnswerType = ve.AnswerType,
				Text = ve.Text,
			};

			if (ve.FiltersApplied != null)
			{
				qe.FiltersApplied = ve.FiltersApplied.Clone();
			}

			if (ve.HasResponseFromList)
			{
				qe.ResponseListMake();
				if (ve.HasOnePlusResponses)
				{
					foreach (VariableResponse vr in ve.ResponseList)
					{
						QuestionResponse qr = MakeQuestionResponseFrom(vr);
						qe.ResponseList.Add(qr);
					}
					qe.AllocateResponseNumbers();
				}
			}

			return qe;

		}

		public QuestionResponse MakeQuestionResponseFrom(VariableResponse vr)
		{
			QuestionResponse qr = new QuestionResponse()
			{
				Text = vr.Text,
				Score = vr.Score,
				Suppress = vr.Suppress,
				ZeroSuppress = vr.ZeroSuppress,
				RankBegin = vr.RankBegin,
				RankEnd = vr.RankEnd,
				RankLevel = vr.RankLevel,
				PageThrow = vr.PageThrow,
				BaseForFollowing = vr.BaseForFollowing,
				NoFigures = vr.NoFigures,
			};

			return qr;
		}

		/// <summary>
		/// Returns the 0-based index of the last QuestionEntry; 0 also results when there is no
		/// question, the same as when the only question is first.
		/// </summary>
		public Int32 GetIndexOfLastQuestion()
		{
			Int32 indexLastQuestion = 0;
			for (Int32 i = 0; i < Entries.Count; i++)
			{
				if (Entries[i] is QuestionEntry)
				{
					indexLastQuestion = i;
				}
			}

			return indexLastQuestion;
		}

		/// <summary>
		/// Renders a checked definition as text, or returns the raw syntax when its status is below
		/// SyntaxOK. Consecutive value or character tests on the same entry omit the repeated name;
		/// operator tokens keep lastName while other tokens clear it, so "Q1 is A or B" lists Q1
		/// once.
		/// </summary>
		public string TestDefinitionToText(DefTestCollection dtc)
		{
			if ((int)dtc.DefinitionStatus >= (int)DefStatus.SyntaxOK)
			{
				StringBuilder sb = new StringBuilder();

				Boolean sameName = false;
				string lastName = "";
				foreach (DefTest dtLoop in dtc)
				{
					if (dtLoop.TestRefersToEntryCompare)
					{
						DefTestValueCompare dtvc = (DefTestValueCompare)dtLoop;
						sb.Append(TestDefinitionToTextValue(dtvc));
						lastName = "";
					}
					else if (dtLoop.TestRefersToEntrySpecific)
					{
						DefTestValue dtVal = dtLoop as DefTestValue;
						if (dtVal != null)
						{
							sameName = (lastName.Length > 0 && dtVal.EntryName == lastName);
							sb.Append(TestDefinitionToTextValue(dtVal, sameName));
							lastName = dtVal.EntryName;
						}
						else
						{
							DefTestCharacter dtChar = dtLoop as DefTestCharacter;
							if (dtChar != null)
							{
								sameName = (lastName.Length > 0 && dtChar.EntryName == lastName);
								sb.Append(TestDefinitionToTextValue(dtChar, sameName));
								lastName = dtChar.EntryName;
							}
						}
					}
					else
					{
						if (!dtLoop.TestIsOperator)
						{
							lastName = "";
						}
						sb.Append(dtLoop.ToText());
					}
				}
				return sb.ToString();
			}
			return dtc.DefinitionTestSyntax;
		}

		/// <summary>
		/// Describes one value test. The serial name uses MakeSerialEntry, and other names are
		/// found through the cached LastBase1, which is written back into the test. Filters show
		/// their text, negated when needed. List-based entries show response texts or numbers for
		/// one value, a range, greater-than or less-than; others show the numbers, floats formatted
		/// with StrDoubleFormat in the current culture.
		/// </summary>
		public string TestDefinitionToTextValue(DefTestValue dtv, Boolean sameName)
		{
			Entry entryToUse;
			if (General.IsSerialName(dtv.EntryName))
			{
				entryToUse = MakeSerialEntry();
			}
			else
			{
				dtv.LastBase1 = EntryFindEntryBase1(dtv.EntryName, dtv.LastBase1);
				if (dtv.LastBase1 <= 0)
				{
					return AllTexts.CON_Definition_Faulty;
				}
				entryToUse = ec[dtv.LastBase1 - 1];
			}

			if (entryToUse.EntryType == EntryTypes.Filter)
			{
				if (dtv.NegativeTest)
				{
					return AllTexts.CON_Filter_Not + entryToUse.Text;
				}

				return entryToUse.Text;
			}

			if (entryToUse.IsQuestionOrVariable)
			{
				QueVarEntry qvVar = (QueVarEntry)entryToUse;
				StringBuilder sb = new StringBuilder();
				if (!sameName)
				{
					sb.Append(dtv.EntryName);
					sb.Append(" ");
				}

				if (dtv.NegativeTest)
				{
					sb.Append(AllTexts.CON_Filter_IsNot);
				}
				else
				{
					sb.Append(AllTexts.CON_Filter_Is);
				}

				if (entryToUse.HasResponseFromList && qvVar.ResponseList != null)
				{
					// The test value is taken as a response number; a missing response shows the
					// faulty-definition text in its place.
					Response response = qvVar.ResponseList.GetResponseNumber((int)dtv.TestValue);
					switch (dtv.TestType)
					{
						case DefTestTypes.OneValue:
							if (response != null)
							{
								if (string.IsNullOrEmpty(response.Text))
								{
									sb.Append(response.ResponseNumber.ToString());
								}
								else
								{
									sb.Append(response.TextWithoutHeaders());
								}
							}
							else
							{
								sb.Append(AllTexts.CON_Definition_Faulty);
							}
							break;

						case DefTestTypes.Range:
							if (response != null)
							{
								if (string.IsNullOrEmpty(response.Text))
								{
									sb.Append(response.ResponseNumber.ToString());
								}
								else
								{
									sb.Append(response.TextWithoutHeaders());
								}
							}
							else
							{
								sb.Append(AllTexts.CON_Definition_Faulty);
							}

							sb.Append(AllTexts.CON_Filter_Range);
							
							Response responseHigh = qvVar.ResponseList.GetResponseNumber((int)dtv.TestValueHigh);
							if (responseHigh != null)
							{
								if (string.IsNullOrEmpty(responseHigh.Text))
								{
									sb.Append(responseHigh.ResponseNumber.ToString());
								}
								else
								{
									sb.Append(responseHigh.TextWithoutHeaders());
								}
							}
							else
							{
								sb.Append(AllTexts.CON_Definition_Faulty);
							}
							break;

						case DefTestTypes.GreaterThan:
							sb.Append(AllTexts.CON_Filter_GreaterThan);
							if (response != null)
							{
								if (string.IsNullOrEmpty(response.Text))
								{
									sb.Append(response.ResponseNumber.ToString());
								}
								else
								{
									sb.Append(response.TextWithoutHeaders());
								}
							}
							else
							{
								sb.Append(AllTexts.CON_Definition_Faulty);
							}
							break;

						case DefTestTypes.LessThan:
							sb.Append(AllTexts.CON_Filter_LessThan);
							if (response != null)
							{
								if (string.IsNullOrEmpty(response.Text))
								{
									sb.Append(response.ResponseNumber.ToString());
								}
								else
								{
									sb.Append(response.TextWithoutHeaders());
								}
							}
							else
							{
								sb.Append(AllTexts.CON_Definition_Faulty);
							}
							break;

						default:
							sb.Append(AllTexts.CON_Definition_Faulty);
							break;
					}
				}
				else
				{
					switch (dtv.TestType)
					{
						case DefTestTypes.OneValue:
							if (dtv.TestIsInteger)
							{
								sb.Append(dtv.TestValue.ToString());
							}
							else
							{
								sb.Append(dtv.TestValueFloat.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.CurrentInfo));
							}

							break;

						case DefTestTypes.Range:
							if (dtv.TestIsInteger)
							{
								sb.Append(dtv.TestValue.ToString());
							}
							else
							{
								sb.Append(dtv.TestValueFloat.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.CurrentInfo));
							}
							sb.Append(AllTexts.CON_Filter_Range);
							if (dtv.TestIsInteger)
							{
								sb.Append(dtv.TestValueHigh.ToString());
							}
							else
							{
								sb.Append(dtv.TestValueHighFloat.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.CurrentInfo));
							}
							break;

						case DefTestTypes.GreaterThan:
							sb.Append(AllTexts.CON_Filter_GreaterThan);
							if (dtv.TestIsInteger)
							{
								sb.Append(dtv.TestValue.ToString());
							}
							else
							{
								sb.Append(dtv.TestValueFloat.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.CurrentInfo));
							}
							break;

						case DefTestTypes.LessThan:
							sb.Append(AllTexts.CON_Filter_LessThan);
							if (dtv.TestIsInteger)
							{
								sb.Append(dtv.TestValue.ToString());
							}
							else
							{
								sb.Append(dtv.TestValueFloat.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.CurrentInfo));
							}
							break;

						default:
							sb.Append(AllTexts.CON_Definition_Faulty);
							break;
					}
				}
				return sb.ToString();
			}

			return AllTexts.CON_Definition_Faulty;
		}

		/// <summary>
		/// Character tests render only against questions and only as one value; anything else gives
		/// the faulty-definition text.
		/// </summary>
		public string TestDefinitionToTextValue(DefTestCharacter dtc, Boolean sameName)
		{
			dtc.LastBase1 = EntryFindEntryBase1(dtc.EntryName, dtc.LastBase1);
			if (dtc.LastBase1 <= 0)
			{
				return AllTexts.CON_Definition_Faulty;
			}

			Entry entryToUse = ec[dtc.LastBase1 - 1];
			if (entryToUse.EntryType == EntryTypes.Question)
			{
				StringBuilder sb = new StringBuilder();
				if (!sameName)
				{
					sb.Append(dtc.EntryName);
					sb.Append(" ");
				}

				if (dtc.NegativeTest)
				{
					sb.Append(AllTexts.CON_Filter_IsNot);
				}
				else
				{
					sb.Append(AllTexts.CON_Filter_Is);
				}

				if (dtc.TestType == DefTestTypes.OneValue)
				{
					sb.Append(dtc.TestString);
				}
				else
				{
					sb.Append(AllTexts.CON_Definition_Faulty);
				}

				return sb.ToString();
			}

			return AllTexts.CON_Definition_Faulty;
		}

		/// <summary>
		/// Renders "name op name" for comparisons between two entries; negation flips the operator,
		/// so not greater-than prints "&lt;=" and not less-than prints "&gt;=". Each entry is found
		/// through its own cached base-1 hint, and an unresolved second entry shows the faulty text
		/// in its place.
		/// </summary>
		public string TestDefinitionToTextValue(DefTestValueCompare dtvc)
		{
			dtvc.LastBase1 = EntryFindEntryBase1(dtvc.EntryName, dtvc.LastBase1);
			if (dtvc.LastBase1 <= 0)
			{
				return AllTexts.CON_Definition_Faulty;
			}

			Entry entry1 = ec[dtvc.LastBase1 - 1];

			StringBuilder sb = new StringBuilder();
			sb.Append(entry1.Name);

			switch (dtvc.TestType)
			{
				case DefTestTypes.CompareEqualTo:
					if (dtvc.NegativeTest)
					{
						sb.Append("!=");
					}
					else
					{
						sb.Append("=");
					}
					break;

				case DefTestTypes.CompareGreaterThan:
					if (dtvc.NegativeTest)
					{
						sb.Append("<=");
					}
					else
					{
						sb.Append(">");
					}
					break;

				case DefTestTypes.CompareLessThan:
					if (dtvc.NegativeTest)
					{
						sb.Append(">=");
					}
					else
					{
						sb.Append("<");
					}
					break;

				default:
					sb.Append(AllTexts.CON_Definition_Faulty);
					break;
			}

			dtvc.CompareLastBase1 = EntryFindEntryBase1(dtvc.CompareEntryName, dtvc.CompareLastBase1);
			if (dtvc.CompareLastBase1 <= 0)
			{
				sb.Append(AllTexts.CON_Definition_Faulty);
			}
			else
			{
				Entry entry2 = ec[dtvc.CompareLastBase1 - 1];
				sb.Append(entry2.Name);
			}

			return sb.ToString();
		}


		/// <summary>
		/// Packs job, serial and card fields from column 1, e.g. a four-character JobName with
		/// WidthSerial 9 gives job 1, serial 5 and card 14; with no job name the job position is
		/// still 1 and the serial also starts at 1.
		/// </summary>
		public void DataLocationsGlobalAllocate()
		{
			Int32 workingLoc = 0;

			LocationJob = workingLoc + 1;

			if (!string.IsNullOrEmpty(this.JobName))
			{
				workingLoc += this.JobName.Length;
			}

			LocationSerial = workingLoc + 1;
			workingLoc += this.WidthSerial;
			LocationCard = workingLoc + 1;
		}

		/// <summary>
		/// Reassigns every data location from startLocation. Entries are placed in three passes,
		/// Beginning, Normal and End; each step moves the cursor past the previous end, asks
		/// NextFreeDataLocation for a free run, stores the start and moves the cursor to the run's
		/// last cell. E.g. plain format with serial 1 to 9, cursor 9 and an Integer of width 3
		/// lands at 10 and leaves the cursor at 12. Failures become ArgumentException.
		/// </summary>
		public void DataLocationsAllocate(Int32 startLocation)
		{
			this.dlicLocs = new DataLocInfoCollection();
			Int32 dataLocationNext = startLocation;

			try
			{
				// A fresh card layout resets the card list to fixed card 1 and puts the cursor at
				// the divisor, so the first increment reaches card 1 column 1, e.g. 101.
				if (this.CardDataFormat && startLocation == 0)
				{
					if (this.CardNumberCollection == null)
					{
						this.CardNumberCollection = new CardNumberCollection();
					}
					else
					{
						this.CardNumberCollection.Clear();
					}
					CardNumber cardFirst = new CardNumber(1, CardTypes.Fixed);
					CardNumberCollection.Add(cardFirst);
					dataLocationNext = this.DigitsForCardDivisor;
				}

				for (int passIndex = 0; passIndex < 3; passIndex++)
				{
					foreach (Entry entry in this.ec)
					{
						Boolean inPass = false;
						if (passIndex == 0 && entry.DataLocationPlacement == DataLocationPlacements.Beginning)
						{
							inPass = true;
						}
						else if (passIndex == 1 && entry.DataLocationPlacement == DataLocationPlacements.Normal)
						{
							inPass = true;
						}
						else if (passIndex == 2 && entry.DataLocationPlacement == DataLocationPlacements.End)
						{
							inPass = true;
						}

						if (inPass)
						{
							switch (entry.EntryType)
							{
								case EntryTypes.Filter:
									if (((FilterEntry)entry).StoreInData)
									{
										dataLocationNext++;
										NextFreeDataLocation(1, ref dataLocationNext);
										entry.DataLocation = dataLocationNext;
										// Filters go through EntryLocsReset, which finds the entry
										// and re-adds its cell with a change notification.
										this.EntryLocsReset(entry, this.ec.IndexOf(entry) + 1);
									}
									break;

								case EntryTypes.Question:
									QuestionEntry qe = (QuestionEntry)entry;
									switch (qe.AnswerType)
									{
										case AnswerType.Integer:
										case AnswerType.Float:
										case AnswerType.Character:
										case AnswerType.Date:
										case AnswerType.Time:
											dataLocationNext++;
											NextFreeDataLocation(qe.DataWidth, ref dataLocationNext);
											qe.DataLocation = dataLocationNext;
											dataLocationNext += qe.DataWidth - 1;
											break;

										case AnswerType.Multi:
											dataLocationNext++;
											// Set before branching because
											// AllocateResponseLocations starts from
											// qe.DataLocation; the non-individual branch
											// overwrites it once the free run is known.
											qe.DataLocation = dataLocationNext;

											if (qe.IndividualLocations)
											{
												dataLocationNext = AllocateResponseLocations(qe);
											}
											else
											{
												if (this.MultiFixedResponses)
												{
													// With MultiFixedResponses, repeats grow to the
													// number of non-refused responses, so every such
													// response has a slot.
													if (qe.DataRepeats < qe.ResponseList.CountNotRefused)
													{
														qe.DataRepeats = qe.ResponseList.CountNotRefused;
													}
												}

												NextFreeDataLocation(qe.DataWidth * qe.DataRepeats, ref dataLocationNext);
												qe.DataLocation = dataLocationNext;
												dataLocationNext += (qe.DataWidth * qe.DataRepeats) - 1;
											}

											break;

										case AnswerType.Single:
											dataLocationNext++;
											qe.DataLocation = dataLocationNext;

											if (qe.IndividualLocations)
											{
												dataLocationNext = AllocateResponseLocations(qe);
											}
											else
											{
												NextFreeDataLocation(qe.DataWidth, ref dataLocationNext);
												qe.DataLocation = dataLocationNext;
												dataLocationNext += qe.DataWidth - 1;
											}

											break;

										default:
											break;
									}
									// Cells are added with JustAdd true; the single notification
									// comes from EntryLocsGlobalChanged at the end.
									EntryLocsAdd(entry, true);
									break;

								case EntryTypes.Variable:
									VariableEntry ve = (VariableEntry)entry;
									if (ve.StoreInData)
									{
										switch (ve.AnswerType)
										{
											case AnswerType.Integer:
											case AnswerType.Float:
												dataLocationNext++;
												NextFreeDataLocation(ve.DataWidth, ref dataLocationNext);
												ve.DataLocation = dataLocationNext;
												dataLocationNext += ve.DataWidth - 1;
												break;

											case AnswerType.Multi:
												dataLocationNext++;
												ve.DataLocation = dataLocationNext;
												if (this.MultiFixedResponses)
												{
													if (ve.DataRepeats < ve.ResponseList.CountNotRefused)
													{
														ve.DataRepeats = ve.ResponseList.CountNotRefused;
													}
												}

												NextFreeDataLocation(ve.DataWidth * ve.DataRepeats, ref dataLocationNext);
												ve.DataLocation = dataLocationNext;
												dataLocationNext += (ve.DataWidth * ve.DataRepeats) - 1;
												break;

											case AnswerType.Single:
												dataLocationNext++;
												ve.DataLocation = dataLocationNext;
												NextFreeDataLocation(ve.DataWidth, ref dataLocationNext);
												ve.DataLocation = dataLocationNext;
												dataLocationNext += ve.DataWidth - 1;
												break;

											default:
												break;
										}
										EntryLocsAdd(entry, true);
									}

									break;

								default:
									break;
							}
						}
					}
				}
				// In plain format the record length covers the last entry cell and the job and
				// serial fields, whichever ends later.
				if (!this.CardDataFormat)
				{
					if (!string.IsNullOrEmpty(JobName) && this.LocationJob > 0)
					{
						if (dataLocationNext < (LocationJob + JobName.Length - 1))
						{
							dataLocationNext = LocationJob + JobName.Length - 1;
						}
					}

					if (this.WidthSerial > 0 && this.LocationSerial > 0)
					{
						if (dataLocationNext < LocationSerialEnd)
						{
							dataLocationNext = LocationSerialEnd;
						}
					}
					this.RecordLength = dataLocationNext;
				}
				this.EntryLocsGlobalChanged();
			}
			catch
			{
				throw new ArgumentException(AllTexts.ERR_Program_Fail + " - DataLocationsAllocate");
			}
		}

		/// <summary>
		/// Shifts every stored location by AddToLocation and then moves it forward to a free run
		/// clear of reserved columns. Individual-location questions are shifted without that check,
		/// and their per-response locations are not changed here. The location table is not
		/// rebuilt, so EntryLocsReplaceAll is needed afterwards.
		/// </summary>
		public void DataLocationsMove(Int32 AddToLocation)
		{
			Int32 dataLocationNext;
			foreach (Entry entry in this.ec)
			{
				switch (entry.EntryType)
				{
					case EntryTypes.Filter:
						FilterEntry fe = (FilterEntry)entry;
						if (fe.StoreInData)
						{
							dataLocationNext = fe.DataLocation + AddToLocation;
							fe.DataLocation = dataLocationNext;
						}
						break;

					case EntryTypes.Question:
						QuestionEntry qe = (QuestionEntry)entry;
						switch (qe.AnswerType)
						{
							case AnswerType.Integer:
							case AnswerType.Float:
							case AnswerType.Character:
							case AnswerType.Date:
							case AnswerType.Time:
								dataLocationNext = qe.DataLocation + AddToLocation;
								NextFreeDataLocation(qe.DataWidth, ref dataLocationNext);
								qe.DataLocation = dataLocationNext;

								break;

							case AnswerType.Multi:
								dataLocationNext = qe.DataLocation + AddToLocation;

								if (qe.IndividualLocations)
								{
									qe.DataLocation = dataLocationNext;
								}
								else
								{
									NextFreeDataLocation(qe.DataWidth * qe.DataRepeats, ref dataLocationNext);
									qe.DataLocation = dataLocationNext;
								}

								break;

							case AnswerType.Single:
								dataLocationNext = qe.DataLocation + AddToLocation;

								if (qe.IndividualLocations)
								{
									qe.DataLocation = dataLocationNext;
								}
								else
								{
									NextFreeDataLocation(qe.DataWidth, ref dataLocationNext);
									qe.DataLocation = dataLocationNext;
								}

								break;

							default:
								break;
						}
						break;

					case EntryTypes.Variable:
						VariableEntry ve = (VariableEntry)entry;
						if (ve.StoreInData)
						{
							switch (ve.AnswerType)
							{
								case AnswerType.Integer:
								case AnswerType.Float:
								case AnswerType.Character:
								case AnswerType.Date:
								case AnswerType.Time:
									dataLocationNext = ve.DataLocation + AddToLocation;
									NextFreeDataLocation(ve.DataWidth, ref dataLocationNext);
									ve.DataLocation = dataLocationNext;
									break;

								case AnswerType.Multi:
									dataLocationNext = ve.DataLocation + AddToLocation;
									NextFreeDataLocation(ve.DataWidth * ve.DataRepeats, ref dataLocationNext);
									ve.DataLocation = dataLocationNext;
									break;

								case AnswerType.Single:
									dataLocationNext = ve.DataLocation + AddToLocation;
									NextFreeDataLocation(ve.DataWidth, ref dataLocationNext);
									ve.DataLocation = dataLocationNext;
									break;

								default:
									break;
							}
						}
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Delegates to the location table; 0 when there is none.
		/// </summary>
		public Int32 LocationLastUsed()
		{
			if (dlicLocs != null)
			{
				return dlicLocs.LocationLastUsed();
			}

			return 0;
		}
		/// <summary>
		/// Gives each response needing a location a column and code, and returns the last location
		/// used. NextFreeDataCode moves through the codes of one column before taking the next;
		/// with three codes starting at 50, responses get 50/1, 50/2, 50/3, then 51/1. The first
		/// response also sets qe.DataLocation.
		/// </summary>
		public Int32 AllocateResponseLocations(QuestionEntry qe)
		{
			Int32 dataLocationNext = qe.DataLocation;

			if (qe.HasResponseFromList && qe.IndividualLocations && qe.ResponseList != null)
			{
				Int32 dataCodeNext = 0;
				Boolean first = true;
				foreach (QuestionResponse qrLoop in qe.ResponseList)
				{
					if (qrLoop.NeedsDataLocation)
					{
						NextFreeDataCode(qe, ref dataLocationNext, ref dataCodeNext);
						if (first)
						{
							qe.DataLocation = dataLocationNext;
							first = false;
						}
						qrLoop.DataLocationSet(qe.DataLocation, dataLocationNext);
						qrLoop.SetDataCodeAsIntBase1(DataCodeOrder, dataCodeNext);
					}
				}

				// Skip to next card if necessary

				if (this.CardDataFormat)
				{
					// Starting within the last nine columns of the record and spilling onto a
					// later card restarts on the next card, e.g. divisor 100, RecordLength 80,
					// start 375 overflowing past 400 restarts at 401.
					if ((qe.DataLocation % DigitsForCardDivisor) > (this.RecordLength - 9))
					{
						Int32 cardIndex = qe.DataLocation / DigitsForCardDivisor;

						if ((dataLocationNext / DigitsForCardDivisor) > cardIndex)
						{
							dataLocationNext = ((cardIndex + 1) * DigitsForCardDivisor) + 1;

							dataCodeNext = 0;
							first = true;
							foreach (QuestionResponse qrLoop in qe.ResponseList)
							{
								if (qrLoop.NeedsDataLocation)
								{
									NextFreeDataCode(qe, ref dataLocationNext, ref dataCodeNext);
									if (first)
									{
										qe.DataLocation = dataLocationNext;
										first = false;
									}
									qrLoop.DataLocationSet(qe.DataLocation, dataLocationNext);
									qrLoop.SetDataCodeAsIntBase1(DataCodeOrder, dataCodeNext);
								}
							}
						}
					}
				}
			}

			return dataLocationNext;
		}

		/// <summary>
		/// Moves to the next data code, going to a new column when the codes in DataCodeOrder run
		/// out; a Multi in non-binary format takes one code per column. Returns
		/// NextFreeDataLocation's result, false when a needed card could not be added.
		/// </summary>
		public Boolean NextFreeDataCode(QueVarEntry qve, ref Int32 dataLocationNext, ref Int32 dataCodeNext)
		{
			Boolean multiNEED = (!this.BinaryDataFormat && qve.AnswerType == AnswerType.Multi);

			dataCodeNext = dataCodeNext + 1;
			if (dataCodeNext > DataCodeOrder.Length)
			{
				dataCodeNext = 1;
				dataLocationNext = dataLocationNext + 1;
			}
			else if (multiNEED)
			{
				if (dataCodeNext > 1)
				{
					dataCodeNext = 1;
					dataLocationNext = dataLocationNext + 1;
				}
			}

			return NextFreeDataLocation(1, ref dataLocationNext);
		}

		/// <summary>
		/// Moves dataLocationNext to the start of the first run of howMany consecutive positions
		/// that avoid the job, serial and card columns; cells already used by entries are not
		/// checked. In card format, positions past RecordLength jump to the next card and a missing
		/// card is added as Optional, but a second missing card in one call returns false. E.g.
		/// divisor 100, RecordLength 80, serial 1 to 9, cursor 178, howMany 5: 178 to 180 then 201
		/// to 209 are skipped, giving 210.
		/// </summary>
		public Boolean NextFreeDataLocation(Int32 howMany, ref Int32 dataLocationNext)
		{
			Boolean workAdded = false;
			if (this.CardDataFormat)
			{
				// A cursor at or below the divisor moves to card 1 column 1.
				if (dataLocationNext <= this.DigitsForCardDivisor)
				{
					dataLocationNext = this.DigitsForCardDivisor + 1;
				}
			}
			else if (dataLocationNext <= 0)
			{
				dataLocationNext = 1;
			}

			Int32 dataLocationNextToUse = dataLocationNext;
			Int32 checkCount = 0;

			if (this.CardDataFormat)
			{
				// A card record length below 10 is raised to 80, a change to project state that
				// persists after this call.
				if (this.RecordLength < 10)
				{
					this.RecordLength = 80;
				}

				if (this.CardNumberCollection == null)
				{
					this.CardNumberCollection = new CardNumberCollection();
					// Under Manual treatment a new card list starts with a fixed card 1.
					if (this.DataLocationTreatment == DataLocationTreatments.Manual)
					{
						CardNumber cardFixed = new CardNumber(1, CardTypes.Fixed);
						this.CardNumberCollection.Add(cardFixed);
					}
				}

				Int32 startCard = dataLocationNextToUse / this.DigitsForCardDivisor;
				if (startCard <= 0)
				{
					dataLocationNextToUse = this.DigitsForCardDivisor + 1;
				}

				Int32 cardPosition = dataLocationNextToUse % this.DigitsForCardDivisor;

				if (cardPosition <= 0)
				{
					dataLocationNextToUse++;
				}
				else if (cardPosition > this.RecordLength)
				{
					dataLocationNextToUse = ((startCard + 1) * this.DigitsForCardDivisor) + 1;
				}
			}

			while (true)
			{
				if (this.CardDataFormat)
				{
					// Card of the current position, compared against each card's number.
					Int16 cardCurrent = (Int16)(dataLocationNextToUse / DigitsForCardDivisor);

					Boolean found = false;
					foreach (CardNumber cardLoop in CardNumberCollection)
					{
						if (cardLoop.CardNumberValue == cardCurrent)
						{
							found = true;
							break;
						}
					}

					if (!found)
					{
						if (workAdded)
						{
							return false;
						}

						CardNumber cardNew = new CardNumber(cardCurrent, CardTypes.Optional);
						CardNumberCollection.Add(cardNew);
						workAdded = true;
					}

					// Column within the card; column 0 belongs to no card, so it is skipped.
					Int32 sameCard = dataLocationNextToUse % DigitsForCardDivisor;
					if (sameCard <= 0)
					{
						dataLocationNextToUse++;
						checkCount = 0;
						continue;
					}

					if (sameCard > this.RecordLength)
					{
						dataLocationNextToUse = ((cardCurrent + 1) * DigitsForCardDivisor) + 1;
						checkCount = 0;
						continue;
					}

					if (!string.IsNullOrEmpty(this.JobName) && this.LocationJob > 0 &&
						sameCard >= this.LocationJob && sameCard < (this.LocationJob + this.JobName.Length))
					{
						dataLocationNextToUse++;
						checkCount = 0;
						continue;
					}

					if (this.WidthSerial > 0 && this.LocationSerial > 0 && sameCard >= this.LocationSerial
						&& sameCard <= this.LocationSerialEnd)
					{
						dataLocationNextToUse++;
						checkCount = 0;
						continue;
					}

					if (this.WidthCard > 0 && this.LocationCard > 0 && sameCard >= this.LocationCard &&
						sameCard < (this.LocationCard + this.WidthCard))
					{
						dataLocationNextToUse++;
						checkCount = 0;
						continue;
					}
				}
				else
				{
					if (!string.IsNullOrEmpty(JobName) && LocationJob > 0 &&
						dataLocationNextToUse >= LocationJob && dataLocationNextToUse < (LocationJob + JobName.Length))
					{
						dataLocationNextToUse++;
						checkCount = 0;
						continue;
					}

					if (WidthSerial > 0 && LocationSerial > 0 &&
						dataLocationNextToUse >= LocationSerial && dataLocationNextToUse <= LocationSerialEnd)
					{
						dataLocationNextToUse++;
						checkCount = 0;
						continue;
					}
				}

				// checkCount counts consecutive free positions; each skip above resets it, so the
				// reported start is always the start of an unbroken run.
				checkCount++;
				if (checkCount == 1)
				{
					dataLocationNext = dataLocationNextToUse;
				}

				if (checkCount >= howMany)
				{
					break;
				}

				dataLocationNextToUse++;
			}

			return true;
		}

		/// <summary>
		/// Pops the last saved state of a part, captures the entry's current state of that part
		/// onto the redo stack, then applies the saved state. The capture must come before
		/// ImplementUndo, or redo would hold the restored value. Response-level parts also set
		/// ResponseThatChanged. Returns the part changed, or Unknown when the stack is empty or any
		/// step throws.
		/// </summary>
		public EntryParts Undo(Entry entry)
		{
			EntryParts ePart = EntryParts.Unknown;
			try
			{
				if (entry.stackForUndo == null || entry.stackForUndo.Count <= 0)
				{
					return ePart;
				}

				// Capture saved change

				UpdateDetails udFromUndo = (UpdateDetails)entry.stackForUndo.Pop();
				if (Entry.EntryPartIsResponseOne(udFromUndo.EntryPart))
				{
					ResponseOne r1 = (ResponseOne)udFromUndo.AsObject;
					((QueVarEntry)entry).ResponseThatChanged = r1.ResponseReal;
				}

				// Add redo item

				if (entry.stackForRedo == null)
				{
					entry.stackForRedo = new Stack<Object>();
				}
				UpdateDetails udToRedoStack = entry.DetailsForUndo(udFromUndo.EntryPart);
				entry.stackForRedo.Push(udToRedoStack);

				// Implement saved change

				ImplementUndo(entry, udFromUndo);

				// All done

				return udFromUndo.EntryPart;
			}
			catch
			{
				;
			}

			return EntryParts.Unknown;
		}

		/// <summary>
		/// Mirror of Undo: the current state is pushed onto the undo stack before the redo state is
		/// applied.
		/// </summary>
		public EntryParts Redo(Entry entry)
		{
			EntryParts ePart = EntryParts.Unknown;
			try
			{
				if (entry.stackForRedo == null || entry.stackForRedo.Count <= 0)
				{
					return ePart;
				}

				// Capture saved change

				UpdateDetails udFromRedo = (UpdateDetails)entry.stackForRedo.Pop();
				if (Entry.EntryPartIsResponseOne(udFromRedo.EntryPart))
				{
					ResponseOne r1 = (ResponseOne)udFromRedo.AsObject;
					((QueVarEntry)entry).ResponseThatChanged = r1.ResponseReal;
				}

				// Add undo item

				if (entry.stackForUndo == null)
				{
					entry.stackForUndo = new Stack<Object>();
				}
				UpdateDetails udToUnDoStack = entry.DetailsForUndo(udFromRedo.EntryPart);
				entry.stackForUndo.Push(udToUnDoStack);

				// Implement saved change

				ImplementUndo(entry, udFromRedo);

				// All Done

				return udFromRedo.EntryPart;
			}
			catch
			{
				;
			}

			return EntryParts.Unknown;
		}

		/// <summary>
		/// Applies one saved state to an entry by part. qve, qe and ve stay null unless the entry
		/// is of that kind, so a part must match the entry type; a mismatch throws and Undo or Redo
		/// swallows it. Restoring a variable's location also sets StoreInData from whether it is
		/// above 0. A restored response list is renumbered and rekeyed, and its locations are
		/// recomputed under Manual treatment.
		/// </summary>
		public void ImplementUndo(Entry entry, UpdateDetails udIn)
		{
			QueVarEntry qve = null;
			QuestionEntry qe = null;
			VariableEntry ve = null;
			if (entry.IsQuestionOrVariable)
			{
				qve = (QueVarEntry)entry;
				if (qve.EntryType == EntryTypes.Question)
				{
					qe = (QuestionEntry)qve;
				}
				if (qve.EntryType == EntryTypes.Variable)
				{
					ve = (VariableEntry)qve;
				}
			}

			switch (udIn.EntryPart)
			{
				case EntryParts.AdditionalText:
					qe.AdditionalTextList = (AdditionalTextCollection)udIn.AsObject;
					break;

				case EntryParts.ArithmeticAndText:
					SyntaxAndText sat = (SyntaxAndText)udIn.AsObject;
					ve.DefinitionArithSyntax = sat.Syntax;
					ve.Text = sat.Text;
					break;

				case EntryParts.ArithmeticDefinition:
					ve.DefinitionArithSyntax = udIn.AsString;
					break;

				case EntryParts.DataLocation:
					entry.DataLocation = udIn.AsInt;
					if (entry.EntryType == EntryTypes.Variable)
					{
						ve.StoreInData = (entry.DataLocation > 0);
					}

					break;

				case EntryParts.DataLocationPlacement:
					entry.DataLocationPlacement = (DataLocationPlacements)udIn.AsObject;
					break;

				case EntryParts.DecimalPlaces:
					qve.DecimalPlaces = (Int32)udIn.AsObject;
					break;

				case EntryParts.EntryValidRange:
					qe.EntryValidRange = (EntryValidRangeBlock)udIn.AsObject;
					break;

				case EntryParts.Execute:
					qe.strProcessRecord = udIn.AsString;
					break;

				case EntryParts.FilterEntryType:
					((FilterEntry)entry).FilterEntryType = (FilterEntryTypes)udIn.AsObject;
					break;

				case EntryParts.FilterDefinition:
					((FilterEntry)entry).DefinitionTestSyntax = udIn.AsString;
					break;

				case EntryParts.FiltersAppliedBlock:
					qve.FiltersApplied = (FiltersAppliedBlock)udIn.AsObject;
					break;

				// Null text clears the base text and drops the whole block when no bases remain;
				// non-null text creates the block when needed.
				case EntryParts.FiltersAppliedText:
					if (udIn.AsString != null)
					{
						if (qve.FiltersApplied == null)
						{
							qve.FiltersApplied = new FiltersAppliedBlock();
						}
						qve.FiltersApplied.BaseText = udIn.AsString;
					}
					else
					{
						if (qve.FiltersApplied != null)
						{
							qve.FiltersApplied.BaseText = null;
							if (qve.FiltersApplied.BaseCount == 0)
							{
								qve.FiltersApplied = null;
							}
						}
					}
					break;

				case EntryParts.InputFlags:
					qve.FlagsInputQV = (InputFlags)udIn.AsObject;
					break;

				case EntryParts.Instruct:
					qe.Instruct = (TextColourBlock)udIn.AsObject;
					break;

				case EntryParts.Name:
					entry.Name = udIn.AsString;
					break;

				case EntryParts.CSVHeader:
					entry.CSVHeader = udIn.AsString;
					break;

				case EntryParts.Picture:
					qe.strPictureFullPath = udIn.AsString;
					break;

				case EntryParts.CodeTo:
					qe.strCodeToEntryName = (string)udIn.AsObject;
					break;

				case EntryParts.PreSelect:
					qe.EntryPreSelect = (EntryPreSelectBlock)udIn.AsObject;
					break;

				case EntryParts.ResponseOneDefinition:
				case EntryParts.ResponseOneFilter:
				case EntryParts.ResponseOneLocation:
				case EntryParts.ResponseOneRouting:
				case EntryParts.ResponseOneSettings:
				case EntryParts.ResponseOneScore:
				case EntryParts.ResponseOneSyntaxAndText:
				case EntryParts.ResponseOneText:
					// The saved clone is copied into the live response found by reference, so
					// other holders of that response see the restored values; the method returns
					// as soon as it is found.
					ResponseOne r1 = (ResponseOne)udIn.AsObject;
					if (r1 != null && qve.ResponseList != null)
					{
						foreach (Response rLoop in qve.ResponseList)
						{
							if (ReferenceEquals(rLoop, r1.ResponseReal))
							{
								r1.ResponseClone.CopyResponseTo(rLoop);
								if (r1.ResponseClone.EntryType == EntryTypes.Question)
								{
									((QuestionResponse)r1.ResponseClone).CopyQuestionResponseTo((QuestionResponse)rLoop);
								}
								else if (r1.ResponseClone.EntryType == EntryTypes.Variable)
								{
									((VariableResponse)r1.ResponseClone).CopyVariableResponseTo((VariableResponse)rLoop);
								}
								qve.ResponseThatChanged = rLoop;
								return;
							}
						}
					}
					break;

				case EntryParts.ResponseList:
					qve.ResponseList = (ResponseCollection)udIn.AsObject;
					qve.AllocateResponseNumbers();
					if (qve.EntryType == EntryTypes.Question)
					{
						qe.AllocateResponseKeys(this.UseAllDigits);
						if (this.DataLocationTreatment == DataLocationTreatments.Manual)
						{
							AllocateResponseLocations(qe);
						}
					}
					break;

				case EntryParts.AnswerType:
					entry.AnswerType = (AnswerType)udIn.AsObject;
					break;

				case EntryParts.Routing:
					qe.RoutingAfter = (RoutingAfterBlock)udIn.AsObject;
					break;

				case EntryParts.Sizes:
					qve.EntrySizes = (EntrySizesBlock)udIn.AsObject;
					break;

				case EntryParts.SyntaxAndText:
					SyntaxAndText satToPlace = (SyntaxAndText)udIn.AsObject;
					((FilterEntry)entry).DefinitionTestSyntax = satToPlace.Syntax;
					entry.Text = satToPlace.Text;
					break;

				case EntryParts.Text:
					entry.Text = udIn.AsString;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// True when each item resolves to the position right after the previous one, e.g. 4, 5, 6;
		/// 4 then 6 gives false. Empty lists give true, an item that resolves to 0 skips the check
		/// for the next item, and any exception gives false.
		/// </summary>
		public Boolean AreInfoConsectiveEntries(EntryListInfoCollection elic)
		{
			try
			{
				Int32 lastBase1 = 0;
				foreach (EntryListInfo eleLoop in elic)
				{
					Int32 base1 = EntryFindEntryOrNameBase1(eleLoop.EntryGet, eleLoop.LastKnownBase1);
					if (lastBase1 > 0)
					{
						if (base1 != (lastBase1 + 1))
						{
							return false;
						}
					}
					lastBase1 = base1;
				}

				return true;
			}
			catch
			{
				;
			}

			return false;
		}

		#endregion
	}
	#endregion ProjectDetails Class
}
