/*
 * Exposes localized question and warning texts as static read-only properties of the shared
 * AllTexts class, one property per resource entry. Each getter passes a string literal that
 * matches its own name to ResourceManager.GetString, together with the shared static
 * resourceCulture, and returns whatever that lookup yields. Nothing is cached in these members, so
 * every read repeats the lookup and picks up the current value of resourceCulture. The QUE_
 * entries come first and the WAR_ entries follow, each group in name order.
 */
namespace VeldaTro.Britenix.Portable.Library {
    public partial class AllTexts {
        
        /// <summary>
        /// The lookup key is the quoted literal, not the property name. Renaming the property keeps
        /// the same text, but editing the literal points the property at a different resource
        /// entry. Throughout this class the two are kept identical, which lets a reader find the
        /// entry from the property name alone.
        /// </summary>
        public static string QUE_Managed_FrontLock {
            get {
                // resourceCulture is read at call time rather than captured, so assigning a
                // different culture changes what the next read returns. With the standard .NET
                // ResourceManager, a null culture means the current UI culture, and a key found in
                // no resource set gives null rather than an exception.
                return ResourceManager.GetString("QUE_Managed_FrontLock", resourceCulture);
            }
        }
        
        /// <summary>
        /// FrontLock, FrontRead and FrontWrite are three separate keys, so each can carry its own
        /// wording even though only the last part of the name differs.
        /// </summary>
        public static string QUE_Managed_FrontRead {
            get {
                return ResourceManager.GetString("QUE_Managed_FrontRead", resourceCulture);
            }
        }
        
