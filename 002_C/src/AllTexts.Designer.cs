namespace VeldaTro.Britenix.Portable.Library {
    /// <summary>
    ///   Strongly typed resource class for the strings stored in AllTexts.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class AllTexts {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AllTexts() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VeldaTro.Britenix.Portable.Library.AllTexts", typeof(AllTexts).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string CON_Archive_Folder {
            get {
                return ResourceManager.GetString("CON_Archive_Folder", resourceCulture);
            }
        }
        
        public static string CON_Arithmetic_Divide {
            get {
                return ResourceManager.GetString("CON_Arithmetic_Divide", resourceCulture);
            }
        }
        
        public static string CON_Arithmetic_Minus {
            get {
                return ResourceManager.GetString("CON_Arithmetic_Minus", resourceCulture);
            }
        }
        
        public static string CON_Arithmetic_Plus {
            get {
                return ResourceManager.GetString("CON_Arithmetic_Plus", resourceCulture);
            }
        }
        
        public static string CON_Arithmetic_Times {
            get {
                return ResourceManager.GetString("CON_Arithmetic_Times", resourceCulture);
            }
        }
        
        public static string CON_Author_Name {
            get {
                return ResourceManager.GetString("CON_Author_Name", resourceCulture);
            }
        }
        
        public static string CON_Author_XML {
            get {
                return ResourceManager.GetString("CON_Author_XML", resourceCulture);
            }
        }
        
        public static string CON_Bool_False {
            get {
                return ResourceManager.GetString("CON_Bool_False", resourceCulture);
            }
        }
        
        public static string CON_Bool_True {
            get {
                return ResourceManager.GetString("CON_Bool_True", resourceCulture);
            }
        }
        
        public static string CON_Clipboard_Entries {
            get {
                return ResourceManager.GetString("CON_Clipboard_Entries", resourceCulture);
            }
        }
        
        public static string CON_Clipboard_Name {
            get {
                return ResourceManager.GetString("CON_Clipboard_Name", resourceCulture);
            }
        }
        
        public static string CON_Combined_Name {
            get {
                return ResourceManager.GetString("CON_Combined_Name", resourceCulture);
            }
        }
        
        public static string CON_Company_Name {
            get {
                return ResourceManager.GetString("CON_Company_Name", resourceCulture);
            }
        }
        
        public static string CON_Data_Archived {
            get {
                return ResourceManager.GetString("CON_Data_Archived", resourceCulture);
            }
        }
        
        public static string CON_Data_Check {
            get {
                return ResourceManager.GetString("CON_Data_Check", resourceCulture);
            }
        }
        
        public static string CON_Data_Close {
            get {
                return ResourceManager.GetString("CON_Data_Close", resourceCulture);
            }
        }
        
        public static string CON_Data_Combined {
            get {
                return ResourceManager.GetString("CON_Data_Combined", resourceCulture);
            }
        }
        
        public static string CON_Data_FixedLen {
            get {
                return ResourceManager.GetString("CON_Data_FixedLen", resourceCulture);
            }
        }
        
        public static string CON_Data_Locked {
            get {
                return ResourceManager.GetString("CON_Data_Locked", resourceCulture);
            }
        }
        
        public static string CON_Data_New {
            get {
                return ResourceManager.GetString("CON_Data_New", resourceCulture);
            }
        }
        
        public static string CON_Data_Open {
            get {
                return ResourceManager.GetString("CON_Data_Open", resourceCulture);
            }
        }
        
        public static string CON_Data_Save {
            get {
                return ResourceManager.GetString("CON_Data_Save", resourceCulture);
            }
        }
        
        public static string CON_Data_Weight {
            get {
                return ResourceManager.GetString("CON_Data_Weight", resourceCulture);
            }
        }
        
        public static string CON_DataView_DuplicateNumber {
            get {
                return ResourceManager.GetString("CON_DataView_DuplicateNumber", resourceCulture);
            }
        }
        
        public static string CON_DataView_FileNumber {
            get {
                return ResourceManager.GetString("CON_DataView_FileNumber", resourceCulture);
            }
        }
        
        public static string CON_DataView_Input {
            get {
                return ResourceManager.GetString("CON_DataView_Input", resourceCulture);
            }
        }
        
        public static string CON_DataView_SelectedRow {
            get {
                return ResourceManager.GetString("CON_DataView_SelectedRow", resourceCulture);
            }
        }
        
        public static string CON_Default_Default {
            get {
                return ResourceManager.GetString("CON_Default_Default", resourceCulture);
            }
        }
        
        public static string CON_Definition_Faulty {
            get {
                return ResourceManager.GetString("CON_Definition_Faulty", resourceCulture);
            }
        }
        
        public static string CON_Download_Folder {
            get {
                return ResourceManager.GetString("CON_Download_Folder", resourceCulture);
            }
        }
        
        public static string CON_Download_Rejected {
            get {
                return ResourceManager.GetString("CON_Download_Rejected", resourceCulture);
            }
        }
        
        public static string CON_Downloaded_File {
            get {
                return ResourceManager.GetString("CON_Downloaded_File", resourceCulture);
            }
        }
        
        public static string CON_Editor_Text {
            get {
                return ResourceManager.GetString("CON_Editor_Text", resourceCulture);
            }
        }
        
        public static string CON_Entry_CT {
            get {
                return ResourceManager.GetString("CON_Entry_CT", resourceCulture);
            }
        }
        
        public static string CON_Entry_SCORE {
            get {
                return ResourceManager.GetString("CON_Entry_SCORE", resourceCulture);
            }
        }
        
        public static string CON_File_Memory {
            get {
                return ResourceManager.GetString("CON_File_Memory", resourceCulture);
            }
        }
        
        public static string CON_File_Verbatim {
            get {
                return ResourceManager.GetString("CON_File_Verbatim", resourceCulture);
            }
        }
        
        public static string CON_Filter_Added {
            get {
                return ResourceManager.GetString("CON_Filter_Added", resourceCulture);
            }
        }
        
        public static string CON_Filter_And {
            get {
                return ResourceManager.GetString("CON_Filter_And", resourceCulture);
            }
        }
        
        public static string CON_Filter_Blank {
            get {
                return ResourceManager.GetString("CON_Filter_Blank", resourceCulture);
            }
        }
        
        public static string CON_Filter_Close {
            get {
                return ResourceManager.GetString("CON_Filter_Close", resourceCulture);
            }
        }
        
        public static string CON_Filter_False {
            get {
                return ResourceManager.GetString("CON_Filter_False", resourceCulture);
            }
        }
        
        public static string CON_Filter_GreaterThan {
            get {
                return ResourceManager.GetString("CON_Filter_GreaterThan", resourceCulture);
            }
        }
        
        public static string CON_Filter_Is {
            get {
                return ResourceManager.GetString("CON_Filter_Is", resourceCulture);
            }
        }
        
        public static string CON_Filter_IsNot {
            get {
                return ResourceManager.GetString("CON_Filter_IsNot", resourceCulture);
            }
        }
        
        public static string CON_Filter_LessThan {
            get {
                return ResourceManager.GetString("CON_Filter_LessThan", resourceCulture);
            }
        }
        
        public static string CON_Filter_Multi {
            get {
                return ResourceManager.GetString("CON_Filter_Multi", resourceCulture);
            }
        }
        
        public static string CON_Filter_Not {
            get {
                return ResourceManager.GetString("CON_Filter_Not", resourceCulture);
            }
        }
        
        public static string CON_Filter_Open {
            get {
                return ResourceManager.GetString("CON_Filter_Open", resourceCulture);
            }
        }
        
        public static string CON_Filter_Or {
            get {
                return ResourceManager.GetString("CON_Filter_Or", resourceCulture);
            }
        }
        
        public static string CON_Filter_Overall {
            get {
                return ResourceManager.GetString("CON_Filter_Overall", resourceCulture);
            }
        }
        
        public static string CON_Filter_Range {
            get {
                return ResourceManager.GetString("CON_Filter_Range", resourceCulture);
            }
        }
        
        public static string CON_Filter_Reject {
            get {
                return ResourceManager.GetString("CON_Filter_Reject", resourceCulture);
            }
        }
        
        public static string CON_Filter_Single {
            get {
                return ResourceManager.GetString("CON_Filter_Single", resourceCulture);
            }
        }
        
        public static string CON_Filter_Sum {
            get {
                return ResourceManager.GetString("CON_Filter_Sum", resourceCulture);
            }
        }
        
        public static string CON_Filter_Table {
            get {
                return ResourceManager.GetString("CON_Filter_Table", resourceCulture);
            }
        }
        
        public static string CON_Filter_True {
            get {
                return ResourceManager.GetString("CON_Filter_True", resourceCulture);
            }
        }
        
        public static string CON_Filter_Undefined {
            get {
                return ResourceManager.GetString("CON_Filter_Undefined", resourceCulture);
            }
        }
        
        public static string CON_Group_Hide {
            get {
                return ResourceManager.GetString("CON_Group_Hide", resourceCulture);
            }
        }
        
        public static string CON_History_Action {
            get {
                return ResourceManager.GetString("CON_History_Action", resourceCulture);
            }
        }
        
        public static string CON_History_Date {
            get {
                return ResourceManager.GetString("CON_History_Date", resourceCulture);
            }
        }
        
        public static string CON_History_Extra1 {
            get {
                return ResourceManager.GetString("CON_History_Extra1", resourceCulture);
            }
        }
        
        public static string CON_History_Extra2 {
            get {
                return ResourceManager.GetString("CON_History_Extra2", resourceCulture);
            }
        }
        
        public static string CON_History_Extra3 {
            get {
                return ResourceManager.GetString("CON_History_Extra3", resourceCulture);
            }
        }
        
        public static string CON_History_File {
            get {
                return ResourceManager.GetString("CON_History_File", resourceCulture);
            }
        }
        
        public static string CON_History_Folder {
            get {
                return ResourceManager.GetString("CON_History_Folder", resourceCulture);
            }
        }
        
        public static string CON_History_Serial {
            get {
                return ResourceManager.GetString("CON_History_Serial", resourceCulture);
            }
        }
        
        public static string CON_History_Time {
            get {
                return ResourceManager.GetString("CON_History_Time", resourceCulture);
            }
        }
        
        public static string CON_History_User {
            get {
                return ResourceManager.GetString("CON_History_User", resourceCulture);
            }
        }
        
        public static string CON_History_Value {
            get {
                return ResourceManager.GetString("CON_History_Value", resourceCulture);
            }
        }
        
        public static string CON_Licence_Folder {
            get {
                return ResourceManager.GetString("CON_Licence_Folder", resourceCulture);
            }
        }
        
        public static string CON_Name_Data {
            get {
                return ResourceManager.GetString("CON_Name_Data", resourceCulture);
            }
        }
        
        public static string CON_Name_DataLog {
            get {
                return ResourceManager.GetString("CON_Name_DataLog", resourceCulture);
            }
        }
        
        public static string CON_Name_DataView {
            get {
                return ResourceManager.GetString("CON_Name_DataView", resourceCulture);
            }
        }
        
        public static string CON_Name_Drill {
            get {
                return ResourceManager.GetString("CON_Name_Drill", resourceCulture);
            }
        }
        
        public static string CON_Name_IndexReport {
            get {
                return ResourceManager.GetString("CON_Name_IndexReport", resourceCulture);
            }
        }
        
        public static string CON_Program_Reflect {
            get {
                return ResourceManager.GetString("CON_Program_Reflect", resourceCulture);
            }
        }
        
        public static string CON_Program_Short {
            get {
                return ResourceManager.GetString("CON_Program_Short", resourceCulture);
            }
        }
        
        public static string CON_Project_Folder {
            get {
                return ResourceManager.GetString("CON_Project_Folder", resourceCulture);
            }
        }
        
        public static string CON_Project_Recent {
            get {
                return ResourceManager.GetString("CON_Project_Recent", resourceCulture);
            }
        }
        
        public static string CON_Project_RecentComp {
            get {
                return ResourceManager.GetString("CON_Project_RecentComp", resourceCulture);
            }
        }
        
        public static string CON_Project_RecentU {
            get {
                return ResourceManager.GetString("CON_Project_RecentU", resourceCulture);
            }
        }
        
        public static string CON_Projects_HereName {
            get {
                return ResourceManager.GetString("CON_Projects_HereName", resourceCulture);
            }
        }
        
        public static string CON_Reflect_Folder {
            get {
                return ResourceManager.GetString("CON_Reflect_Folder", resourceCulture);
            }
        }
        
        public static string CON_Routing_Close {
            get {
                return ResourceManager.GetString("CON_Routing_Close", resourceCulture);
            }
        }
        
        public static string CON_Routing_Ineligible {
            get {
                return ResourceManager.GetString("CON_Routing_Ineligible", resourceCulture);
            }
        }
        
        public static string CON_Serial_Added {
            get {
                return ResourceManager.GetString("CON_Serial_Added", resourceCulture);
            }
        }
        
        public static string CON_Serial_Name {
            get {
                return ResourceManager.GetString("CON_Serial_Name", resourceCulture);
            }
        }
        
        public static string CON_Serial_OldName {
            get {
                return ResourceManager.GetString("CON_Serial_OldName", resourceCulture);
            }
        }
        
        public static string CON_Serial_Show {
            get {
                return ResourceManager.GetString("CON_Serial_Show", resourceCulture);
            }
        }
        
        public static string CON_Settings_Filename {
            get {
                return ResourceManager.GetString("CON_Settings_Filename", resourceCulture);
            }
        }
        
        public static string CON_Spreadsheet_Options {
            get {
                return ResourceManager.GetString("CON_Spreadsheet_Options", resourceCulture);
            }
        }
        
        public static string CON_Text_Base {
            get {
                return ResourceManager.GetString("CON_Text_Base", resourceCulture);
            }
        }
        
        public static string CON_Text_File {
            get {
                return ResourceManager.GetString("CON_Text_File", resourceCulture);
            }
        }
        
        public static string CON_Text_File1 {
            get {
                return ResourceManager.GetString("CON_Text_File1", resourceCulture);
            }
        }
        
        public static string CON_Text_Header {
            get {
                return ResourceManager.GetString("CON_Text_Header", resourceCulture);
            }
        }
        
        public static string CON_Text_Instruction {
            get {
                return ResourceManager.GetString("CON_Text_Instruction", resourceCulture);
            }
        }
        
        public static string CON_Text_Question {
            get {
                return ResourceManager.GetString("CON_Text_Question", resourceCulture);
            }
        }
        
        public static string CON_Text_Response {
            get {
                return ResourceManager.GetString("CON_Text_Response", resourceCulture);
            }
        }
        
        public static string CON_Variable_Prefix {
            get {
                return ResourceManager.GetString("CON_Variable_Prefix", resourceCulture);
            }
        }

        public static string CON_Verbatim_Date {
            get {
                return ResourceManager.GetString("CON_Verbatim_Date", resourceCulture);
            }
        }

        public static string CON_Verbatim_Entry {
            get {
                return ResourceManager.GetString("CON_Verbatim_Entry", resourceCulture);
            }
        }

        public static string CON_Verbatim_RejectTable {
            get {
                return ResourceManager.GetString("CON_Verbatim_RejectTable", resourceCulture);
            }
        }

        public static string CON_Verbatim_RejectWhy {
            get {
                return ResourceManager.GetString("CON_Verbatim_RejectWhy", resourceCulture);
            }
        }

        public static string CON_Verbatim_ReplacedWith {
            get {
                return ResourceManager.GetString("CON_Verbatim_ReplacedWith", resourceCulture);
            }
        }

        public static string CON_Verbatim_Requested {
            get {
                return ResourceManager.GetString("CON_Verbatim_Requested", resourceCulture);
            }
        }

        public static string CON_Verbatim_Serial {
            get {
                return ResourceManager.GetString("CON_Verbatim_Serial", resourceCulture);
            }
        }

        public static string CON_Verbatim_Time {
            get {
                return ResourceManager.GetString("CON_Verbatim_Time", resourceCulture);
            }
        }

        public static string CON_Verbatim_User {
            get {
                return ResourceManager.GetString("CON_Verbatim_User", resourceCulture);
            }
        }

        public static string CON_Verbatim_Value {
            get {
                return ResourceManager.GetString("CON_Verbatim_Value", resourceCulture);
            }
        }
        
        public static string CON_Verbatim_Verbatim {
            get {
                return ResourceManager.GetString("CON_Verbatim_Verbatim", resourceCulture);
            }
        }
        
        public static string CON_Verbatim_VerbatimEntry {
            get {
                return ResourceManager.GetString("CON_Verbatim_VerbatimEntry", resourceCulture);
            }
        }
        
        public static string CON_Verbatim_Which {
            get {
                return ResourceManager.GetString("CON_Verbatim_Which", resourceCulture);
            }
        }
        
        public static string CON_Weight_Name {
            get {
                return ResourceManager.GetString("CON_Weight_Name", resourceCulture);
            }
        }
        
        public static string ERR_Archive_Create {
            get {
                return ResourceManager.GetString("ERR_Archive_Create", resourceCulture);
            }
        }
        
        public static string ERR_Arith_After {
            get {
                return ResourceManager.GetString("ERR_Arith_After", resourceCulture);
            }
        }
        
        public static string ERR_Arith_ConstFirst {
            get {
                return ResourceManager.GetString("ERR_Arith_ConstFirst", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Function {
            get {
                return ResourceManager.GetString("ERR_Arith_Function", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Missing {
            get {
                return ResourceManager.GetString("ERR_Arith_Missing", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Number {
            get {
                return ResourceManager.GetString("ERR_Arith_Number", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Operator {
            get {
                return ResourceManager.GetString("ERR_Arith_Operator", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Parens {
            get {
                return ResourceManager.GetString("ERR_Arith_Parens", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Reference {
            get {
                return ResourceManager.GetString("ERR_Arith_Reference", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Self {
            get {
                return ResourceManager.GetString("ERR_Arith_Self", resourceCulture);
            }
        }
        
        public static string ERR_Arith_Syntax {
            get {
                return ResourceManager.GetString("ERR_Arith_Syntax", resourceCulture);
            }
        }
        
        public static string ERR_Arith_TableEmpty {
            get {
                return ResourceManager.GetString("ERR_Arith_TableEmpty", resourceCulture);
            }
        }
        
        public static string ERR_Arith_TableFirst {
            get {
                return ResourceManager.GetString("ERR_Arith_TableFirst", resourceCulture);
            }
        }
        
        public static string ERR_Arith_TableSize {
            get {
                return ResourceManager.GetString("ERR_Arith_TableSize", resourceCulture);
            }
        }
        
        public static string ERR_Arith_U {
            get {
                return ResourceManager.GetString("ERR_Arith_U", resourceCulture);
            }
        }
        
        public static string ERR_ArithTableNone {
            get {
                return ResourceManager.GetString("ERR_ArithTableNone", resourceCulture);
            }
        }
        
        public static string ERR_Bank_Faulty {
            get {
                return ResourceManager.GetString("ERR_Bank_Faulty", resourceCulture);
            }
        }
        
        public static string ERR_Base_After {
            get {
                return ResourceManager.GetString("ERR_Base_After", resourceCulture);
            }
        }
        
        public static string ERR_Base_Missing {
            get {
                return ResourceManager.GetString("ERR_Base_Missing", resourceCulture);
            }
        }
        
        public static string ERR_Base_Responses {
            get {
                return ResourceManager.GetString("ERR_Base_Responses", resourceCulture);
            }
        }
        
        public static string ERR_Base_Self {
            get {
                return ResourceManager.GetString("ERR_Base_Self", resourceCulture);
            }
        }
        
        public static string ERR_Busy_Background {
            get {
                return ResourceManager.GetString("ERR_Busy_Background", resourceCulture);
            }
        }
        
        public static string ERR_Busy_LoadData {
            get {
                return ResourceManager.GetString("ERR_Busy_LoadData", resourceCulture);
            }
        }
        
        public static string ERR_Busy_Now {
            get {
                return ResourceManager.GetString("ERR_Busy_Now", resourceCulture);
            }
        }
        
        public static string ERR_Card_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Card_Duplicate", resourceCulture);
            }
        }
        
        public static string ERR_Card_Faulty {
            get {
                return ResourceManager.GetString("ERR_Card_Faulty", resourceCulture);
            }
        }
        
        public static string ERR_Card_Missing {
            get {
                return ResourceManager.GetString("ERR_Card_Missing", resourceCulture);
            }
        }
        
        public static string ERR_Carry_After {
            get {
                return ResourceManager.GetString("ERR_Carry_After", resourceCulture);
            }
        }
        
        public static string ERR_Carry_Reference {
            get {
                return ResourceManager.GetString("ERR_Carry_Reference", resourceCulture);
            }
        }
        
        public static string ERR_Carry_Self {
            get {
                return ResourceManager.GetString("ERR_Carry_Self", resourceCulture);
            }
        }
        
        public static string ERR_Change_Type {
            get {
                return ResourceManager.GetString("ERR_Change_Type", resourceCulture);
            }
        }
        
        public static string ERR_Char_NotSingle {
            get {
                return ResourceManager.GetString("ERR_Char_NotSingle", resourceCulture);
            }
        }
        
        public static string ERR_Check_Fail {
            get {
                return ResourceManager.GetString("ERR_Check_Fail", resourceCulture);
            }
        }
        
        public static string ERR_CL_NotRun {
            get {
                return ResourceManager.GetString("ERR_CL_NotRun", resourceCulture);
            }
        }
        
        public static string ERR_CL_RunFailed {
            get {
                return ResourceManager.GetString("ERR_CL_RunFailed", resourceCulture);
            }
        }
        
        public static string ERR_CL_Running {
            get {
                return ResourceManager.GetString("ERR_CL_Running", resourceCulture);
            }
        }
        
        public static string ERR_CL_RunProblem {
            get {
                return ResourceManager.GetString("ERR_CL_RunProblem", resourceCulture);
            }
        }
        
        public static string ERR_ClickOnce_Cannot {
            get {
                return ResourceManager.GetString("ERR_ClickOnce_Cannot", resourceCulture);
            }
        }
        
        public static string ERR_ClickOnce_Error {
            get {
                return ResourceManager.GetString("ERR_ClickOnce_Error", resourceCulture);
            }
        }
        
        public static string ERR_ClickOnce_Invalid {
            get {
                return ResourceManager.GetString("ERR_ClickOnce_Invalid", resourceCulture);
            }
        }
        
        public static string ERR_ClickOnce_Not {
            get {
                return ResourceManager.GetString("ERR_ClickOnce_Not", resourceCulture);
            }
        }
        
        public static string ERR_ClickOnce_Save {
            get {
                return ResourceManager.GetString("ERR_ClickOnce_Save", resourceCulture);
            }
        }
        
        public static string ERR_Clipboard_Number {
            get {
                return ResourceManager.GetString("ERR_Clipboard_Number", resourceCulture);
            }
        }
        
        public static string ERR_Clipboard_Unusable {
            get {
                return ResourceManager.GetString("ERR_Clipboard_Unusable", resourceCulture);
            }
        }
        
        public static string ERR_CodeTo_Missing {
            get {
                return ResourceManager.GetString("ERR_CodeTo_Missing", resourceCulture);
            }
        }
        
        public static string ERR_Column_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Column_Duplicate", resourceCulture);
            }
        }
        
        public static string ERR_Column_NotUsed {
            get {
                return ResourceManager.GetString("ERR_Column_NotUsed", resourceCulture);
            }
        }
        
        public static string ERR_Constant_Missing {
            get {
                return ResourceManager.GetString("ERR_Constant_Missing", resourceCulture);
            }
        }
        
        public static string ERR_Control_Clear {
            get {
                return ResourceManager.GetString("ERR_Control_Clear", resourceCulture);
            }
        }

        public static string ERR_Data_Abort {
            get {
                return ResourceManager.GetString("ERR_Data_Abort", resourceCulture);
            }
        }

        public static string ERR_Data_ColumnMissing {
            get {
                return ResourceManager.GetString("ERR_Data_ColumnMissing", resourceCulture);
            }
        }
        
        public static string ERR_Data_Empty {
            get {
                return ResourceManager.GetString("ERR_Data_Empty", resourceCulture);
            }
        }
        
        public static string ERR_Data_EntryNotFound {
            get {
                return ResourceManager.GetString("ERR_Data_EntryNotFound", resourceCulture);
            }
        }
        
        public static string ERR_Data_EntryNotValid {
            get {
                return ResourceManager.GetString("ERR_Data_EntryNotValid", resourceCulture);
            }
        }
        
        public static string ERR_Data_Faulty {
            get {
                return ResourceManager.GetString("ERR_Data_Faulty", resourceCulture);
            }
        }
        
        public static string ERR_Data_Hold {
            get {
                return ResourceManager.GetString("ERR_Data_Hold", resourceCulture);
            }
        }
        
        public static string ERR_Data_Mixed {
            get {
                return ResourceManager.GetString("ERR_Data_Mixed", resourceCulture);
            }
        }
        
        public static string ERR_Data_NoFiles {
            get {
                return ResourceManager.GetString("ERR_Data_NoFiles", resourceCulture);
            }
        }
        
        public static string ERR_Data_NoNewFound {
            get {
                return ResourceManager.GetString("ERR_Data_NoNewFound", resourceCulture);
            }
        }
        
        public static string ERR_Data_NotBinary {
            get {
                return ResourceManager.GetString("ERR_Data_NotBinary", resourceCulture);
            }
        }
        
        public static string ERR_Data_NotCharacter {
            get {
                return ResourceManager.GetString("ERR_Data_NotCharacter", resourceCulture);
            }
        }
        
        public static string ERR_Data_NotEmpty {
            get {
                return ResourceManager.GetString("ERR_Data_NotEmpty", resourceCulture);
            }
        }
        
        public static string ERR_Data_NotRecognised {
            get {
                return ResourceManager.GetString("ERR_Data_NotRecognised", resourceCulture);
            }
        }
        
        public static string ERR_Data_NotReferenced {
            get {
                return ResourceManager.GetString("ERR_Data_NotReferenced", resourceCulture);
            }
        }
        
        public static string ERR_Data_RawException {
            get {
                return ResourceManager.GetString("ERR_Data_RawException", resourceCulture);
            }
        }
        
        public static string ERR_Data_RawRead {
            get {
                return ResourceManager.GetString("ERR_Data_RawRead", resourceCulture);
            }
        }
        
        public static string ERR_Data_RawWrite {
            get {
                return ResourceManager.GetString("ERR_Data_RawWrite", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespFiltered {
            get {
                return ResourceManager.GetString("ERR_Data_RespFiltered", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespInvalid {
            get {
                return ResourceManager.GetString("ERR_Data_RespInvalid", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespMulti {
            get {
                return ResourceManager.GetString("ERR_Data_RespMulti", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespRange {
            get {
                return ResourceManager.GetString("ERR_Data_RespRange", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespRefused {
            get {
                return ResourceManager.GetString("ERR_Data_RespRefused", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespSingle {
            get {
                return ResourceManager.GetString("ERR_Data_RespSingle", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespTooMany {
            get {
                return ResourceManager.GetString("ERR_Data_RespTooMany", resourceCulture);
            }
        }
        
        public static string ERR_Data_RespUnallocated {
            get {
                return ResourceManager.GetString("ERR_Data_RespUnallocated", resourceCulture);
            }
        }
        
        public static string ERR_Data_RowFaulty {
            get {
                return ResourceManager.GetString("ERR_Data_RowFaulty", resourceCulture);
            }
        }
        
        public static string ERR_Data_Stopped {
            get {
                return ResourceManager.GetString("ERR_Data_Stopped", resourceCulture);
            }
        }
        
        public static string ERR_Data_TooManyChars {
            get {
                return ResourceManager.GetString("ERR_Data_TooManyChars", resourceCulture);
            }
        }
        
        public static string ERR_Data_TooManyDigits {
            get {
                return ResourceManager.GetString("ERR_Data_TooManyDigits", resourceCulture);
            }
        }
        
        public static string ERR_Data_TooManyFiles {
            get {
                return ResourceManager.GetString("ERR_Data_TooManyFiles", resourceCulture);
            }
        }
        
        public static string ERR_Data_Unknown {
            get {
                return ResourceManager.GetString("ERR_Data_Unknown", resourceCulture);
            }
        }
        
        public static string ERR_Data_ValueRange {
            get {
                return ResourceManager.GetString("ERR_Data_ValueRange", resourceCulture);
            }
        }
        
        public static string ERR_Decimal_Places {
            get {
                return ResourceManager.GetString("ERR_Decimal_Places", resourceCulture);
            }
        }
        
        public static string ERR_Definition_Syntax {
            get {
                return ResourceManager.GetString("ERR_Definition_Syntax", resourceCulture);
            }
        }
        
        public static string ERR_Distinction_NoSample {
            get {
                return ResourceManager.GetString("ERR_Distinction_NoSample", resourceCulture);
            }
        }
        
        public static string ERR_Double_Faulty {
            get {
                return ResourceManager.GetString("ERR_Double_Faulty", resourceCulture);
            }
        }
        
        public static string ERR_Double_Level {
            get {
                return ResourceManager.GetString("ERR_Double_Level", resourceCulture);
            }
        }
        
        public static string ERR_Double_Range {
            get {
                return ResourceManager.GetString("ERR_Double_Range", resourceCulture);
            }
        }
        
        public static string ERR_Drop_Number {
            get {
                return ResourceManager.GetString("ERR_Drop_Number", resourceCulture);
            }
        }
        
        public static string ERR_Duplicate_Match {
            get {
                return ResourceManager.GetString("ERR_Duplicate_Match", resourceCulture);
            }
        }
        
        public static string ERR_Duplicate_Name {
            get {
                return ResourceManager.GetString("ERR_Duplicate_Name", resourceCulture);
            }
        }
        
        public static string ERR_Duplicate_Serial {
            get {
                return ResourceManager.GetString("ERR_Duplicate_Serial", resourceCulture);
            }
        }
        
        public static string ERR_Duplicate_Serials {
            get {
                return ResourceManager.GetString("ERR_Duplicate_Serials", resourceCulture);
            }
        }
        
        public static string ERR_Duplicate_Table {
            get {
                return ResourceManager.GetString("ERR_Duplicate_Table", resourceCulture);
            }
        }
        
        public static string ERR_Empty_Syntax {
            get {
                return ResourceManager.GetString("ERR_Empty_Syntax", resourceCulture);
            }
        }
        
        public static string ERR_Entry_Base {
            get {
                return ResourceManager.GetString("ERR_Entry_Base", resourceCulture);
            }
        }
        
        public static string ERR_Entry_Carry {
            get {
                return ResourceManager.GetString("ERR_Entry_Carry", resourceCulture);
            }
        }
        
        public static string ERR_Entry_Classic {
            get {
                return ResourceManager.GetString("ERR_Entry_Classic", resourceCulture);
            }
        }
        
        public static string ERR_Entry_CodeTo {
            get {
                return ResourceManager.GetString("ERR_Entry_CodeTo", resourceCulture);
            }
        }
        
        public static string ERR_Entry_CSVHeader {
            get {
                return ResourceManager.GetString("ERR_Entry_CSVHeader", resourceCulture);
            }
        }
        
        public static string ERR_Entry_Duplicate {
            get {
                return ResourceManager.GetString("ERR_Entry_Duplicate", resourceCulture);
            }
        }
        
        public static string ERR_Entry_FilterType {
            get {
                return ResourceManager.GetString("ERR_Entry_FilterType", resourceCulture);
            }
        }
    }
}
