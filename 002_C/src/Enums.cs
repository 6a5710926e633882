using System;
using System.ServiceModel;

namespace VeldaTro.Britenix.Portable.Library {

    /// <summary>
    /// List of AdditionalTexts text types.
    /// </summary>
    /// <remarks>Unknown, DataEntry, PaperAfter, PaperBefore</remarks>
    public enum AdditionalTexts {
        /// <summary>
        /// Unknown is 0 and is the value of an unset AdditionalTexts.
        /// </summary>
        Unknown,
        DataEntry,
        PaperAfter,
        PaperBefore
    }

    /// <summary>
    /// Flags for items in the Analysis window that are changed from the Edit Settings window.
    /// </summary>
    [Flags]
    public enum AnalysisFlags {
        /// <summary>
        /// The values are powers of two so both settings can be held at once: ZeroSuppress |
        /// PercentCumulative is 3. There is no zero member, so a default value of 0 means neither
        /// setting is on.
        /// </summary>
        ZeroSuppress = 1,
        PercentCumulative = 2
    }

    /// <summary>
    /// Identifiers for the type of responses to a question.
    /// </summary>
    /// <remarks>Unknown, Single, Multi, Integer, Float, Character, Date, Time, Verbatim, None</remarks>
    public enum AnswerType : short {
        /// <summary>
        /// The underlying type is short, so every value must fit in -32768 to 32767. The default
        /// value 0 is Unknown.
        /// </summary>
        Unknown,
        Single,
        Multi,
        Integer,
        Float,
        Character,
        Date,
        Time,
        Verbatim,
        /// <summary>
        /// None is a named answer type with value 9, not the default, so an unset AnswerType is
        /// Unknown.
        /// </summary>
        None,
        /// <summary>
        /// SpecialEntry has value 10 as the last member. Any member inserted before it changes its
        /// number.
        /// </summary>
        SpecialEntry
    }

    /// <summary>
    /// Identifiers for arithmetic operation type.
    /// </summary>
    /// <remarks>Nothing, Plus, Minus, Times, Divide</remarks>
    public enum ArithOps : short {
        /// <summary>
        /// Nothing is 0, so an unset operation is Nothing rather than Plus.
        /// </summary>
        Nothing,
        Plus,
        Minus,
        Times,
        Divide
    }

    /// <summary>
    /// Status levels for each command line.
    /// </summary>
    /// <remarks>NotNeeded, NotStarted, Running, Finished, Failed</remarks>
    public enum CLStepStatus {
        /// <summary>
        /// NotNeeded is 0, so a step left unset counts as not needed rather than not started.
        /// </summary>
        NotNeeded,
        NotStarted,
        Running,
        Finished,
        Failed
    }

    /// <summary>
    /// Status levels for command line window.
    /// </summary>
    public enum CLWindowStatus {
        /// <summary>
        /// Resting is 0 and is the state of a window whose status was never set.
        /// </summary>
        Resting,
        Running,
        Finished,
        Failed
    };

    /// <summary>
    /// List of phases of CSV data file contents analysis.
    /// </summary>
    /// <remarks>NoData, Preparing, LoadFile, Partial, Ready</remarks>
    public enum CSVDataProgress {
        /// <summary>
        /// Phases are numbered 0 to 4 in declaration order, so NoData is also the default.
        /// </summary>
        NoData,
        Preparing,
        LoadFile,
        Partial,
        Ready
    }

    /// <summary>
    /// Identifiers of known CSV file types.
    /// </summary>
    public enum CSVFileType {
        /// <summary>
        /// Unknown is 0, so an unset file type reads as Unknown rather than CSV.
        /// </summary>
        Unknown,
        qpsmrdaView,
        FromString,
        CSV,
        qpsmrda,
        XML,
        tripleS,
        Excel8,
        Excel12
    }

    /// <summary>
    /// List of ways in which data can be saved.
    /// </summary>
    /// <remarks>Unknown, OriginalFile, NewFile, Clipboard, InputStart</remarks>
    public enum CSVSaveType {
        Unknown,
        OriginalFile,
        NewFile,
        Clipboard,
        InputStart
    }

    /// <summary>
    /// Identifiers for card types.
    /// </summary>
    /// <remarks>Unknown, Fixed, Optional</remarks>
    public enum CardTypes {
        Unknown,
        Fixed,
        Optional
    }

