/*
 * Supplies error-message texts as read-only static string properties on the partial AllTexts
 * class, each fetched by name from ResourceManager for resourceCulture. Every property works the
 * same way: its getter passes a key literal equal to its own name to ResourceManager.GetString,
 * along with resourceCulture, and returns whatever comes back. The getters do no caching,
 * formatting or defaulting of their own. The texts therefore change with the resources and with
 * resourceCulture, not with this code. The getters share only those two members, need no call
 * order, and any one can be read at any time.
 */
namespace VeldaTro.Britenix.Portable.Library {
    public partial class AllTexts {

        /// <summary>
        /// Entry texts. Each getter here calls ResourceManager.GetString with a literal equal to
        /// the property's own name and returns the result unchanged, so the key literal, not the
        /// property name, is what binds the text. If the literal is edited to a name absent from
        /// the resources, GetString returns null instead of throwing, and the fault shows only
        /// where the text is used.
        /// </summary>
        public static string ERR_Entry_Group {
            get {
                // The lookup runs on every read, with no caching in this getter, so the text
                // reflects resourceCulture as it is at the moment of the call; changing that
                // culture between two reads of the same property can give two different strings.
                return ResourceManager.GetString("ERR_Entry_Group", resourceCulture);
            }
        }

        public static string ERR_Entry_Ignored {
            get {
                return ResourceManager.GetString("ERR_Entry_Ignored", resourceCulture);
            }
        }

        public static string ERR_Entry_Incomplete {
            get {
                return ResourceManager.GetString("ERR_Entry_Incomplete", resourceCulture);
            }
        }

        public static string ERR_Entry_Interviewer {
            get {
                return ResourceManager.GetString("ERR_Entry_Interviewer", resourceCulture);
            }
        }

