using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
    {
    /// <summary>
    /// Class for a Question of any number of answer types including multiple response questions and the grid-in variant.
    /// It is a subclass of the QueVarEntry base class.
    /// </summary>
    [DataContractAttribute]
    [XmlSerializerFormatAttribute]
    [XmlType("QE")]
    public class QuestionEntry : QueVarEntry
        {
        //--------------------
        // XML serializable fields.
        //--------------------
        #region FIELD-STORED
        [XmlElement("Range")]
        public EntryValidRangeBlock EntryValidRange { get; set; }

        [XmlElement("PreSelect")]
        public EntryPreSelectBlock EntryPreSelect { get; set; }

        [XmlElement("RoutingAfter")]
        public RoutingAfterBlock RoutingAfter { get; set; }

        /// <summary>
        /// A list of additional keys which can be used for value or numeric answers
        /// to send someone to a particular entry directly.
        /// Useful for back or cancel for instance.
        /// </summary>
        [XmlArray("QAdditions")]
        [XmlArrayItem("QAddition")]
        public AdditionalTextCollection AdditionalTextList { get; set; }

        [XmlElement("Instruct")]
        public TextColourBlock Instruct { get; set; }

        [XmlElement("LayoutValues")]
        public LayoutValuesBlock LayoutValues { get; set; }

        [XmlElement("RandomName")]
        public String StrRandomName { get; set; }
        #endregion
        //--------------------

        //--------------------
        // Further fields.
        //--------------------
        #region FIELDS-NOT-STORED

        [XmlAttribute("PicturePath")]
        public String strPictureFullPath { get; set; }

        [XmlAttribute("CodeTo")]
        public String strCodeToEntryName { get; set; }

        [XmlAttribute("Process")]
        public String strProcessRecord { get; set; }

        [XmlAttribute("KeyWidth")]
        public Int32 ResponseKeyWidth { get; set; }

        [XmlAttribute("MaxRecord")]
        public Int32 RecordMaxSecs { get; set; }

        /// <summary>
        /// GetSpecialResponseNumbers fills these, one based, with 0 meaning none.
        /// </summary>
        public Int32 RejectResponseBase1 { get; set; }
        public Int32 SupplementalResponseBase1 { get; set; }

        /// <summary>
        /// These hold zero-based indices. They are null when no response has that routing, not
        /// empty.
        /// </summary>
        public List<Int32> IneligibleResponseIndices { get; set; }
        public List<Int32> CloseResponseIndices { get; set; }

        /// <summary>
        /// For room in memory, only the responses with a listing are included in this dictionary.
        /// This equates either a text to a numeric code where
        /// different texts are mapped to different numbers
        /// or a text is mapped to -1 which means with more than one numeric association.
        /// For instance it could be for male and female: Female=1 and Male=2.
        /// Refuse and Do not know do not have text values in their own rights.
        /// If someone has answered male or female, while an entry is active and set to process, the record will process.
        /// If they chose male or female and the entry is so set the codeto will be set for the variables and forms.
        /// The problem is that on occasion the question may have two or more responses with the same text
        /// which means mapping these particualr texts cannot be done with confidence.
        /// For instance one may say: Good or Fair or Poor.
        /// Yes or No only work because they map to one number for both and two numbers for opposites.
        /// Hence Text = Number OR -1 IF there are two or more indications of the same text for two different numbers.
        /// Suppose there are no two texts the same, the texts list will only contain texts that translate to a number to go to.
        /// Suppose there are responses that are the same, they will either not be entered or be assigned the same number which is -1.
        /// </summary>
        [XmlIgnore]
        public Dictionary<String, Int32> DictResponseTexts { get; set; }

        #endregion
        //--------------------

        //--------------------
        // Default constructor.
        //--------------------
        // Constructors.
        //--------------------
        #region CONSTRUCTORS

        public QuestionEntry()
            {
            // The base constructor has already set the answer type to Multi.
            this.isUsable = false;
            typeOfEntry = EntryTypes.Question;
            }

        #endregion
        //--------------------

        //--------------------
        // Methods.
        //--------------------
        #region METHODS

        public void CopyQuestionTo(QuestionEntry qeTo)
            {
            // Scalars are copied and each block is cloned, or nulled when the source has none.
            // RecordMaxSecs and the derived lookup members are not copied.
            qeTo.StrRandomName = this.StrRandomName;
            qeTo.strPictureFullPath = this.strPictureFullPath;
            qeTo.strCodeToEntryName = this.strCodeToEntryName;
            qeTo.strProcessRecord = this.strProcessRecord;
            qeTo.ResponseKeyWidth = this.ResponseKeyWidth;
            qeTo.EntryValidRange = null;
            if(this.EntryValidRange != null)
                qeTo.EntryValidRange = this.EntryValidRange.Clone();
            qeTo.EntryPreSelect = null;
            if(this.EntryPreSelect != null)
                qeTo.EntryPreSelect = this.EntryPreSelect.Clone();
            qeTo.RoutingAfter = null;
            if(this.RoutingAfter != null)
                qeTo.RoutingAfter = this.RoutingAfter.Clone();
            qeTo.AdditionalTextList = null;
            if(this.AdditionalTextList != null)
                qeTo.AdditionalTextList = this.AdditionalTextList.Clone();
            qeTo.LayoutValues = null;
            if(this.LayoutValues != null)
                qeTo.LayoutValues = this.LayoutValues.Clone();
            qeTo.Instruct = null;
            if(this.Instruct != null)
                qeTo.Instruct = this.Instruct.Clone();
            }

        /// <summary>
        /// Code to value if so put here and an and-entry exists (which would be the acceptable low for numbers or the acceptable characters for value data).
        /// </summary>
        [XmlIgnore]
        public String ValidRangeLow
            {
            get
                {
                if(EntryValidRange == null)
                    return null;
                return EntryValidRange.ValidRangeLow;
                }
            set
                {
                // Null or whitespace clears the value. If the other bound is also null, the whole
                // range block is dropped so no empty block is stored.
                if(value == null || value.Trim().Length == 0)
                    {
                    if(EntryValidRange == null)
                        return;
                    if(EntryValidRange.ValidRangeHigh == null)
                        {
                        EntryValidRange = null;
                        return;
                        }
                    EntryValidRange.ValidRangeLow = null;
                    }
                else
                    {
                    if(EntryValidRange == null)
                        EntryValidRange = new EntryValidRangeBlock();
                    // The stored value is always trimmed.
                    EntryValidRange.ValidRangeLow = value.Trim();
                    }
                }
            }

        /// <summary>
        /// Code to value if so put here and an and-entry exists (only available for numbers).
        /// </summary>
        [XmlIgnore]
        public String ValidRangeHigh
            {
            get
                {
                if(EntryValidRange == null)
                    return null;
                return EntryValidRange.ValidRangeHigh;
                }
            set
                {
                // This mirrors ValidRangeLow: clearing both bounds removes the block.
                if(value == null || value.Trim().Length == 0)
                    {
                    if(EntryValidRange == null)
                        return;
                    if(EntryValidRange.ValidRangeLow == null)
                        {
                        EntryValidRange = null;
                        return;
                        }
                    EntryValidRange.ValidRangeHigh = null;
                    }
                else
                    {
                    if(EntryValidRange == null)
                        EntryValidRange = new EntryValidRangeBlock();
                    EntryValidRange.ValidRangeHigh = value.Trim();
                    }
                }
            }

        /// <summary>
        /// Suppose the scheme is to key in the number of the response,
        /// then the key the respondent uses to specify the answer is the number.
        /// The allocation must be done for each question.
        /// This might be a shortish process.
        /// </summary>
        public void AllocateResponseKeys(Boolean UseMaxDigits)
            {
            // Only entries of type Question qualify, so grid-in and other types keep their keys.
            if(this.EntryType == EntryTypes.Question && this.HasResponseFromList == true
                && ResponseList != null)
                {
                Int32 iDigits = 0;
                foreach(Response responseLoop in ResponseList)
                    {
                    if(responseLoop.NeedsDataLocation)
                        iDigits++;
                    }
                // Keys start at 0 under ZeroStart, so the highest key is one less. Ten responses
                // give keys 0–9, width 1, and without ZeroStart 1–10, width 2.
                if(ZeroStart)
                    iDigits--;
                ResponseKeyWidth = 1;
                if(iDigits > 999)
                    ResponseKeyWidth = 4;
                else if(iDigits > 99)
                    ResponseKeyWidth = 3;
                else if(iDigits > 9)
                    ResponseKeyWidth = 2;

                // UseMaxDigits widens the key to DataWidth. For example, DataWidth 3 makes the
                // first key "001".
                if(UseMaxDigits && DataWidth > 0 && ResponseKeyWidth < DataWidth)
                   ResponseKeyWidth = DataWidth;

                // zero padded key format
                String strDigitfill = "0";
                // The format string holds one zero per key digit. Width 2 gives "00", so 7 is
                // written as "07".
                for(Int32 iInc = 1; iInc < ResponseKeyWidth; iInc++)
                    strDigitfill += "0";

                Int32 iNumber = 1;
                if(ZeroStart)
                    iNumber = 0;
                // Every response must be a QuestionResponse, or the cast throws. Print-only and
                // supplemental responses get an empty key and use no number.
                foreach(QuestionResponse responseLoop in ResponseList)
                    {
                    if(!responseLoop.PrintOnly && !responseLoop.RejectSupplemental)
                        {
                        responseLoop.InputKey = iNumber.ToString(strDigitfill);
                        iNumber++;
                        }
                    else
                        responseLoop.InputKey = "";
                    }
                }
            }

        /// <summary>
        /// Method which sets repeats to responses for a cyclic multi-punch.
        /// </summary>
        public void SetDefaultRepeats()
            {
            // Width 1 gives one repeat per response. Wider data is capped at 20, so 25 responses
            // at width 2 give 20. A negative width leaves DataRepeats unchanged.
            if(DataWidth == 0)
                DataRepeats = 0;
            else if(DataWidth == 1)
                DataRepeats = ResponseList.Count;
            else if(DataWidth > 1)
                {
                DataRepeats = ResponseList.Count;
                if(DataRepeats > 20)
                    DataRepeats = 20;
                }
            }

        /// <summary>
        /// Make the layout values available as needed if there are none.
        /// </summary>
        public void CreateLayoutValuesBlock()
            {
            if(LayoutValues == null)
                LayoutValues = new LayoutValuesBlock();
            }

        /// <summary>
        /// If this is an empty block, it is set to null.
        /// Useful for XML preprarations.
        /// </summary>
        public Boolean IsEmptyLayoutValuesBlock()
            {
            // The block is dropped only when all five layout values are zero.
            if(LayoutValues != null
                && LayoutValues.ValueQuestBefore == 0
                && LayoutValues.ValueQuestCols == 0
                && LayoutValues.ValueQuestGridWidth == 0
                && LayoutValues.ValueQuestLength == 0
                && LayoutValues.ValueQuestWidth == 0)
                LayoutValues = null;
            return LayoutValues == null;
            }

        /// <summary>
        /// Return back the ordinal placements of supplemental values such as reject or close interview.
        /// </summary>
        public void GetSpecialResponseNumbers()
            {
            // Results are reset first so nothing stale from a previous call survives.
            RejectResponseBase1 = 0;
            SupplementalResponseBase1 = 0;
            CloseResponseIndices = null;
            IneligibleResponseIndices = null;
            if(HasOnePlusResponses)
                {
                // The walk runs from last to first. The supplemental number ends as the last
                // supplemental response in the list. Any embedded reject overwrites, so the
                // earliest embedded one wins over supplementals. The index lists are built in
                // descending order.
                for(Int32 jLoop = ResponseList.Count-1; jLoop >= 0; jLoop--)
                    {
                    QuestionResponse answerSpot = (QuestionResponse)ResponseList[jLoop];
                    if((RejectResponseBase1 == 0 && answerSpot.RejectSupplemental)
                        || answerSpot.RejectEmbedded)
                        RejectResponseBase1 = jLoop + 1;
                    if(SupplementalResponseBase1 == 0 && answerSpot.RejectSupplemental)
                        SupplementalResponseBase1 = jLoop + 1;

                    // routing
                    if(answerSpot.RoutingAfter != null && answerSpot.RoutingAfter.RoutingType != RoutingTypes.None)
                        {
                        RoutingAfterBlock aba = answerSpot.RoutingAfter;
                        if(aba.RoutingType == RoutingTypes.Close)
                            {
                            if(CloseResponseIndices == null)
                                CloseResponseIndices = new List<Int32>();
                            CloseResponseIndices.Add(jLoop);
                            }
                        else if(aba.RoutingType == RoutingTypes.Ineligible)
                            {
                            if(IneligibleResponseIndices == null)
                                IneligibleResponseIndices = new List<Int32>();
                            IneligibleResponseIndices.Add(jLoop);
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Allocate valid response entry key texts available for codeto purposes.
        /// </summary>
        public void GetValidResponseTexts()
            {
            // The dictionary is rebuilt on every call. Keys are lower-cased with the current
            // culture, so "Yes" and "yes" collide.
            DictResponseTexts = new Dictionary<String, Int32>();
            for(Int32 jLoop = 0; jLoop < ResponseList.Count; jLoop++)
                {
                QuestionResponse answerSpot = (QuestionResponse)ResponseList[jLoop];
                // Print-only, refusal, supplemental and blank-text responses never become keys.
                if(!answerSpot.PrintOnly && !answerSpot.RefuseInput && !answerSpot.RejectSupplemental
                    && !String.IsNullOrWhiteSpace(answerSpot.Text))
                    {
                    String strLower = answerSpot.Text.ToLower();
                    // A repeated text is marked −1 whatever its numbers. Later repeats keep it at
                    // −1.
                    if(DictResponseTexts.ContainsKey(strLower))
                        {
                        DictResponseTexts.Remove(strLower);
                        DictResponseTexts.Add(strLower, -1);
                        }
                    else
                        DictResponseTexts.Add(strLower , answerSpot.ResponseNumber);
                    }
                }
            }

        #endregion
        //--------------------
        }
    }