    /// <summary>
    /// A list of the possible states of a showned sample entry for CATI use.
    /// </summary>
    /// <remarks>Unknown, Live, Contacted, Failed</remarks>
    public enum CatiSampleStatus {
        Unknown,
        Live,
        Contacted,
        Failed
    }

    /// <summary>
    /// A list of the verious states of an entry update.
    /// </summary>
    public enum ChangeInfoTypes {
        Unknown,
        PasteOK,
        PasteProgram,
        PasteDuplicate,
        ReferenceOK,
        ReferenceFaulty,
        ReferenceRemove
    }

    /// <summary>
    /// Identifiers for the type of contents of a data column.
    /// </summary>
    /// <remarks>Unknown, Value, Text, DateTime</remarks>
    public enum ColumnDataType {
        Unknown,
        Value,
        Text,
        DateTime
    }

    /// <summary>
    /// List of phases to data analysis for activities like edit checks and locations.
    /// </summary>
    /// <remarks>NoData, Empty, Preparing, Checking, Partial, Ready</remarks>
    public enum DataCheckProgress {
        /// <summary>
        /// Phases are numbered 0 to 5 in declaration order, so NoData is also the default.
        /// </summary>
        NoData,
        Empty,
        Preparing,
        Checking,
        Partial,
        Ready
    }

    /// <summary>
    /// Data in CSVDataEngine is arranged accordingly to the fixed columns listed below, followed bu one column for each entry.
    /// </summary>
    /// <remarks>NotUsed - 1, ColumnFile, ColumnSerial, ColumnSequence, ColumnSelected, ColumnInput, ReservedDataColumns</remarks>
    public enum DataConstants {
        /// <summary>
        /// NotUsed is -1 so it can never equal a real column index, all of which are zero or above.
        /// </summary>
        NotUsed = -1,
        /// <summary>
        /// The fixed columns must keep these values and this order, because every entry column
        /// index is counted from ReservedDataColumns.
        /// </summary>
        ColumnFile = 0,
        ColumnSerial = 1,
        ColumnSequence = 2,
        ColumnSelected = 3,
        ColumnInput = 4,
        /// <summary>
        /// ReservedDataColumns equals the number of fixed columns (0 to 4), so entry columns start
        /// at index 5. The entry at zero-based position n sits at column 5 + n, so the third entry
        /// (n = 2) is column 7. A new fixed column must come before this member and raise its value
        /// by one.
        /// </summary>
        ReservedDataColumns = 5        // move over last one + 1
    }

    /// <summary>
    /// Identifiers to be used when extracting info from an entry object, when we want to know what type(s) of contents.
    /// </summary>
    /// <remarks>Unknown, ResponsesOnly, TextsOnly</remarks>
    public enum DataCountType {
        Unknown,
        ResponsesOnly,
        TextsOnly
    }

    /// <summary>
    /// Flags to indicate which type of checks failed on a single response during data input.
    /// </summary>
    [Flags]
    public enum DataEditChecks : int {
        /// <summary>
        /// None is 0 and matches only when no other bit is set. HasFlag(None) is true for every
        /// value, so test for it with equality instead.
        /// </summary>
        None = 0,                               // No checks failed
        /// <summary>
        /// Clean is a bit of its own, so "no checks failed" (0) and "no invalid responses detected"
        /// (1) are different values.
        /// </summary>
        Clean = 1,                              // No invalid responses detected
        Hold = 2,                               // A HOLD was entered
        Empty = 16,                             // blank rejected                           
        EmptyWithReject = 32,                   // blank rejected after HOLD                                      
        NotEmpty = 64,                          // Not blank when it should have been
        /// <summary>
        /// Every member is a single power of two, so failures combine with bitwise OR: Hold |
        /// ResponseOutOfRange gives 2 + 512 = 514. Values such as 4, 8, 128, 256 and 16384 have no
        /// name here. A new flag needs an unused power of two so the tests stay apart.
        /// </summary>
        ResponseOutOfRange = 512,               // Out of range response
        ResponseInvalid = 1024,                 // Invalid response / entry
        ResponseFiltered = 2048,                // Response Filtered
        ResponseRefused = 4096,                 // Response refusal
        ResponseUnallocated = 8192,             // Response unallocated
        ResponseSingleOnly = 32768,             // For Multi questions, not allocated
        ResponseRefusedAsInvalid = 65536,       // Invalid because given - UserDataInputEdit()
        ResponseUnallocatedAsInvalid = 131072,  // Invalid because given - UserDataInputEdit()
        /// <summary>
        /// ValueOutOfRange is 2 to the power 20, the highest bit used, and it fits well inside int.
        /// </summary>
        ValueOutOfRange = 1048576               // value out of range
    }

