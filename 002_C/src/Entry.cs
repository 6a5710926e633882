/*
 * Keeps the state every entry shares (kind, answer type, name, text, data location and groups)
 * behind XML-attributed properties that trim text and reject answer types the entry kind does not
 * allow. Read-only flags classify the entry by kind and answer type, and several checks cast this
 * to QueVarEntry or QuestionEntry, relying on the stored kind matching the runtime subclass.
 * ShowValidRange and IsValidValue build the same bounds: width limits, narrowed by the entry's
 * valid range, with response input keys accepted as extra values. One displays those bounds and
 * the other checks a value against them. Undo goes through a lazily created stack: KeepForUndo
 * asks DetailsForUndo for a snapshot of one part's current value and pushes it, while
 * UndoAvailable, UndoPeek and GetUndoList read it back. EntryType must be assigned before
 * AnswerType, because the answer type setter checks the stored kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Abstract base of the concrete classes that Clone builds (QuestionEntry, VariableEntry,
    /// FilterEntry and ProgramEntry). Private auto-properties hold the state, and the public
    /// wrappers below carry the XML names and apply trimming or type checks when assigned.
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public abstract class Entry
    {
        /// <summary>
        /// Undo history of UpdateDetails snapshots, typed as object. It stays null until
        /// KeepForUndo pushes the first snapshot, CopyEntryTo resets it to null on the target, and
        /// XmlIgnore keeps it out of the serialized form.
        /// </summary>
        [XmlIgnore]
        public Stack<object> stackForUndo;
        /// <summary>
        /// Redo counterpart of stackForUndo; a null stack counts as empty in RedoAvailable and
        /// RedoPeek, and CopyEntryTo also sets it to null on the target.
        /// </summary>
        [XmlIgnore]
        public Stack<object> stackForRedo;
        [XmlIgnore]
        public bool ExportIsNeeded;
        [XmlIgnore]
        public int ExportPosOriginal;

        /// <summary>
        /// Backing storage for the entry kind, the answer kind and the usable flag. Assigning these
        /// directly, as CopyEntryTo does, bypasses the checks in the EntryType and AnswerType
        /// setters.
        /// </summary>
        protected EntryTypes typeOfEntry           { get; set; }
        protected AnswerType typeOfAnswer          { get; set; }
        protected bool isUsable                    { get; set; }
        
        
        /// <summary>
        /// Private storage behind Name, CSVHeader, Text, DataLocation, ColumnCSV,
        /// DataLocationPlacement and EntryGroupCollection. The three string fields hold either a
        /// trimmed non-blank string or null, because their setters turn blank input into null.
        /// </summary>
        private string entryName                   { get; set; }
        private string entryCSVHeader              { get; set; }
        private string entryText                   { get; set; }
        private int dataLocation                   { get; set; }
        private int columnCSV                      { get; set; }
        private DataLocationPlacements dlp         { get; set; }
        private EntryGroupCollection egc           { get; set; }
        //======
        public Entry()                             { }
        //======

        // Serialized
        
        //======
        [XmlAttribute("EType")]
        public EntryTypes EntryType
        {
            get { return typeOfEntry; }
            set 
            {
                // Seven entry kinds pass this chain of empty branches: Filter, GridIn, Syntax,
                // Program, Question, Table and Variable. Any other value, such as an integer cast
                // to EntryTypes, throws ArgumentException before typeOfEntry is assigned, so a
                // rejected value leaves the old kind in place.
                if (value == EntryTypes.Filter)            { }
                else if (value == EntryTypes.GridIn)       { }
                else if (value == EntryTypes.Syntax)       { }
                else if (value == EntryTypes.Program)      { }
                else if (value == EntryTypes.Question)     { }
                else if (value == EntryTypes.Table)        { }
                else if (value == EntryTypes.Variable)     { }
                else
                    throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - EntryType");
                typeOfEntry = value; 
            }
        }

        //======
        [XmlAttribute("AType")]
        public AnswerType AnswerType 
        {
            get 
            { 
                return typeOfAnswer; 
            }
            set 
            {
                // The accepted answer types depend on the entry kind already stored. Question,
                // GridIn and Variable entries accept the ten listed types but not Unknown, and
                // every other kind accepts only Unknown. For example, setting Single on a Filter
                // entry throws, and so does setting Unknown on a Question entry.
                if (IsQuestionOrVariable)             // Note - Variable and GridIn can have SpecialEntry type
                {
                    if (value == AnswerType.Character)       { }
                    else if (value == AnswerType.Date)       { }
                    else if (value == AnswerType.Float)      { }
                    else if (value == AnswerType.Integer)    { }
                    else if (value == AnswerType.Multi)      { }
                    else if (value == AnswerType.None)       { }
                    else if (value == AnswerType.Single)     { }
                    else if (value == AnswerType.SpecialEntry) { }
                    else if (value == AnswerType.Time)       { }
                    else if (value == AnswerType.Verbatim)   { }
                    else
                        throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - AnswerType");
                }
                else if (value == AnswerType.Unknown)      { }
                else
                    throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - AnswerType");

                // Reached only when the value passed the checks above; a thrown exception leaves
                // typeOfAnswer unchanged.
                typeOfAnswer = value;
            }
        }

        //======
        [XmlAttribute("DLP")]
        public DataLocationPlacements DataLocationPlacement
        {
            get { return dlp; }
            set { dlp = value; }
        }
        //======
        [XmlAttribute("DL")]
        public int DataLocation
        {
            // DataLocation and ColumnCSV accept any integer, including zero and negative values,
            // because no range is enforced on assignment.
            get { return dataLocation; }
            set { dataLocation = value; }
        }
        //======
        [XmlAttribute("COL")]
        public int ColumnCSV
        {
            get { return columnCSV; }   
            set { columnCSV = value; }
        }
        //======
        [XmlAttribute("EName")]
        public string Name
        {
            get
            {
                return entryName;
            }
            set
            {
                // Blank input (null, empty or whitespace only) is stored as null, and anything
                // else is trimmed first. For example, "  Q12 " is stored as "Q12" and "   " as
                // null, so readers only need a null check, not a blank check.
                if (!String.IsNullOrWhiteSpace(value))
                    entryName = value.Trim();
                else
                    entryName = null;
            }
        }
        //======
        [XmlAttribute("ECSVHead")]
        public string CSVHeader
        {
            get
            {
                return entryCSVHeader; 
            }
            set
            {
                // Same normalisation as Name: a trimmed string, or null for blank input.
                if (!String.IsNullOrWhiteSpace(value))
                    entryCSVHeader = value.Trim();
                else
                    entryCSVHeader = null;
            }
        }
        //======
        [XmlElement("Text")]
        public string Text
        {
            get 
            { 
                return entryText; 
            }
            set 
            {
                // Same normalisation again, so a Text made only of spaces is stored as null and is
                // later treated as having no text at all.
                if (!String.IsNullOrWhiteSpace(value))
                    entryText = value.Trim();
                else
                    entryText = null;
            }
        }
        //=====
        [XmlArray("Groups")]      
        [XmlArrayItem("Group")]
        public EntryGroupCollection EntryGroupCollection
        {
            get                { return egc; }
            set                { egc = value; }
        }
        // Not serialized
        //=====
        [XmlIgnore]
        public string NameAndText
        {
            get 
            {
                // When the text already starts with the name, compared case-insensitively in the
                // current culture, the text is returned alone so the name is not shown twice. With
                // name Q1, the text "q1 How old are you" comes back unchanged, while "How old are
                // you" comes back as Q1, the separator, then the text. A null text yields the name
                // followed by the separator, since concatenation treats null as empty.
                if (!String.IsNullOrWhiteSpace(entryText) && entryText.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                    return entryText;
                else
                    return entryName + AllTexts.INF_Separator_NameText + entryText;
            }
        }
        //=====
        [XmlIgnore]
        public string NameAndTextCL
        {
            get 
            {
                // Same duplicate-name check as NameAndText; in that case the text is returned
                // untouched and none of its characters get the backtick prefix.
                if (!String.IsNullOrWhiteSpace(entryText) && entryText.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                    return entryText;

                StringBuilder sb = new StringBuilder();
                // Copies the name one character at a time, putting a backtick before each double
                // quote, single quote, exclamation mark or underscore. For example, Q_1 becomes
                // Q`_1 and Don't becomes Don`'t; the separator and the text follow as in
                // NameAndText.
                foreach(char ch in entryName)
                {
                     if ("\"'!_".IndexOf(ch) >= 0)
                         sb.Append('`');
                     sb.Append(ch);
                }
                return sb.ToString() + AllTexts.INF_Separator_NameText + entryText;
            }
        }
        //======
        [XmlIgnore]
        public string TextWithoutName
        {
            get 
            {
                // A null name yields an empty string, even when text is present.
                if (entryName == null)
                    return "";
                
                // For VARIABLE, remove Name from start of Name and Name from start of Text
                if (this is VariableEntry && entryName.StartsWith("V") && entryText != null && entryText.StartsWith(entryName.Substring(1), StringComparison.CurrentCultureIgnoreCase))
                {
                    // Variable case: the name starts with an upper-case V, and the text starts
                    // case-insensitively with the name minus that V. The text is cut after
                    // Name.Length-1 characters, then one leading separator is removed if present.
                    // For example, name V12 with text "12", then the separator, then "Age" gives
                    // "Age".
                    string strT = entryText.Substring(entryName.Length-1);
                    if (strT.StartsWith(AllTexts.INF_Separator_NameText))
                        strT = strT.Substring(AllTexts.INF_Separator_NameText.Length);
                    return strT;
                }
                else if (entryText != null &&  entryText.StartsWith(entryName, StringComparison.CurrentCultureIgnoreCase))
                {
                    // General case: the full name is cut from the front of the text, followed by
                    // removal of at most one separator. For example, name Q5 with text "q5", the
                    // separator and "Income" gives "Income". Text that does not start with the
                    // name is returned whole, and a null text returns null.
                    string strT = entryText.Substring(entryName.Length);
                    if (strT.StartsWith(AllTexts.INF_Separator_NameText))
                        strT = strT.Substring(AllTexts.INF_Separator_NameText.Length);
                    return strT;
                }
                return entryText;
            }


        }
        //======
        [XmlIgnore]
        public bool IsEntryUsable
        {
            get 
            { 
                return isUsable; 
            }
            set 
            { 
                isUsable = value; 
            }
        }
        //======
        [XmlIgnore]
        public bool IsQuestionOrVariable
        {
            // GridIn counts here too, so checks guarded by this flag treat GridIn like Question
            // and Variable entries, including the casts to QueVarEntry.
            get { return typeOfEntry == EntryTypes.Question || typeOfEntry == EntryTypes.GridIn || typeOfEntry == EntryTypes.Variable; }
        }
        //======
        [XmlIgnore]
        public bool IsVariable
        {
            get { return typeOfEntry == EntryTypes.Variable; }
        }
        //======
        [XmlIgnore]
        public bool IsFilter
        {
            get { return typeOfEntry == EntryTypes.Filter; }
        }
        //======
        [XmlIgnore]
        public bool HasEntryGroups
        {
            // Question, Variable and Filter entries report groups, while GridIn, Program, Syntax
            // and Table do not. Only the entry kind is read; whether EntryGroupCollection is
            // actually set is not examined.
            get { return typeOfEntry == EntryTypes.Question || typeOfEntry == EntryTypes.Variable || typeOfEntry == EntryTypes.Filter; }
        }

        //======
        [XmlIgnore]
        public bool IsZZZ
        {
            // Case-insensitive prefix test: names such as zzzSEQ or ZZZUN1 count, and a null name
            // gives false.
            get { return (Name != null && Name.ToUpper().StartsWith("ZZZ")); }
        }
       
        
        [XmlIgnore]
        public bool IsValidZZZType
        {
            get
            {
                // Only Question entries can qualify, and names shorter than six characters are
                // rejected before Substring could fail on them.
                if (EntryType != EntryTypes.Question)      return false;
                if (Name.Length < 6)                       return false;     // all obsolete names have at least 6 characters

                // The first six characters, upper-cased, are split into a five-character base and
                // a one-character suffix. Bases with a suffix rule are tested first, then exact
                // six-letter names, and each match records the answer type the entry must have.
                // For example, zzzdt5x gives ZZZDT5, base ZZZDT and suffix 5, which is allowed and
                // requires Date.
                string strType = Name.Substring(0, 6).ToUpper();
                string strBase = strType.Substring(0,5);
                string strSuffix = strType.Substring(5,1);
                AnswerType zat = AnswerType.Unknown;

                if (strBase == "ZZZUN")                    // typo corrected and replace $ZZZUNs3 with $ZZZUNS3
                {
                    zat = AnswerType.Character;
                    // Contains with the one-character suffix works as a set-membership test. A
                    // suffix outside the listed characters returns false at once, without looking
                    // at the answer type.
                    if ("AVFMS0123456789".Contains(strSuffix) == false)
                        return false;
                }
                else if (strBase == "ZZZDT")               // typo corrected and replace $ZZZDTs3 with $ZZZDTS3
                {
                    zat = AnswerType.Date;
                    if ("S0123456789".Contains(strSuffix) == false)
                        return false;
                }
                else if (strBase == "ZZZCN")               // typo corrected
                {
                    zat = AnswerType.Character;
                    if ("AS".Contains(strSuffix) == false)
                        return false;
                }
                else if (strBase == "ZZZTM")               // typo corrected
                {
                    zat = AnswerType.Time;
                    if ("S0123456789".Contains(strSuffix) == false)
                        return false;
                }
                else if (strBase == "ZZZSR")               // typo corrected
                {
                    zat = AnswerType.Single;
                    if ("0123456789".Contains(strSuffix) == false)
                        return false;
                }
                else if (strBase == "ZZZLR")               // typo corrected
                {
                    zat = AnswerType.Character;
                    if ("0123456789".Contains(strSuffix) == false)
                        return false;
                }

                else if (strType == "ZZZYMD")              // typo corrected
                    zat = AnswerType.Date;
                else if (strType == "ZZZHMS")              // typo corrected
                    zat = AnswerType.Time;
                else if (strType == "ZZZSEC")              // typo corrected
                    zat = AnswerType.Integer;
                else if (strType == "ZZZVER")              // typo corrected
                    zat = AnswerType.Character;
                else if (strType == "ZZZEND")
                    zat = AnswerType.Single;
                else if (strType == "ZZZSEQ")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZRAN")
                    zat = AnswerType.Character;
                else if (strType == "ZZZSIT")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZCEI")
                    zat = AnswerType.Character;
                else if (strType == "ZZZSTU")
                    zat = AnswerType.Character;
                else if (strType == "ZZZKSN")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZKSC")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZUNV")
                    zat = AnswerType.Character;
                else if (strType == "ZZZQWA")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZVFC")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZADT")
                    zat = AnswerType.Date;
                else if (strType == "ZZZATM")
                    zat = AnswerType.Time;
                else if (strType == "ZZZCOM")
                    zat = AnswerType.Character;
                else if (strType == "ZZZDET")
                    zat = AnswerType.Character;
                else if (strType == "ZZZDEL")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZGNS")
                    zat = AnswerType.Float;
                else if (strType == "ZZZGES")
                    zat = AnswerType.Float;
                else if (strType == "ZZZLQN")
                    zat = AnswerType.Character;
                else if (strType == "ZZZPRI")
                    zat = AnswerType.Single;
                else if (strType == "ZZZQFE")
                    zat = AnswerType.Character;
                else if (strType == "ZZZSST")
                    zat = AnswerType.Single;
                else if (strType == "ZZZSTR")
                    zat = AnswerType.Single;
                else if (strType == "ZZZSTD")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZUSB" || strType == "ZZZUSE")
                    zat = AnswerType.Integer;
                else if (strBase == "ZZZUS" && strType != "ZZZUSC" && strType != "ZZZUSW")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZUSC")
                    zat = AnswerType.Character;
                else if (strType == "ZZZUSV")
                    zat = AnswerType.Integer;
                else if (strType == "ZZZUSW")
                    zat = AnswerType.Character;
                else if (IsObsoleteZZZType)                // already accepted but no longer a recommended type
                    return true;

                // A name that matched no rule and is not obsolete leaves zat at Unknown, so a name
                // like ZZZABC is rejected whatever its answer type. An obsolete name has already
                // returned true just above, with no answer type check.
                if (zat == AnswerType.Unknown)             // has no basic entry, so invalid
                    return false;

                // A recognised name passes only when the stored answer type equals the required
                // one. ZZZSEQ with Integer passes, and ZZZSEQ with Character fails.
                if (AnswerType != zat )                    // not all basic entries have a fixed type
                    return false;

                // fixed types match their required type or they have a basic entry
                return true;
            }
        }

        [XmlIgnore]
        public bool IsObsoleteZZZType
        {
            get
            {
                // Can have any type and not be recognised as ZZZ ...
                if (Name != null && Name.Length >= 6)
                {
                    // Tests the upper-cased first six characters. A name whose first five are
                    // ZZZQC, or that is exactly ZZZSTA, counts as obsolete. Null names and names
                    // shorter than six characters give false, and neither the entry kind nor the
                    // answer type is examined.
                    string strType = Name.Substring(0, 6).ToUpper();
                    if (strType.Substring(0, 5) == "ZZZQC")             // present in pilots but abolished
                        return true;
                    if (strType == "ZZZSTA")                            // Old and abolished
                        return true;
                }
                return false;
            }

        }

        
        //======
        [XmlIgnore]
        public bool HasAnswerInData
        {
            get
            {
                // A Filter entry reports true whatever its answer type. For other kinds, eight
                // answer types count, and None, SpecialEntry and Unknown give false.
                return  typeOfEntry == EntryTypes.Filter ||
                        typeOfAnswer == AnswerType.Single || 
                        typeOfAnswer == AnswerType.Multi || 
                        typeOfAnswer == AnswerType.Date || 
                        typeOfAnswer == AnswerType.Time || 
                        typeOfAnswer == AnswerType.Integer || 
                        typeOfAnswer == AnswerType.Float || 
                        typeOfAnswer == AnswerType.Character || 
                        typeOfAnswer == AnswerType.Verbatim;
            }
        }
        //======
        [XmlIgnore]
        public bool HasResponseFromList
        {
            get 
            { 
                // Single and Multi are the answer types picked from a response list;
                // NumberOfResponses and HasValidDataWidth branch on this flag.
                return typeOfAnswer == AnswerType.Single ||
                       typeOfAnswer == AnswerType.Multi; 
            }
        }
        //======
        [XmlIgnore]
        public bool IsMulti
        {
            get 
            { 
                return typeOfAnswer == AnswerType.Multi; 
            }
        }
        //======
        [XmlIgnore]
        public bool IsSingle
        {
            get 
            { 
                return typeOfAnswer == AnswerType.Single;
            }
        }
        //======
        [XmlIgnore]
        public bool HasResponseAsValue
        {
            get 
            { 
                // Date and Time count as values alongside Integer and Float, matching
                // ShowValidRange and IsValidValue, which check Date and Time with the Int64 rules.
                return typeOfAnswer == AnswerType.Date || 
                       typeOfAnswer == AnswerType.Time || 
                       typeOfAnswer == AnswerType.Integer || 
                       typeOfAnswer == AnswerType.Float;
            }
        }

        [XmlIgnore]
        public bool IsInteger
        {
            get
            {
                return typeOfAnswer == AnswerType.Integer;
            }
        }

        [XmlIgnore]
        public bool IsDate
        {
            get
            {
                return typeOfAnswer == AnswerType.Date;
            }
        }

        [XmlIgnore]
        public bool IsTime
        {
            get
            {
                return typeOfAnswer == AnswerType.Time;
            }
        }

        [XmlIgnore]
        public bool IsFloat
        {
            get
            {
                return typeOfAnswer == AnswerType.Float;
            }
        }

        //======
        [XmlIgnore]
        public bool HasResponseAsText
        {
            get 
            { 
                // Character and Verbatim are both text answers, but HasValidDataWidth requires a
                // width only for Character.
                return typeOfAnswer == AnswerType.Character || typeOfAnswer == AnswerType.Verbatim;
            }
        }

        [XmlIgnore]
        public bool IsCharacter
        {
            get
            {
                return typeOfAnswer == AnswerType.Character;
            }
        }

        [XmlIgnore]
        public bool IsVerbatim
        {
            get
            {
                return typeOfAnswer == AnswerType.Verbatim;
            }
        }

        [XmlIgnore]
        public bool IsNone
        {
            get
            {
                return typeOfAnswer == AnswerType.None;
            }
        }

        //======
        [XmlIgnore]
        public bool HasValidResponseType
        {
            get 
            {
                // Question entries accept nine answer types: everything the AnswerType setter
                // allows for them except SpecialEntry. Variable entries accept only Character,
                // Float, Integer, Multi and Single, so Date, Time, Verbatim, None and SpecialEntry
                // fail. GridIn and all other kinds give false.
                if (typeOfEntry == EntryTypes.Question)
                    return  typeOfAnswer == AnswerType.Character ||
                            typeOfAnswer == AnswerType.Date ||
                            typeOfAnswer == AnswerType.Float ||
                            typeOfAnswer == AnswerType.Integer ||
                            typeOfAnswer == AnswerType.Multi ||
                            typeOfAnswer == AnswerType.None ||
                            typeOfAnswer == AnswerType.Single ||
                            typeOfAnswer == AnswerType.Time ||
                            typeOfAnswer == AnswerType.Verbatim;

                else if (typeOfEntry == EntryTypes.Variable)
                    return  typeOfAnswer == AnswerType.Character ||
                            typeOfAnswer == AnswerType.Float ||
                            typeOfAnswer == AnswerType.Integer ||
                            typeOfAnswer == AnswerType.Multi ||
                            typeOfAnswer == AnswerType.Single;
                return false;
            }
        }

       
        //======
        [XmlIgnore]
        public bool HasValidDataWidth
        {
            get 
            {
                // The cast assumes that question-like entries are QueVarEntry instances. A
                // positive DataWidth is needed for Character, Date, Time, Integer and Float
                // answers, and for Single or Multi answers kept in one shared location. Verbatim,
                // None, list answers with a location per response, and all non-question kinds give
                // false.
                if (IsQuestionOrVariable)
                {
                    QueVarEntry qve = (QueVarEntry)this;
                    if (typeOfAnswer == AnswerType.Character ||
                        qve.HasResponseAsValue ||
                        (qve.HasResponseFromList && qve.IndividualLocations == false)) // NB "Location for each response" is false for multi
                        return qve.DataWidth > 0;
                }
                return false;
            }
        }

        //======
        public bool HasValidDataRepeats(bool MultiFixedResponses)
        {
            // Repeats matter only for Multi answers kept in one shared location; every other case
            // returns false. With MultiFixedResponses set, a Question compares DataRepeats with
            // ResponseList.CountNotRefused, and a Variable or GridIn compares it with the full
            // Count. So if CountNotRefused is 4 and Count is 5, a Question needs at least 4
            // repeats and a Variable at least 5. Without fixed responses, any positive repeat
            // count passes.
            if (IsQuestionOrVariable)
            {
                QueVarEntry qve = (QueVarEntry)this;
                if (typeOfAnswer == AnswerType.Multi && qve.IndividualLocations == false) // NB "Location for each response" is false for multi
                {
                    if (MultiFixedResponses)
                    {
                        if (EntryType == EntryTypes.Question)
                            return qve.DataRepeats >= qve.ResponseList.CountNotRefused; 
                        else
                            return qve.DataRepeats >= qve.ResponseList.Count; 
                    }
                    else
                        return qve.DataRepeats > 0;
                }
            }
            return false;
        }



        //======
        public bool HasTooManyDataRepeats()
        {
            // If data repeats does not fit into data width
            if (IsQuestionOrVariable)
            {
                // For the same shared-location Multi case, returns true when the digit count
                // General.DigitsNeeded gives for DataRepeats minus one exceeds DataWidth. All
                // other answer types and entry kinds return false.
                QueVarEntry qve = (QueVarEntry)this;
                if (typeOfAnswer == AnswerType.Multi && qve.IndividualLocations == false)
                    if (General.DigitsNeeded(qve.DataRepeats-1) > qve.DataWidth) 
                        return true;
            }
            return false;
        }
        //======
        public Entry Clone()
        {
            // Picks the concrete class from the stored entry kind, not from the runtime type. It
            // then copies from the most general level down: CopyEntryTo for the base fields,
            // CopyQueVarTo for question-like fields, then the subclass copy. The casts of this
            // assume the stored kind matches the real subclass. GridIn, Syntax, Table and any
            // other kind yield null, so callers must handle a null clone.
            if (typeOfEntry == EntryTypes.Question)
            {
                QuestionEntry clone = new QuestionEntry();
                CopyEntryTo(clone);
                ((QueVarEntry)this).CopyQueVarTo(clone);
                ((QuestionEntry)this).CopyQuestionTo(clone);
                return clone;
            }
            else if (typeOfEntry == EntryTypes.Variable)
            {
                VariableEntry clone = new VariableEntry();
                CopyEntryTo(clone);
                ((QueVarEntry)this).CopyQueVarTo(clone);
                ((VariableEntry)this).CopyVariableTo(clone);
                return clone;
            }
            else if (typeOfEntry == EntryTypes.Filter)
            {
                FilterEntry clone = new FilterEntry();
                CopyEntryTo(clone);
                ((FilterEntry)this).CopyFilterTo(clone);
                return clone;
            }
            else if (typeOfEntry == EntryTypes.Program)
            {
                ProgramEntry clone = new ProgramEntry();
                CopyEntryTo(clone);
                ((ProgramEntry)this).CopyProgramTo(clone);
                return clone;
            }
            else
            {
                return null;     // should not be possible
            }
        }
        //======
        public void CopyEntryTo(Entry entryTo)
        {
            // The copy starts with no undo or redo history; a later KeepForUndo on it creates a
            // fresh undo stack.
            entryTo.stackForUndo = null;
            entryTo.stackForRedo = null;

            // Storage is assigned directly, which skips the EntryType and AnswerType setter checks
            // and the Name and Text trimming. The private name and text fields are written only
            // through the trimming setters or by this copy, so they are already normalised.
            entryTo.typeOfEntry = this.typeOfEntry;
            entryTo.typeOfAnswer = this.typeOfAnswer;
            entryTo.isUsable = this.isUsable;

            entryTo.entryName = this.entryName;
            entryTo.entryText = this.entryText;

            entryTo.dataLocation = this.dataLocation;
            // CSVHeader goes through its public setter and is trimmed again, which leaves an
            // already trimmed value unchanged.
            entryTo.CSVHeader = this.CSVHeader;
            entryTo.dlp = this.dlp;
            // Groups are cloned rather than shared, and only when the source has them; with a null
            // source, the target keeps whatever collection it already had.
            if (this.EntryGroupCollection != null)
                 entryTo.EntryGroupCollection = this.EntryGroupCollection.Clone();      
        }
        //======
        public int NumberOfResponses()
        {
            // Used by EntryExportJson
            int iResponseCount = 0;
            // Only Single and Multi answers have a count. When HasOnePlusResponses is false, or
            // for any other answer type, the result is 0. The cast relies on list answer types
            // being set only on question-like entries, which the AnswerType setter enforces.
            if (HasResponseFromList)
            {
                QueVarEntry qve = (QueVarEntry)this;
                if (qve.HasOnePlusResponses)
                    iResponseCount = qve.ResponseList.Count;
            }

            return iResponseCount;
        }
        //=====
        public string ShowValidRange()
        {
            // Only used for Question ... for Variable (for now) assume simple input value
            string strRange = "";
           
            try
            {
                // Only Question entries get a range. Variable, GridIn and other kinds return an
                // empty string, and so do Question answer types other than Integer, Date, Time and
                // Float.
                if (EntryType == EntryTypes.Question)         // NOT GridInput
                {
                    QuestionEntry qe = (QuestionEntry)this;

                    if (qe.typeOfAnswer == AnswerType.Integer || qe.typeOfAnswer == AnswerType.Date || qe.typeOfAnswer == AnswerType.Time)
                    {
                        // Bounds start unlimited and are replaced by the limits General gives for
                        // the data width, when a width is set. The entry's valid range then
                        // narrows them through Max and Min but never widens them. For example, a
                        // low of "1" and a high of "10", inside width limits that contain both,
                        // produce "1 .. 10".
                        long lngLo = Int64.MinValue;
                        long lngHi = Int64.MaxValue;

                        if (qe.DataWidth > 0)
                        {
                            lngLo = General.MinIntegerInData(qe.DataWidth);
                            lngHi = General.MaxIntegerInData(qe.DataWidth);
                        }

                        if (qe.EntryValidRange != null)
                        {
                            if (qe.ValidRangeLow != null)                        // may be NULL because of widths and will this allow blank
                                lngLo = Math.Max(lngLo, Int64.Parse(qe.ValidRangeLow));
                            if (qe.ValidRangeHigh != null)                       // may be NULL because of widths and will this allow blank
                                lngHi = Math.Min(lngHi, Int64.Parse(qe.ValidRangeHigh));
                        }
                        strRange = "" + lngLo + " .. " + lngHi;

                        // accept response list as extra input keys 
                        if (qe.ResponseList != null)
                        {                 
                            // Each response that has an input key is appended as an extra accepted
                            // value, so a key of 99 turns "1 .. 10" into "1 .. 10 +99". Responses
                            // without a key add nothing.
                            foreach (QuestionResponse qr in qe.ResponseList)
                                if (qr.InputKey != null)
                                {
                                    Int64 lngKey = Int32.Parse(qr.InputKey);
                                    strRange = "" + strRange + " +" + lngKey;
                                }
                        }
                    }
                    else if (qe.typeOfAnswer == AnswerType.Float)
                    {
                        // Float uses the same scheme with doubles, and both bounds are printed
                        // with the entry's FormatForDisplay format string. Appended input keys use
                        // default double formatting.
                        double dblLo = Double.MinValue;
                        double dblHi = Double.MaxValue;

                        if (qe.DataWidth > 0)
                        {
                            dblLo = General.MinFloatInData(qe.DataWidth);
                            dblHi = General.MaxFloatInData(qe.DataWidth);
                        }

                        if (qe.EntryValidRange != null)
                        {
                            if (qe.ValidRangeLow != null)                        // may be NULL because of widths and will this allow blank
                                dblLo = Math.Max(dblLo, Double.Parse(qe.ValidRangeLow));
                            if (qe.ValidRangeHigh != null)                        // may be NULL because of widths and will this allow blank
                                dblHi = Math.Min(dblHi, Double.Parse(qe.ValidRangeHigh));
                        }
                        strRange = "" + dblLo.ToString(qe.FormatForDisplay) + " .. " + dblHi.ToString(qe.FormatForDisplay);

                        // accept response list as extra input keys
                        if (qe.ResponseList != null)
                        {
                            foreach (QuestionResponse qr in qe.ResponseList)
                                if (qr.InputKey != null)
                                {
                                    double dKey = Double.Parse(qr.InputKey);
                                    strRange = "" + strRange + " +" + dKey;
                                }
                        }

                    }
                }
                return strRange;
            }
            catch { }

            // Any parse failure, failed cast or other exception above, such as a non-numeric
            // ValidRangeLow or input key, is swallowed and shown as a question mark instead of a
            // range.
            return "?";
        }
        //======
        public DataLogItemTypes IsValidValue(string checkString)
        {
            // Used by IntervImport to double-check values being imported

            try
            {
                // Rebuilds exactly the bounds ShowValidRange displays and tests the value against
                // them. Entries of any other kind, including GridIn and Variable, skip the checks
                // and return None.
                if (EntryType == EntryTypes.Question)       // NOT GridInput
                {
                    QuestionEntry qe = (QuestionEntry)this;

                    if (qe.typeOfAnswer == AnswerType.Integer || qe.typeOfAnswer == AnswerType.Date || qe.typeOfAnswer == AnswerType.Time)
                    {
                        Int64 intValue;
                        // Integer, Date and Time input must parse as Int64, otherwise the result
                        // is ErrorFaulty; a null string fails the parse the same way. The width
                        // test counts the characters of the parsed value, sign included. With
                        // DataWidth 2, both 123 and -12 give ErrorTooManyDigits, while 007 is read
                        // as 7 and passes.
                        if (Int64.TryParse(checkString, out intValue))
                        {
                            if (qe.DataWidth > 0)
                                if (intValue.ToString().Length > qe.DataWidth)
                                    return DataLogItemTypes.ErrorTooManyDigits;

                            Int64 lngLo = Int64.MinValue;
                            Int64 lngHi = Int64.MaxValue;

                            if (qe.DataWidth > 0)
                            {
                                lngLo = General.MinIntegerInData(qe.DataWidth);
                                lngHi = General.MaxIntegerInData(qe.DataWidth);
                            }

                            if (qe.EntryValidRange != null)
                            {
                                if (qe.ValidRangeLow != null)                        // may be NULL because of widths and will this allow blank
                                    lngLo = Math.Max(lngLo, Int64.Parse(qe.ValidRangeLow));
                                if (qe.ValidRangeHigh != null)                       // may be NULL because of widths and will this allow blank
                                    lngHi = Math.Min(lngHi, Int64.Parse(qe.ValidRangeHigh));
                            }


                            // A value inside the combined bounds is valid. Otherwise it may still
                            // match a response input key exactly, and failing that the result is
                            // ErrorValueOutOfRange. With bounds 1 to 10 and a key of 99, both 5
                            // and 99 return None, while 11 is out of range.
                            if (intValue >= lngLo && intValue <= lngHi)
                                return DataLogItemTypes.None;

                            // check response list
                            if (qe.ResponseList != null)
                            {
                                foreach (QuestionResponse qr in qe.ResponseList)
                                    if (qr.InputKey != null)
                                        if (intValue == Int32.Parse(qr.InputKey))
                                            return DataLogItemTypes.None;

                            }
                            return DataLogItemTypes.ErrorValueOutOfRange;
                        }
                        else
                            return DataLogItemTypes.ErrorFaulty;
                    }
                    else if (qe.typeOfAnswer == AnswerType.Float)
                    {
                        double dblValue;
                        // Float follows the same order, but the width test measures the value as
                        // formatted by FormatForDisplay, so any decimals and separators that
                        // format produces count towards the width. Key matches use exact double
                        // equality after parsing.
                        if (Double.TryParse(checkString, out dblValue))
                        {
                            if (qe.DataWidth > 0)
                                if (dblValue.ToString(qe.FormatForDisplay).Length > qe.DataWidth)
                                    return DataLogItemTypes.ErrorTooManyDigits;

                            double dblLo = Double.MinValue;
                            double dblHi = Double.MaxValue;

                            if (qe.DataWidth > 0)
                            {
                                dblLo = General.MinFloatInData(qe.DataWidth);
                                dblHi = General.MaxFloatInData(qe.DataWidth);
                            }

                            if (qe.EntryValidRange != null)
                            {
                                if (qe.ValidRangeLow != null)                        // may be NULL because of widths and will this allow blank
                                    dblLo = Math.Max(dblLo, Double.Parse(qe.ValidRangeLow));
                                if (qe.ValidRangeHigh != null)                       // may be NULL because of widths and will this allow blank
                                    dblHi = Math.Min(dblHi, Double.Parse(qe.ValidRangeHigh));
                            }
                            if (dblValue >= dblLo && dblValue <= dblHi)
                                return DataLogItemTypes.None;

                            // check response list
                            if (qe.ResponseList != null)
                            {
                                foreach (QuestionResponse qr in qe.ResponseList)
                                    if (qr.InputKey != null)
                                        if (dblValue == Double.Parse(qr.InputKey))
                                            return DataLogItemTypes.None;

                            }
                            return DataLogItemTypes.ErrorValueOutOfRange;
                        }
                        else
                            return DataLogItemTypes.ErrorFaulty;
                    }
                    else if (qe.typeOfAnswer == AnswerType.Character)
                    {
                        // Character answers are only checked for length against a positive width,
                        // and Verbatim answers are accepted as given.
                        if (qe.DataWidth > 0 && checkString.Length > qe.DataWidth)    // will this allow blank
                            return DataLogItemTypes.ErrorTooManyCharacters;

                        return DataLogItemTypes.None;
                    }
                    else if (qe.typeOfAnswer == AnswerType.Verbatim)
                    {
                        return DataLogItemTypes.None;
                    }
                }
                else
                    return DataLogItemTypes.None;
            }
            catch { }
            // Reached when any parse, cast or null access above throws, for instance a non-numeric
            // ValidRangeLow or a null checkString for a Character answer; each of these reports
            // ErrorFaulty.
            return DataLogItemTypes.ErrorFaulty;
        }
        //======
        public int GetMaxRepeatsClassic()
        {
            // Fixed upper limit, the same for every entry whatever its kind or answer type.
            return 9999;
        }
        //======
        public int GetMinWidthClassic()
        {
            // Date needs at least 8 positions and Time at least 6; every other answer type accepts
            // a width of 1.
            if (typeOfAnswer == AnswerType.Date)         return 8;
            else if (typeOfAnswer == AnswerType.Time)    return 6;
            else                                         return 1;
        }
        //======
        public int GetMaxWidth()
        {
            // Maximum width by answer type: 8 for Date, 6 for Time, 99 for Integer and Float, 2000
            // for Character, and 4 for anything else, including Single, Multi, Verbatim and None.
            if (typeOfAnswer == AnswerType.Date)         return 8;
            else if (typeOfAnswer == AnswerType.Time)    return 6;
            else if (typeOfAnswer == AnswerType.Integer) return 99;
            else if (typeOfAnswer == AnswerType.Float)   return 99;
            else if (typeOfAnswer == AnswerType.Character) return 2000;
            else                                         return 4;
        }
        //======
        public int GetMaxWidthClassic()
        {
            // Same table as GetMaxWidth, except that Integer is capped at 15 and Float at 25.
            if (typeOfAnswer == AnswerType.Date)         return 8;
            else if (typeOfAnswer == AnswerType.Time)    return 6;
            else if (typeOfAnswer == AnswerType.Integer) return 15;
            else if (typeOfAnswer == AnswerType.Float)   return 25;
            else if (typeOfAnswer == AnswerType.Character) return 2000;
            else                                         return 4;
        }
        //======
        public override string ToString()
        {
            // Used for Interv - Go To Entry dropdown

            switch (typeOfEntry)
            {
                // Filter, Program, Question and Variable names get a $ prefix, and Table names a #
                // prefix. Syntax entries show fixed text, and GridIn falls to the default unknown
                // text. A null name yields just the prefix.
                case EntryTypes.Filter:
                    return "$" + entryName;
                case EntryTypes.Program:
                    return "$" + entryName;
                case EntryTypes.Question:
                    return "$" + entryName;
                case EntryTypes.Syntax:
                    return AllTexts.INF_Entry_Syntax;
                case EntryTypes.Table:
                    return "#" + entryName;
                case EntryTypes.Variable:
                    return "$" + entryName;
                default:
                    return AllTexts.INF_Entry_Unknown;
            }
        }
        //======
        public string ToStringFull(int indexBase1)
        {
            // Used for Interv - Go To Entry dropdown

            string strID = "";
            // Positions below 1 omit the sequence part. With indexBase1 = 3, the result begins
            // with the sequence label, a space, 3, a comma and a space, followed by the kind label
            // and the prefixed name.
            if (indexBase1 > 0)
                strID = AllTexts.INF_Entry_Sequence + " " + indexBase1.ToString() + ", ";

            switch (typeOfEntry)
            {
                case EntryTypes.Filter:
                    return strID + AllTexts.INF_Entry_Filter + " $" + entryName;
                case EntryTypes.Program:
                    return strID + AllTexts.INF_Entry_Program + " $" + entryName;
                case EntryTypes.Question:
                    return strID + AllTexts.INF_Entry_Question + " $" + entryName;
                case EntryTypes.Syntax:
                    return strID + AllTexts.INF_Entry_Syntax;
                case EntryTypes.Table:
                    return strID + AllTexts.INF_Entry_Table + " #" + entryName;
                case EntryTypes.Variable:
                    return strID + AllTexts.INF_Entry_Variable + " $" + entryName;
                default:
                    return strID + AllTexts.INF_Entry_Unknown;
            }
        }
        //======
        public string ToStringType()
        {
            // Only four kinds have a label; GridIn, Syntax, Table and any other kind return an
            // empty string.
            switch (typeOfEntry)
            {
                case EntryTypes.Filter:
                    return AllTexts.INF_Entry_Filter;
                case EntryTypes.Program:
                    return AllTexts.INF_Entry_Program;
                case EntryTypes.Question:
                    return AllTexts.INF_Entry_Question;
                case EntryTypes.Variable:
                    return AllTexts.INF_Entry_Variable;
                default:
                    return "";
            }     
        }

        //====
        public static bool EntryPartIsResponseOne(EntryParts ep)
        { 
            // Lists the eight ResponseOne parts; DetailsForUndo handles exactly these eight in one
            // shared branch that snapshots the changed response.
            return ep == EntryParts.ResponseOneDefinition ||
                   ep == EntryParts.ResponseOneFilter ||
                   ep == EntryParts.ResponseOneLocation ||
                   ep == EntryParts.ResponseOneRouting ||
                   ep == EntryParts.ResponseOneSettings ||
                   ep == EntryParts.ResponseOneScore ||
                   ep == EntryParts.ResponseOneSyntaxAndText ||
                   ep == EntryParts.ResponseOneText;        
        }
        

        //======
        public bool UndoAvailable()
        {
            // A stack that was never created counts as empty, so a new or freshly copied entry
            // reports no undo.
            if (stackForUndo != null)
            {
                if (stackForUndo.Count > 0)
                    return true;
            }
            return false;
        }
        //======
        public bool RedoAvailable()
        {
            // Same null-as-empty rule as UndoAvailable, applied to the redo stack.
            if (stackForRedo != null)
            {
                if (stackForRedo.Count > 0)
                    return true;
            }
            return false;
        }
        //======
        public UpdateDetails UndoPeek()
        {
            // Used by UI - CHeck what is going to be undone
            try
            {
                if (stackForUndo != null)
                {
                    if (stackForUndo.Count > 0)
                    {
                        // Returns the newest snapshot without removing it. An item that is not an
                        // UpdateDetails makes the cast throw, and the catch turns that into null,
                        // the same result as a null or empty stack.
                        return (UpdateDetails)stackForUndo.Peek();
                    }
                }
                return null;
            }
            catch { }
            return null;
        }

        //======
        public UpdateDetails RedoPeek()
        {
            // Used by UI - Check what is going to be redone
            try
            {
                // Same as UndoPeek, applied to the redo stack, with the same null result for a
                // missing item or a failed cast.
                if (stackForRedo != null)
                {
                    if (stackForRedo.Count > 0)
                    {
                        return (UpdateDetails)stackForRedo.Peek(); 
                    }
                }
                return null;
            }
            catch { }
            return null;
    }
        //======
        public void KeepForUndo(EntryParts entryPartIn)
        {
            // Captures the part's current value before it is edited. If DetailsForUndo returns
            // null, nothing is pushed and the stack is left as it was. Otherwise the stack is
            // created on first use and the snapshot becomes its newest item.
            UpdateDetails ud = DetailsForUndo(entryPartIn); 
            if (ud != null)
            {
                if (stackForUndo == null)
                    stackForUndo = new Stack<object>();
                stackForUndo.Push(ud);
            }

        }
        //======
        public List<UpdateDetails> GetUndoList(EntryParts entryPartToList)
        {
            // Always returns a list, empty when there is no history. Items come out newest first,
            // because enumerating a Stack yields them in pop order.
            List<UpdateDetails> UndoList = new List<UpdateDetails>();
            if (stackForUndo != null && stackForUndo.Count > 0)
            {
                foreach (UpdateDetails ud in stackForUndo)
                {
                    if (ud.EntryPart == entryPartToList)
                        UndoList.Add(ud);

                    // SyntaxAndText is for variables and filters only, Text is for everything
                    if (entryPartToList == EntryParts.Text)
                    {
                        // A request for Text also collects the text half of ArithmeticAndText and
                        // SyntaxAndText snapshots. Each is rewrapped as a new Text detail that
                        // holds only sat.Text, and the syntax half is left out.
                        if (ud.EntryPart == EntryParts.ArithmeticAndText)
                        {
                            SyntaxAndText sat = (SyntaxAndText)ud.AsObject;
                            UpdateDetails udAlt = new UpdateDetails(EntryParts.Text, sat.Text);
                            UndoList.Add(udAlt);
                        }
                        else if (ud.EntryPart == EntryParts.SyntaxAndText)
                        {
                            SyntaxAndText sat = (SyntaxAndText)ud.AsObject;
                            UpdateDetails udAlt = new UpdateDetails(EntryParts.Text, sat.Text);
                            UndoList.Add(udAlt);
                        }
                    }


                    // Syntax and Text is for Response One only , ResponseOneText is for text only
                    if (entryPartToList == EntryParts.ResponseOneText)
                    {
                        // A request for ResponseOneText also returns ResponseOneSyntaxAndText
                        // snapshots unchanged, so the caller receives their whole ResponseOne
                        // content, not just the text.
                        if (ud.EntryPart == EntryParts.ResponseOneSyntaxAndText)
                            UndoList.Add(ud);
                    }
                }

            }
            return UndoList;
        }
        //======
        public UpdateDetails DetailsForUndo(EntryParts entryPartIn)
        {
            // only works on entryPartIn broad types for broad tab settings, not wht individual response settings
            try
            {
                // Starts as null so that a part with no current value still ends up as a detail
                // carrying null at the end.
                UpdateDetails ud = null;

                QueVarEntry qvE = null;
                QuestionEntry qE = null;
                VariableEntry vE = null;

                // For a Question entry only qvE and qE are set, for a Variable qvE and vE, and for
                // GridIn only qvE. Filter and Program entries leave all three null.
                if (IsQuestionOrVariable)
                {
                    qvE = (QueVarEntry)this;
                    if (qvE.EntryType == EntryTypes.Question)
                        qE = (QuestionEntry)qvE;
                    if (qvE.EntryType == EntryTypes.Variable)
                        vE = (VariableEntry)qvE;
                }

                // Each case reads the current value of one part. A case that dereferences a
                // variable left null for this kind, or casts this to FilterEntry or QuestionEntry
                // when it is another class, throws; the catch turns that into a null result, so
                // KeepForUndo records nothing.
                switch (entryPartIn)
                {
                    case EntryParts.AdditionalText:
                        // Object-valued parts such as AdditionalTextList, EntryValidRange,
                        // FiltersApplied, Instruct, ResponseList and EntrySizes are stored through
                        // their Clone methods, not by reference. Strings and enum or number values
                        // are stored directly.
                        if (qE.AdditionalTextList != null)
                            ud = new UpdateDetails(entryPartIn, qE.AdditionalTextList.Clone());
                        break;
                    case EntryParts.ArithmeticAndText:
                        // Pairs the arithmetic syntax with the text so that one snapshot covers
                        // both. GetUndoList splits this kind, like SyntaxAndText, when Text is
                        // requested.
                        SyntaxAndText satAT = new SyntaxAndText() { Syntax = vE.DefinitionArithSyntax, Text = vE.entryText };
                        ud = new UpdateDetails(entryPartIn, satAT);
                        break;
                    case EntryParts.ArithmeticDefinition:
                        string strA = vE.DefinitionArithSyntax;
                        if (strA != null)
                            ud = new UpdateDetails(entryPartIn, strA);
                        break;
                    case EntryParts.DataLocation:
                        ud = new UpdateDetails(entryPartIn, this.dataLocation);
                        break;
                    case EntryParts.DataLocationPlacement:
                        ud = new UpdateDetails(entryPartIn, this.dlp);
                        break;
                    case EntryParts.DecimalPlaces:
                        ud = new UpdateDetails(entryPartIn, qvE.DecimalPlaces);
                        break;
                    case EntryParts.EntryValidRange:
                        if (qE.EntryValidRange != null)
                            ud = new UpdateDetails(entryPartIn, qE.EntryValidRange.Clone());
                        break;
                    case EntryParts.Execute:
                        ud = new UpdateDetails(entryPartIn, qE.strProcessRecord);
                        break;
                    case EntryParts.FilterEntryType:
                        ud = new UpdateDetails(entryPartIn, ((FilterEntry)this).FilterEntryType);
                        break;
                    case EntryParts.FilterDefinition:
                        string strD = ((FilterEntry)this).DefinitionTestSyntax;
                        if (strD != null)
                            ud = new UpdateDetails(entryPartIn, strD);
                        break;
                    case EntryParts.FiltersAppliedBlock:
                        if (qvE.FiltersApplied != null)
                            ud = new UpdateDetails(entryPartIn, qvE.FiltersApplied.Clone());
                        break;
                    case EntryParts.FiltersAppliedText:
                        if (qvE.FiltersApplied != null)
                            if (qvE.FiltersApplied.BaseText != null)
                                ud = new UpdateDetails(entryPartIn, qvE.FiltersApplied.BaseText);
                        break;
                    case EntryParts.InputFlags:
                        ud = new UpdateDetails(entryPartIn, qvE.FlagsInputQV);
                        break;
                    case EntryParts.Instruct:
                        if (qE.Instruct != null)
                            ud = new UpdateDetails(entryPartIn, qE.Instruct.Clone());
                        break;
                    case EntryParts.Name:
                        if (Name != null)
                            ud = new UpdateDetails(entryPartIn, Name);
                        break;
                    case EntryParts.CSVHeader:
                        if (CSVHeader != null)
                            ud = new UpdateDetails(entryPartIn, CSVHeader);
                        break;
                    case EntryParts.Picture:
                        if (qE.strPictureFullPath != null)
                            ud = new UpdateDetails(entryPartIn, ((QuestionEntry)this).strPictureFullPath);
                        break;
                    case EntryParts.CodeTo:
                        ud = new UpdateDetails(entryPartIn, qE.strCodeToEntryName);
                        break;
                    case EntryParts.PreSelect:
                        ud = new UpdateDetails(entryPartIn, qE.EntryPreSelect);
                        break;
                    case EntryParts.ResponseOneDefinition:
                    case EntryParts.ResponseOneFilter:
                    case EntryParts.ResponseOneLocation:
                    case EntryParts.ResponseOneRouting:
                    case EntryParts.ResponseOneSettings:
                    case EntryParts.ResponseOneScore:
                    case EntryParts.ResponseOneSyntaxAndText:
                    case EntryParts.ResponseOneText:
                        // All eight ResponseOne parts store the same thing: a ResponseOne built
                        // from ResponseThatChanged. When no changed response is recorded, ud stays
                        // null here and a detail with a null value is recorded below.
                        if (qvE.ResponseThatChanged != null)
                        {
                            ResponseOne ro = new ResponseOne(qvE.ResponseThatChanged);
                            ud = new UpdateDetails(entryPartIn, ro);
                        }
                        break;
                    case EntryParts.ResponseList:
                        if (qvE.ResponseList != null)
                            ud = new UpdateDetails(entryPartIn, qvE.ResponseList.Clone());
                        break;
                    case EntryParts.Routing:
                        ud = new UpdateDetails(entryPartIn, qE.RoutingAfter);
                        break;
                    case EntryParts.Sizes:
                        if (qvE.EntrySizes != null)
                            ud = new UpdateDetails(entryPartIn, qvE.EntrySizes.Clone());
                        break;
                    case EntryParts.AnswerType:
                        ud = new UpdateDetails(entryPartIn, this.typeOfAnswer);
                        break;
                    case EntryParts.SyntaxAndText:
                        // Built from the filter's test syntax and the current text; on a
                        // non-filter entry the cast throws and the method returns null.
                        SyntaxAndText satST = new SyntaxAndText() { Syntax = ((FilterEntry)this).DefinitionTestSyntax, Text = entryText };
                        ud = new UpdateDetails(entryPartIn, satST);
                        break;
                    case EntryParts.Text:
                        if (this.entryText != null)
                            ud = new UpdateDetails(entryPartIn, this.entryText);
                        break;
                    default:
                        return null;
                }

                // A recognised part whose value was null still yields an UpdateDetails carrying
                // null, so the stack records that the part had no value. Only unrecognised parts
                // and exceptions produce a null result.
                if (ud == null)
                    ud = new UpdateDetails(entryPartIn, null);
                                                                   
                return ud;
            }
            catch
            {
                return null;
            }
        }
       

    }   // **** END of public abstract class Entry


}   // **** END of namespace
