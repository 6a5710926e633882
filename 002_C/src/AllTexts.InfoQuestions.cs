/*
 * Exposes localized text entries as static read-only string properties of the partial AllTexts
 * class, one property per resource key. Each getter passes its key, spelled the same as the
 * property name, together with resourceCulture to ResourceManager.GetString, so the text returned
 * depends on the culture in effect at the moment of the call. Nothing is cached or formatted by
 * the getters: callers get the raw entry text, or null when no entry with that key exists for the
 * culture or its fallbacks. The keys fall into groups by their INF_, PRO_ and QUE_ prefixes, and
 * every getter reads through the same ResourceManager and resourceCulture members of the class.
 */
namespace VeldaTro.Britenix.Portable.Library {
    public partial class AllTexts {
        
        /// <summary>
        /// The string literal passed to GetString, not the property name, decides which entry is
        /// read; the two are spelled alike here, so renaming the property alone still reads
        /// INF_Settings_RankBegin, while editing the literal alone points the getter at a different
        /// entry or at none.
        /// </summary>
        public static string INF_Settings_RankBegin {
            get {
                // GetString resolves the key for resourceCulture on every read. When
                // resourceCulture is null the lookup uses the calling thread's current UI culture,
                // so a read from a worker thread can return text in a different language from a
                // read made on another thread.
                return ResourceManager.GetString("INF_Settings_RankBegin", resourceCulture);
            }
        }
        