    /// <summary>
    /// Identifiers for the type of contents of a data column.
    /// </summary>
    /// <remarks>None, ResponseNumbers, Integers, Doubles, Strings, DateTimes</remarks>
    public enum DataInfoListType {
        /// <summary>
        /// None is 0, so an unset value names no content type.
        /// </summary>
        None,
        ResponseNumbers,
        Integers,
        Doubles,
        Strings,
        DateTimes
    }

    /// <summary>
    /// Specifies the types of data input modes.
    /// </summary>
    /// <remarks>Unknown, Input, Verify, Update, Managed</remarks>
    public enum DataInputMode {
        Unknown,
        Input,
        Verify,
        Update,
        Managed
    }

    /// <summary>
    /// Specifies the types of data input instruments.
    /// </summary>
    /// <remarks>Unknown, Paper, CAPI</remarks>
    public enum DataInputType {
        Unknown,
        Paper,
        CAPI
    }

    /// <summary>
    /// Specifies the location of input data files.
    /// </summary>
    /// <remarks>Unknown, Central, Sample, Local, FTP, FromView</remarks>
    public enum DataInputWhereTo {
        Unknown,
        Central,
        Sample,
        Local,
        FTP,
        FromView
    }

    /// <summary>
    /// Identifiers for the type of data location, special ones only, for XML output.
    /// </summary>
    public enum DataLocInfoSpecials {
        Unknown,
        JobNumber,
        SerialNumber,
        CardNumber,
        Entry
    }

    /// <summary>
    /// Identifiers for location placement.
    /// </summary>
    /// <remarks>Normal, Beginning, End</remarks>
    public enum DataLocationPlacements : short {
        /// <summary>
        /// Normal is 0 and is the placement an unset value gives. The short underlying type limits
        /// values to 32767.
        /// </summary>
        Normal,
        Beginning,
        End
    }

    /// <summary>
    /// Identifiers for location handling during sorting and space allocation.
    /// </summary>
    public enum DataLocationTreatments : short {

        /// <summary>
        /// Responsibility for setting values are with the software component performing the sorting and space allocation.
        /// </summary>
        Automatic,

        /// <summary>
        /// Responsibility for setting values are with the user of the software component performing the sorting and space allocation.
        /// </summary>
        Manual,

        /// <summary>
        /// Values should not be adjusted during space allocation.
        /// </summary>
        Frozen
    }

    /// <summary>
    /// Identifiers for the type of message in a log item.
    /// </summary>
    public enum DataLogItemTypes {
        /// <summary>
        /// Members are numbered one after another across the Information, Warning, Error and Abort
        /// groups, and blank lines do not break the count. InformationRowUnused is 3, and adding a
        /// member to an earlier group shifts every later value.
        /// </summary>
        None,
        Debug,
        /// <summary>
        /// Unknown is 2 here, not 0, so a default or unset value reads as None rather than Unknown.
        /// </summary>
        Unknown,

        InformationRowUnused,
        InformationRowUsedTwicePlus,

        WarningFileIsUnicode,
        WarningRecordLocked,

        ErrorUserCancelled,
        ErrorRawException,
        ErrorRawRead,
        ErrorRawWrite,
        ErrorEntryNotFound,
        ErrorEntryNotValid,
        ErrorNotReferenced,
        ErrorFaulty,
        ErrorHold,
        ErrorEmpty,
        ErrorNotEmpty,
        ErrorTooManyDigits,
        ErrorTooManyCharacters,
        ErrorResponseOutOfRange,
        ErrorResponseInvalid,
        ErrorResponseFiltered,
        ErrorResponseRefused,
        ErrorResponseUnallocated,
        ErrorResponseMulti,
        ErrorResponseSingleOnly,
        ErrorResponseTooMany,
        ErrorValueOutOfRange,
        ErrorDuplicateSerial,
        ErrorDuplicateMatch,
        AbortProjectChanged
    }

