using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
    {
    /// <summary>
    /// This is the abstract class shared by a question or a variable.
    /// It is a subclass of Entry.
    /// </summary>
    [DataContractAttribute]
    [XmlSerializerFormatAttribute]
    [XmlType("QVE")]
    public abstract class QueVarEntry : Entry
        {
        //--------------------
        // XML serializable fields.
        //--------------------
        #region FIELDS-STORED

        [XmlAttribute("DP")]
        public Int32 DecimalPlaces { get; set; }


        /// <summary>
        /// The flag accessors below share this backing value, so XML load and save round-trip all
        /// input flags in a single attribute.
        /// </summary>
        [XmlAttribute("EIF")]
        public InputFlags FlagsInputQV
            {
            get
                {
                return inputFlags;
                }
            set
                {
                inputFlags = value;
                }
            }

        [XmlAttribute("EAF")]
        public AnalysisFlags FlagsAnalysisQV
            {
            get
                {
                return analysisFlags;
                }
            set
                {
                analysisFlags = value;
                }
            }

        /// <summary>
        /// This may be null. Members that read it mostly guard with HasOnePlusResponses first.
        /// </summary>
        [XmlArray("Responses")]
        [XmlArrayItem("Response")]
        public ResponseCollection ResponseList
            {
            get
                {
                return rc;
                }
            set
                {
                rc = value;
                }
            }

        [XmlElement("FiltersApplied")]
        public FiltersAppliedBlock FiltersApplied
            {
            get
                {
                return fab;
                }
            set
                {
                fab = value;
                }
            }

        [XmlElement("Sizes")]
        public EntrySizesBlock EntrySizes
            {
            get
                {
                return esb;
                }
            set
                {
                esb = value;
                }
            }

        #endregion
        //--------------------

        //--------------------
        // XML non-serializable fields.
        //--------------------
        #region FIELDS-NOT-STORED

        [XmlIgnore]
        public Int32 FromMultiSingle;
        [XmlIgnore]
        public Int32 FromMultiSpread;

        private InputFlags inputFlags { get; set; }
        private AnalysisFlags analysisFlags { get; set; }
        private ResponseCollection rc { get; set; }
        private FiltersAppliedBlock fab { get; set; }
        private EntrySizesBlock esb { get; set; }
        /// <summary>
        /// This is runtime state only and is not serialized.
        /// </summary>
        private Response responseChanged { get; set; }

        #endregion
        //--------------------

        //--------------------
        // Default constructor.
        //--------------------
        // Constructors.
        //--------------------
        #region CONSTRUCTORS

        public QueVarEntry()
            {
            // Multi is the default answer type. Converters such as FilterEntry.ConvertToQuestion
            // override it.
            typeOfAnswer = AnswerType.Multi;
            }

        #endregion
        //--------------------

        //--------------------
        // Methods.
        //--------------------
        #region METHODS

        public void CopyQueVarTo(QueVarEntry qveTo)
            {
            // This clears the ResponseThatChanged of this entry; the target's value is not
            // touched.
            responseChanged = null;
            qveTo.inputFlags = this.inputFlags;
            qveTo.analysisFlags = this.analysisFlags;
            qveTo.DecimalPlaces = this.DecimalPlaces;
            qveTo.ColumnCSV = this.ColumnCSV;
            // Each target block is nulled first and then cloned from the source. A null source
            // block therefore leaves null on the target instead of a block shared with the source.
            qveTo.rc = null;
            if(this.rc != null)
                qveTo.rc = this.rc.Clone();
            qveTo.fab = null;
            if(this.fab != null)
                qveTo.fab = this.fab.Clone();
            qveTo.esb = null;
            if(this.esb != null)
                qveTo.esb = this.esb.Clone();
            }

        /// <summary>
        /// Set or get the width of the data located.
        /// </summary>
        [XmlIgnore]
        public Int32 DataWidth
            {
            get
                {
                // A missing sizes block reads as width 0.
                if(esb == null)
                    return 0;
                return esb.DataWidth;
                }
            set
                {
                // Setting 0 while no block exists creates nothing. After any set, the block is
                // dropped if width, repeats and IndividualLocations are all empty, so setting the
                // width back to 0 can null esb.
                if(esb == null)
                    {
                    if(value == 0)
                        return;
                    esb = new EntrySizesBlock();
                    }
                esb.DataWidth = value;
                IsEmptyEntrySizesBlock();
                }
            }

        /// <summary>
        /// The final byte location where this entry is placed in the data.
        /// This is a derived value.
        /// </summary>
        [XmlIgnore]
        public Int32 DataLocationEnd
            {
            get
                {
                if(esb == null)
                    return DataLocation;
                // For example, location 10 with width 3 ends at 12. Without a block the end equals
                // the start. A block with width 0 gives location − 1.
                return DataLocation + esb.DataWidth - 1;
                }
            }

        /// <summary>
        /// For multi-punch entries, this indicates that the entry is repeated.
        /// In the data the entry will appear this number of times, each immediately following the prior one.
        /// </summary>
        [XmlIgnore]
        public Int32 DataRepeats
            {
            get
                {
                if(esb == null)
                    return 0;
                return esb.DataRepeats;
                }
            set
                {
                // This follows the same rule as DataWidth: zero on a missing block creates
                // nothing, and an emptied block is dropped.
                if(esb == null)
                    {
                    if(value == 0)
                        return;
                    esb = new EntrySizesBlock();
                    }
                esb.DataRepeats = value;
                IsEmptyEntrySizesBlock();
                }
            }

        /// <summary>
        /// This is a flag.
        /// Questions or variables show their response positions as Zero based once this flag is set.
        /// </summary>
        [XmlIgnore]
        public Boolean ZeroStart
            {
            get
                {
                // All flag accessors follow this pattern. Set ORs the bit in and clear ANDs with
                // its complement, so other bits are left as they were.
                return (inputFlags & InputFlags.ZeroStart) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.ZeroStart;
                else
                    this.inputFlags &= ~InputFlags.ZeroStart;
                }
            }

        /// <summary>
        /// This is a flag.
        /// A candidate's response will be forced to lower case if this flag is set.
        /// </summary>
        [XmlIgnore]
        public Boolean CaseLower
            {
            get
                {
                return (inputFlags & InputFlags.CaseLower) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.CaseLower;
                else
                    this.inputFlags &= ~InputFlags.CaseLower;
                }
            }

        /// <summary>
        /// This is a flag.
        /// A candidate's response will be forced to upper case if this flag is set.
        /// </summary>
        [XmlIgnore]
        public Boolean CaseUpper
            {
            get
                {
                return (inputFlags & InputFlags.CaseUpper) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.CaseUpper;
                else
                    this.inputFlags &= ~InputFlags.CaseUpper;
                }
            }

        /// <summary>
        /// This is a flag.
        /// The system will advance automatically to the next entry as soon as the designated entry is full.
        /// This only applies to numeric or date/time entries.
        /// </summary>
        [XmlIgnore]
        public Boolean MoveOnFull
            {
            get
                {
                return (inputFlags & InputFlags.MoveOnFull) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.MoveOnFull;
                else
                    this.inputFlags &= ~InputFlags.MoveOnFull;
                }
            }

        /// <summary>
        /// This is a flag.
        /// This indicates that the responses will be displayed in a random order.
        /// They will be placed back in their expected order for data manipulations.
        /// This is only setable for single and multi-response questions.
        /// </summary>
        [XmlIgnore]
        public Boolean RandomizeResponses
            {
            get
                {
                return (inputFlags & InputFlags.RandomizeResponses) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.RandomizeResponses;
                else
                    this.inputFlags &= ~InputFlags.RandomizeResponses;
                }
            }

        /// <summary>
        /// This is a flag.
        /// This indicates that intentioanlly blank input is allowed.
        /// Otherwise pressing enter on a totally blank input will cause a reject message.
        /// </summary>
        [XmlIgnore]
        public Boolean BlankAllowed
            {
            get
                {
                return (inputFlags & InputFlags.BlankAllowed) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.BlankAllowed;
                else
                    this.inputFlags &= ~InputFlags.BlankAllowed;
                }
            }

        /// <summary>
        /// This is a flag.
        /// This indicates that, for character string inputs,
        /// there will be no comparison for case when seeking out a code to go to.
        /// </summary>
        [XmlIgnore]
        public Boolean IgnoreCase
            {
            get
                {
                return (inputFlags & InputFlags.IgnoreCase) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.IgnoreCase;
                else
                    this.inputFlags &= ~InputFlags.IgnoreCase;
                }
            }

        /// <summary>
        /// This is a flag.
        /// Any data input form a keypad does not display on the screen.
        /// The data input going to the file is too.
        /// Great for passcodes.
        /// </summary>
        [XmlIgnore]
        public Boolean SuspendInput
            {
            get
                {
                return (inputFlags & InputFlags.SuspendInput) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.SuspendInput;
                else
                    this.inputFlags &= ~InputFlags.SuspendInput;
                }
            }

        /// <summary>
        /// This is a flag.
        /// If data is left blank it will be set to zero in the output data file.
        /// This really only works for numeric entries.
        /// </summary>
        [XmlIgnore]
        public Boolean UndefinedAsZero
            {
            get
                {
                return (inputFlags & InputFlags.Record) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.Record;
                else
                    this.inputFlags &= ~InputFlags.Record;
                }
            }

        /// <summary>
        /// This is a flag.
        /// Regardless of whether the allow backwards is set,
        /// the entry is available to go direct to in a listing of questions to answer.
        /// </summary>
        [XmlIgnore]
        public Boolean AllowForward
            {
            get
                {
                return (inputFlags & InputFlags.AllowForward) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.AllowForward;
                else
                    this.inputFlags &= ~InputFlags.AllowForward;
                }
            }

        /// <summary>
        /// This is a flag.
        /// This particular question is the one to trigger sample counting.
        /// </summary>
        [XmlIgnore]
        public Boolean UseForSample
            {
            get
                {
                return (inputFlags & InputFlags.UseForSample) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.UseForSample;
                else
                    this.inputFlags &= ~InputFlags.UseForSample;
                }
            }

        /// <summary>
        /// This is a flag.
        /// This is one way to allow questions to be skipped.
        /// As someone moves forward through asking questions, if the answer to a question is already known,
        /// that question will be skipped over and the the next valid one asked.
        /// The answer to a previously asked question is considered known if that question had an answer lock.
        /// The answer to a variable is always considered known.
        /// </summary>
        [XmlIgnore]
        public Boolean AnswerLock
            {
            get
                {
                return (inputFlags & InputFlags.AnswerLock) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.AnswerLock;
                else
                    this.inputFlags &= ~InputFlags.AnswerLock;
                }
            }

        /// <summary>
        /// This is a flag.
        /// Any question with this flag on will use its responses to track quotas if they are set for this particular round.
        /// The marking of a question with this flag will not make it wholly quota sensitive.
        /// </summary>
        [XmlIgnore]
        public Boolean UseForQuota
            {
            get
                {
                return (inputFlags & InputFlags.UseForQuota) != 0;
                }
            set
                {
                if(value)
                    this.inputFlags |= InputFlags.UseForQuota;
                else
                    this.inputFlags &= ~InputFlags.UseForQuota;
                }
            }

        /// <summary>
        /// This is a flag.
        /// Zeroes are left off the front of output supplied as numbers.
        /// This is less relevant to values as they should be spaced properly with proper decimals.
        /// </summary>
        [XmlIgnore]
        public Boolean ZeroSuppress
            {
            get
                {
                return (analysisFlags & AnalysisFlags.ZeroSuppress) != 0;
                }
            set
                {
                if(value)
                    this.analysisFlags |= AnalysisFlags.ZeroSuppress;
                else
                    this.analysisFlags &= ~AnalysisFlags.ZeroSuppress;
                }
            }

        /// <summary>
        /// This is a flag.
        /// The percentage or share column shows not what portion has a certain response
        /// but its cumulative percentage.
        /// </summary>
        [XmlIgnore]
        public Boolean PercentCumulative
            {
            get
                {
                return (analysisFlags & AnalysisFlags.PercentCumulative) != 0;
                }
            set
                {
                if(value)
                    this.analysisFlags |= AnalysisFlags.PercentCumulative;
                else
                    this.analysisFlags &= ~AnalysisFlags.PercentCumulative;
                }
            }

        /// <summary>
        /// This is a flag which, if on, means the entry uses multiple data locations.
        /// Whether the entry is a question to cycle or a fixed multi-response set, this is always needed.
        /// The priamry entry definition's data location is the first of these.
        /// </summary>
        [XmlIgnore]
        public Boolean IndividualLocations
            {
            get
                {
                if(esb == null)
                    return false;
                return esb.IndividualLocations;
                }
            set
                {
                if(esb == null)
                    {
                    // Clearing the flag while no block exists creates nothing. Setting it true
                    // always leaves a block in place.
                    if(!value)
                        return;
                    esb = new EntrySizesBlock();
                    }
                esb.IndividualLocations = value;
                IsEmptyEntrySizesBlock();
                }
            }

        /// <summary>
        /// True if the responses include a supplmental rejection code.
        /// In this case the rejection code input key will be the last num.
        /// </summary>
        [XmlIgnore]
        public Boolean HasSupplementalReject
            {
            get
                {
                // −1 means none. AllocateResponseNumbers starts numbers at 1.
                return SupplementalRejectNumber >= 0;
                }
            }

        /// <summary>
        /// True if the responses include a supplmental rejection code which is the last response.
        /// </summary>
        public Boolean HasSupplementalRejectLast
            {
            get
                {
                // Only the last response is examined, and only for Single or Multi answers.
                if(!HasOnePlusResponses)
                    return false;
                if(AnswerType == AnswerType.Single || AnswerType == AnswerType.Multi)
                    {
                    if(ResponseList[ResponseList.Count-1].RejectSupplemental)
                        return true;
                    }
                return false;
                }
            }

        /// <summary>
        /// Find the supplemental rejection code number if any.
        /// </summary>
        [XmlIgnore]
        public Int32 SupplementalRejectNumber
            {
            get
                {
                if(!HasOnePlusResponses)
                    return -1;
                if(AnswerType == AnswerType.Single || AnswerType == AnswerType.Multi)
                    {
                    if(ResponseList != null)
                        {
                        // The first supplemental response in list order wins. Its stored
                        // ResponseNumber is returned, not its index, so numbers should already be
                        // allocated.
                        foreach(Response responseLoop in ResponseList)
                            {
                            if(responseLoop.RejectSupplemental)
                                return responseLoop.ResponseNumber;
                            }
                        }
                    }
                return -1;
                }
            }

        /// <summary>
        /// Exactly what it sounds like.
        /// </summary>
        [XmlIgnore]
        public Boolean HasOnePlusResponses
            {
            get
                {
                // This is false both for a null list and for an empty one.
                return rc != null && rc.Count > 0;
                }
            }

        /// <summary>
        /// Exactly what it sounds like.
        /// </summary>
        [XmlIgnore]
        public Boolean HasScoreValues
            {
            get
                {
                if(!HasOnePlusResponses)
                    return false;
                if(AnswerType == AnswerType.Single || AnswerType == AnswerType.Multi)
                    {
                    foreach(Response responseLoop in ResponseList)
                        {
                        // Any response with non-blank score text is enough; the text is not parsed
                        // here.
                        if(!String.IsNullOrWhiteSpace(responseLoop.ScoreAsText))
                            return true;
                        }
                    }
                return false;
                }
            }

        /// <summary>
        /// True if there are any filters applied to the use of this question or variable.
        /// </summary>
        [XmlIgnore]
        public Boolean HasFiltersApplied
            {
            get
                {
                return fab != null && fab.BaseCount > 0;
                }
            }

        /// <summary>
        /// True if there are any filters applied to the use of this question or variable
        /// in wholly hiding the use of this entry.
        /// </summary>
        [XmlIgnore]
        public Boolean HasEntryFiltersApplied
            {
            get
                {
                // Only WholeEntry and NotWholeEntry filters count. Other base filter types are
                // ignored here though HasFiltersApplied counts them.
                if(fab != null && fab.BaseCount > 0)
                    {
                    foreach(BaseFilter bfLoop in fab.BaseList)
                        {
                        if(bfLoop.FilterType == FilterTypes.WholeEntry || bfLoop.FilterType == FilterTypes.NotWholeEntry)
                            return true;
                        }
                    }
                return false;
                }
            }

        /// <summary>
        /// This data is not stored in the XML file.
        /// It can be used during output computations to check for responses that change another response.
        /// E.g. a Don't Know that excludes all other responses being checked.
        /// E.g. all equipment regularly purchased recognizes a bought equipment response not checked effectively nils all earlier reponses.
        /// </summary>
        [XmlIgnore]
        public Response ResponseThatChanged
            {
            get { return responseChanged; }
            set { responseChanged = value; }
            }

        /// <summary>
        /// Format to apply to a Float of this type, often for display.
        /// </summary>
        public String FormatForDisplay
            {
            get
                {
                // For example, 2 decimal places gives "0.00". Zero or negative places fall back to
                // the shared default format.
                if(DecimalPlaces > 0)
                    return "0." + new String('0', DecimalPlaces);
                return EntryConstants.StrDoubleFormat;
                }
            }

        /// <summary>
        /// Estimate the data width for each answer type based on the responses present or defaults.
        /// </summary>
        public void SetDefaultWidth()
            {
            // Width is sized only for value answers or list answers without individual locations.
            // Otherwise only Character gets 100, and every other case leaves DataWidth unchanged.
            if(HasResponseAsValue || (HasResponseFromList && !IndividualLocations))
                {
                switch(AnswerType)
                    {
                    case AnswerType.Single:
                    case AnswerType.Multi:
                        // Single or Multi width comes from General.DigitsNeeded on the response
                        // count. With no responses it defaults to 3.
                        if(HasOnePlusResponses)
                            DataWidth = General.DigitsNeeded(ResponseList.Count);
                        else
                            DataWidth = 3;
                        break;

                    case AnswerType.Float:
                        DataWidth = 15;
                        break;

                    case AnswerType.Integer:
                        DataWidth = 9;
                        break;

                    case AnswerType.Date:
                        DataWidth = 8;
                        break;

                    case AnswerType.Time:
                        DataWidth = 6;
                        break;

                    // Assigning 0 through DataWidth may drop the whole sizes block.
                    default:
                        DataWidth = 0;
                        break;
                    }
                }
            else if(AnswerType == AnswerType.Character)
                DataWidth = 100;
            }

        /// <summary>
        /// This is used for the display of entry data locations on fixed widths screens.
        /// This is just used for the Provisional Data Legend Report.
        /// </summary>
        public String DisplayEntryLocations()
            {
            // The order matters. Individual locations take precedence over repeats, and repeats
            // over plain width.
            if(IndividualLocations)
              return this.DataLocation.ToString() + AllTexts.INF_Separator_More;
            if(DataRepeats > 0)
                {
                // For example, location 5, width 2 and 3 repeats give 5 thru 10 times 3.
                Int32 endLocation = DataLocation + DataWidth*DataRepeats - 1;
                return DataLocation.ToString() + AllTexts.INF_Separator_Thru + endLocation.ToString() + AllTexts.CON_Arithmetic_Times + DataRepeats.ToString();
                }
            // Width 0 or 1 shows only the start location.
            if(DataWidth <= 1)
                return this.DataLocation.ToString();
            return this.DataLocation.ToString() + AllTexts.INF_Separator_Thru + this.DataLocationEnd.ToString();
            }

        /// <summary>
        /// If this is an empty block, it is set to null.
        /// Useful for XML preprarations.
        /// Actually a very dangerous change to do as there are a few instances where a test is made for where an entry entrysize block is null.
        /// This must be strictly controlled.
        /// Like only for the XML save.
        /// </summary>
        public Boolean IsEmptyEntrySizesBlock()
            {
            // The block is dropped only when all three parts are empty. The size setters call this
            // after each change.
            if(esb != null && !esb.IndividualLocations && esb.DataWidth == 0 && esb.DataRepeats == 0)
                esb = null;
            return esb == null;
            }

        /// <summary>
        /// Find if the response of interest - one based - is supplemental.
        /// </summary>
        public Boolean IsResponseSupplemental(Int32 indexBase1)
            {
            if(rc == null || rc.Count == 0)
                return false;
            // The index is one based. Zero, negative or past-the-end values give false rather than
            // throwing.
            return indexBase1 > 0 && indexBase1 <= rc.Count && rc[indexBase1-1].RejectSupplemental;
            }

        /// <summary>
        /// Find if the response of interest - one based - is print only.
        /// </summary>
        public Boolean IsResponsePrintOnly(Int32 indexBase1)
            {
            if(rc == null || rc.Count == 0)
                return false;
            return indexBase1 > 0 && indexBase1 <= rc.Count && rc[indexBase1-1].PrintOnly;
            }

        /// <summary>
        /// Just to make sure a response list is available when needed.
        /// </summary>
        public void ResponseListMake()
            {
            if(rc == null)
                rc = new ResponseCollection();
            }

        /// <summary>
        /// Allocate responses numbers.
        /// </summary>
        public Int32 AllocateResponseNumbers()
            {
            // Numbers run consecutively from 1 in list order, and the count is returned. A return
            // of 0 covers both an empty list and a non-list entry.
            if(this.HasResponseFromList == true && rc != null)
                {
                Int32 iRespNum = 0;
                foreach(Response responseLoop in rc)
                    {
                    responseLoop.ResponseNumber = ++iRespNum;
                    }
                return iRespNum;
                }
            return 0;
            }

        /// <summary>
        /// Find the zero based index of the response of interest, or -1 if it is not present.
        /// </summary>
        public Int32 ResponseFindIndexOf(Response responseToFind)
            {
            Int32 iLoop = 0;
            // rc must not be null here.
            foreach(Response responseLoop in rc)
                {
                // The casts to Object force reference identity even if Response overloads ==, so
                // an equal but distinct response is not found.
                if((Object)responseLoop == (Object)responseToFind)
                    return iLoop;
                iLoop++;
                }
            return -1;
            }

        /// <summary>
        /// Get the user displayed response text for a response number.
        /// </summary>
        public String GetResponseText(Int32 NumberOfResponse)
            {
            if(rc == null)
                return AllTexts.INF_Value_Faulty;
            // A missing list and an unknown number both give the faulty-value text. A found
            // response without text gives the none text.
            Response responseFind = rc.GetResponseNumber(NumberOfResponse);
            if(responseFind == null)
                return AllTexts.INF_Value_Faulty;
            return responseFind.Text ?? AllTexts.INF_Text_None;
            }

        /// <summary>
        /// This shows a pseudo list of responses for use as a debug display.
        /// </summary>
        public String ShowResponses()
            {
            // An empty string is returned whenever the entry is not list-based or has no list.
            if(this.HasResponseFromList == true && rc != null)
                return rc.ToString();
            return "";
            }

        /// <summary>
        /// Format up the filters as a string.
        /// </summary>
        public String ShowBaseFilters()
            {
            if(fab != null)
                return fab.ToString();
            return "";
            }

        #endregion
        //--------------------
        }
    }