        /// <summary>
        /// Although its name pairs it with INF_Settings_RankBegin, this is a separate resource
        /// entry; changing one text in the resources leaves the other as it was, and a culture may
        /// translate one and not the other.
        /// </summary>
        public static string INF_Settings_RankEnd {
            get {
                return ResourceManager.GetString("INF_Settings_RankEnd", resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no setter, so the text cannot be replaced from code at run time; different
        /// wording means changing the INF_Settings_Record entry in the resources of each culture
        /// that carries it.
        /// </summary>
        public static string INF_Settings_Record {
            get {
                return ResourceManager.GetString("INF_Settings_Record", resourceCulture);
            }
        }
        
        public static string INF_Settings_Refuse {
            get {
                // When neither resourceCulture nor any of its fallback cultures holds an
                // INF_Settings_Refuse entry, GetString returns null instead of throwing, so a
                // misspelt key compiles and loads and only shows up as missing text where the
                // result is used.
                return ResourceManager.GetString("INF_Settings_Refuse", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Settings_RoutingQuestion and INF_Settings_RoutingText share a stem; swapping the two
        /// literals would still compile and run, and the only sign would be the other entry's text
        /// appearing where this one was meant.
        /// </summary>
        public static string INF_Settings_RoutingQuestion {
            get {
                return ResourceManager.GetString("INF_Settings_RoutingQuestion", resourceCulture);
            }
        }
        
        public static string INF_Settings_RoutingText {
            get {
                return ResourceManager.GetString("INF_Settings_RoutingText", resourceCulture);
            }
        }
        
        public static string INF_Settings_Sample {
            get {
                // Culture fallback decides which text comes back: with resourceCulture set to
                // fr-CA, GetString looks for INF_Settings_Sample in the fr-CA resources, then in
                // fr, then in the neutral resources, and returns the first match, or null if none
                // of them holds it.
                return ResourceManager.GetString("INF_Settings_Sample", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter keeps no copy of its own and looks the key up on each read, so a caller that
        /// kept an earlier result still holds the old text after resourceCulture changes, while the
        /// next read of INF_Settings_Score reflects the new culture.
        /// </summary>
        public static string INF_Settings_Score {
            get {
                return ResourceManager.GetString("INF_Settings_Score", resourceCulture);
            }
        }
        
        /// <summary>
        /// A resource entry that exists but holds an empty value comes back as an empty string, not
        /// null, so a null check on the result tells a missing INF_Settings_Single key apart from a
        /// deliberately blank one.
        /// </summary>
        public static string INF_Settings_Single {
            get {
                return ResourceManager.GetString("INF_Settings_Single", resourceCulture);
            }
        }
        
        public static string INF_Settings_SumRows {
            get {
                // The getter applies no formatting and fills in no values; any substitution
                // happens where the text is used. If the result is passed to string.Format as the
                // format and the key was missing, the null format throws ArgumentNullException at
                // that call.
                return ResourceManager.GetString("INF_Settings_SumRows", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Settings_Supplemental, INF_Settings_Suppress and INF_Settings_Suspend differ by a
        /// few letters; each getter is tied to its own literal, so reading the literal is the way
        /// to confirm which entry a call site shows.
        /// </summary>
        public static string INF_Settings_Supplemental {
            get {
                return ResourceManager.GetString("INF_Settings_Supplemental", resourceCulture);
            }
        }
        
        public static string INF_Settings_Suppress {
            get {
                return ResourceManager.GetString("INF_Settings_Suppress", resourceCulture);
            }
        }
        
        public static string INF_Settings_Suspend {
            get {
                return ResourceManager.GetString("INF_Settings_Suspend", resourceCulture);
            }
        }
        
        public static string INF_Settings_UndefinedAsZero {
            get {
                // Resource names are matched case-sensitively unless IgnoreCase is set on the
                // ResourceManager, so the literal must match the resource name letter for letter,
                // including the capitals in UndefinedAsZero.
                return ResourceManager.GetString("INF_Settings_UndefinedAsZero", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Settings_Upper and INF_Sig_Upper end in the same word but live under different
        /// prefixes and are unrelated entries; a translation added for one does not fill in the
        /// other.
        /// </summary>
        public static string INF_Settings_Upper {
            get {
                return ResourceManager.GetString("INF_Settings_Upper", resourceCulture);
            }
        }
        
        public static string INF_Settings_ZeroSuppress {
            get {
                // Fallback works key by key: if a culture's resources hold INF_Settings_Suppress
                // but not INF_Settings_ZeroSuppress, this getter returns the neutral text while
                // the other getter returns the localized one, so texts of two languages can appear
                // under one culture.
                return ResourceManager.GetString("INF_Settings_ZeroSuppress", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key spells Sheetname with a lower-case n, whereas INF_Table_SheetName uses a
        /// capital N; under case-sensitive lookup these are two distinct keys, and copying one
        /// spelling into the other getter's literal would read a different entry or return null.
        /// </summary>
        public static string INF_Sheetname_Errors {
            get {
                return ResourceManager.GetString("INF_Sheetname_Errors", resourceCulture);
            }
        }
        
        /// <summary>
        /// Being static, the property is read as AllTexts.INF_Show_Definition without an instance,
        /// and every reader in the process goes through the same ResourceManager and the same
        /// resourceCulture value.
        /// </summary>
        public static string INF_Show_Definition {
            get {
                return ResourceManager.GetString("INF_Show_Definition", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Sig_Higher and INF_Sig_HigherMarker are independent entries despite the shared stem;
        /// a culture that translates only one of them gets the neutral text for the other through
        /// fallback.
        /// </summary>
        public static string INF_Sig_Higher {
            get {
                return ResourceManager.GetString("INF_Sig_Higher", resourceCulture);
            }
        }
        
        public static string INF_Sig_HigherMarker {
            get {
                return ResourceManager.GetString("INF_Sig_HigherMarker", resourceCulture);
            }
        }
        
        public static string INF_Sig_Lower {
            get {
                return ResourceManager.GetString("INF_Sig_Lower", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Sig_Marker stands apart from INF_Sig_HigherMarker and from INF_SigLevel_NoMarker;
        /// three keys here mention a marker, and each getter reads only its own entry.
        /// </summary>
        public static string INF_Sig_Marker {
            get {
                return ResourceManager.GetString("INF_Sig_Marker", resourceCulture);
            }
        }
        
        public static string INF_Sig_Plus {
            get {
                return ResourceManager.GetString("INF_Sig_Plus", resourceCulture);
            }
        }
        
        public static string INF_Sig_Upper {
            get {
                return ResourceManager.GetString("INF_Sig_Upper", resourceCulture);
            }
        }
        
        /// <summary>
        /// The INF_SigLevel_ keys form a group apart from INF_Sig_; the missing underscore between
        /// Sig and Level is part of the key, so the literal must keep that spelling to match the
        /// resource name.
        /// </summary>
        public static string INF_SigLevel_NoMarker {
            get {
                return ResourceManager.GetString("INF_SigLevel_NoMarker", resourceCulture);
            }
        }
        
        /// <summary>
        /// If a resource named INF_SigLevel_NoRest exists but holds a non-string object, GetString
        /// throws InvalidOperationException rather than returning null, so every entry read through
        /// these getters must be stored as text.
        /// </summary>
        public static string INF_SigLevel_NoRest {
            get {
                return ResourceManager.GetString("INF_SigLevel_NoRest", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned string is immutable, so a caller that trims or edits the footer text gets a
        /// new string, and the value held by the ResourceManager stays unchanged for later reads.
        /// </summary>
        public static string INF_Special_Footer {
            get {
                return ResourceManager.GetString("INF_Special_Footer", resourceCulture);
            }
        }
        
        public static string INF_Special_Header {
            get {
                return ResourceManager.GetString("INF_Special_Header", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first read in a culture not yet used loads that culture's resource set, which the
        /// ResourceManager then keeps, so only the first lookup per culture pays the load cost and
        /// later reads of INF_Stopped_File and its neighbours reuse it.
        /// </summary>
        public static string INF_Stopped_File {
            get {
                return ResourceManager.GetString("INF_Stopped_File", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Syntax_Manip and INF_Syntax_Tables are read by separate getters with no shared state
        /// beyond the ResourceManager and resourceCulture, so the order in which callers read them
        /// has no effect on either result.
        /// </summary>
        public static string INF_Syntax_Manip {
            get {
                return ResourceManager.GetString("INF_Syntax_Manip", resourceCulture);
            }
        }
        
        public static string INF_Syntax_Tables {
            get {
                return ResourceManager.GetString("INF_Syntax_Tables", resourceCulture);
            }
        }
        
        /// <summary>
        /// The INF_Table_ keys start here and continue through INF_Table_Value; they are separate
        /// from the INF_Tables_ keys further down, and a literal typed with the wrong one of the
        /// two prefixes finds a different entry or none.
        /// </summary>
        public static string INF_Table_Arithmetic {
            get {
                return ResourceManager.GetString("INF_Table_Arithmetic", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_Base, INF_Target_Base and INF_Weight_Base share a last segment but are three
        /// separate keys; a change to the text of one does not carry over to the others.
        /// </summary>
        public static string INF_Table_Base {
            get {
                return ResourceManager.GetString("INF_Table_Base", resourceCulture);
            }
        }
        
        public static string INF_Table_ColFilter {
            get {
                return ResourceManager.GetString("INF_Table_ColFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_ColPerc mirrors INF_Table_RowPerc by name only; the two are looked up
        /// independently, and the shortened Perc is part of both keys as written.
        /// </summary>
        public static string INF_Table_ColPerc {
            get {
                return ResourceManager.GetString("INF_Table_ColPerc", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_Column, INF_Table_ColumnMarker and INF_Table_Columns differ only in their
        /// endings, so a one-letter slip in a literal silently switches which of the three texts a
        /// getter returns, or yields null.
        /// </summary>
        public static string INF_Table_Column {
            get {
                return ResourceManager.GetString("INF_Table_Column", resourceCulture);
            }
        }
        
        public static string INF_Table_ColumnMarker {
            get {
                return ResourceManager.GetString("INF_Table_ColumnMarker", resourceCulture);
            }
        }
        
        public static string INF_Table_Columns {
            get {
                return ResourceManager.GetString("INF_Table_Columns", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString throws MissingManifestResourceException when no resource set can be found even
        /// for the neutral culture; that failure would hit every getter in this class at once, not
        /// INF_Table_Confidence alone.
        /// </summary>
        public static string INF_Table_Confidence {
            get {
                return ResourceManager.GetString("INF_Table_Confidence", resourceCulture);
            }
        }
        
        public static string INF_Table_Count {
            get {
                return ResourceManager.GetString("INF_Table_Count", resourceCulture);
            }
        }
        
        public static string INF_Table_Duplicated {
            get {
                return ResourceManager.GetString("INF_Table_Duplicated", resourceCulture);
            }
        }
        
        public static string INF_Table_Empty {
            get {
                return ResourceManager.GetString("INF_Table_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key INF_Table_ESS is used exactly as written, capitals included; like INF_Table_SDV
        /// further down, its short suffix gives no hint of the text, so the resources are the place
        /// to see what it holds.
        /// </summary>
        public static string INF_Table_ESS {
            get {
                return ResourceManager.GetString("INF_Table_ESS", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_Grid, INF_Table_GridCol and INF_Table_OldGrid are three entries; the getters
        /// do not relate them to each other, so any choice between them is made by the caller.
        /// </summary>
        public static string INF_Table_Grid {
            get {
                return ResourceManager.GetString("INF_Table_Grid", resourceCulture);
            }
        }
        
        public static string INF_Table_GridCol {
            get {
                return ResourceManager.GetString("INF_Table_GridCol", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_HasContinuations and INF_Table_IsContinuation, like the HasOverlays and
        /// IsOverlay pair below, are separate keys; the Has and Is words belong to the key names
        /// and must be kept in the literals.
        /// </summary>
        public static string INF_Table_HasContinuations {
            get {
                return ResourceManager.GetString("INF_Table_HasContinuations", resourceCulture);
            }
        }
        
        public static string INF_Table_HasOverlays {
            get {
                return ResourceManager.GetString("INF_Table_HasOverlays", resourceCulture);
            }
        }
        
        public static string INF_Table_IsContinuation {
            get {
                return ResourceManager.GetString("INF_Table_IsContinuation", resourceCulture);
            }
        }
        
        public static string INF_Table_IsOverlay {
            get {
                return ResourceManager.GetString("INF_Table_IsOverlay", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns only the text for the key asked for; choosing between INF_Table_Many
        /// and INF_Table_One for a given count is left to the caller, and this class does no plural
        /// handling.
        /// </summary>
        public static string INF_Table_Many {
            get {
                return ResourceManager.GetString("INF_Table_Many", resourceCulture);
            }
        }
        
        public static string INF_Table_Mean {
            get {
                return ResourceManager.GetString("INF_Table_Mean", resourceCulture);
            }
        }
        
        public static string INF_Table_Missing {
            get {
                return ResourceManager.GetString("INF_Table_Missing", resourceCulture);
            }
        }
        
        public static string INF_Table_NextTable {
            get {
                return ResourceManager.GetString("INF_Table_NextTable", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_NoArith and INF_Table_Arithmetic are unrelated lookups; because this key and
        /// QUE_Arith_Faulty use the shortened Arith, a search for the word Arithmetic does not find
        /// either of them.
        /// </summary>
        public static string INF_Table_NoArith {
            get {
                return ResourceManager.GetString("INF_Table_NoArith", resourceCulture);
            }
        }
        
        public static string INF_Table_NoneSelected {
            get {
                return ResourceManager.GetString("INF_Table_NoneSelected", resourceCulture);
            }
        }
        
        public static string INF_Table_NoRowsOrCols {
            get {
                return ResourceManager.GetString("INF_Table_NoRowsOrCols", resourceCulture);
            }
        }
        
        public static string INF_Table_OldGrid {
            get {
                return ResourceManager.GetString("INF_Table_OldGrid", resourceCulture);
            }
        }
        
        public static string INF_Table_One {
            get {
                return ResourceManager.GetString("INF_Table_One", resourceCulture);
            }
        }
        
        public static string INF_Table_Overlay {
            get {
                return ResourceManager.GetString("INF_Table_Overlay", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_Row, INF_Table_RowFilter, INF_Table_RowLabels, INF_Table_RowPerc,
        /// INF_Table_Rows, INF_Table_RowsText and INF_Table_RowsValue all begin alike; each getter
        /// reads only its own key, and none falls back to another row key when its entry is
        /// missing.
        /// </summary>
        public static string INF_Table_Row {
            get {
                return ResourceManager.GetString("INF_Table_Row", resourceCulture);
            }
        }
        
        public static string INF_Table_RowFilter {
            get {
                return ResourceManager.GetString("INF_Table_RowFilter", resourceCulture);
            }
        }
        
        public static string INF_Table_RowLabels {
            get {
                return ResourceManager.GetString("INF_Table_RowLabels", resourceCulture);
            }
        }
        
        public static string INF_Table_RowPerc {
            get {
                return ResourceManager.GetString("INF_Table_RowPerc", resourceCulture);
            }
        }
        
        public static string INF_Table_Rows {
            get {
                return ResourceManager.GetString("INF_Table_Rows", resourceCulture);
            }
        }
        
        public static string INF_Table_RowsText {
            get {
                return ResourceManager.GetString("INF_Table_RowsText", resourceCulture);
            }
        }
        
        public static string INF_Table_RowsValue {
            get {
                return ResourceManager.GetString("INF_Table_RowsValue", resourceCulture);
            }
        }
        
        public static string INF_Table_SDV {
            get {
                return ResourceManager.GetString("INF_Table_SDV", resourceCulture);
            }
        }
        
        public static string INF_Table_SheetName {
            get {
                return ResourceManager.GetString("INF_Table_SheetName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A caller comparing a string against this text should read the property at compare time;
        /// the value changes with resourceCulture, so a fixed literal matches it only in the
        /// culture it was copied from.
        /// </summary>
        public static string INF_Table_ShowAlways {
            get {
                return ResourceManager.GetString("INF_Table_ShowAlways", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_SigLevelColumn and INF_Table_SigLevelTotal belong to the INF_Table_ group even
        /// though their last segment starts with SigLevel; the INF_SigLevel_ group above does not
        /// contain them.
        /// </summary>
        public static string INF_Table_SigLevelColumn {
            get {
                return ResourceManager.GetString("INF_Table_SigLevelColumn", resourceCulture);
            }
        }
        
        public static string INF_Table_SigLevelTotal {
            get {
                return ResourceManager.GetString("INF_Table_SigLevelTotal", resourceCulture);
            }
        }
        
        public static string INF_Table_Standard {
            get {
                return ResourceManager.GetString("INF_Table_Standard", resourceCulture);
            }
        }
        
        public static string INF_Table_Statistics {
            get {
                return ResourceManager.GetString("INF_Table_Statistics", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_Table and INF_Table_Tables, the singular and the plural, are separate entries,
        /// and neither is part of the INF_Tables_ group that begins after INF_Table_Value.
        /// </summary>
        public static string INF_Table_Table {
            get {
                return ResourceManager.GetString("INF_Table_Table", resourceCulture);
            }
        }
        
        public static string INF_Table_Tables {
            get {
                return ResourceManager.GetString("INF_Table_Tables", resourceCulture);
            }
        }
        
        public static string INF_Table_ToContents {
            get {
                return ResourceManager.GetString("INF_Table_ToContents", resourceCulture);
            }
        }
        
        public static string INF_Table_TooLong {
            get {
                return ResourceManager.GetString("INF_Table_TooLong", resourceCulture);
            }
        }
        
        public static string INF_Table_Total {
            get {
                return ResourceManager.GetString("INF_Table_Total", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Table_Unweighted, INF_Weight_Unweighted and INF_Weight_ShowUnweighted are three keys
        /// under two prefixes; renaming one of them in the resources leaves its getter returning
        /// null until the literal here is changed to match.
        /// </summary>
        public static string INF_Table_Unweighted {
            get {
                return ResourceManager.GetString("INF_Table_Unweighted", resourceCulture);
            }
        }
        
        public static string INF_Table_Use {
            get {
                return ResourceManager.GetString("INF_Table_Use", resourceCulture);
            }
        }
        
        public static string INF_Table_Value {
            get {
                return ResourceManager.GetString("INF_Table_Value", resourceCulture);
            }
        }
        
        /// <summary>
        /// The INF_Tables_ group starts here with the plural prefix and runs to
        /// INF_Tables_ZeroFormats; it is read through the same ResourceManager and culture as the
        /// singular INF_Table_ group, with no difference in lookup.
        /// </summary>
        public static string INF_Tables_BlankLines {
            get {
                return ResourceManager.GetString("INF_Tables_BlankLines", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Tables_DeleteCSV keeps CSV in capitals inside the key; with case-sensitive names, a
        /// literal written with Csv would not find the entry.
        /// </summary>
        public static string INF_Tables_DeleteCSV {
            get {
                return ResourceManager.GetString("INF_Tables_DeleteCSV", resourceCulture);
            }
        }
        
        public static string INF_Tables_EmptyMarkers {
            get {
                return ResourceManager.GetString("INF_Tables_EmptyMarkers", resourceCulture);
            }
        }
        
        public static string INF_Tables_ExtraStart {
            get {
                return ResourceManager.GetString("INF_Tables_ExtraStart", resourceCulture);
            }
        }
        
        public static string INF_Tables_FooterAll {
            get {
                return ResourceManager.GetString("INF_Tables_FooterAll", resourceCulture);
            }
        }
        
        public static string INF_Tables_GlobalSig {
            get {
                return ResourceManager.GetString("INF_Tables_GlobalSig", resourceCulture);
            }
        }
        
        public static string INF_Tables_HeaderAll {
            get {
                return ResourceManager.GetString("INF_Tables_HeaderAll", resourceCulture);
            }
        }
        
        public static string INF_Tables_HideLink {
            get {
                return ResourceManager.GetString("INF_Tables_HideLink", resourceCulture);
            }
        }
        
        public static string INF_Tables_InfoLines {
            get {
                return ResourceManager.GetString("INF_Tables_InfoLines", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Tables_InfoLinesCut and INF_Tables_MarkersCut relate to INF_Tables_InfoLines and the
        /// marker keys by name only; MarkersCut uses the plural Markers, as does EmptyMarkers,
        /// while MarkerColumns, MarkerID and MarkerMerge use the singular.
        /// </summary>
        public static string INF_Tables_InfoLinesCut {
            get {
                return ResourceManager.GetString("INF_Tables_InfoLinesCut", resourceCulture);
            }
        }
        
        public static string INF_Tables_Logo {
            get {
                return ResourceManager.GetString("INF_Tables_Logo", resourceCulture);
            }
        }
        
        public static string INF_Tables_MarkerColumns {
            get {
                return ResourceManager.GetString("INF_Tables_MarkerColumns", resourceCulture);
            }
        }
        
        public static string INF_Tables_MarkerID {
            get {
                return ResourceManager.GetString("INF_Tables_MarkerID", resourceCulture);
            }
        }
        
        public static string INF_Tables_MarkerMerge {
            get {
                return ResourceManager.GetString("INF_Tables_MarkerMerge", resourceCulture);
            }
        }
        
        public static string INF_Tables_MarkersCut {
            get {
                return ResourceManager.GetString("INF_Tables_MarkersCut", resourceCulture);
            }
        }
        
        public static string INF_Tables_Open {
            get {
                return ResourceManager.GetString("INF_Tables_Open", resourceCulture);
            }
        }
        
        public static string INF_Tables_Round {
            get {
                return ResourceManager.GetString("INF_Tables_Round", resourceCulture);
            }
        }
        
        public static string INF_Tables_Run {
            get {
                return ResourceManager.GetString("INF_Tables_Run", resourceCulture);
            }
        }
        
        public static string INF_Tables_Save {
            get {
                return ResourceManager.GetString("INF_Tables_Save", resourceCulture);
            }
        }
        
        public static string INF_Tables_Separate {
            get {
                return ResourceManager.GetString("INF_Tables_Separate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Being a property rather than a constant, this text cannot serve as a switch case label,
        /// an attribute argument or a const field value; those places need a compile-time value,
        /// and the lookup only happens at run time.
        /// </summary>
        public static string INF_Tables_ZeroFormats {
            get {
                return ResourceManager.GetString("INF_Tables_ZeroFormats", resourceCulture);
            }
        }
        
        /// <summary>
        /// The INF_Target_ keys run from INF_Target_AllDone to INF_Target_Table; INF_Target_Base
        /// and INF_Target_NotBase are separate entries, so a missing translation of one leaves the
        /// other unaffected.
        /// </summary>
        public static string INF_Target_AllDone {
            get {
                return ResourceManager.GetString("INF_Target_AllDone", resourceCulture);
            }
        }
        
        public static string INF_Target_Base {
            get {
                return ResourceManager.GetString("INF_Target_Base", resourceCulture);
            }
        }
        
        public static string INF_Target_Failed {
            get {
                return ResourceManager.GetString("INF_Target_Failed", resourceCulture);
            }
        }
        
        public static string INF_Target_Max {
            get {
                return ResourceManager.GetString("INF_Target_Max", resourceCulture);
            }
        }
        
        public static string INF_Target_NotBase {
            get {
                return ResourceManager.GetString("INF_Target_NotBase", resourceCulture);
            }
        }
        
        public static string INF_Target_Quantity {
            get {
                return ResourceManager.GetString("INF_Target_Quantity", resourceCulture);
            }
        }
        
        public static string INF_Target_Summary {
            get {
                return ResourceManager.GetString("INF_Target_Summary", resourceCulture);
            }
        }
        
        public static string INF_Target_Table {
            get {
                return ResourceManager.GetString("INF_Target_Table", resourceCulture);
            }
        }
        
        /// <summary>
        /// Because resourceCulture is read at each call, whichever value it holds when this getter
        /// runs decides the language of INF_Test_Input, even if it was set by unrelated code
        /// earlier.
        /// </summary>
        public static string INF_Test_Input {
            get {
                return ResourceManager.GetString("INF_Test_Input", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Text_None and INF_Text_Was are read independently; reading one never triggers or
        /// stores a read of the other, apart from the culture's resource set being loaded once and
        /// kept by the ResourceManager.
        /// </summary>
        public static string INF_Text_None {
            get {
                return ResourceManager.GetString("INF_Text_None", resourceCulture);
            }
        }
        
        public static string INF_Text_Was {
            get {
                return ResourceManager.GetString("INF_Text_Was", resourceCulture);
            }
        }
        
        public static string INF_Use_Default {
            get {
                return ResourceManager.GetString("INF_Use_Default", resourceCulture);
            }
        }
        
        public static string INF_Use_Latest {
            get {
                return ResourceManager.GetString("INF_Use_Latest", resourceCulture);
            }
        }
        
        public static string INF_Validation_OrBlank {
            get {
                return ResourceManager.GetString("INF_Validation_OrBlank", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Value_Empty, INF_Value_Faulty, INF_Value_Undefined and INF_Value_Unset are four
        /// separate entries; the getter's own null for a missing key is not any of these texts, and
        /// callers have to handle both cases.
        /// </summary>
        public static string INF_Value_Empty {
            get {
                return ResourceManager.GetString("INF_Value_Empty", resourceCulture);
            }
        }
        
        public static string INF_Value_Faulty {
            get {
                return ResourceManager.GetString("INF_Value_Faulty", resourceCulture);
            }
        }
        
        public static string INF_Value_Undefined {
            get {
                return ResourceManager.GetString("INF_Value_Undefined", resourceCulture);
            }
        }
        
        public static string INF_Value_Unset {
            get {
                return ResourceManager.GetString("INF_Value_Unset", resourceCulture);
            }
        }
        
        public static string INF_Variables_Added {
            get {
                return ResourceManager.GetString("INF_Variables_Added", resourceCulture);
            }
        }
        
        public static string INF_Variables_Updated {
            get {
                return ResourceManager.GetString("INF_Variables_Updated", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three INF_Verbatim_ keys, Duplicated, NoMatch and Replaced, are each fetched on
        /// demand; a culture that lacks all three returns the neutral text for each through
        /// fallback, or null where the neutral resources lack them too.
        /// </summary>
        public static string INF_Verbatim_Duplicated {
            get {
                return ResourceManager.GetString("INF_Verbatim_Duplicated", resourceCulture);
            }
        }
        
        public static string INF_Verbatim_NoMatch {
            get {
                return ResourceManager.GetString("INF_Verbatim_NoMatch", resourceCulture);
            }
        }
        
        public static string INF_Verbatim_Replaced {
            get {
                return ResourceManager.GetString("INF_Verbatim_Replaced", resourceCulture);
            }
        }
        
        /// <summary>
        /// The INF_Weight_ group runs from INF_Weight_AllFinal to INF_Weight_Zero;
        /// INF_Weight_AllFinal and INF_Weight_AllTarget are separate keys despite the shared All
        /// start.
        /// </summary>
        public static string INF_Weight_AllFinal {
            get {
                return ResourceManager.GetString("INF_Weight_AllFinal", resourceCulture);
            }
        }
        
        public static string INF_Weight_AllTarget {
            get {
                return ResourceManager.GetString("INF_Weight_AllTarget", resourceCulture);
            }
        }
        
        public static string INF_Weight_Base {
            get {
                return ResourceManager.GetString("INF_Weight_Base", resourceCulture);
            }
        }
        
        public static string INF_Weight_Created {
            get {
                return ResourceManager.GetString("INF_Weight_Created", resourceCulture);
            }
        }
        
        public static string INF_Weight_Fixed {
            get {
                return ResourceManager.GetString("INF_Weight_Fixed", resourceCulture);
            }
        }
        
        public static string INF_Weight_Gross {
            get {
                return ResourceManager.GetString("INF_Weight_Gross", resourceCulture);
            }
        }
        
        public static string INF_Weight_Ignore {
            get {
                return ResourceManager.GetString("INF_Weight_Ignore", resourceCulture);
            }
        }
        
        /// <summary>
        /// INF_Weight_InUse and INF_Weight_NotInUse are opposite-sounding keys with separate
        /// entries; nothing here derives one text from the other, so each culture supplies both or
        /// falls back for the one it lacks.
        /// </summary>
        public static string INF_Weight_InUse {
            get {
                return ResourceManager.GetString("INF_Weight_InUse", resourceCulture);
            }
        }
        
        public static string INF_Weight_Keep {
            get {
                return ResourceManager.GetString("INF_Weight_Keep", resourceCulture);
            }
        }
        
        public static string INF_Weight_NotInUse {
            get {
                return ResourceManager.GetString("INF_Weight_NotInUse", resourceCulture);
            }
        }
        
        public static string INF_Weight_Quantity {
            get {
                return ResourceManager.GetString("INF_Weight_Quantity", resourceCulture);
            }
        }
        
        public static string INF_Weight_QuestionText {
            get {
                return ResourceManager.GetString("INF_Weight_QuestionText", resourceCulture);
            }
        }
        
        public static string INF_Weight_Respondent {
            get {
                return ResourceManager.GetString("INF_Weight_Respondent", resourceCulture);
            }
        }
        
        public static string INF_Weight_ShowUnweighted {
            get {
                return ResourceManager.GetString("INF_Weight_ShowUnweighted", resourceCulture);
            }
        }
        
        public static string INF_Weight_Target {
            get {
                return ResourceManager.GetString("INF_Weight_Target", resourceCulture);
            }
        }
        
        public static string INF_Weight_Total {
            get {
                return ResourceManager.GetString("INF_Weight_Total", resourceCulture);
            }
        }
        
        public static string INF_Weight_TotalTarget {
            get {
                return ResourceManager.GetString("INF_Weight_TotalTarget", resourceCulture);
            }
        }
        
        public static string INF_Weight_Unweighted {
            get {
                return ResourceManager.GetString("INF_Weight_Unweighted", resourceCulture);
            }
        }
        
        public static string INF_Weight_Value {
            get {
                return ResourceManager.GetString("INF_Weight_Value", resourceCulture);
            }
        }
        
        public static string INF_Weight_Zero {
            get {
                return ResourceManager.GetString("INF_Weight_Zero", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PRO_ keys begin here, after the last INF_ key INF_Weight_Zero, and continue to
        /// PRO_Target_Calculate; they are looked up the same way, and the prefix is simply part of
        /// each key name.
        /// </summary>
        public static string PRO_CSV_Columns {
            get {
                return ResourceManager.GetString("PRO_CSV_Columns", resourceCulture);
            }
        }
        
        /// <summary>
        /// PRO_CSV_DataGet keeps the word Get last in its name; the literal must match that order,
        /// since PRO_CSV_GetData would be a different key.
        /// </summary>
        public static string PRO_CSV_DataGet {
            get {
                return ResourceManager.GetString("PRO_CSV_DataGet", resourceCulture);
            }
        }
        
        public static string PRO_CSV_Load {
            get {
                return ResourceManager.GetString("PRO_CSV_Load", resourceCulture);
            }
        }
        
        public static string PRO_CSV_Separator {
            get {
                return ResourceManager.GetString("PRO_CSV_Separator", resourceCulture);
            }
        }
        
        public static string PRO_CSV_Verbatim {
            get {
                return ResourceManager.GetString("PRO_CSV_Verbatim", resourceCulture);
            }
        }
        
        public static string PRO_Please_Wait {
            get {
                return ResourceManager.GetString("PRO_Please_Wait", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PRO_Raw_ keys run from PRO_Raw_Busy to PRO_Raw_Type; each getter performs its own
        /// lookup, so reading them in sequence makes one lookup per read and no result depends on
        /// an earlier one.
        /// </summary>
        public static string PRO_Raw_Busy {
            get {
                return ResourceManager.GetString("PRO_Raw_Busy", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Check {
            get {
                return ResourceManager.GetString("PRO_Raw_Check", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Collate {
            get {
                return ResourceManager.GetString("PRO_Raw_Collate", resourceCulture);
            }
        }
        
        public static string PRO_Raw_DrawGrid {
            get {
                return ResourceManager.GetString("PRO_Raw_DrawGrid", resourceCulture);
            }
        }
        
        public static string PRO_Raw_LayoutColumns {
            get {
                return ResourceManager.GetString("PRO_Raw_LayoutColumns", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Load {
            get {
                return ResourceManager.GetString("PRO_Raw_Load", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Prepare {
            get {
                return ResourceManager.GetString("PRO_Raw_Prepare", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Scan {
            get {
                return ResourceManager.GetString("PRO_Raw_Scan", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Sort {
            get {
                return ResourceManager.GetString("PRO_Raw_Sort", resourceCulture);
            }
        }
        
        public static string PRO_Raw_Type {
            get {
                return ResourceManager.GetString("PRO_Raw_Type", resourceCulture);
            }
        }
        
        /// <summary>
        /// PRO_Target_Calculate shares its middle segment with the INF_Target_ keys but sits under
        /// the PRO_ prefix, so it is a separate key from every INF_Target_ entry.
        /// </summary>
        public static string PRO_Target_Calculate {
            get {
                return ResourceManager.GetString("PRO_Target_Calculate", resourceCulture);
            }
        }
        
        /// <summary>
        /// The QUE_ keys start here and continue to QUE_Managed_DataLock, the last member of the
        /// class shown; they use the same lookup as the INF_ and PRO_ groups.
        /// </summary>
        public static string QUE_Apply_Now {
            get {
                return ResourceManager.GetString("QUE_Apply_Now", resourceCulture);
            }
        }

        public static string QUE_Arith_Faulty {
            get {
                return ResourceManager.GetString("QUE_Arith_Faulty", resourceCulture);
            }
        }

        public static string QUE_Ask_NoUndo {
            get {
                return ResourceManager.GetString("QUE_Ask_NoUndo", resourceCulture);
            }
        }

        public static string QUE_Ask_Proceed {
            get {
                return ResourceManager.GetString("QUE_Ask_Proceed", resourceCulture);
            }
        }

        public static string QUE_Cancel_Background {
            get {
                return ResourceManager.GetString("QUE_Cancel_Background", resourceCulture);
            }
        }

        public static string QUE_Card_Add {
            get {
                return ResourceManager.GetString("QUE_Card_Add", resourceCulture);
            }
        }

        /// <summary>
        /// QUE_Check_All and QUE_Check_Remaining are separate keys; neither getter holds any state
        /// about what was checked, they only return the entry text for the current culture.
        /// </summary>
        public static string QUE_Check_All {
            get {
                return ResourceManager.GetString("QUE_Check_All", resourceCulture);
            }
        }

        public static string QUE_Check_Remaining {
            get {
                return ResourceManager.GetString("QUE_Check_Remaining", resourceCulture);
            }
        }

        public static string QUE_Classic_No {
            get {
                return ResourceManager.GetString("QUE_Classic_No", resourceCulture);
            }
        }

        public static string QUE_ClickOnce_Update {
            get {
                return ResourceManager.GetString("QUE_ClickOnce_Update", resourceCulture);
            }
        }

        /// <summary>
        /// QUE_Closing_Changed and QUE_Closing_DataChanged differ only by the word Data, so
        /// dropping that word from a literal reads the other text with no error at compile or run
        /// time.
        /// </summary>
        public static string QUE_Closing_Changed {
            get {
                return ResourceManager.GetString("QUE_Closing_Changed", resourceCulture);
            }
        }

        public static string QUE_Closing_DataChanged {
            get {
                return ResourceManager.GetString("QUE_Closing_DataChanged", resourceCulture);
            }
        }

        public static string QUE_Closing_Global {
            get {
                return ResourceManager.GetString("QUE_Closing_Global", resourceCulture);
            }
        }

        /// <summary>
        /// The QUE_Data_ keys run from QUE_Data_GetWhole to QUE_Data_ViewLog; QUE_Data_Overwrite
        /// and QUE_File_Overwrite below end alike but are different keys under different middle
        /// segments.
        /// </summary>
        public static string QUE_Data_GetWhole {
            get {
                return ResourceManager.GetString("QUE_Data_GetWhole", resourceCulture);
            }
        }

        public static string QUE_Data_NoVerbatim {
            get {
                return ResourceManager.GetString("QUE_Data_NoVerbatim", resourceCulture);
            }
        }

        public static string QUE_Data_Overwrite {
            get {
                return ResourceManager.GetString("QUE_Data_Overwrite", resourceCulture);
            }
        }

        public static string QUE_Data_Partial {
            get {
                return ResourceManager.GetString("QUE_Data_Partial", resourceCulture);
            }
        }

        public static string QUE_Data_Spread {
            get {
                return ResourceManager.GetString("QUE_Data_Spread", resourceCulture);
            }
        }

        public static string QUE_Data_ViewLog {
            get {
                return ResourceManager.GetString("QUE_Data_ViewLog", resourceCulture);
            }
        }

        public static string QUE_Delete_Go {
            get {
                return ResourceManager.GetString("QUE_Delete_Go", resourceCulture);
            }
        }

        public static string QUE_Delete_New {
            get {
                return ResourceManager.GetString("QUE_Delete_New", resourceCulture);
            }
        }

        public static string QUE_Dialog_Changed {
            get {
                return ResourceManager.GetString("QUE_Dialog_Changed", resourceCulture);
            }
        }

        public static string QUE_Download_All {
            get {
                return ResourceManager.GetString("QUE_Download_All", resourceCulture);
            }
        }

        /// <summary>
        /// QUE_Duplicate_Names and QUE_Duplicate_Refs are separate keys; shortened forms such as
        /// Refs here and Idents in QUE_Idents_Remove are part of the names and must be kept exactly
        /// as written.
        /// </summary>
        public static string QUE_Duplicate_Names {
            get {
                return ResourceManager.GetString("QUE_Duplicate_Names", resourceCulture);
            }
        }

        public static string QUE_Duplicate_Refs {
            get {
                return ResourceManager.GetString("QUE_Duplicate_Refs", resourceCulture);
            }
        }

        public static string QUE_Entry_Leave {
            get {
                return ResourceManager.GetString("QUE_Entry_Leave", resourceCulture);
            }
        }

        public static string QUE_Entry_PerResponse {
            get {
                return ResourceManager.GetString("QUE_Entry_PerResponse", resourceCulture);
            }
        }

        public static string QUE_Entry_UseAsSerial {
            get {
                return ResourceManager.GetString("QUE_Entry_UseAsSerial", resourceCulture);
            }
        }

        public static string QUE_Export_NewData {
            get {
                return ResourceManager.GetString("QUE_Export_NewData", resourceCulture);
            }
        }

        /// <summary>
        /// The key QUE_Few_ZZZ is used exactly as written, including the three capital letters at
        /// its end; the getter treats it like every other key.
        /// </summary>
        public static string QUE_Few_ZZZ {
            get {
                return ResourceManager.GetString("QUE_Few_ZZZ", resourceCulture);
            }
        }

        public static string QUE_File_Create {
            get {
                return ResourceManager.GetString("QUE_File_Create", resourceCulture);
            }
        }

        /// <summary>
        /// The QUE_File_ keys from QUE_File_Create to QUE_File_UseNow are looked up one by one; a
        /// culture that translates only some of them shows its own text for those and the neutral
        /// text for the rest.
        /// </summary>
        public static string QUE_File_History {
            get {
                return ResourceManager.GetString("QUE_File_History", resourceCulture);
            }
        }

        public static string QUE_File_NotSaved {
            get {
                return ResourceManager.GetString("QUE_File_NotSaved", resourceCulture);
            }
        }

        public static string QUE_File_OpenRetry {
            get {
                return ResourceManager.GetString("QUE_File_OpenRetry", resourceCulture);
            }
        }

        public static string QUE_File_Overwrite {
            get {
                return ResourceManager.GetString("QUE_File_Overwrite", resourceCulture);
            }
        }

        public static string QUE_File_Reload {
            get {
                return ResourceManager.GetString("QUE_File_Reload", resourceCulture);
            }
        }

        public static string QUE_File_SaveSorted {
            get {
                return ResourceManager.GetString("QUE_File_SaveSorted", resourceCulture);
            }
        }

        public static string QUE_File_UseNow {
            get {
                return ResourceManager.GetString("QUE_File_UseNow", resourceCulture);
            }
        }

        /// <summary>
        /// QUE_Filtered_Now and QUE_Filtered_Was, like INF_Text_Was above, are independent entries;
        /// the Was in each key is only part of its name, and the getter keeps no earlier value.
        /// </summary>
        public static string QUE_Filtered_Now {
            get {
                return ResourceManager.GetString("QUE_Filtered_Now", resourceCulture);
            }
        }

        public static string QUE_Filtered_Was {
            get {
                return ResourceManager.GetString("QUE_Filtered_Was", resourceCulture);
            }
        }

        public static string QUE_Find_Not {
            get {
                return ResourceManager.GetString("QUE_Find_Not", resourceCulture);
            }
        }

        public static string QUE_Grids_Save {
            get {
                return ResourceManager.GetString("QUE_Grids_Save", resourceCulture);
            }
        }

        /// <summary>
        /// QUE_Identifiers_Wanted spells Identifiers in full while QUE_Idents_Remove uses Idents; a
        /// search for either spelling alone finds only one of the two keys.
        /// </summary>
        public static string QUE_Identifiers_Wanted {
            get {
                return ResourceManager.GetString("QUE_Identifiers_Wanted", resourceCulture);
            }
        }

        public static string QUE_Idents_Remove {
            get {
                return ResourceManager.GetString("QUE_Idents_Remove", resourceCulture);
            }
        }

        public static string QUE_Ignore_Case {
            get {
                return ResourceManager.GetString("QUE_Ignore_Case", resourceCulture);
            }
        }

        public static string QUE_Index_Rebuild {
            get {
                return ResourceManager.GetString("QUE_Index_Rebuild", resourceCulture);
            }
        }

        public static string QUE_Input_UploadInput {
            get {
                return ResourceManager.GetString("QUE_Input_UploadInput", resourceCulture);
            }
        }

        public static string QUE_Labels_Restart {
            get {
                return ResourceManager.GetString("QUE_Labels_Restart", resourceCulture);
            }
        }

        public static string QUE_Length_Extend {
            get {
                return ResourceManager.GetString("QUE_Length_Extend", resourceCulture);
            }
        }

        /// <summary>
        /// The QUE_Licence_ keys spell Licence with a c; under exact lookup a literal written as
        /// License would find no entry and the getter would return null.
        /// </summary>
        public static string QUE_Licence_Delete {
            get {
                return ResourceManager.GetString("QUE_Licence_Delete", resourceCulture);
            }
        }

        public static string QUE_Licence_Expired {
            get {
                return ResourceManager.GetString("QUE_Licence_Expired", resourceCulture);
            }
        }

        public static string QUE_Licence_NotActivated {
            get {
                return ResourceManager.GetString("QUE_Licence_NotActivated", resourceCulture);
            }
        }

        public static string QUE_Licence_Number {
            get {
                return ResourceManager.GetString("QUE_Licence_Number", resourceCulture);
            }
        }

        public static string QUE_List_NotSequence {
            get {
                return ResourceManager.GetString("QUE_List_NotSequence", resourceCulture);
            }
        }

        public static string QUE_List_Sorted {
            get {
                return ResourceManager.GetString("QUE_List_Sorted", resourceCulture);
            }
        }

        public static string QUE_Location_Failed {
            get {
                return ResourceManager.GetString("QUE_Location_Failed", resourceCulture);
            }
        }

        public static string QUE_Logic_Faulty {
            get {
                return ResourceManager.GetString("QUE_Logic_Faulty", resourceCulture);
            }
        }

        /// <summary>
        /// QUE_Managed_DataLock is the last accessor here; an entry added to the resources is not
        /// reachable through AllTexts until a getter with its exact key exists, and a getter whose
        /// key has no entry returns null.
        /// </summary>
        public static string QUE_Managed_DataLock {
            get {
                return ResourceManager.GetString("QUE_Managed_DataLock", resourceCulture);
            }
        }
    }
}