    /// <summary>
    /// Identifiers for the log message level.
    /// </summary>
    /// <remarks>None, Information, Warning, Error, Abort</remarks>
    public enum DataLogLevels : short {
        /// <summary>
        /// Values rise in declaration order from None (0) to Abort (4), so Error &gt; Warning
        /// holds. Inserting a member out of severity order would change any comparison against a
        /// level.
        /// </summary>
        None,
        Information,
        Warning,
        Error,
        Abort
    }

    /// <summary>
    /// Identifies the type of data we require.
    /// </summary>
    /// <remarks>Both, StringOnly, BinaryOnly</remarks>
    public enum DataNeeded : short {
        /// <summary>
        /// Both is 0, so an unset DataNeeded asks for both string and binary data.
        /// </summary>
        Both,
        StringOnly,
        BinaryOnly
    }

    /// <summary>
    /// Identifiers for the activities used when identifying entries not referenced.
    /// </summary>
    /// <remarks>DoNotCheck, CountOnly, CountAndList</remarks>
    public enum DataNotReferenced {
        /// <summary>
        /// DoNotCheck is 0, so by default the check is skipped.
        /// </summary>
        DoNotCheck,
        CountOnly,
        CountAndList
    }

    /// <summary>
    /// Identifies the type of file format requested from file open.
    /// </summary>
    public enum DataReadFileSubType {
        /// <summary>
        /// Unknown is 0 and is the subtype an unset value gives. The other member names are written
        /// in lower case.
        /// </summary>
        Unknown,
        asc,
        uni,
        cba,
        cbe,
        csi,
        qpsmrda,
        csv,
        txt,
        xml,
        xls,
        xlsx,
        xlsm,
        qrfx,
        qrf
    }

    /// <summary>
    /// List of progress levels when loading data.
    /// </summary>
    /// <remarks>NoData, Preparing, Extracting, CSVColumns, CSVContent, CSVData, EmptyFile, Partial, Ready</remarks>
    public enum DataReadProgress {
        /// <summary>
        /// Phases are numbered 0 to 8 in declaration order, and a phase inserted in the middle
        /// renumbers all later ones.
        /// </summary>
        NoData,
        Preparing,
        Extracting,
        CSVColumns,
        CSVContent,
        CSVData,
        EmptyFile,
        Partial,
        Ready
    }

    /// <summary>
    /// Identifies what activity is required during file open.
    /// </summary>
    /// <remarks>UserToOpen, UserToOpenFromCheck, ReadNamedFile, ReadAgainRaw, ReadAgainLoad, ReadAgainCheck, ReadAgainWhole, ReadAgainVerbatim</remarks>
    public enum DataReadRequest {
        /// <summary>
        /// UserToOpen is 0 and is the request an unset value gives.
        /// </summary>
        UserToOpen,
        UserToOpenFromCheck,
        ReadNamedFile,
        ReadAgainRaw,
        ReadAgainLoad,
        ReadAgainCheck,
        ReadAgainWhole,
        ReadAgainVerbatim
    }

    /// <summary>
    /// List of statii of current settings.
    /// </summary>
    /// <remarks>Unknown, Prepared, New, Dying, Dead, Empty, Partial, Available</remarks>
    public enum DataReadStatus {
        Unknown,
        Prepared,
        New,
        Dying,
        Dead,
        Empty,
        Partial,
        Available
    }

    /// <summary>
    /// Specifies the reason for a call to refresh the data table.
    /// </summary>
    /// <remarks>RefreshData, ConvertData, BuildSample, RefreshSample</remarks>
    public enum DataRefreshReason {
        /// <summary>
        /// RefreshData is 0 and is the reason an unset value gives.
        /// </summary>
        RefreshData,
        ConvertData,
        BuildSample,
        RefreshSample
    }

    /// <summary>
    /// Specifies which type of data to return via the DataTable.
    /// </summary>
    /// <remarks>All, ColumnSelectedOnly, NotColumnSelectedOnly</remarks>
    public enum DataSelected {
        /// <summary>
        /// All is 0, so an unset DataSelected asks for all data.
        /// </summary>
        All,                    // all data is required
        ColumnSelectedOnly,     // only the data where column is selected to be true
        NotColumnSelectedOnly   // only the data where column is not selected to be true
    }