        public static string QUE_Managed_FrontWrite {
            get {
                return ResourceManager.GetString("QUE_Managed_FrontWrite", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Slot entries follow the same Lock, Read and Write split as the Front entries above.
        /// A caller choosing between them must pick the property by both parts of the name, because
        /// no shared key backs them.
        /// </summary>
        public static string QUE_Managed_SlotLock {
            get {
                return ResourceManager.GetString("QUE_Managed_SlotLock", resourceCulture);
            }
        }
        
        public static string QUE_Managed_SlotRead {
            get {
                return ResourceManager.GetString("QUE_Managed_SlotRead", resourceCulture);
            }
        }
        
        public static string QUE_Managed_SlotWrite {
            get {
                return ResourceManager.GetString("QUE_Managed_SlotWrite", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each property returns only the stored text. Any placeholders the text may hold are
        /// filled in by the caller, not here.
        /// </summary>
        public static string QUE_Merge_Start {
            get {
                return ResourceManager.GetString("QUE_Merge_Start", resourceCulture);
            }
        }
        
        public static string QUE_Paste_Go {
            get {
                return ResourceManager.GetString("QUE_Paste_Go", resourceCulture);
            }
        }
        
        /// <summary>
        /// QUE_Paste_Go and QUE_Paste_Replace are independent entries. A caller that needs both
        /// reads two properties and triggers two lookups.
        /// </summary>
        public static string QUE_Paste_Replace {
            get {
                return ResourceManager.GetString("QUE_Paste_Replace", resourceCulture);
            }
        }
        
        public static string QUE_Project_Created {
            get {
                return ResourceManager.GetString("QUE_Project_Created", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Project entries form a run of six keys that share the QUE_Project_ prefix. The
        /// prefix is only part of each key string, and no code here groups or iterates them.
        /// </summary>
        public static string QUE_Project_HasDuplicates {
            get {
                return ResourceManager.GetString("QUE_Project_HasDuplicates", resourceCulture);
            }
        }
        
        public static string QUE_Project_HasWarnings {
            get {
                return ResourceManager.GetString("QUE_Project_HasWarnings", resourceCulture);
            }
        }
        
        public static string QUE_Project_NotSame {
            get {
                return ResourceManager.GetString("QUE_Project_NotSame", resourceCulture);
            }
        }
        
        public static string QUE_Project_Open {
            get {
                return ResourceManager.GetString("QUE_Project_Open", resourceCulture);
            }
        }
        
        public static string QUE_Project_Reopen {
            get {
                return ResourceManager.GetString("QUE_Project_Reopen", resourceCulture);
            }
        }
        
        /// <summary>
        /// QIF, QSN and similar segments are used exactly as written in the key. The lookup matches
        /// the literal character for character, so its spelling must not be changed on one side
        /// only.
        /// </summary>
        public static string QUE_QIF_Main {
            get {
                return ResourceManager.GetString("QUE_QIF_Main", resourceCulture);
            }
        }
        
        public static string QUE_QIF_QSN {
            get {
                return ResourceManager.GetString("QUE_QIF_QSN", resourceCulture);
            }
        }
        
        public static string QUE_QIF_Quota {
            get {
                return ResourceManager.GetString("QUE_QIF_Quota", resourceCulture);
            }
        }
        
        public static string QUE_QIF_Sample {
            get {
                return ResourceManager.GetString("QUE_QIF_Sample", resourceCulture);
            }
        }
        
        public static string QUE_Raw_Check {
            get {
                return ResourceManager.GetString("QUE_Raw_Check", resourceCulture);
            }
        }
        
        public static string QUE_Raw_IsPartial {
            get {
                return ResourceManager.GetString("QUE_Raw_IsPartial", resourceCulture);
            }
        }
        
        public static string QUE_Raw_IsSample {
            get {
                return ResourceManager.GetString("QUE_Raw_IsSample", resourceCulture);
            }
        }
        
        public static string QUE_Record_Delete {
            get {
                return ResourceManager.GetString("QUE_Record_Delete", resourceCulture);
            }
        }
        
        public static string QUE_Record_Keep {
            get {
                return ResourceManager.GetString("QUE_Record_Keep", resourceCulture);
            }
        }
        
        /// <summary>
        /// QUE_Response_Ambiguous has a counterpart, WAR_Response_Ambiguous, further down with the
        /// same suffix. They are distinct entries, so using the wrong prefix silently returns the
        /// other group's text.
        /// </summary>
        public static string QUE_Response_Ambiguous {
            get {
                return ResourceManager.GetString("QUE_Response_Ambiguous", resourceCulture);
            }
        }
        
        public static string QUE_Response_Delete {
            get {
                return ResourceManager.GetString("QUE_Response_Delete", resourceCulture);
            }
        }
        
        public static string QUE_Response_Insert {
            get {
                return ResourceManager.GetString("QUE_Response_Insert", resourceCulture);
            }
        }
        
        public static string QUE_Sample_List {
            get {
                return ResourceManager.GetString("QUE_Sample_List", resourceCulture);
            }
        }
        
        public static string QUE_Sample_NotUsed {
            get {
                return ResourceManager.GetString("QUE_Sample_NotUsed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every other getter here, this one returns the stored text and nothing more. It
        /// takes no input and keeps no state of its own.
        /// </summary>
        public static string QUE_Sample_Password {
            get {
                return ResourceManager.GetString("QUE_Sample_Password", resourceCulture);
            }
        }
        
        public static string QUE_Save_AsCards {
            get {
                return ResourceManager.GetString("QUE_Save_AsCards", resourceCulture);
            }
        }
        
        public static string QUE_Save_Empty {
            get {
                return ResourceManager.GetString("QUE_Save_Empty", resourceCulture);
            }
        }
        
        public static string QUE_Save_Go {
            get {
                return ResourceManager.GetString("QUE_Save_Go", resourceCulture);
            }
        }
        
        /// <summary>
        /// QUE_Selected_ and QUE_Selection_ differ by a few letters and are separate keys. Reading
        /// QUE_Selected_Size never yields the text stored under either Selection entry.
        /// </summary>
        public static string QUE_Selected_Order {
            get {
                return ResourceManager.GetString("QUE_Selected_Order", resourceCulture);
            }
        }
        
        public static string QUE_Selected_Size {
            get {
                return ResourceManager.GetString("QUE_Selected_Size", resourceCulture);
            }
        }
        
        public static string QUE_Selection_TooFew {
            get {
                return ResourceManager.GetString("QUE_Selection_TooFew", resourceCulture);
            }
        }
        
        public static string QUE_Selection_TooMany {
            get {
                return ResourceManager.GetString("QUE_Selection_TooMany", resourceCulture);
            }
        }
        
        /// <summary>
        /// QUE_Table_GridArith uses the singular Table while the next key uses Tables. The name
        /// order places them together, but the lookup sees two unrelated strings.
        /// </summary>
        public static string QUE_Table_GridArith {
            get {
                return ResourceManager.GetString("QUE_Table_GridArith", resourceCulture);
            }
        }
        
        public static string QUE_Tables_Go {
            get {
                return ResourceManager.GetString("QUE_Tables_Go", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each access repeats the lookup. A caller that shows the same text many times can hold on
        /// to the returned string instead of reading the property again.
        /// </summary>
        public static string QUE_Undo_Date {
            get {
                return ResourceManager.GetString("QUE_Undo_Date", resourceCulture);
            }
        }
        
        public static string QUE_Variables_AddTo {
            get {
                return ResourceManager.GetString("QUE_Variables_AddTo", resourceCulture);
            }
        }
        
        public static string QUE_Verbatim_NotNeeded {
            get {
                return ResourceManager.GetString("QUE_Verbatim_NotNeeded", resourceCulture);
            }
        }
        
        public static string QUE_Verbatim_Rejected {
            get {
                return ResourceManager.GetString("QUE_Verbatim_Rejected", resourceCulture);
            }
        }
        
        public static string QUE_Verbatim_Wanted {
            get {
                return ResourceManager.GetString("QUE_Verbatim_Wanted", resourceCulture);
            }
        }
        
        /// <summary>
        /// The QUE_Warning_ entries sit in the QUE_ group even though Warning appears in their
        /// names. Placement and grouping follow the prefix alone, and the WAR_ entries start right
        /// after them.
        /// </summary>
        public static string QUE_Warning_Supplemental {
            get {
                return ResourceManager.GetString("QUE_Warning_Supplemental", resourceCulture);
            }
        }
        
        public static string QUE_Warning_Verbatim {
            get {
                return ResourceManager.GetString("QUE_Warning_Verbatim", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WAR_ group begins here. Its getters are built the same way as the QUE_ ones, so any
        /// difference between a question text and a warning text lies only in the stored resources.
        /// </summary>
        public static string WAR_Carry_Missing {
            get {
                return ResourceManager.GetString("WAR_Carry_Missing", resourceCulture);
            }
        }
        
        public static string WAR_Classic_No {
            get {
                return ResourceManager.GetString("WAR_Classic_No", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key mixes a lowercase segment with the usual capitalized ones. The standard
        /// ResourceManager matches names case-sensitively unless its IgnoreCase flag is set, so the
        /// casing must agree with the resource entry exactly.
        /// </summary>
        public static string WAR_Classic_qpsmrda {
            get {
                return ResourceManager.GetString("WAR_Classic_qpsmrda", resourceCulture);
            }
        }
        
        public static string WAR_Column_NoMatch {
            get {
                return ResourceManager.GetString("WAR_Column_NoMatch", resourceCulture);
            }
        }
        
        public static string WAR_Column_NotNeeded {
            get {
                return ResourceManager.GetString("WAR_Column_NotNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each getter is static and reads only the shared ResourceManager and resourceCulture. It
        /// can be called without creating an AllTexts instance.
        /// </summary>
        public static string WAR_Data_FileIsUnicode {
            get {
                return ResourceManager.GetString("WAR_Data_FileIsUnicode", resourceCulture);
            }
        }
        
        public static string WAR_Data_NotReferenced {
            get {
                return ResourceManager.GetString("WAR_Data_NotReferenced", resourceCulture);
            }
        }
        
        public static string WAR_Data_RawLocked {
            get {
                return ResourceManager.GetString("WAR_Data_RawLocked", resourceCulture);
            }
        }
        
        public static string WAR_Data_Whole {
            get {
                return ResourceManager.GetString("WAR_Data_Whole", resourceCulture);
            }
        }
        
        public static string WAR_Download_Before {
            get {
                return ResourceManager.GetString("WAR_Download_Before", resourceCulture);
            }
        }
        
        public static string WAR_Entry_Moved {
            get {
                return ResourceManager.GetString("WAR_Entry_Moved", resourceCulture);
            }
        }
        
        public static string WAR_Entry_Repeats {
            get {
                return ResourceManager.GetString("WAR_Entry_Repeats", resourceCulture);
            }
        }
        
        public static string WAR_File_Short {
            get {
                return ResourceManager.GetString("WAR_File_Short", resourceCulture);
            }
        }
        
        public static string WAR_Float_Store {
            get {
                return ResourceManager.GetString("WAR_Float_Store", resourceCulture);
            }
        }
        
        public static string WAR_Formats_ATN {
            get {
                return ResourceManager.GetString("WAR_Formats_ATN", resourceCulture);
            }
        }
        
        public static string WAR_Function_Alone {
            get {
                return ResourceManager.GetString("WAR_Function_Alone", resourceCulture);
            }
        }
        
        public static string WAR_Global_BlankAsZero {
            get {
                return ResourceManager.GetString("WAR_Global_BlankAsZero", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WAR_Global_ run holds six keys, including paired Download and Upload entries. Each
        /// pair member is its own lookup, and changing one text leaves the other untouched.
        /// </summary>
        public static string WAR_Global_DownloadTest {
            get {
                return ResourceManager.GetString("WAR_Global_DownloadTest", resourceCulture);
            }
        }
        
        public static string WAR_Global_MissingDownloadFTP {
            get {
                return ResourceManager.GetString("WAR_Global_MissingDownloadFTP", resourceCulture);
            }
        }
        
        public static string WAR_Global_MissingUploadFTP {
            get {
                return ResourceManager.GetString("WAR_Global_MissingUploadFTP", resourceCulture);
            }
        }
        
        public static string WAR_Global_StartAsZero {
            get {
                return ResourceManager.GetString("WAR_Global_StartAsZero", resourceCulture);
            }
        }
        
        public static string WAR_Global_UploadTest {
            get {
                return ResourceManager.GetString("WAR_Global_UploadTest", resourceCulture);
            }
        }
        
        public static string WAR_Is_Old {
            get {
                return ResourceManager.GetString("WAR_Is_Old", resourceCulture);
            }
        }
        
        public static string WAR_Missing_Text {
            get {
                return ResourceManager.GetString("WAR_Missing_Text", resourceCulture);
            }
        }
        
        public static string WAR_QIF_NotCopied {
            get {
                return ResourceManager.GetString("WAR_QIF_NotCopied", resourceCulture);
            }
        }
        
        /// <summary>
        /// The WAR_Reference_ entries end in Blank, PrintOnly, Supplemental and Verbatim.
        /// WAR_Reference_Verbatim and QUE_Warning_Verbatim are still separate keys even though both
        /// names contain Verbatim.
        /// </summary>
        public static string WAR_Reference_Blank {
            get {
                return ResourceManager.GetString("WAR_Reference_Blank", resourceCulture);
            }
        }
        
        public static string WAR_Reference_PrintOnly {
            get {
                return ResourceManager.GetString("WAR_Reference_PrintOnly", resourceCulture);
            }
        }
        
        public static string WAR_Reference_Supplemental {
            get {
                return ResourceManager.GetString("WAR_Reference_Supplemental", resourceCulture);
            }
        }
        
        public static string WAR_Reference_Verbatim {
            get {
                return ResourceManager.GetString("WAR_Reference_Verbatim", resourceCulture);
            }
        }
        
        public static string WAR_Reject_Variable {
            get {
                return ResourceManager.GetString("WAR_Reject_Variable", resourceCulture);
            }
        }
        
        public static string WAR_Rename_No {
            get {
                return ResourceManager.GetString("WAR_Rename_No", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the warning-group counterpart of QUE_Response_Ambiguous. Both names contain the
        /// same words, but the lookups are independent and can return different texts.
        /// </summary>
        public static string WAR_Response_Ambiguous {
            get {
                return ResourceManager.GetString("WAR_Response_Ambiguous", resourceCulture);
            }
        }
        
        public static string WAR_Row_Unused {
            get {
                return ResourceManager.GetString("WAR_Row_Unused", resourceCulture);
            }
        }
        
        public static string WAR_Row_UsedTwice {
            get {
                return ResourceManager.GetString("WAR_Row_UsedTwice", resourceCulture);
            }
        }
        
        /// <summary>
        /// WAR_Sample_Duplicates and WAR_Sample_DuplicatesAdd share a prefix, but the lookup
        /// compares whole keys. Neither one ever falls back to the other.
        /// </summary>
        public static string WAR_Sample_Duplicates {
            get {
                return ResourceManager.GetString("WAR_Sample_Duplicates", resourceCulture);
            }
        }
        
        public static string WAR_Sample_DuplicatesAdd {
            get {
                return ResourceManager.GetString("WAR_Sample_DuplicatesAdd", resourceCulture);
            }
        }
        
        public static string WAR_Serial_Lost {
            get {
                return ResourceManager.GetString("WAR_Serial_Lost", resourceCulture);
            }
        }
        
        public static string WAR_Serial_None {
            get {
                return ResourceManager.GetString("WAR_Serial_None", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a text means adding both a resource entry and a getter like this one with the
        /// same literal. A getter without an entry still compiles but returns the lookup's result
        /// for an absent key.
        /// </summary>
        public static string WAR_Spreadsheet_Text {
            get {
                return ResourceManager.GetString("WAR_Spreadsheet_Text", resourceCulture);
            }
        }
        
        public static string WAR_Text_ResponseLong {
            get {
                return ResourceManager.GetString("WAR_Text_ResponseLong", resourceCulture);
            }
        }
        
        public static string WAR_Text_TitleTooLong {
            get {
                return ResourceManager.GetString("WAR_Text_TitleTooLong", resourceCulture);
            }
        }
        
        public static string WAR_Verbatim_UseEntry {
            get {
                return ResourceManager.GetString("WAR_Verbatim_UseEntry", resourceCulture);
            }
        }
        
        /// <summary>
        /// WAR_ZZZ_Missing is the last key in name order and closes the class part. New entries
        /// placed after it would break the ordering that the rest of the class keeps.
        /// </summary>
        public static string WAR_ZZZ_Missing {
            get {
                return ResourceManager.GetString("WAR_ZZZ_Missing", resourceCulture);
            }
        }
    }
}