        public static string ERR_Entry_Location {
            get {
                return ResourceManager.GetString("ERR_Entry_Location", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Entry_Locations is a separate key from ERR_Entry_Location above; the one-letter
        /// difference picks a different resource entry, and swapping the two compiles without
        /// complaint while showing the other text.
        /// </summary>
        public static string ERR_Entry_Locations {
            get {
                return ResourceManager.GetString("ERR_Entry_Locations", resourceCulture);
            }
        }

        public static string ERR_Entry_Missing {
            get {
                return ResourceManager.GetString("ERR_Entry_Missing", resourceCulture);
            }
        }

        public static string ERR_Entry_Name {
            get {
                return ResourceManager.GetString("ERR_Entry_Name", resourceCulture);
            }
        }

        public static string ERR_Entry_None {
            get {
                return ResourceManager.GetString("ERR_Entry_None", resourceCulture);
            }
        }

        public static string ERR_Entry_Page {
            get {
                return ResourceManager.GetString("ERR_Entry_Page", resourceCulture);
            }
        }

        public static string ERR_Entry_Preselect {
            get {
                return ResourceManager.GetString("ERR_Entry_Preselect", resourceCulture);
            }
        }

        public static string ERR_Entry_ProgramType {
            get {
                return ResourceManager.GetString("ERR_Entry_ProgramType", resourceCulture);
            }
        }

        public static string ERR_Entry_Rename {
            get {
                return ResourceManager.GetString("ERR_Entry_Rename", resourceCulture);
            }
        }

        public static string ERR_Entry_Repeats {
            get {
                return ResourceManager.GetString("ERR_Entry_Repeats", resourceCulture);
            }
        }

        public static string ERR_Entry_ResponseCount {
            get {
                return ResourceManager.GetString("ERR_Entry_ResponseCount", resourceCulture);
            }
        }

        public static string ERR_Entry_Responses {
            get {
                return ResourceManager.GetString("ERR_Entry_Responses", resourceCulture);
            }
        }

        public static string ERR_Entry_ResponseType {
            get {
                return ResourceManager.GetString("ERR_Entry_ResponseType", resourceCulture);
            }
        }

        public static string ERR_Entry_Routing {
            get {
                return ResourceManager.GetString("ERR_Entry_Routing", resourceCulture);
            }
        }

        public static string ERR_Entry_Syntax {
            get {
                return ResourceManager.GetString("ERR_Entry_Syntax", resourceCulture);
            }
        }

        public static string ERR_Entry_Type {
            get {
                return ResourceManager.GetString("ERR_Entry_Type", resourceCulture);
            }
        }

        public static string ERR_Entry_Unusable {
            get {
                return ResourceManager.GetString("ERR_Entry_Unusable", resourceCulture);
            }
        }

        public static string ERR_Entry_VtoQ {
            get {
                return ResourceManager.GetString("ERR_Entry_VtoQ", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Entry_Width, ERR_Entry_WidthBig and ERR_Entry_WidthClassic are three independent
        /// keys; GetString matches the whole name, so a key that merely starts with ERR_Entry_Width
        /// does not find the shorter entry.
        /// </summary>
        public static string ERR_Entry_Width {
            get {
                return ResourceManager.GetString("ERR_Entry_Width", resourceCulture);
            }
        }

        public static string ERR_Entry_WidthBig {
            get {
                return ResourceManager.GetString("ERR_Entry_WidthBig", resourceCulture);
            }
        }

        public static string ERR_Entry_WidthClassic {
            get {
                return ResourceManager.GetString("ERR_Entry_WidthClassic", resourceCulture);
            }
        }

        /// <summary>
        /// As with all accessors here, the returned value is the raw resource text; nothing in this
        /// getter inserts arguments, so any placeholders the text holds are left for the caller to
        /// fill.
        /// </summary>
        public static string ERR_Export_DataFormat {
            get {
                return ResourceManager.GetString("ERR_Export_DataFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Key matching in ResourceManager is case-sensitive unless its IgnoreCase is set, so the
        /// capitalisation in ERR_Faulty_Input and ERR_Faulty_RespondentWeight must match the
        /// resource names exactly; a literal such as err_faulty_input would otherwise yield null.
        /// </summary>
        public static string ERR_Faulty_Input {
            get {
                return ResourceManager.GetString("ERR_Faulty_Input", resourceCulture);
            }
        }

        public static string ERR_Faulty_RespondentWeight {
            get {
                return ResourceManager.GetString("ERR_Faulty_RespondentWeight", resourceCulture);
            }
        }

        /// <summary>
        /// File texts follow, from ERR_File_Archive to ERR_File_WriteTripleS. Each property is
        /// static and get-only, so callers read it straight off AllTexts without an instance and
        /// cannot assign it; a new text is added by a new resource entry plus a getter of this same
        /// shape.
        /// </summary>
        public static string ERR_File_Archive {
            get {
                return ResourceManager.GetString("ERR_File_Archive", resourceCulture);
            }
        }

        public static string ERR_File_Classic {
            get {
                return ResourceManager.GetString("ERR_File_Classic", resourceCulture);
            }
        }

        public static string ERR_File_Collate {
            get {
                return ResourceManager.GetString("ERR_File_Collate", resourceCulture);
            }
        }

        public static string ERR_File_Create {
            get {
                return ResourceManager.GetString("ERR_File_Create", resourceCulture);
            }
        }

        public static string ERR_File_Empty {
            get {
                return ResourceManager.GetString("ERR_File_Empty", resourceCulture);
            }
        }

        public static string ERR_File_Failed {
            get {
                return ResourceManager.GetString("ERR_File_Failed", resourceCulture);
            }
        }

        public static string ERR_File_Header {
            get {
                return ResourceManager.GetString("ERR_File_Header", resourceCulture);
            }
        }

        public static string ERR_File_History {
            get {
                return ResourceManager.GetString("ERR_File_History", resourceCulture);
            }
        }

        public static string ERR_File_IsReflect {
            get {
                return ResourceManager.GetString("ERR_File_IsReflect", resourceCulture);
            }
        }

        public static string ERR_File_LockFail {
            get {
                return ResourceManager.GetString("ERR_File_LockFail", resourceCulture);
            }
        }

        public static string ERR_File_Modified {
            get {
                return ResourceManager.GetString("ERR_File_Modified", resourceCulture);
            }
        }

        public static string ERR_File_NoDataYet {
            get {
                return ResourceManager.GetString("ERR_File_NoDataYet", resourceCulture);
            }
        }

        public static string ERR_File_NoSave {
            get {
                return ResourceManager.GetString("ERR_File_NoSave", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_File_NotExist and ERR_File_NotFound are distinct keys with distinct resource
        /// entries; nothing here links them, so each caller must name the one it wants.
        /// </summary>
        public static string ERR_File_NotExist {
            get {
                return ResourceManager.GetString("ERR_File_NotExist", resourceCulture);
            }
        }

        public static string ERR_File_NotFound {
            get {
                return ResourceManager.GetString("ERR_File_NotFound", resourceCulture);
            }
        }

        public static string ERR_File_NotOpen {
            get {
                return ResourceManager.GetString("ERR_File_NotOpen", resourceCulture);
            }
        }

        public static string ERR_File_NotQDF {
            get {
                return ResourceManager.GetString("ERR_File_NotQDF", resourceCulture);
            }
        }

        public static string ERR_File_NotTripleS {
            get {
                return ResourceManager.GetString("ERR_File_NotTripleS", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_File_Open and ERR_File_OpenUpdate, like ERR_File_Read and ERR_File_ReadFail further
        /// on, differ only by suffix; GetString treats each full name as its own key, so prefix
        /// overlap never causes one lookup to return the other's text.
        /// </summary>
        public static string ERR_File_Open {
            get {
                return ResourceManager.GetString("ERR_File_Open", resourceCulture);
            }
        }

        public static string ERR_File_OpenUpdate {
            get {
                return ResourceManager.GetString("ERR_File_OpenUpdate", resourceCulture);
            }
        }

        public static string ERR_File_PreLock {
            get {
                return ResourceManager.GetString("ERR_File_PreLock", resourceCulture);
            }
        }

        public static string ERR_File_PreOpen {
            get {
                return ResourceManager.GetString("ERR_File_PreOpen", resourceCulture);
            }
        }

        public static string ERR_File_Read {
            get {
                return ResourceManager.GetString("ERR_File_Read", resourceCulture);
            }
        }

        public static string ERR_File_ReadFail {
            get {
                return ResourceManager.GetString("ERR_File_ReadFail", resourceCulture);
            }
        }

        public static string ERR_File_SaveSame {
            get {
                return ResourceManager.GetString("ERR_File_SaveSame", resourceCulture);
            }
        }

        public static string ERR_File_Temp {
            get {
                return ResourceManager.GetString("ERR_File_Temp", resourceCulture);
            }
        }

        public static string ERR_File_WriteTripleS {
            get {
                return ResourceManager.GetString("ERR_File_WriteTripleS", resourceCulture);
            }
        }

        /// <summary>
        /// Filter texts. Culture fallback is handled by ResourceManager rather than here: with
        /// resourceCulture set to, say, fr-CA, a key absent from the fr-CA resources is looked for
        /// in fr and then in the neutral resources, and null comes back only if none of them has
        /// it.
        /// </summary>
        public static string ERR_Filter_Faulty {
            get {
                return ResourceManager.GetString("ERR_Filter_Faulty", resourceCulture);
            }
        }

        public static string ERR_Filter_Missing {
            get {
                return ResourceManager.GetString("ERR_Filter_Missing", resourceCulture);
            }
        }

        public static string ERR_Filter_TooMany {
            get {
                return ResourceManager.GetString("ERR_Filter_TooMany", resourceCulture);
            }
        }

        /// <summary>
        /// When resourceCulture is null, ResourceManager.GetString uses the current thread's UI
        /// culture, so these folder texts then follow whatever culture the calling thread has
        /// rather than one fixed for the class.
        /// </summary>
        public static string ERR_Folder_Create {
            get {
                return ResourceManager.GetString("ERR_Folder_Create", resourceCulture);
            }
        }

        public static string ERR_Folder_Missing {
            get {
                return ResourceManager.GetString("ERR_Folder_Missing", resourceCulture);
            }
        }

        public static string ERR_Folder_Moved {
            get {
                return ResourceManager.GetString("ERR_Folder_Moved", resourceCulture);
            }
        }

        /// <summary>
        /// Format texts. If a named resource exists but is not a string, GetString throws
        /// InvalidOperationException instead of returning a value, so these getters rely on each
        /// ERR_ entry being stored as text.
        /// </summary>
        public static string ERR_Format_Error {
            get {
                return ResourceManager.GetString("ERR_Format_Error", resourceCulture);
            }
        }

        public static string ERR_Format_NotHere {
            get {
                return ResourceManager.GetString("ERR_Format_NotHere", resourceCulture);
            }
        }

        public static string ERR_Format_NotOverlay {
            get {
                return ResourceManager.GetString("ERR_Format_NotOverlay", resourceCulture);
            }
        }

        public static string ERR_Format_Syntax {
            get {
                return ResourceManager.GetString("ERR_Format_Syntax", resourceCulture);
            }
        }

        /// <summary>
        /// Global texts, the longest run of one prefix here, from ERR_Global_Binary to
        /// ERR_Global_Value. Each read performs its own resource lookup; code that shows the same
        /// text many times in a loop pays that lookup each time unless it keeps the string in a
        /// local.
        /// </summary>
        public static string ERR_Global_Binary {
            get {
                return ResourceManager.GetString("ERR_Global_Binary", resourceCulture);
            }
        }

        public static string ERR_Global_Card {
            get {
                return ResourceManager.GetString("ERR_Global_Card", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Global_Cards is its own key next to ERR_Global_Card; the plural and singular forms
        /// are looked up separately and may hold unrelated wording.
        /// </summary>
        public static string ERR_Global_Cards {
            get {
                return ResourceManager.GetString("ERR_Global_Cards", resourceCulture);
            }
        }

        public static string ERR_Global_CodeOrder {
            get {
                return ResourceManager.GetString("ERR_Global_CodeOrder", resourceCulture);
            }
        }

        public static string ERR_Global_Dialler {
            get {
                return ResourceManager.GetString("ERR_Global_Dialler", resourceCulture);
            }
        }

        public static string ERR_Global_Digits {
            get {
                return ResourceManager.GetString("ERR_Global_Digits", resourceCulture);
            }
        }

        public static string ERR_Global_DownloadFTP {
            get {
                return ResourceManager.GetString("ERR_Global_DownloadFTP", resourceCulture);
            }
        }

        public static string ERR_Global_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Global_Duplicate", resourceCulture);
            }
        }

        public static string ERR_Global_ExecuteA {
            get {
                return ResourceManager.GetString("ERR_Global_ExecuteA", resourceCulture);
            }
        }

        public static string ERR_Global_Fixed {
            get {
                return ResourceManager.GetString("ERR_Global_Fixed", resourceCulture);
            }
        }

        public static string ERR_Global_HoursWait {
            get {
                return ResourceManager.GetString("ERR_Global_HoursWait", resourceCulture);
            }
        }

        public static string ERR_Global_Job {
            get {
                return ResourceManager.GetString("ERR_Global_Job", resourceCulture);
            }
        }

        public static string ERR_Global_MaxIdentifiers {
            get {
                return ResourceManager.GetString("ERR_Global_MaxIdentifiers", resourceCulture);
            }
        }

        public static string ERR_Global_MinShow {
            get {
                return ResourceManager.GetString("ERR_Global_MinShow", resourceCulture);
            }
        }

        public static string ERR_Global_MissingUploadFTP {
            get {
                return ResourceManager.GetString("ERR_Global_MissingUploadFTP", resourceCulture);
            }
        }

        public static string ERR_Global_NoZZZSR0 {
            get {
                return ResourceManager.GetString("ERR_Global_NoZZZSR0", resourceCulture);
            }
        }

        public static string ERR_Global_Parse {
            get {
                return ResourceManager.GetString("ERR_Global_Parse", resourceCulture);
            }
        }

        public static string ERR_Global_Pipe {
            get {
                return ResourceManager.GetString("ERR_Global_Pipe", resourceCulture);
            }
        }

        public static string ERR_Global_RecordLength {
            get {
                return ResourceManager.GetString("ERR_Global_RecordLength", resourceCulture);
            }
        }

        public static string ERR_Global_Reflect {
            get {
                return ResourceManager.GetString("ERR_Global_Reflect", resourceCulture);
            }
        }

        public static string ERR_Global_SecondsWait {
            get {
                return ResourceManager.GetString("ERR_Global_SecondsWait", resourceCulture);
            }
        }

        public static string ERR_Global_Serial {
            get {
                return ResourceManager.GetString("ERR_Global_Serial", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Global_SerialHeader is separate from ERR_Global_Serial just above and from
        /// ERR_Name_Serial and the ERR_QIF_Serial keys later on; only the full key string decides
        /// which entry is returned.
        /// </summary>
        public static string ERR_Global_SerialHeader {
            get {
                return ResourceManager.GetString("ERR_Global_SerialHeader", resourceCulture);
            }
        }

        public static string ERR_Global_Setting {
            get {
                return ResourceManager.GetString("ERR_Global_Setting", resourceCulture);
            }
        }

        public static string ERR_Global_StudyFaulty {
            get {
                return ResourceManager.GetString("ERR_Global_StudyFaulty", resourceCulture);
            }
        }

        public static string ERR_Global_StudyMissing {
            get {
                return ResourceManager.GetString("ERR_Global_StudyMissing", resourceCulture);
            }
        }

        public static string ERR_Global_Thai {
            get {
                return ResourceManager.GetString("ERR_Global_Thai", resourceCulture);
            }
        }

        public static string ERR_Global_Title {
            get {
                return ResourceManager.GetString("ERR_Global_Title", resourceCulture);
            }
        }

        public static string ERR_Global_UploadFTP {
            get {
                return ResourceManager.GetString("ERR_Global_UploadFTP", resourceCulture);
            }
        }

        public static string ERR_Global_Value {
            get {
                return ResourceManager.GetString("ERR_Global_Value", resourceCulture);
            }
        }

        /// <summary>
        /// Grid texts. Several mirror Entry names, ERR_Grid_Rename against ERR_Entry_Rename and
        /// ERR_Grid_Responses against ERR_Entry_Responses, yet they are separate keys, so editing
        /// one resource entry leaves its counterpart unchanged.
        /// </summary>
        public static string ERR_Grid_Element {
            get {
                return ResourceManager.GetString("ERR_Grid_Element", resourceCulture);
            }
        }

        public static string ERR_Grid_Name {
            get {
                return ResourceManager.GetString("ERR_Grid_Name", resourceCulture);
            }
        }

        public static string ERR_Grid_Parse {
            get {
                return ResourceManager.GetString("ERR_Grid_Parse", resourceCulture);
            }
        }

        public static string ERR_Grid_Rename {
            get {
                return ResourceManager.GetString("ERR_Grid_Rename", resourceCulture);
            }
        }

        public static string ERR_Grid_Responses {
            get {
                return ResourceManager.GetString("ERR_Grid_Responses", resourceCulture);
            }
        }

        public static string ERR_Grid_Type {
            get {
                return ResourceManager.GetString("ERR_Grid_Type", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Groups_None uses the plural Groups in its key while ERR_Entry_Group uses Group; the
        /// literal must keep that exact spelling to find its entry.
        /// </summary>
        public static string ERR_Groups_None {
            get {
                return ResourceManager.GetString("ERR_Groups_None", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Heading_Missing is the only key with its prefix; like the others it reaches
        /// GetString as one fixed literal, so it can be searched for verbatim across the resources
        /// and the code that reads it.
        /// </summary>
        public static string ERR_Heading_Missing {
            get {
                return ResourceManager.GetString("ERR_Heading_Missing", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Hex_Range and the ERR_Integer_Range, ERR_Logic_Range and ERR_QIF_SerialRange keys
        /// later on share the Range suffix but are four separate entries; the prefix is part of the
        /// key, so each must be chosen by its full name.
        /// </summary>
        public static string ERR_Hex_Range {
            get {
                return ResourceManager.GetString("ERR_Hex_Range", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Identifier_TooMany is distinct from ERR_Global_MaxIdentifiers and from
        /// ERR_Filter_TooMany; the resource manager knows nothing of this grouping, which exists
        /// only in the naming.
        /// </summary>
        public static string ERR_Identifier_TooMany {
            get {
                return ResourceManager.GetString("ERR_Identifier_TooMany", resourceCulture);
            }
        }

        /// <summary>
        /// Index texts. A mistyped key literal fails silently at run time with null, not at compile
        /// time, because GetString takes an ordinary string; comparing each literal with its
        /// property name is the quickest check when editing.
        /// </summary>
        public static string ERR_Index_CreateFail {
            get {
                return ResourceManager.GetString("ERR_Index_CreateFail", resourceCulture);
            }
        }

        public static string ERR_Index_NeedsRebuild {
            get {
                return ResourceManager.GetString("ERR_Index_NeedsRebuild", resourceCulture);
            }
        }

        public static string ERR_Index_Problem {
            get {
                return ResourceManager.GetString("ERR_Index_Problem", resourceCulture);
            }
        }

        /// <summary>
        /// Integer texts. Reading any of these properties can throw
        /// MissingManifestResourceException when ResourceManager finds no usable resource set for
        /// the whole culture chain, which differs from a single absent key returning null.
        /// </summary>
        public static string ERR_Integer_Faulty {
            get {
                return ResourceManager.GetString("ERR_Integer_Faulty", resourceCulture);
            }
        }

        public static string ERR_Integer_Range {
            get {
                return ResourceManager.GetString("ERR_Integer_Range", resourceCulture);
            }
        }

        /// <summary>
        /// Licence texts, ERR_Licence_Fail through ERR_Licence_Unlock. The spelling Licence is part
        /// of each key, so a literal written with License would miss its entry and return null.
        /// </summary>
        public static string ERR_Licence_Fail {
            get {
                return ResourceManager.GetString("ERR_Licence_Fail", resourceCulture);
            }
        }

        public static string ERR_Licence_File {
            get {
                return ResourceManager.GetString("ERR_Licence_File", resourceCulture);
            }
        }

        public static string ERR_Licence_Folder {
            get {
                return ResourceManager.GetString("ERR_Licence_Folder", resourceCulture);
            }
        }

        public static string ERR_Licence_Module {
            get {
                return ResourceManager.GetString("ERR_Licence_Module", resourceCulture);
            }
        }

        public static string ERR_Licence_None {
            get {
                return ResourceManager.GetString("ERR_Licence_None", resourceCulture);
            }
        }

        public static string ERR_Licence_OutOfDate {
            get {
                return ResourceManager.GetString("ERR_Licence_OutOfDate", resourceCulture);
            }
        }

        public static string ERR_Licence_Unlock {
            get {
                return ResourceManager.GetString("ERR_Licence_Unlock", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Line_Ignored and ERR_Entry_Ignored share a suffix but are two keys; GetString
        /// compares the whole string, so the Line and Entry variants never stand in for each other.
        /// </summary>
        public static string ERR_Line_Ignored {
            get {
                return ResourceManager.GetString("ERR_Line_Ignored", resourceCulture);
            }
        }

        public static string ERR_Line_Unwanted {
            get {
                return ResourceManager.GetString("ERR_Line_Unwanted", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_List_Empty, ERR_File_Empty and ERR_Load_NotEmpty are three separate entries, each
        /// holding whatever the resources give for resourceCulture at read time.
        /// </summary>
        public static string ERR_List_Empty {
            get {
                return ResourceManager.GetString("ERR_List_Empty", resourceCulture);
            }
        }

        /// <summary>
        /// Load texts. Like all getters here they take no arguments, so any context such as a name
        /// or count has to be combined with the returned text by the caller.
        /// </summary>
        public static string ERR_Load_Fail {
            get {
                return ResourceManager.GetString("ERR_Load_Fail", resourceCulture);
            }
        }

        public static string ERR_Load_NotEmpty {
            get {
                return ResourceManager.GetString("ERR_Load_NotEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Location texts. ERR_Location_Duplicate sits beside ERR_Global_Duplicate,
        /// ERR_Name_Duplicate and ERR_Rename_Duplicate; the four keys are independent, and a
        /// similar new text needs its own entry rather than reusing one by prefix.
        /// </summary>
        public static string ERR_Location_Check {
            get {
                return ResourceManager.GetString("ERR_Location_Check", resourceCulture);
            }
        }

        public static string ERR_Location_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Location_Duplicate", resourceCulture);
            }
        }

        public static string ERR_Location_Extended {
            get {
                return ResourceManager.GetString("ERR_Location_Extended", resourceCulture);
            }
        }

        public static string ERR_Location_Faulty {
            get {
                return ResourceManager.GetString("ERR_Location_Faulty", resourceCulture);
            }
        }

        /// <summary>
        /// Logic texts, fifteen keys from ERR_Logic_After to ERR_Logic_TFR. Each returns null if
        /// its entry is absent, so passing the result straight to string.Format as the format
        /// string would then throw ArgumentNullException there, not here.
        /// </summary>
        public static string ERR_Logic_After {
            get {
                return ResourceManager.GetString("ERR_Logic_After", resourceCulture);
            }
        }

        public static string ERR_Logic_Compare {
            get {
                return ResourceManager.GetString("ERR_Logic_Compare", resourceCulture);
            }
        }

        public static string ERR_Logic_Missing {
            get {
                return ResourceManager.GetString("ERR_Logic_Missing", resourceCulture);
            }
        }

        public static string ERR_Logic_None {
            get {
                return ResourceManager.GetString("ERR_Logic_None", resourceCulture);
            }
        }

        public static string ERR_Logic_Number {
            get {
                return ResourceManager.GetString("ERR_Logic_Number", resourceCulture);
            }
        }

        public static string ERR_Logic_Operator {
            get {
                return ResourceManager.GetString("ERR_Logic_Operator", resourceCulture);
            }
        }

        public static string ERR_Logic_Pad {
            get {
                return ResourceManager.GetString("ERR_Logic_Pad", resourceCulture);
            }
        }

        public static string ERR_Logic_Parens {
            get {
                return ResourceManager.GetString("ERR_Logic_Parens", resourceCulture);
            }
        }

        public static string ERR_Logic_Range {
            get {
                return ResourceManager.GetString("ERR_Logic_Range", resourceCulture);
            }
        }

        public static string ERR_Logic_Reference {
            get {
                return ResourceManager.GetString("ERR_Logic_Reference", resourceCulture);
            }
        }

        public static string ERR_Logic_Restored {
            get {
                return ResourceManager.GetString("ERR_Logic_Restored", resourceCulture);
            }
        }

        public static string ERR_Logic_Self {
            get {
                return ResourceManager.GetString("ERR_Logic_Self", resourceCulture);
            }
        }

        public static string ERR_Logic_Syntax {
            get {
                return ResourceManager.GetString("ERR_Logic_Syntax", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Logic_TableTFR and ERR_Logic_TFR are separate keys; with case-sensitive matching,
        /// the exact mix of upper and lower case in each literal must match its resource name.
        /// </summary>
        public static string ERR_Logic_TableTFR {
            get {
                return ResourceManager.GetString("ERR_Logic_TableTFR", resourceCulture);
            }
        }

        public static string ERR_Logic_TFR {
            get {
                return ResourceManager.GetString("ERR_Logic_TFR", resourceCulture);
            }
        }

        /// <summary>
        /// This getter throws nothing for an absent key and returns null instead, though a culture
        /// chain with no resource set at all still raises MissingManifestResourceException from
        /// GetString.
        /// </summary>
        public static string ERR_Managed_Failure {
            get {
                return ResourceManager.GetString("ERR_Managed_Failure", resourceCulture);
            }
        }

        /// <summary>
        /// Merge texts. Both keys are resolved at read time, not when the class loads, so a culture
        /// set on resourceCulture before the read is honoured even if other texts were read earlier
        /// under another culture.
        /// </summary>
        public static string ERR_Merge_NotValid {
            get {
                return ResourceManager.GetString("ERR_Merge_NotValid", resourceCulture);
            }
        }

        public static string ERR_Merge_NotWithEmpty {
            get {
                return ResourceManager.GetString("ERR_Merge_NotWithEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// Missing texts, ERR_Missing_DataLocation to ERR_Missing_Usage, are unrelated to
        /// ERR_Entry_Missing, ERR_Filter_Missing and the other keys ending in Missing; here Missing
        /// is the leading word, and only exact full names match.
        /// </summary>
        public static string ERR_Missing_DataLocation {
            get {
                return ResourceManager.GetString("ERR_Missing_DataLocation", resourceCulture);
            }
        }

        public static string ERR_Missing_DataName {
            get {
                return ResourceManager.GetString("ERR_Missing_DataName", resourceCulture);
            }
        }

        public static string ERR_Missing_DataOutName {
            get {
                return ResourceManager.GetString("ERR_Missing_DataOutName", resourceCulture);
            }
        }

        public static string ERR_Missing_Part {
            get {
                return ResourceManager.GetString("ERR_Missing_Part", resourceCulture);
            }
        }

        public static string ERR_Missing_Title {
            get {
                return ResourceManager.GetString("ERR_Missing_Title", resourceCulture);
            }
        }

        public static string ERR_Missing_Type {
            get {
                return ResourceManager.GetString("ERR_Missing_Type", resourceCulture);
            }
        }

        public static string ERR_Missing_Usage {
            get {
                return ResourceManager.GetString("ERR_Missing_Usage", resourceCulture);
            }
        }

        /// <summary>
        /// Name texts. ERR_Name_Big, ERR_Name_Chars and the rest are looked up in the same
        /// ResourceManager as every other text in the class, so they share its resources and its
        /// culture fallback.
        /// </summary>
        public static string ERR_Name_Big {
            get {
                return ResourceManager.GetString("ERR_Name_Big", resourceCulture);
            }
        }

        public static string ERR_Name_Chars {
            get {
                return ResourceManager.GetString("ERR_Name_Chars", resourceCulture);
            }
        }

        public static string ERR_Name_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Name_Duplicate", resourceCulture);
            }
        }

        public static string ERR_Name_Missing {
            get {
                return ResourceManager.GetString("ERR_Name_Missing", resourceCulture);
            }
        }

        public static string ERR_Name_Serial {
            get {
                return ResourceManager.GetString("ERR_Name_Serial", resourceCulture);
            }
        }

        /// <summary>
        /// Texts whose key begins ERR_Not_. ERR_Not_Found is not the same key as ERR_File_NotFound;
        /// the underscore placement differs, and so does the entry returned.
        /// </summary>
        public static string ERR_Not_Available {
            get {
                return ResourceManager.GetString("ERR_Not_Available", resourceCulture);
            }
        }

        public static string ERR_Not_Found {
            get {
                return ResourceManager.GetString("ERR_Not_Found", resourceCulture);
            }
        }

        public static string ERR_Not_Implemented {
            get {
                return ResourceManager.GetString("ERR_Not_Implemented", resourceCulture);
            }
        }

        public static string ERR_Not_Selected {
            get {
                return ResourceManager.GetString("ERR_Not_Selected", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Number_None joins the other None keys such as ERR_Entry_None, ERR_Logic_None,
        /// ERR_Quota_None and ERR_Redo_None; each resolves separately, so changing one wording
        /// leaves the rest unchanged.
        /// </summary>
        public static string ERR_Number_None {
            get {
                return ResourceManager.GetString("ERR_Number_None", resourceCulture);
            }
        }

        /// <summary>
        /// Like every getter here it has no guard or default, so the value seen by the caller is
        /// exactly what GetString returns, null included.
        /// </summary>
        public static string ERR_Old_Style {
            get {
                return ResourceManager.GetString("ERR_Old_Style", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Padding_Setting is separate from ERR_Global_Setting and from ERR_Logic_Pad; the
        /// resource name, not any shared word, decides the lookup.
        /// </summary>
        public static string ERR_Padding_Setting {
            get {
                return ResourceManager.GetString("ERR_Padding_Setting", resourceCulture);
            }
        }

        /// <summary>
        /// The property name and the key literal are written twice and must be kept in step by
        /// hand; renaming the property alone leaves the lookup intact, but editing only the literal
        /// points it at another or an absent entry.
        /// </summary>
        public static string ERR_Paste_FaultyChars {
            get {
                return ResourceManager.GetString("ERR_Paste_FaultyChars", resourceCulture);
            }
        }

        /// <summary>
        /// The getter has no side effects, so reading ERR_Picture_Missing repeatedly or from
        /// several places changes no state in the class.
        /// </summary>
        public static string ERR_Picture_Missing {
            get {
                return ResourceManager.GetString("ERR_Picture_Missing", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Prepare_Name is distinct from ERR_Entry_Name, ERR_Grid_Name and ERR_QIF_SampleName;
        /// all four resolve independently against resourceCulture.
        /// </summary>
        public static string ERR_Prepare_Name {
            get {
                return ResourceManager.GetString("ERR_Prepare_Name", resourceCulture);
            }
        }

        /// <summary>
        /// Preselect texts, five keys ending with ERR_Preselect_Self. ERR_Preselect_After and
        /// ERR_Preselect_Self have counterparts among the Logic keys, ERR_Logic_After and
        /// ERR_Logic_Self, but they are different entries and can carry different wording.
        /// </summary>
        public static string ERR_Preselect_After {
            get {
                return ResourceManager.GetString("ERR_Preselect_After", resourceCulture);
            }
        }

        public static string ERR_Preselect_Constant {
            get {
                return ResourceManager.GetString("ERR_Preselect_Constant", resourceCulture);
            }
        }

        public static string ERR_Preselect_Length {
            get {
                return ResourceManager.GetString("ERR_Preselect_Length", resourceCulture);
            }
        }

        public static string ERR_Preselect_Missing {
            get {
                return ResourceManager.GetString("ERR_Preselect_Missing", resourceCulture);
            }
        }

        public static string ERR_Preselect_Self {
            get {
                return ResourceManager.GetString("ERR_Preselect_Self", resourceCulture);
            }
        }

        /// <summary>
        /// Program texts. ERR_Program_Regex is a separate key from ERR_Regex_Create and
        /// ERR_Regex_Replace further down; the word order in the key is significant.
        /// </summary>
        public static string ERR_Program_Arg {
            get {
                return ResourceManager.GetString("ERR_Program_Arg", resourceCulture);
            }
        }

        public static string ERR_Program_Fail {
            get {
                return ResourceManager.GetString("ERR_Program_Fail", resourceCulture);
            }
        }

        public static string ERR_Program_Regex {
            get {
                return ResourceManager.GetString("ERR_Program_Regex", resourceCulture);
            }
        }

        /// <summary>
        /// Project texts. These getters are static, so they can be read before any instance of
        /// anything exists; the only members they touch are ResourceManager and resourceCulture.
        /// </summary>
        public static string ERR_Project_HasErrors {
            get {
                return ResourceManager.GetString("ERR_Project_HasErrors", resourceCulture);
            }
        }

        public static string ERR_Project_NotOpen {
            get {
                return ResourceManager.GetString("ERR_Project_NotOpen", resourceCulture);
            }
        }

        /// <summary>
        /// Keys prefixed ERR_QIF_, twelve in all, from ERR_QIF_Missing to ERR_QIF_WhereMissing. The
        /// upper-case QIF is part of each key, so the literal's capitals must be kept for the
        /// case-sensitive lookup to find the entry.
        /// </summary>
        public static string ERR_QIF_Missing {
            get {
                return ResourceManager.GetString("ERR_QIF_Missing", resourceCulture);
            }
        }

        public static string ERR_QIF_MissingQSN {
            get {
                return ResourceManager.GetString("ERR_QIF_MissingQSN", resourceCulture);
            }
        }

        public static string ERR_QIF_NoSample {
            get {
                return ResourceManager.GetString("ERR_QIF_NoSample", resourceCulture);
            }
        }

        public static string ERR_QIF_NotProjectFolder {
            get {
                return ResourceManager.GetString("ERR_QIF_NotProjectFolder", resourceCulture);
            }
        }

        public static string ERR_QIF_SampleIndex {
            get {
                return ResourceManager.GetString("ERR_QIF_SampleIndex", resourceCulture);
            }
        }

        public static string ERR_QIF_SampleName {
            get {
                return ResourceManager.GetString("ERR_QIF_SampleName", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_QIF_SerialFaulty, ERR_QIF_SerialMethod and ERR_QIF_SerialRange are three full keys;
        /// no lookup here joins a prefix and a suffix at run time, so each needs its own resource
        /// entry.
        /// </summary>
        public static string ERR_QIF_SerialFaulty {
            get {
                return ResourceManager.GetString("ERR_QIF_SerialFaulty", resourceCulture);
            }
        }

        public static string ERR_QIF_SerialMethod {
            get {
                return ResourceManager.GetString("ERR_QIF_SerialMethod", resourceCulture);
            }
        }

        public static string ERR_QIF_SerialRange {
            get {
                return ResourceManager.GetString("ERR_QIF_SerialRange", resourceCulture);
            }
        }

        public static string ERR_QIF_TitleMissing {
            get {
                return ResourceManager.GetString("ERR_QIF_TitleMissing", resourceCulture);
            }
        }

        public static string ERR_QIF_TypeMissing {
            get {
                return ResourceManager.GetString("ERR_QIF_TypeMissing", resourceCulture);
            }
        }

        public static string ERR_QIF_WhereMissing {
            get {
                return ResourceManager.GetString("ERR_QIF_WhereMissing", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Question_Rename is the third Rename-ending key, after ERR_Entry_Rename and
        /// ERR_Grid_Rename, with its own resource entry and its own translation for each culture
        /// the resources provide.
        /// </summary>
        public static string ERR_Question_Rename {
            get {
                return ResourceManager.GetString("ERR_Question_Rename", resourceCulture);
            }
        }

        /// <summary>
        /// Because each read is a fresh lookup, a caller that stores ERR_Quota_None in a field
        /// keeps the text of the culture in force at that moment and will not see later culture
        /// changes.
        /// </summary>
        public static string ERR_Quota_None {
            get {
                return ResourceManager.GetString("ERR_Quota_None", resourceCulture);
            }
        }

        /// <summary>
        /// RandomEntry is one word in the key, so ERR_RandomEntry_Faulty is not among the
        /// ERR_Entry_ keys, and a literal such as ERR_Random_Entry_Faulty would not match it.
        /// </summary>
        public static string ERR_RandomEntry_Faulty {
            get {
                return ResourceManager.GetString("ERR_RandomEntry_Faulty", resourceCulture);
            }
        }

        public static string ERR_RandomEntry_Value {
            get {
                return ResourceManager.GetString("ERR_RandomEntry_Value", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Range_Backwards uses Range as its leading word, unlike the keys that end in Range;
        /// again only exact full names match.
        /// </summary>
        public static string ERR_Range_Backwards {
            get {
                return ResourceManager.GetString("ERR_Range_Backwards", resourceCulture);
            }
        }

        /// <summary>
        /// Raw texts, five keys from ERR_Raw_CBE to ERR_Raw_Structure. Upper-case runs such as CBE
        /// stay exactly as written inside the key literal, matching the resource name character for
        /// character.
        /// </summary>
        public static string ERR_Raw_CBE {
            get {
                return ResourceManager.GetString("ERR_Raw_CBE", resourceCulture);
            }
        }

        public static string ERR_Raw_Collated {
            get {
                return ResourceManager.GetString("ERR_Raw_Collated", resourceCulture);
            }
        }

        public static string ERR_Raw_Extension {
            get {
                return ResourceManager.GetString("ERR_Raw_Extension", resourceCulture);
            }
        }

        public static string ERR_Raw_NotFixed {
            get {
                return ResourceManager.GetString("ERR_Raw_NotFixed", resourceCulture);
            }
        }

        public static string ERR_Raw_Structure {
            get {
                return ResourceManager.GetString("ERR_Raw_Structure", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Redo_None is fetched like the others; nothing in this getter checks whether the
        /// caller's state fits the message, it only returns the text.
        /// </summary>
        public static string ERR_Redo_None {
            get {
                return ResourceManager.GetString("ERR_Redo_None", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Reflect_NotQuestions sits apart from ERR_Global_Reflect and ERR_File_IsReflect; the
        /// three keys are unrelated as far as the resource manager is concerned.
        /// </summary>
        public static string ERR_Reflect_NotQuestions {
            get {
                return ResourceManager.GetString("ERR_Reflect_NotQuestions", resourceCulture);
            }
        }

        /// <summary>
        /// These getters build or run no regular expression; ERR_Regex_Create and ERR_Regex_Replace
        /// only return text.
        /// </summary>
        public static string ERR_Regex_Create {
            get {
                return ResourceManager.GetString("ERR_Regex_Create", resourceCulture);
            }
        }

        public static string ERR_Regex_Replace {
            get {
                return ResourceManager.GetString("ERR_Regex_Replace", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Reject_Last and ERR_Reject_Surplus resolve per read against resourceCulture; if that
        /// culture's resources lack one of them, the neutral entry is returned through the usual
        /// fallback.
        /// </summary>
        public static string ERR_Reject_Last {
            get {
                return ResourceManager.GetString("ERR_Reject_Last", resourceCulture);
            }
        }

        public static string ERR_Reject_Surplus {
            get {
                return ResourceManager.GetString("ERR_Reject_Surplus", resourceCulture);
            }
        }

        /// <summary>
        /// Reading ERR_Release_Later has no effect on any other text or on the culture setting.
        /// </summary>
        public static string ERR_Release_Later {
            get {
                return ResourceManager.GetString("ERR_Release_Later", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Rename_Duplicate begins with Rename, while the Entry, Grid and Question rename keys
        /// end with it; the position of each word is part of the key.
        /// </summary>
        public static string ERR_Rename_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Rename_Duplicate", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Replace_Length is independent of ERR_Preselect_Length; both return raw resource text
        /// with no length checks of their own.
        /// </summary>
        public static string ERR_Replace_Length {
            get {
                return ResourceManager.GetString("ERR_Replace_Length", resourceCulture);
            }
        }

        /// <summary>
        /// Response texts, ten keys from ERR_Response_Faulty to ERR_Response_TooWide.
        /// ERR_Response_Routing and ERR_Response_Location have namesakes among the Entry keys,
        /// ERR_Entry_Routing and ERR_Entry_Location, and each pair is two separate resource
        /// entries.
        /// </summary>
        public static string ERR_Response_Faulty {
            get {
                return ResourceManager.GetString("ERR_Response_Faulty", resourceCulture);
            }
        }

        public static string ERR_Response_Insert {
            get {
                return ResourceManager.GetString("ERR_Response_Insert", resourceCulture);
            }
        }

        public static string ERR_Response_Level {
            get {
                return ResourceManager.GetString("ERR_Response_Level", resourceCulture);
            }
        }

        public static string ERR_Response_Location {
            get {
                return ResourceManager.GetString("ERR_Response_Location", resourceCulture);
            }
        }

        public static string ERR_Response_Move {
            get {
                return ResourceManager.GetString("ERR_Response_Move", resourceCulture);
            }
        }

        public static string ERR_Response_None {
            get {
                return ResourceManager.GetString("ERR_Response_None", resourceCulture);
            }
        }

        public static string ERR_Response_Removed {
            get {
                return ResourceManager.GetString("ERR_Response_Removed", resourceCulture);
            }
        }

        public static string ERR_Response_Routing {
            get {
                return ResourceManager.GetString("ERR_Response_Routing", resourceCulture);
            }
        }

        public static string ERR_Response_Score {
            get {
                return ResourceManager.GetString("ERR_Response_Score", resourceCulture);
            }
        }

        public static string ERR_Response_TooWide {
            get {
                return ResourceManager.GetString("ERR_Response_TooWide", resourceCulture);
            }
        }

        /// <summary>
        /// ERR_Routing_Before is the last accessor here; a new one needs only a resource entry of
        /// matching name and a getter of the same form, with no registration anywhere in this code.
        /// </summary>
        public static string ERR_Routing_Before {
            get {
                return ResourceManager.GetString("ERR_Routing_Before", resourceCulture);
            }
        }
    }
}