    /// <summary>
    /// Identifiers for the session type, when the data comes from a file of a certain format and we want to know which session.
    /// Identifiers for session type of qpsmrda XML files.
    /// </summary>
    /// <remarks>NotSession, ZZZSEQ, ZZZRAN, ZZZUNS, ZZZDTS, ZZZTMS, ZZZCNS</remarks>
    public enum DataSessionType {
        NotSession,
        ZZZSEQ,
        ZZZRAN,
        ZZZUNS,
        ZZZDTS,
        ZZZTMS,
        ZZZCNS
    }

    /// <summary>
    /// Identifies which subset of columns to be supplied during data table output.
    /// </summary>
    /// <remarks>WholeFile, OnlyWithLocations, SelectedOnly, NotSelectedOnly</remarks>
    public enum DataTableOutputScope {
        /// <summary>
        /// WholeFile is 0 and is the scope an unset value gives.
        /// </summary>
        WholeFile,
        OnlyWithLocations,
        SelectedOnly,
        NotSelectedOnly
    }

    /// <summary>
    /// Identifiers for the possible states of data in a column, apart from those where the value is good and usable.
    /// </summary>
    /// <remarks>Unknown, Faulty, OutOfRange, Blank, Good</remarks>
    public enum DataValueTypes : short {
        /// <summary>
        /// Good is last at 4, and Unknown (0) is the value an unset state gives.
        /// </summary>
        Unknown,
        Faulty,
        OutOfRange,
        Blank,
        Good
    }

    /// <summary>
    /// Identifiers for the type of element in an arithmetic definition.
    /// </summary>
    public enum DefArithTypes : short {
        Unknown,
        ControlClose,
        ControlDivide,
        ControlMinus,
        ControlOpen,
        ControlPlus,
        ControlTimes,
        ValueConstant,
        ValueEntry,
        FunctionCount,
        FunctionScore,
        FunctionMin,
        FunctionMax
    }

    /// <summary>
    /// States a definition can be in.
    /// </summary>
    /// <remarks>NotChecked, Faulty, SyntaxOK, RefsOK, AllOK</remarks>
    public enum DefStatus : short {
        /// <summary>
        /// Values rise from NotChecked (0) to AllOK (4). Reordering the members changes the result
        /// of any relational comparison between states.
        /// </summary>
        NotChecked,
        Faulty,
        SyntaxOK,
        RefsOK,
        AllOK
    }

    /// <summary>
    /// Identifiers for the possible test types, at all levels.
    /// Identifiers for definition groups, for a question or variable.
    /// When we know group but instead we need the entity.
    /// </summary>
    public enum DefTestTypes : short {
        /// <summary>
        /// The values run on across the blank-line groups, so Empty is 10 and CompareLessThan is
        /// 20. The short underlying type limits them to 32767.
        /// </summary>
        Unknown,
        ControlSpecialFalse,

        ControlSpecialReject, // words or negative numbers
        ControlSpecialTrue,

        ControlAnd,
        ControlClose,
        ControlNotClose,
        ControlNotOpen,
        ControlOpen,
        ControlOr,

        Empty,

        MultiCoded,
        SingleCoded,

        NotValid,
        OneValue,

        GreaterThan,
        LessThan,
        Range,

        CompareEqualTo,
        CompareGreaterThan,
        CompareLessThan
    }

    /// <summary>
    /// Identifiers for what items to compare in a count / score distinction.
    /// </summary>
    public enum DistinctionCompareType {
        Unknown,
        Response,
        MeanScore,
        MeanValue
    }

    /// <summary>
    /// Identifies the type of items being dragged.
    /// </summary>
    /// <remarks>NotDragging, Entry, EntryCollection</remarks>
    public enum DraggingType {
        /// <summary>
        /// NotDragging is 0, so an unset value means nothing is being dragged.
        /// </summary>
        NotDragging,
        Entry,
        EntryCollection
    }

    /// <summary>
    /// Identifiers for actions needed when rejecting the value for the last entry in an interview.
    /// </summary>
    /// <remarks>NoAction, GoToEntry, NextRecord, CloseInput</remarks>
    public enum EndOfRecordResult {
        /// <summary>
        /// NoAction is 0, so an unset result asks for no action.
        /// </summary>
        NoAction,
        GoToEntry,
        NextRecord,
        CloseInput
    }

