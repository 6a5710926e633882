using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Dynamic;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Derived class for PROGRAM entries (Start/End of Random Blocks)
    /// </summary>
    [DataContract, XmlSerializerFormat, XmlType("PE")] 
    public class ProgramEntry : Entry
    {
        /// <summary>
        /// Name of Random Block in table of contents
        /// </summary>
        public string RandomName { get; set; }

        /// <summary>
        /// Random Generator seed
        /// </summary>
        public int RandomSeed { get; set; }

        private ProgramEntryTypes programEntryType { get; set; }
            
        /// <summary>
        /// Program Entry - Type: Start/End of randomisation of following entries
        /// </summary>
        [XmlAttribute("PType")]
        public ProgramEntryTypes ProgramEntryType
        {
            get { return programEntryType; }
            set
            {
                // typeOfEntry is set to Program by the constructor, so this check only fails if
                // the base type has been changed elsewhere.
                if (typeOfEntry != EntryTypes.Program)
                {
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - ProgramEntryType - " + typeOfEntry.ToString());
                }
                // Only the two random markers are accepted. The XML serialiser goes through this
                // setter too, so any other PType value throws while reading.
                if ((value != ProgramEntryTypes.RandomBegin) &&
                    (value != ProgramEntryTypes.RandomEnd))
                {
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - ProgramEntryType");
                }
                programEntryType = value;
                return;
            }
        }

        /// <summary>
        /// Simple constructor - used for deserialisation only really.
        /// </summary>
        public ProgramEntry()
        {
            typeOfEntry = EntryTypes.Program;
        }

        /// <summary>
        /// Create a copy, excluding true Entry Name
        /// </summary>
        /// <param name="peTo">Value being written to</param>
        public void CopyProgramTo(ProgramEntry peTo)
        {
            // Writes the backing field directly, bypassing the setter checks. RandomName and
            // RandomSeed are not copied.
            peTo.programEntryType = this.programEntryType;
        }

        /// <summary>
        /// Test to see if this entry is legal
        /// </summary>
        [XmlIgnore]
        public bool HasValidProgramType
        {
            get
            {
                // Uses the same rules as the setter, so it also covers values written straight to
                // the field, for example by CopyProgramTo.
                if (typeOfEntry != EntryTypes.Program) return false;
                if ((programEntryType == ProgramEntryTypes.RandomBegin) ||
                    (programEntryType == ProgramEntryTypes.RandomEnd)) return true;

                return false;
            }
        }
    }

    /// <summary>
    /// Collection of groups
    /// </summary>
    [DataContract, XmlSerializerFormat]
    public class EntryGroupCollection : List<EntryGroup>
    {
        /// <summary>
        /// Constructor - Initialise
        /// </summary>
        public EntryGroupCollection()
        {
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Clone</returns>
        public EntryGroupCollection Clone()
        {
            EntryGroupCollection egc = new EntryGroupCollection();
            foreach (EntryGroup eg in this)
            {
                // Each group is cloned, so changes to the copy do not reach this collection.
                egc.Add(eg.Clone());
            }
            return egc;
        }
    }

    /// <summary>
    /// Grouping information
    /// </summary>
    [DataContract, XmlSerializerFormat]
    public class EntryGroup : IComparable<EntryGroup>, IEqualityComparer<EntryGroup>
    {
        /// <summary>
        /// Group name (as shown in Define reports for contents
        /// </summary>
        [XmlAttribute("GName")]
        public string strGroupName { get; set; }

        /// <summary>
        /// Group colour information (low=RGB, high=Alpha, default=FFFFFFFF)
        /// </summary>
        [XmlAttribute("GColour")]
        public string GroupColourARGB { get; set; }

        /// <summary>
        /// Will the entry be shown in Define reports for contents
        /// </summary>
        [XmlAttribute("GHide")]
        public bool HideGroup { get; set; }

        /// <summary>
        /// Property stores how the number of entries in the group
        /// </summary>
        [XmlIgnore]
        public int NumberOfEntries { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public EntryGroup()
        {
            strGroupName = "";
            GroupColourARGB = null;
            NumberOfEntries = 0;
        }

        /// <summary>
        /// Constructor with group name given
        /// </summary>
        /// <param name="strGroupNameNew">Name of Group</param>
        public EntryGroup(string strGroupNameNew)
        {
            strGroupName = strGroupNameNew;
            GroupColourARGB = null;
            NumberOfEntries = 0;
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>Clone</returns>
        public EntryGroup Clone()
        {
            // All fields are strings, ints or bools, so a memberwise copy shares nothing mutable.
            return (EntryGroup)MemberwiseClone();
        }

        /// <summary>
        /// Number of entries that reference this group
        /// </summary>
        public string NumberAsString
        {
            get {
                // For example, with 3 entries this gives INF_Group_Entries followed by " 3".
                return AllTexts.INF_Group_Entries + " " + NumberOfEntries.ToString();
            }
        }

        /// <summary>
        /// Name
        /// </summary>
        public string NameAsString
        {
            get
            {
                return strGroupName;
            }
        }


        /// <summary>
        /// Colour as an integer
        /// </summary>
        public int GroupColourAsInt
        {
            get
            {
                // HexNumber reads the eight digits as the raw 32 bits. So the "FFFFFFFF" default
                // is -1, and any alpha of 80 or above gives a negative value. Text that is not hex
                // throws a FormatException.
                if (String.IsNullOrWhiteSpace(GroupColourARGB)) return Int32.Parse("FFFFFFFF", System.Globalization.NumberStyles.HexNumber);
                return Int32.Parse(GroupColourARGB, System.Globalization.NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// Support function for IComparable
        /// </summary>
        /// <param name="eg">Group being searched for</param>
        /// <returns>If -ve, 0, +ve</returns>
        public int CompareTo(EntryGroup eg)
        {
            return StringMixed.DoCompare(this.strGroupName, eg.strGroupName);
        }

        /// <summary>
        /// Support function for IEqualityComparer
        /// </summary>
        /// <param name="eg1">First Group</param>
        /// <param name="eg2">Second Group</param>
        /// <returns>true if same, false if different</returns>
        bool IEqualityComparer<EntryGroup>.Equals(EntryGroup eg1, EntryGroup eg2)
        {
            // Equality uses StringMixed.DoCompare, the same rule as CompareTo, so sorting and
            // equality agree on group names.
            return (StringMixed.DoCompare(eg1.strGroupName, eg2.strGroupName) == 0);
        }

        /// <summary>
        /// Support function for IEqualityComparer
        /// </summary>
        /// <param name="eg">Group being checked for</param>
        /// <returns>Hash code</returns>
        int IEqualityComparer<EntryGroup>.GetHashCode(EntryGroup eg)
        {
            return eg.strGroupName.GetHashCode();
        }

        /// <summary>
        /// Filter for Equals
        /// </summary>
        /// <param name="obj">Thing being compared against</param>
        /// <returns>true if same, false if different</returns>
        public override bool Equals(object obj) {
            // Only an exact EntryGroup matches; a derived type is never equal. Comparison is by
            // name only, so colour, hide flag and count are ignored.
            if ((obj == null) || (obj.GetType() != typeof(EntryGroup))) return false;
            return StringMixed.DoCompare(((EntryGroup)obj).strGroupName, this.strGroupName) == 0;
        }

        /// <summary>
        /// Filter for GetHashCode
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash uses the name alone, to match Equals, which compares names only.
            return this.strGroupName.GetHashCode();
        }

        /// <summary>
        /// Filter for ToString
        /// </summary>
        /// <returns>string</returns>
        public override string ToString()
        {
            return this.strGroupName;
        }
    }

    /// <summary>
    /// Encapsulates a set of responses copied from question or variable entry
    /// </summary>
    [DataContract, XmlSerializerFormat]
    public class ClipboardResponses
    {
        /// <summary>
        /// Question name that is being copied from
        /// </summary>
        [XmlElement]
        public string EntryName { get; set; }

        /// <summary>
        /// Contents of entries selected
        /// </summary>
        [XmlElement]
        public ResponseCollection rc { get; set; }

        /// <summary>
        /// Constructor (use by serializer only)
        /// </summary>
        public ClipboardResponses()
        {
        }

        /// <summary>
        /// "real" Constructor
        /// </summary>
        /// <param name="EntryNameNew">Name of question being copied from</param>
        /// <param name="rcNew">Responses from question/variable</param>
        public ClipboardResponses(string EntryNameNew, ResponseCollection rcNew)
        {
            this.EntryName = EntryNameNew;
            // The collection is stored as given, not copied, so later changes to it show here.
            this.rc = rcNew;
        }
    }

    /// <summary>
    /// Collection of Response entries dervied from List collection object
    /// </summary>
    [DataContract, XmlSerializerFormat]
    public class ResponseCollection : List<Response>
    {
        public ResponseCollection()
        {
        }

        /// <summary>
        /// Makes a copy of all the entries (surely this is clone of a list!!!)
        /// </summary>
        /// <returns>Copy of collection</returns>
        public ResponseCollection Clone()
        {
            ResponseCollection rcNew = new ResponseCollection();
            foreach (Response res in this)
            {
                // Response.Clone can return null, and such a null is added to the new collection
                // as is.
                rcNew.Add(res.Clone());
            }
            return rcNew;
        }

        /// <summary>
        /// Makes a copy of all the entries from variable to question responses
        /// </summary>
        /// <returns>Copy of collection</returns>
        public ResponseCollection CloneVToQ()
        {
            ResponseCollection rcNew = new ResponseCollection();
            foreach (Response res in this)
            {
                // Only score, number, flags and text carry over. ColIdentifier, StrColPlus,
                // RankLevel and all question- or variable-specific fields take constructor
                // defaults.
                QuestionResponse qrNew = new QuestionResponse();
                // The score passes through its text form, so the copy holds the value as
                // EntryConstants.StrDoubleFormat renders it. NaN stays NaN.
                qrNew.ScoreAsText = res.ScoreAsText;
                qrNew.ResponseNumber = res.ResponseNumber;
                qrNew.FlagsResponse = res.FlagsResponse;
                qrNew.Text = res.Text;
                rcNew.Add(qrNew);
            }
            return rcNew;
        }

        /// <summary>
        /// Makes a copy of all the entries from question to variable responses
        /// </summary>
        /// <returns>Copy of collection</returns>
        public ResponseCollection CloneQToV()
        {
            ResponseCollection rcNew = new ResponseCollection();
            foreach (Response res in this)
            {
                // As in CloneVToQ, only score, number, flags and text are copied. The new dtc is
                // the constructor default.
                VariableResponse vrNew = new VariableResponse();
                vrNew.ScoreAsText = res.ScoreAsText;
                vrNew.ResponseNumber = res.ResponseNumber;
                vrNew.FlagsResponse = res.FlagsResponse;
                vrNew.Text = res.Text;
                rcNew.Add(vrNew);
            }
            return rcNew;
        }

        /// <summary>
        /// Same as Count, but slightly wrong as objects can be nulled!
        /// </summary>
        /// <returns>ToString</returns>
        public override string ToString()
        {
            // Reports the number of slots, which includes any null entries.
            return this.Count.ToString();
        }

        /// <summary>
        /// Number of entries that do not refuse input
        /// </summary>
        public int CountNotRefused
        {
            get
            {
                int iReturn = 0;
                foreach (Response res in this)
                {
                    // A response is counted only if it needs a data location and does not refuse
                    // input. Print Only and Reject Supplemental responses are never counted.
                    if (res.NeedsDataLocation)
                    {
                        if (!res.RefuseInput)
                        {
                            iReturn++;
                        }
                    }
                }
                return iReturn;
            }
        }

        /// <summary>
        /// Count of number of responses not suppressed (as supplemental)
        /// </summary>
        public int RealResponsesCount
        {
            get
            {
                int iReturn = 0;
                foreach (Response res in this)
                {
                    if (!res.RejectSupplemental) iReturn++;
                }
                return iReturn;
            }
        }

        /// <summary>
        /// Find the biggest Response Number from all entries (0 for none)
        /// </summary>
        public int HighestResponseNumber
        {
            get
            {
                // Starting at 0 means an empty collection, or one with only zero or negative
                // numbers, reports 0.
                int iReturn = 0;

                foreach (Response res in this)
                {
                    if (res.ResponseNumber > iReturn) iReturn = res.ResponseNumber;
                }
                return iReturn;
            }
        }


        /// <summary>
        /// Does a quick search for number from the given response numnber
        /// </summary>
        /// <param name="NumberToFind">Number to find</param>
        /// <returns>Response is in collection, null if not found</returns>
        public Response GetResponseNumber (int NumberToFind)
        {
            int NumberIndex = FindIndexOfNumber(NumberToFind);
            if (NumberIndex < 0) return null;
            return this[NumberIndex];
        }

        /// <summary>
        /// Finds the index of a specific number in a response collection
        ///  (used to save time)
        /// </summary>
        /// <param name="NumberToFind">Number to search for</param>
        /// <returns>index of found number, or -1 if not present</returns>
        public int FindIndexOfNumber(int NumberToFind)
        {
            // Fast path for the usual layout where numbers run 1..n in order, for example number 3
            // at index 2. If numbers are duplicated, the entry at index Number-1 wins over an
            // earlier one with the same number. Otherwise the linear scan returns the first match.
            int NumberMinus1 = NumberToFind - 1;
            if ((NumberMinus1 >= 0) && (NumberMinus1 < Count))
            {
                if (this[NumberMinus1].ResponseNumber == NumberToFind)
                {
                    return NumberMinus1;
                }
            }
            // Numbers out of order, or outside 1..Count, fall back to a full scan. Zero and
            // negative numbers are looked up this way too.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].ResponseNumber == NumberToFind)
                {
                    return i;
                }
            }
            return -1;
        }

    }

    /// <summary>
    /// Used when both variables and gridentry are stored in the questionresponse list together
    /// </summary>
    public class ResponseOne
    {
        /// <summary>
        /// Response object as reference to original entry
        /// </summary>
        public Response ResponseReal { get; set; }

        /// <summary>
        /// Response object as reference to the second copy
        /// </summary>
        public Response ResponseClone { get; set; }

        /// <summary>
        /// Constructor that does not copy values
        /// </summary>
        public ResponseOne()
        {
        }

        /// <summary>
        /// Constructor that makes a real and a clone copy of the response
        /// </summary>
        /// <param name="responseIn">Original response</param>
        public ResponseOne(Response responseIn)
        {
            // When using this constructor, it is assumed that the response
            // needs to be both the real and the clone version
            this.ResponseReal = responseIn;
            // Response.Clone returns null for a type that is neither Question nor Variable, and
            // then ResponseClone is null.
            this.ResponseClone = responseIn.Clone();
        }
    }

    /// <summary>
    /// ABSTRACT - Shared class member to be inherited from Question or Variable entries
    /// </summary>
    [DataContract, XmlSerializerFormat]
    public abstract class Response
    {
        /// <summary>
        /// ScoreAsText property
        /// </summary>
        [XmlAttribute(AttributeName = "RScore")]
        public string ScoreAsText
        {
            get
            {
                if (Double.IsNaN(score)) return null;
                // Invariant culture keeps the decimal separator the same whatever the machine's
                // locale. The setter parses with the same culture.
                return score.ToString(EntryConstants.StrDoubleFormat, System.Globalization.NumberFormatInfo.InvariantInfo);
            }
            set {
                // Null, "" and "U" (any case) all mean no score and are stored as NaN. The getter
                // turns NaN back into null, so the attribute is left out when serialised.
                if ((value == null) || (value == "") || (String.Compare(value, "U", StringComparison.CurrentCultureIgnoreCase) == 0))
                {
                    this.score = Double.NaN;
                    return;
                }
                try
                {
                    this.score = Convert.ToDouble(value, System.Globalization.NumberFormatInfo.InvariantInfo);
                }
                catch
                {
                    // The score is set to NaN before throwing, so after a bad value the old score
                    // is not kept.
                    this.score = Double.NaN;
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - ScoreAsText");
                }
                return;
            }
        }

        /// <summary>
        /// Response Number attribute
        /// </summary>
        [XmlAttribute(AttributeName= "RNum")]
        public int ResponseNumber { get; set; }

        /// <summary>
        /// Response Flags attribute
        /// </summary>
        [XmlAttribute(AttributeName = "RF")]
        public ResponseFlags FlagsResponse { get; set; }

        /// <summary>
        /// Response Text element
        /// </summary>
        [XmlElement]
        public string Text { get; set; }

        /// <summary>
        /// Response Column Identifier element (Single char)
        /// </summary>
        [XmlElement]
        public Char ColIdentifier { get; set; }

        /// <summary>
        /// Response Column Plus element, i.e. text when column identifier used
        /// </summary>
        [XmlElement]
        public string StrColPlus { get; set; }

        /// <summary>
        /// Rank level indent (used with identifier below to produce table ranks shown in edit window)
        /// </summary>
        [XmlElement] public int RankLevel { get; set; }

        /// <summary>
        /// What type of entry was this (Question/Variable) - Not added to serialisation
        /// </summary>
        protected EntryTypes typeOfEntry { get; set; }

        /// <summary>
        /// Score value of this response (as a double)
        /// </summary>
        private double score { get; set; }

        /// <summary>
        /// Entry type property to read and test assignments
        /// </summary>
        [XmlIgnore]
        public EntryTypes EntryType
        {
            get
            {
                return typeOfEntry;
            }
            set
            {
                // Only Variable and Question are accepted. Other types reach typeOfEntry only
                // through the derived constructors or CopyResponseTo.
                if ((value != EntryTypes.Variable) &&
                    (value != EntryTypes.Question))
                {
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - EntryType");
                }
                typeOfEntry = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Response()
        {
            // ' ' is the no-identifier value that AddIdentifierToText checks for. A NaN score
            // reads back as a null ScoreAsText.
            score = Double.NaN;
            ColIdentifier = ' ';
            StrColPlus = null;
        }

        /// <summary>
        /// Constructor with text specificed
        /// </summary>
        /// <param name="TextNew">Text being initialised</param>
        public Response(string TextNew)
        {
            if (!String.IsNullOrWhiteSpace(TextNew))
            {
                // Text is trimmed, and blank text is stored as null, not "".
                this.Text = TextNew.Trim();
            }
            else
            {
                this.Text = null;
            }
            this.score = Double.NaN;
        }

        /// <summary>
        /// Copy this entry, returning a cast of the object to either a Variable or Question response
        /// </summary>
        /// <returns>Copy of Response Object</returns>
        public Response Clone()
        {
            // Returns null for a response whose type is neither Question nor Variable.
            if (typeOfEntry == EntryTypes.Question)
            {
                QuestionResponse qr = new QuestionResponse();
                this.CopyResponseTo(qr);
                ((QuestionResponse)this).CopyQuestionResponseTo(qr);
                return qr;
            }
            if (typeOfEntry == EntryTypes.Variable)
            {
                VariableResponse vr = new VariableResponse();
                this.CopyResponseTo(vr);
                ((VariableResponse)this).CopyVariableResponseTo(vr);
                return vr;
            }
            return null;
        }

        /// <summary>
        /// Creates a QuestionResponse with the same values as a response
        /// </summary>
        /// <returns>New QuestionResponse</returns>
        public QuestionResponse CloneAsQuestionResponse()
        {
            QuestionResponse qrNew = new QuestionResponse();
            this.CopyResponseTo(qrNew);
            // CopyResponseTo also copies typeOfEntry, so the type has to be set after it, or the
            // new object would carry the source's type. The same order is kept in
            // CloneAsVariableResponse, TurnIntoVariableResponse and both explicit operators.
            qrNew.EntryType = EntryTypes.Question;
            // Question-only fields are copied only when the source really is a question. From a
            // variable, they keep QuestionResponse constructor defaults.
            if (this.EntryType == EntryTypes.Question)
            {
                ((QuestionResponse)this).CopyQuestionResponseTo(qrNew);
            }
            return qrNew;
        }

        /// <summary>
        /// Creates a VariableResponse with the same values as a response
        /// </summary>
        /// <returns>New VariableResponse</returns>
        public VariableResponse CloneAsVariableResponse()
        {
            VariableResponse vrNew = new VariableResponse();
            this.CopyResponseTo(vrNew);
            vrNew.EntryType = EntryTypes.Variable;
            if (this.EntryType == EntryTypes.Variable)
            {
                ((VariableResponse)this).CopyVariableResponseTo(vrNew);
            }
            return vrNew;
        }

        /// <summary>
        /// Used in GetCompatible when testing for valid casting
        /// </summary>
        /// <param name="responseTo"></param>
        public void CopyResponseTo(Response responseTo)
        {
            // The backing field is written directly, bypassing the EntryType setter check, so any
            // type the source holds is copied as is.
            responseTo.typeOfEntry = this.typeOfEntry;
            responseTo.ResponseNumber = this.ResponseNumber;
            responseTo.Text = this.Text;
            responseTo.score = this.score;
            responseTo.FlagsResponse = this.FlagsResponse;
            responseTo.ColIdentifier = this.ColIdentifier;
            responseTo.StrColPlus = this.StrColPlus;
            responseTo.RankLevel = this.RankLevel;
        }

        /// <summary>
        /// Display value of key
        /// </summary>
        public string InputKeyDisplay
        {
            get
            {
                string strReturn = null;
                // A question shows its input key and a variable shows its response number. Any
                // other type, or a null key, shows "".
                if (this.EntryType == EntryTypes.Question)
                {
                    strReturn = ((QuestionResponse)this).InputKey;
                }
                else
                {
                    if (this.EntryType == EntryTypes.Variable)
                    {
                        strReturn = ResponseNumber.ToString();
                    }
                }
                if (strReturn == null) return "";
                return strReturn;
            }
        }

        /// <summary>
        /// Score value of this response as doubles, not string
        /// </summary>
        [XmlIgnore]
        public double Score
        {
            get
            {
                return score;
            }
            set
            {
                this.score = value;
            }
        }

        /// <summary>
        /// Flags as a whole
        /// </summary>
        [XmlIgnore]
        public bool NeedsDataLocation
        {
            get
            {
                // Print Only needs a data location - but the field of data is used otherwise
                if (PrintOnly) return false;
                // Reject Supplemental also removes the need for a data location. CountNotRefused
                // relies on this to skip such responses.
                if (RejectSupplemental) return false;
                return true;
            }
        }

        /// <summary>
        /// Changes to the Refuse Input flag
        /// </summary>
        [XmlIgnore]
        public bool RefuseInput
        {
            get
            {
                return 0 != (FlagsResponse & ResponseFlags.RefuseInput);
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.RefuseInput;
                }
                else
                {
                    // -1 - flag is the bitwise complement of the flag. For a flag of 4 it gives -5
                    // (...11111011), so only that bit is cleared. The other flag setters below
                    // clear their bits the same way.
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.RefuseInput);
                }
            }
        }

        /// <summary>
        /// Changes to the Suspend Input flag
        /// </summary>
        [XmlIgnore]
        public bool SuspendInput
        {
            get
            {
                return (FlagsResponse & ResponseFlags.SuspendInput) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.SuspendInput;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.SuspendInput);
                }
            }
        }

        /// <summary>
        /// Changes to the Reject Embedded flag
        /// </summary>
        [XmlIgnore]
        public bool RejectEmbedded
        {
            get
            {
                return (FlagsResponse & ResponseFlags.RejectEmbedded) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.RejectEmbedded;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.RejectEmbedded);
                }
            }
        }

        /// <summary>
        /// Changes to the Reject Supplemental flag
        /// </summary>
        [XmlIgnore]
        public bool RejectSupplemental
        {
            get
            {
                return (FlagsResponse & ResponseFlags.RejectSupplemental) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.RejectSupplemental;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.RejectSupplemental);
                }
            }
        }

        /// <summary>
        /// Changes to the Single Only flag
        /// </summary>
        [XmlIgnore]
        public bool SingleOnly
        {
            get
            {
                // This reads true whenever RejectEmbedded or RejectSupplemental is set, even with
                // SingleOnly clear. Setting it to false only clears SingleOnly, so the getter can
                // still return true afterwards.
                return ((FlagsResponse & ResponseFlags.SingleOnly) != 0 || 
                        (FlagsResponse & (ResponseFlags.RejectEmbedded | ResponseFlags.RejectSupplemental)) != 0);
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.SingleOnly;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.SingleOnly); ;
                }
            }
        }

        /// <summary>
        /// Changes to the Suppress flag
        /// </summary>
        [XmlIgnore]
        public bool Suppress
        {
            get
            {
                return (FlagsResponse & ResponseFlags.Suppress) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.Suppress;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.Suppress); ;
                }
            }
        }

        /// <summary>
        /// Changes to the zero Suppress flag
        /// </summary>
        [XmlIgnore]
        public bool ZeroSuppress
        {
            get
            {
                return (FlagsResponse & ResponseFlags.ZeroSuppress) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.ZeroSuppress;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.ZeroSuppress); ;
                }
            }
        }

        /// <summary>
        /// Changes to the Ignore Filter flag
        /// </summary>
        [XmlIgnore]
        public bool IgnoreFilter
        {
            get
            {
                // As with SingleOnly, either reject flag makes this read true, and the setter
                // touches only the IgnoreFilter bit.
                return ((FlagsResponse & ResponseFlags.IgnoreFilter) != 0 ||
                        (FlagsResponse & (ResponseFlags.RejectEmbedded | ResponseFlags.RejectSupplemental)) != 0);
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.IgnoreFilter;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.IgnoreFilter); ;
                }
            }
        }

        /// <summary>
        /// Changes to the Fixed Position flag
        /// </summary>
        [XmlIgnore]
        public bool FixedPosition
        {
            get
            {
                return (FlagsResponse & ResponseFlags.FixedPosition) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.FixedPosition;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.FixedPosition);
                }
            }
        }

        /// <summary>
        /// Changes to the Rank Begin flag
        /// </summary>
        [XmlIgnore]
        public bool RankBegin
        {
            get
            {
                return (FlagsResponse & ResponseFlags.RankBegin) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.RankBegin;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.RankBegin);
                }
            }
        }

        /// <summary>
        /// Changes to the Rank End flag
        /// </summary>
        [XmlIgnore]
        public bool RankEnd
        {
            get
            {
                return (FlagsResponse & ResponseFlags.RankEnd) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.RankEnd;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.RankEnd);
                }
            }
        }

        /// <summary>
        /// Changes to the Page Throw flag
        /// </summary>
        [XmlIgnore]
        public bool PageThrow
        {
            get
            {
                return (FlagsResponse & ResponseFlags.PageThrow) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.PageThrow;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.PageThrow); ;
                }
            }
        }

        /// <summary>
        /// Changes to the Base For Following Responses flag
        /// </summary>
        [XmlIgnore]
        public bool BaseForFollowing
        {
            get
            {
                return (FlagsResponse & ResponseFlags.BaseForFollowing) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.BaseForFollowing;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.BaseForFollowing);
                }
            }
        }

        /// <summary>
        /// Changes to the NoFigures flag
        /// </summary>
        [XmlIgnore]
        public bool NoFigures
        {
            get
            {
                return (FlagsResponse & ResponseFlags.NoFigures) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.NoFigures;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.NoFigures);
                }
            }
        }

        /// <summary>
        /// Changes to the Sum flag
        /// </summary>
        [XmlIgnore]
        public bool Sum
        {
            get
            {
                return (FlagsResponse & ResponseFlags.Sum) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.Sum;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.Sum);
                }
            }
        }

        /// <summary>
        /// Changes to the Ignore flag
        /// </summary>
        [XmlIgnore]
        public bool Ignore
        {
            get
            {
                return (FlagsResponse & ResponseFlags.Ignore) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.Ignore;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.Ignore);
                }
            }
        }

        /// <summary>
        /// Changes to the Print Only flag
        /// </summary>
        [XmlIgnore]
        public bool PrintOnly
        {
            get
            {
                return (FlagsResponse & ResponseFlags.PrintOnly) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.PrintOnly;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.PrintOnly);
                }
            }
        }

        /// <summary>
        /// Changes to the Layout Blank flag
        /// </summary>
        [XmlIgnore]
        public bool LayoutBlank
        {
            get
            {
                return (FlagsResponse & ResponseFlags.LayoutBlank) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.LayoutBlank;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.LayoutBlank);
                }
            }
        }

        /// <summary>
        /// Changes to the Layout Dash flag
        /// </summary>
        [XmlIgnore]
        public bool LayoutDash
        {
            get
            {
                return (FlagsResponse & ResponseFlags.LayoutDash) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.LayoutDash;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.LayoutDash);
                }
            }
        }

        /// <summary>
        /// Changes to the Layout Underline flag
        /// </summary>
        [XmlIgnore]
        public bool LayoutUnderline
        {
            get
            {
                return (FlagsResponse & ResponseFlags.LayoutUnderline) != 0;
            }
            set
            {
                if (value)
                {
                    this.FlagsResponse = this.FlagsResponse | ResponseFlags.LayoutUnderline;
                }
                else
                {
                    this.FlagsResponse = this.FlagsResponse & (ResponseFlags)(-1 - (int)ResponseFlags.LayoutUnderline);
                }
            }
        }

        /// <summary>
        /// Text that may be null (null to "")
        /// </summary>
        public string TextNotNull
        {
            get
            {
                // Text itself can be null, because the string constructor stores blank text as
                // null.
                if (this.Text != null)
                {
                    return this.Text;
                }
                return "";
            }
        }

        /// <summary>
        /// Removes any possible header string in text
        /// </summary>
        /// <returns>Text without header contents</returns>
        public string TextWithoutHeaders()
        {
            if (this.Text == null)
            {
                return null;
            }

            string strReturn = this.Text;
            if (strReturn.Contains("^"))
            {
                // Keeps only what follows the last '^', then what follows the last '\\'. For
                // example "A^B\\C" gives "C", and "A^B" gives "B".
                strReturn = strReturn.Substring(strReturn.LastIndexOf('^') + 1);
            }
            if (strReturn.Contains("\\"))
            {
                strReturn = strReturn.Substring(strReturn.LastIndexOf('\\') + 1);
            }
            return strReturn;
        }

        /// <summary>
        /// Make sure the identifier at the end of the text is the correct one
        /// </summary>
        public void TidyIdentifier()
        {
            // Remove the old identifier (returns new text, and updated Identifier/StrColPlus
            this.Text = this.RemoveIdentifierFromText();
            // Add Indentifier back onto the end of the text
            this.Text = this.AddIdentifierToText();
        }

        /// <summary>
        /// Removes the identifier set as the last line of the text
        /// </summary>
        /// <returns>New value of Text</returns>
        public string RemoveIdentifierFromText()
        {
            // Both identifier fields are reset before the text is parsed, so they end up holding
            // only what is found in the last line. TidyIdentifier therefore keeps a ColIdentifier
            // only if it appears in the text again; a value set on the field alone is dropped, and
            // AddIdentifierToText then leaves the text unchanged.
            this.ColIdentifier = ' ';
            this.StrColPlus = null;

            if (!String.IsNullOrWhiteSpace(this.Text))
            {
                string strTest = this.Text.TrimEnd();
                // iFlag marks where the last line starts. When the text has no line break it stays
                // -1, and the whole trimmed text is tested instead.
                int iFlag = this.Text.LastIndexOf(Environment.NewLine);
                if (iFlag >= 0)
                {
                    // Check the last line (may include spaces but not return)
                    strTest = this.Text.Substring(iFlag + Environment.NewLine.Length).TrimEnd();
                }

                // A regex pass is only tried when the last line holds both brackets. Otherwise the
                // text comes back unchanged, with both identifier fields cleared.
                if ((strTest.Contains("(")) && (strTest.Contains(")")))
                {
                    System.Text.RegularExpressions.MatchCollection mc =
                         RegexStore.regexGetColumnIdentifiers.Matches(strTest);
                    // Nothing is stripped unless at least one match fills the identifier group. A
                    // line holding only plus text is left alone.
                    bool blFound = false;
                    foreach (var thisMatch in mc)
                    {
                        if (((System.Text.RegularExpressions.Match)thisMatch).Result("${identifier}") != "")
                        {
                            blFound = true;
                            break;
                        }
                    }

                    if (blFound)
                    {
                        foreach (System.Text.RegularExpressions.Match thisMatch in mc)
                        {
                            if (thisMatch.Result("${identifier}") != "")
                            {
                                string s1 = thisMatch.Value;
                                // Value[1] is the character after the match's first character, for
                                // example 'c' in a match "(c)". It is the same shape
                                // AddIdentifierToText writes.
                                this.ColIdentifier = thisMatch.Value[1];
                                strTest = strTest.Replace(s1, "");
                            }
                            else if (thisMatch.Result("${plus}") != "")
                            {
                                string s1 = thisMatch.Value;
                                // The first and last characters of the match are dropped. For
                                // example "+abc+" gives "abc".
                                this.StrColPlus = s1.Substring(1, s1.Length -2);
                                strTest = strTest.Replace(s1, "");
                            }
                        }
                        strTest = strTest.Trim();
                        if (String.IsNullOrWhiteSpace(strTest))
                        {
                            // If nothing but the identifier was on the last line, that line is
                            // removed along with its line break. A single-line text becomes "".
                            if (iFlag < 0) return "";
                            return this.Text.Substring(0, iFlag);
                        }
                        else
                        {
                            if (iFlag < 0) return strTest;
                            return this.Text.Substring(0, iFlag) + Environment.NewLine + strTest;
                        }
                    }
                }
            }
            return this.Text;
        }

        /// <summary>
        /// Adds the column identifier (and plus text) as the last line of the text
        /// </summary>
        public string AddIdentifierToText()
        {
            // A blank ColIdentifier means there is no identifier, and StrColPlus is ignored.
            // Output is "(c)" or "(c) +plus+", on its own line after any existing text, so
            // RemoveIdentifierFromText can find it again.
            if (this.ColIdentifier == ' ')
            {
                return this.Text;
            }

            if (String.IsNullOrWhiteSpace(this.Text))
            {
                if (String.IsNullOrWhiteSpace(this.StrColPlus))
                {
                    return "(" + this.ColIdentifier + ")";
                }
                else
                {
                    return "(" + this.ColIdentifier + ")" + " +" + this.StrColPlus + "+";
                }
            }
            if (String.IsNullOrWhiteSpace(this.StrColPlus))
            {
                return this.Text + Environment.NewLine +
                    "(" + this.ColIdentifier.ToString() + ")";
            }
            else
            {
                return
                   this.Text + Environment.NewLine +
                   "(" + this.ColIdentifier.ToString() + ")" + " +" + this.StrColPlus + "+";
            }
        }

        /// <summary>
        /// Simple ToString override that shows Text entry
        /// </summary>
        /// <returns>Response Text</returns>
        public override string ToString()
        {
            return this.Text;
        }
    }

    /// <summary>
    /// Derived class for Question Response entries (Source of data)
    /// </summary>
    [DataContract, XmlSerializerFormat, XmlType("QR")]
    public class QuestionResponse : Response
    {
        /// <summary>
        /// Setting XmlElement for this class
        /// </summary>
        [XmlElement]
        public BaseFilter BaseFilter;

        /// <summary>
        /// Setting XmlElement for this class
        /// </summary>
        [XmlElement]
        public RoutingAfterBlock RoutingAfter;

        /// <summary>
        /// Addition Text List (may need output at start of entry)
        /// </summary>
        [XmlArray("RAdditions"), XmlArrayItem("RAddition")] public AdditionalTextCollection AdditionalTextList;

        /// <summary>
        /// Data Location + (or -) a number (to produce column Width)
        /// </summary>
        private int dataLocationPlusValue;

        /// <summary>
        /// Data Code - single character showing number of data locations to use
        /// </summary>
        private Char dataCode;

        /// <summary>
        /// Text string of input key for this response (displayed by editor)
        /// </summary>
        private string inputKey;

        /// <summary>
        /// Input Key string referenced from other entries and used for filters
        /// </summary>
        [XmlAttribute(AttributeName = "RKey")]
        public string InputKey
        {
            get
            {
                return inputKey;
            }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    // Keys are stored trimmed. Blank keys become null, so a whitespace-only key is
                    // never kept.
                    this.inputKey = value.Trim();
                }
                else
                {
                    this.inputKey = null;
                }
            }
        }

        /// <summary>
        /// Data Location Plus (text associated)
        /// </summary>
        [XmlAttribute(AttributeName = "RPlus")]
        public string DataLocationPlus 
        {
            get
            {
                // Zero is written as no attribute at all.
                if (this.dataLocationPlusValue == 0) return null;
                return this.dataLocationPlusValue.ToString();
            }
            set
            {
                // Convert.ToInt32 turns null into 0, which the getter maps back to null, so a
                // missing attribute round-trips. Non-numeric text throws a FormatException.
                this.dataLocationPlusValue = Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Data Code, a single character representing the number of data entries used
        /// </summary>
        [XmlAttribute(AttributeName = "RCode")]
        public string DataCodeAsString
        {
            get
            {
                // When requested, need to strip out the zero number of columns codes
                if ((this.dataCode == '\0') || (this.dataCode == ' ')) return null;
                return this.dataCode.ToString();
            }
            set {
                // An empty string stores ' ', the same no-code value the constructor uses. Only
                // the first character of longer text is kept.
                if (value.Length == 0)
                {
                    this.dataCode = ' ';
                }
                else
                {
                    this.dataCode = value[0];
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public QuestionResponse()
        {
            typeOfEntry = EntryTypes.Question;
            dataCode = ' ';
        }

        /// <summary>
        /// Partial copy for Clone (used by base)
        /// </summary>
        /// <param name="qrTo">Value being copied to</param>
        public void CopyQuestionResponseTo(QuestionResponse qrTo)
        {
            // Value fields are copied directly. The nested objects below are cloned, so the copy
            // shares none of them, and a null source leaves null.
            qrTo.dataLocationPlusValue = this.dataLocationPlusValue;
            qrTo.dataCode = this.dataCode;
            qrTo.inputKey = this.inputKey;

            qrTo.AdditionalTextList = null;
            if (this.AdditionalTextList != null)
            {
                qrTo.AdditionalTextList = this.AdditionalTextList.Clone();
            }

            qrTo.RoutingAfter = null;
            if (this.RoutingAfter != null)
            {
                qrTo.RoutingAfter = this.RoutingAfter.Clone();
            }

            qrTo.BaseFilter = null;
            if (this.BaseFilter != null)
            {
                qrTo.BaseFilter = this.BaseFilter.Clone();
            }
        }

        /// <summary>
        /// Creates a variable response from the supplied variable
        /// </summary>
        /// <param name="strName">Variable name</param>
        /// <returns>Converted Response</returns>
        public VariableResponse TurnIntoVariableResponse(string strName)
        {
            VariableResponse vrMe = new VariableResponse();
            CopyResponseTo(vrMe);
            vrMe.EntryType = EntryTypes.Variable;
            // The test text is built from the name and number. For example, strName "Q1" with
            // response 3 gives "$Q1/3".
            vrMe.dtc = new DefTestCollection("$" + strName + "/" + ResponseNumber.ToString());
            return vrMe;
        }

        /// <summary>
        /// Explicitly converts a question response to a variable repsonse
        /// </summary>
        /// <param name="qr">Question response</param>
        /// <returns>Variable response</returns>
        public static explicit operator VariableResponse(QuestionResponse qr)
        {
            // Only the shared Response fields are copied. The variable gets its constructor test
            // collection, not one built from the question.
            VariableResponse vrMe = new VariableResponse();
            qr.CopyResponseTo(vrMe);
            vrMe.EntryType = EntryTypes.Variable;
            return vrMe;
        }

        /// <summary>
        /// Plus Value as an int
        /// </summary>
        [XmlIgnore]
        public int DataLocationPlusValue
        {
            get
            {
                return this.dataLocationPlusValue;
            }
            set
            {
                this.dataLocationPlusValue = value;
            }
        }

        /// <summary>
        /// Remembers what the user actually asked for, v observe, x skip back
        /// </summary>
        [XmlIgnore]
        public Char DataCodeAsCharUser
        {
            get
            {
                return this.dataCode;
            }
            set
            {
                this.dataCode = value;
            }
        }

        /// <summary>
        /// Used internally when reading values, v observe changed to &amp;, x skip back changed to -
        /// Used as a read only property
        /// </summary>
        public Char DataCodeAsCharReal
        {
            get
            {
                // V and X are stored as the user typed them. Only this read-only view maps them to
                // '&' and '-'; other codes pass through unchanged.
                if ((this.dataCode == 'V') || (this.dataCode == 'v')) return '&';
                if ((this.dataCode == 'X') || (this.dataCode == 'x')) return '-';
                return this.dataCode;
            }
        }
        /// <summary>
        /// Joins key and text together, separated by a colon
        /// </summary>
        public string KeyAndText
        {
            get
            {
                if (!string.IsNullOrEmpty(this.InputKey))
                {
                    // The key goes first only when one is set. Otherwise only the text is
                    // returned, which may be null.
                    return this.InputKey + AllTexts.INF_Separator_NumberText + this.Text;
                }
                return this.Text;
            }
        }

        /// <summary>
        /// Reads the data code as a number
        /// </summary>
        /// <param name="DataCodeOrder">The string holding the order of dataCodes</param>
        /// <returns>value found (base1) or 0 for not found</returns>
        public int DataCodeAsIntBase1(string DataCodeOrder)
        {
            // IndexOf gives -1 when the code is absent, so the result is 0 for not found. For
            // example, order "abc" with code 'c' gives 3.
            return DataCodeOrder.IndexOf(this.dataCode) + 1;
        }

        /// <summary>
        /// Writes Data code as int
        /// </summary>
        /// <param name="DataCodeOrder">Order of characters allowed.</param>
        /// <param name="DataCodeAsIntBase1New">0 for none, 1, 2, 3, etc.</param>
        public void SetDataCodeAsIntBase1(string DataCodeOrder, int DataCodeAsIntBase1New)
        {
            // Only 1..12 map to a character, so DataCodeOrder needs at least 12 characters for the
            // upper values. Anything else, including 0, stores ' ' (no code).
            if ((DataCodeAsIntBase1New > 0) &&
                (DataCodeAsIntBase1New <= 12))
            {
                this.dataCode = DataCodeOrder[DataCodeAsIntBase1New - 1];
            }
            else
            {
                this.dataCode = ' ';
            }
        }

        /// <summary>
        /// Returns the relative data location
        /// </summary>
        /// <param name="StartAt">Offset to beginning of everything</param>
        /// <returns></returns>
        public int DataLocationGet(int StartAt)
        {
            // Stored as an offset from the entry's start. For example, StartAt 100 with offset 1
            // gives 101, and DataLocationSet(100, 101) stores 1 again.
            return this.dataLocationPlusValue + StartAt;
        }

        /// <summary>
        /// Writes the relative data location and stores back in plus value
        /// </summary>
        /// <param name="StartAt">Offset to beginning of everything</param>
        /// <param name="DataLocation">(starting at 1)</param>
        public void DataLocationSet(int StartAt, int DataLocation)
        {
            this.dataLocationPlusValue = DataLocation - StartAt;
        }

        /// <summary>
        /// Returns string to display "101/c", or "?" if cannot be processed
        /// </summary>
        /// <param name="EntryDataLocation">Entry's start position</param>
        /// <returns>string</returns>
        public string DataLocationDisplay(int EntryDataLocation)
        {
            string strReturn;
            try
            {
                // For example, location 101 with code 'c' gives "101/c". A blank code leaves "101/
                // ".
                strReturn = this.DataLocationGet(EntryDataLocation).ToString() + "/" + this.dataCode.ToString();
            }
            catch
            {
                strReturn = "?";
            }
            return strReturn;
        }
    }

    /// <summary>
    /// Derived class for Variable Response entries (Responses created by processing existing responses)
    /// </summary>
    [DataContract, XmlSerializerFormat, XmlType("VR")]
    public class VariableResponse : Response
    {
        /// <summary>
        /// Test to apply to a responses to see if they match, as a string 
        /// </summary>
        [XmlAttribute(AttributeName = "VRSyntax")]
        public string DefinitionTestSyntaxSpaced
        {
            get
            {
                if (dtc == null) return null;
                return dtc.ToStringSpaced();
            }
            set
            {
                // A blank value gives an empty collection rather than null. This setter and
                // DefinitionTestSyntax parse the same way; the getters differ only in output
                // format.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    dtc = new DefTestCollection(value.Trim());
                }
                else
                {
                    dtc = new DefTestCollection();
                }
            }
        }

        /// <summary>
        /// Test to apply to a responses to see if they match, as a collection
        /// </summary>
        [XmlIgnore]
        public DefTestCollection dtc { get; set; }

        /// <summary>
        /// Property to show if the variable is a summary row
        /// </summary>
        [XmlIgnore]
        public bool IsSummaryRow { get; set; }

        /// <summary>
        /// Property to show if the summary row is actually used in the pre-coded question
        /// </summary>
        [XmlIgnore]
        public bool IsSummaryUsed { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public VariableResponse()
        {
            typeOfEntry = EntryTypes.Variable;
            // A new variable always starts with a test collection built from "f", so dtc is not
            // null unless set so later.
            this.dtc = new DefTestCollection("f");
        }

        /// <summary>
        /// Copy this entry, but not the entry name or position number
        /// </summary>
        /// <param name="vrTo">Value being written to</param>
        public void CopyVariableResponseTo(VariableResponse vrTo)
        {
            // The test collection is cloned, not shared. IsSummaryRow and IsSummaryUsed are not
            // copied.
            vrTo.dtc = null;
            if (this.dtc != null)
            {
                vrTo.dtc = this.dtc.Clone();
            }
        }

        /// <summary>
        /// Explicitly converts a variable response to a question repsonse
        /// </summary>
        /// <param name="vr">Variable response</param>
        /// <returns>Question response</returns>
        public static explicit operator QuestionResponse(VariableResponse vr)
        {
            // Only the shared Response fields are copied. Question-only fields keep constructor
            // defaults, for example data code ' '.
            QuestionResponse qrMe = new QuestionResponse();
            vr.CopyResponseTo(qrMe);
            qrMe.EntryType = EntryTypes.Question;
            return qrMe;
        }

        /// <summary>
        /// Variable Definition Test Syntax
        /// </summary>
        [XmlIgnore]
        public string DefinitionTestSyntax
        {
            get
            {
                if (dtc == null) return null;
                return dtc.ToStringQDF();
            }
            set
            {
                if (!String.IsNullOrWhiteSpace(value))
                {
                    dtc = new DefTestCollection(value.Trim());
                }
                else
                {
                    dtc = new DefTestCollection();
                }
            }
        }

        /// <summary>
        /// Joins number and text together, separated by a colon
        /// </summary>
        public string NumberAndText
        {
            get
            {
                // The number is always shown, including 0.
                return this.ResponseNumber.ToString() + AllTexts.INF_Separator_NumberText + this.Text;
            }
        }
    }

    /// <summary>
    /// Simple object to encapselate all the base definitions and filters
    /// </summary>
    [DataContract, XmlSerializerFormat]
    public class FiltersAppliedBlock
    {
        /// <summary>
        /// Base list text
        /// </summary>
        private string sBaseText { get; set; }

        /// <summary>
        /// List of base entries to be applied to the given question for valid responses
        /// </summary>
        private BaseFilterCollection bfc { get; set; }

        /// <summary>
        /// Gets or sets the list name of base entries used as filters for a given question from the 
        /// BaseGroupCollection
        /// </summary>
        [XmlArray("BaseFilters"), XmlArrayItem("BaseFilter")] public BaseFilterCollection BaseList
        {
            get
            {
                return bfc;
            }
            set
            {
                bfc = value;
            }
        }

        /// <summary>
        /// Text associated with the base entries
        /// </summary>
        [XmlElement("Text")] public string BaseText
        {
            get
            {
                return sBaseText;
            }
            set
            {
                // Base text is stored trimmed. Blank text becomes null.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    this.sBaseText = value.Trim();
                }
                else
                {
                    this.sBaseText = null;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FiltersAppliedBlock()
        {
            // The list starts empty rather than null, so AddBase works on a new block.
            this.bfc = new BaseFilterCollection();
        }

        /// <summary>
        /// Returns a clone of all values
        /// </summary>
        /// <returns>New object</returns>
        public FiltersAppliedBlock Clone()
        {
            // The memberwise copy shares the base text, which is an immutable string. The filter
            // collection is then replaced by its own clone, so lists are not shared.
            FiltersAppliedBlock fa = (FiltersAppliedBlock)this.MemberwiseClone();
            fa.bfc = this.bfc.Clone();
            return fa;
        }

        /// <summary>
        /// Returns a clone of all values, does not clone response flag entries
        /// </summary>
        /// <returns>New object</returns>
        public FiltersAppliedBlock CloneExcludeResponseFilters()
        {
            FiltersAppliedBlock fa = (FiltersAppliedBlock)this.MemberwiseClone();
            // Whatever the collection's CloneExcludeResponseFilters returns is used as is. When
            // that is null the whole result is null, so callers must check for it.
            fa.bfc = this.bfc.CloneExcludeResponseFilters();
            if (fa.bfc == null) return null;
            return fa;
        }

        /// <summary>
        /// Adds a base entry, can then test this to see if anything has been added
        /// </summary>
        /// <param name="bfNew">base</param>
        public void AddBase(BaseFilter bfNew)
        {
            this.bfc.Add(bfNew);
        }

        /// <summary>
        /// Count the number of items in list
        /// </summary>
        /// <returns>number found</returns>
        public int BaseCount
        {
            get {
                // Reports 0 when the list has been set to null through BaseList.
                if (this.bfc != null)
                {
                    return this.bfc.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// ToString flattens the collection of Base Entries
        /// </summary>
        /// <returns>flattened string</returns>
        public override string ToString()
        {
            return this.bfc.ToString();
        }
    }
}