    /// <summary>
    /// Identifiers for the fault type.
    /// </summary>
    /// <remarks>Unknown, Information, Warning, Error</remarks>
    public enum EntryLogFaultTypes : short {
        /// <summary>
        /// Values rise from Unknown (0) to Error (3), and the short underlying type limits them to
        /// 32767.
        /// </summary>
        Unknown,
        Information,
        Warning,
        Error
    }

    /// <summary>
    /// Identifiers for the parts of an entry definition.
    /// </summary>
    /// <remarks>Unknown, AdditionalText, AnswerType, ArithmeticAndText, ArithmeticDefinition, CodeTo, DataLocation, DataLocationPlacement, DecimalPlaces, EntryValidRange, Execute, FilterDefinition, FilterEntryType, FiltersAppliedBlock, FiltersAppliedText, InputFlags, Instruct, Name, CSVHeader, Picture, PreSelect, ResponseList, ResponseOneDefinition, ResponseOneFilter, ResponseOneLocation, ResponseOneRouting, ResponseOneSettings, ResponseOneScore, ResponseOneSyntaxAndText, ResponseOneText, Routing, Settings, Sizes, SyntaxAndText, Text</remarks>
    public enum EntryParts : short {
        /// <summary>
        /// Members take the values 0 to 34 in declaration order, with Text at 34. Inserting a
        /// member renumbers everything after it.
        /// </summary>
        Unknown,

        AdditionalText,         // Question, Table, Program
        AnswerType,             // Question
        ArithmeticAndText,      // Variable
        ArithmeticDefinition,   // Variable
        CodeTo,                 // some Delegates
        DataLocation,           // Question, Variable
        DataLocationPlacement,  // Question, Variable
        DecimalPlaces,          // Question, Variable
        EntryValidRange,        // Question, Variable
        Execute,
        FilterDefinition,       // Filter, Grid, Program, Question, Table
        FilterEntryType,        // Filter, Grid, Program, Question, Table
        FiltersAppliedBlock,    // Question, Variable
        FiltersAppliedText,     // Question, Variable
        InputFlags,             // Question
        Instruct,               // Question, Table, Program
        Name,                   // All
        CSVHeader,
        Picture,                // Question
        PreSelect,              // Question
        ResponseList,           // Question, Variable
        ResponseOneDefinition,  // Question, Variable
        ResponseOneFilter,      // Question, Variable
        ResponseOneLocation,    // Question, Variable
        ResponseOneRouting,     // Question
        ResponseOneSettings,    // Question, Variable
        ResponseOneScore,       // Question, Variable
        ResponseOneSyntaxAndText,   // Question, Variable
        ResponseOneText,        // Question, Variable
        Routing,                // Question
        Settings,               // Question
        Sizes,                  // Filter, Program, Question, Table                     
        SyntaxAndText,          // Table
        Text                    // Question, Variable
    }

    /// <summary>
    /// Identifiers for the type of entry reference.
    /// </summary>
    /// <remarks>None, NeededForDirect, NeededForIndirect, RefersToDirect, RefersToIndirect</remarks>
    public enum EntryReferenceTypes {
        /// <summary>
        /// None is 0, so an unset value means no reference.
        /// </summary>
        None,
        NeededForDirect,
        NeededForIndirect,
        RefersToDirect,
        RefersToIndirect
    }

    /// <summary>
    /// Identifies what selected action should be used on a collection of entries, when performing a list when not advanced.
    /// </summary>
    /// <remarks>Only, Add, Deselect, AllBut</remarks>
    public enum EntrySelectActions {
        /// <summary>
        /// Only is 0 and is the action an unset value gives.
        /// </summary>
        Only,
        Add,
        Deselect,
        AllBut
    }

    /// <summary>
    /// List of ways to identify an entry by its type.
    /// </summary>
    /// <remarks>Unknown, Filter, GridIn, Program, Question, Syntax, Table, Variable</remarks>
    public enum EntryTypes : short {
        /// <summary>
        /// Unknown is 0, and the short underlying type limits values to 32767.
        /// </summary>
        Unknown,
        Filter,
        GridIn,
        Program,
        Question,
        Syntax,
        Table,
        Variable
    }

    /// <summary>
    /// Images to use for various entities and events.
    /// </summary>
    /// <remarks>Unknown, Filter, Grid, Program, Question, Syntax, Table, Variable, BegOfList, FilterHold, ProgramBegin, ProgramEnd, ResponseMulti, ResponseSingle, Supplemental, Refuse, Global, Constant, Arith, Special, Logic, Serial, AnswerTypeSingle, AnswerTypeMulti, AnswerTypeInteger, AnswerTypeFloat, AnswerTypeCharacter, AnswerTypeVerbatim, AnswerTypeDate, AnswerTypeTime, AnswerTypeNone, ListUp, ListDown, ResponseMultiSelected, ResponseSingleSelected, SupplementalSelected</remarks>
    public enum EntryTypeImage {
        /// <summary>
        /// The numbers are explicit, so adding or moving a member does not renumber the others.
        /// Some numbers, such as 10, 13, 18, 19, 25, 36 and 37, have no member. Casting one of them
        /// gives an unnamed value that matches no member.
        /// </summary>
        Unknown = 0,
        Filter = 1,
        Grid = 2,
        Program = 3,
        Question = 4,
        Syntax = 5,
        Table = 6,
        Variable = 7,
        BegOfList = 8,
        FilterHold = 9,
        ProgramBegin = 11,
        ProgramEnd = 12,
        ResponseMulti = 14,
        ResponseSingle = 15,
        Supplemental = 16,
        Refuse = 17,
        Global = 20,
        Constant = 21,
        Arith = 22,
        Special = 23,
        Logic = 24,
        Serial = 26,
        AnswerTypeSingle = 27,
        AnswerTypeMulti = 28,
        AnswerTypeInteger = 29,
        AnswerTypeFloat = 30,
        AnswerTypeCharacter = 31,
        AnswerTypeVerbatim = 32,
        AnswerTypeDate = 33,
        AnswerTypeTime = 34,
        AnswerTypeNone = 35,
        ListUp = 38,
        ListDown = 39,
        ResponseMultiSelected = 40,
        ResponseSingleSelected = 41,
        SupplementalSelected = 42
    }

    /// <summary>
    /// Notification that an entry has changed.
    /// </summary>
    public delegate void EventHandlerEntryChanged(object sender, EventArgsEntryChanged e);

    /// <summary>
    /// Notification from the Filter window to the Main window that the filter is changed but not applied.
    /// </summary>
    public delegate void EventHandlerFilterHasChanged(object sender, System.EventArgs e);

    // Functions defined in the Filter parent process, connected to the Edit Filter control.
    /// <summary>
    /// Notification from the Edit Filter window that the user wants to see the log.
    /// </summary>
    public delegate void EventHandlerFilterShowLog(object sender, System.EventArgs e);

    /// <summary>
    /// Notification that a filter has been updated.
    /// </summary>
    public delegate void EventHandlerFilterUpdated(object sender, EventArgsFilterUpdated eaFilterUpdated);

    // Functions defined in the Input Window parent process, connected to the Interview control.
    /// <summary>
    /// Notification from the Input Window that the Interview is complete.
    /// </summary>
    public delegate void EventHandlerInputCloseInterview(object sender, EventArgsInt e);
    /// <summary>
    /// Notification from the Input Window that an Entry is now Complete.
    /// </summary>
    public delegate void EventHandlerInputCompletedEntry(object sender, EventArgsComplete e);
    /// <summary>
    /// Notification from the Input Window that there is a follow on Entry Value.
    /// </summary>
    public delegate void EventHandlerInputNewValue(object sender, EventArgsInt e);
    /// <summary>
    /// A keypress change has occurred in the Input Window window.
    /// </summary>
    public delegate void EventHandlerInputNumlock(object sender, System.Windows.Input.KeyEventArgs e);
    /// <summary>
    /// Notification from the Input Window that an Error has occurred.
    /// </summary>
    public delegate void EventHandlerInputShowError(object sender, EventArgsString e);
    /// <summary>
    /// Notification from the Input Window that a longer or different Entry Text should be displayed.
    /// </summary>
    public delegate void EventHandlerInputShowText(object sender, EventArgsString e);
    /// <summary>
    /// Notification from the Input Window that the Entry has been skipped.
    /// </summary>
    public delegate void EventHandlerInputSkipEntry(object sender);
    /// <summary>
    /// Notification from the Input Window that an up or down key has been pressed.
    /// </summary>
    public delegate void EventHandlerInputUpDown(object sender, System.Windows.Input.KeyEventArgs e);

    // Functions defined in the Main Window parent process, connected to the Ruler control.
    /// <summary>
    /// Notification from the Ruler that the next response is selected.
    /// </summary>
    public delegate void EventHandlerNextResponse(object sender, System.EventArgs e);
    /// <summary>
    /// Notification from the Ruler that the previous response is selected.
    /// </summary>
    public delegate void EventHandlerPreviousResponse(object sender, System.EventArgs e);
    /// <summary>
    /// Notification from the Ruler that the selection has changed.
    /// </summary>
    public delegate void EventHandlerSelectedChanged(object sender, System.EventArgs e);

    /// <summary>
    /// Identifiers for various export situations.
    /// </summary>
    /// <remarks>ReadableOpenXML, PortableOpenXML, ReadableCSV, PortableCSV, 
    /// ReadableTXT, PortableTXT, DataListingCSV, DataListingOpenXML, DataListing, Spreadsheet, Classic</remarks>
    public enum ExportOverall {
        /// <summary>
        /// There is no Unknown member, so an unset ExportOverall has the value 0 and reads as
        /// ReadableOpenXML.
        /// </summary>
        ReadableOpenXML,
        PortableOpenXML,
        ReadableCSV,
        PortableCSV,
        ReadableTXT,
        PortableTXT,
        DataListingCSV,
        DataListingOpenXML,
        DataListing,
        Spreadsheet,
        Classic
    }

    /// <summary>
    /// Identifiers for various ways to handle exporting multiple responses.
    /// </summary>
    public enum ExportMultiType {
        Unknown,
        SingleColumn,
        ColumnForEvery,
        Spreadfield
    }

    /// <summary>
    /// Identifiers for way to convert a qpsmrd project to SPSS or another survey program.
    /// </summary>
    public enum ExportToType {
        Unknown,
        SPSS,
        TripleS,
        MultiToSingle
    }

    /// <summary>
    /// Identifies what content is supplied in a file.
    /// </summary>
    /// <remarks>Unknown, Main, Partial, Sample</remarks>
    public enum FileContentType {
        Unknown,

        /// <summary>
        /// The blank line does not affect numbering: Main is 1, Partial 2 and Sample 3.
        /// </summary>
        Main,
        Partial,
        Sample
    }

    /// <summary>
    /// Identifies which tables have been found in use of a file in use.
    /// </summary>
    /// <remarks>Unknown, UsingQTF, DummyQTF</remarks>
    public enum FileTypeInUseTables {
        Unknown,
        UsingQTF,
        DummyQTF
    }

    /// <summary>
    /// Identifies the type of file format in use.
    /// </summary>
    /// <remarks>Unknown, StandardQDF, UnicodeQDF, QPSMRproject, QPSMRinput</remarks>
    public enum FileTypeInUse {
        Unknown,
        StandardQDF,            // asc / qdf
        UnicodeQDF,             // uni

        QPSMRproject,           // cbe
        QPSMRinput              // cba
    }

    /// <summary>
    /// Identifier for the type of input or output filter.
    /// </summary>
    public enum FilterEntryTypes : short {
        Unknown,
        Filter,
        Hold
    }

    /// <summary>
    /// Identifiers for the two types of filtering by selection preparation.
    /// </summary>
    /// <remarks>Overall, SampleA, SampleB</remarks>
    public enum FilterOrDistinction {
        /// <summary>
        /// Overall is 0 and is the choice an unset value gives.
        /// </summary>
        Overall,        // from a < number> - OR -
        SampleA,        // from a < distinction>
        SampleB         // from a < distinction>
    }

    /// <summary>
    /// Specifies which type of entities to be returned from a selection.
    /// </summary>
    public enum FilterTypes : short {
        /// <summary>
        /// Unknown is 0, and the short underlying type limits values to 32767.
        /// </summary>
        Unknown,
        WholeEntry,
        NotWholeEntry,
        Responses,
        NotResponses,
        OneResponse
    }

    /// <summary>
    /// Identifiers for why a filter change has occurred.
    /// </summary>
    public enum FilterWhatChanged : short {
        /// <summary>
        /// Unknown is 0 and is the reason an unset value gives.
        /// </summary>
        Unknown,
        Definition,
        Text,
        SyntaxAndText
    }
}
