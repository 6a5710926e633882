/*
 * Builds a filter Entry that holds a parsed test definition (dtc), a store-in-data flag and a
 * filter kind limited to Hold or Filter. Syntax text reaches the DefTestCollection through either
 * DefinitionTestSyntaxSpaced, which is the XML attribute, or DefinitionTestSyntax. Both rebuild
 * dtc from trimmed text and render it back, in spaced or QDF form. CopyFilterTo moves the
 * filter-only state to another FilterEntry. ConvertToQuestion turns the filter into a
 * single-answer QuestionEntry with one response, then calls response numbering and key allocation
 * in that order.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
    {
    /// <summary>
    /// Class for a Filter.
    /// It is a subclass of the Entry class.
    /// </summary>
    [DataContractAttribute]
    [XmlSerializerFormatAttribute]
    [XmlType("FE")]
    public class FilterEntry : Entry
        {
        //--------------------
        // XML serializable fields.
        //--------------------
        #region FIELDS-STORED

        [XmlAttribute("FStore")]
        public Boolean StoreInData { get; set; }

        /// <summary>
        /// The XML serializer skips this collection, so it is saved and restored only as text
        /// through the FSyntax attribute, whose setter rebuilds it.
        /// </summary>
        [XmlIgnore]
        public DefTestCollection dtc { get; set; }

        [XmlAttribute("FType")]
        public FilterEntryTypes FilterEntryType
            {
            get
                {
                return filterEntryType;
                }
            set
                {
                // The kind can only be set once the entry is already a Filter; the constructor
                // sets typeOfEntry first, so deserialization through the default constructor
                // passes this check.
                if(this.typeOfEntry != EntryTypes.Filter)
                    throw new ArgumentException(AllTexts.ERR_Program_Arg
                                            + " - FilterEntryType - "
                                            + this.typeOfEntry.ToString());
                // Any enum value other than Hold or Filter throws, so the backing field only ever
                // receives these two through this setter.
                if(value != FilterEntryTypes.Hold
                    && value != FilterEntryTypes.Filter)
                    throw new ArgumentException(AllTexts.ERR_Program_Arg
                                            + " - FilterEntryType");
                filterEntryType = value;
                }
            }

        [XmlAttribute("FSyntax")]
        public String DefinitionTestSyntaxSpaced
            {
            get
                {
                if(dtc == null)
                    return null;
                return dtc.ToStringSpaced();
                }
            set
                {
                // Null or blank text gives an empty collection, not null, so the getter then
                // renders that empty collection.
                if(!String.IsNullOrWhiteSpace(value))
                    {
                    dtc = new DefTestCollection(value.Trim());
                    }
                else
                    dtc = new DefTestCollection();
                }
            }
        #endregion
        //--------------------

        //--------------------
        // Fields if not XML serializable.
        //--------------------
        #region FIELDS-NOT-STORED

        [XmlIgnore]
        FilterEntryTypes filterEntryType { get; set; }

        #endregion
        //--------------------

        //--------------------
        // Default constructor.
        //--------------------
        // Constructors.
        //--------------------
        #region CONSTRUCTORS

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FilterEntry()
            {
            // These assign backing fields directly, so the setter's checks do not run during
            // construction.
            typeOfEntry = EntryTypes.Filter;
            filterEntryType = FilterEntryTypes.Filter;
            // Starts with an empty collection so DefinitionTestSyntaxSpaced returns a rendering
            // rather than null on a fresh entry.
            dtc = new DefTestCollection();
            }

        #endregion
        //--------------------

        //--------------------
        // Secondary methods.
        //--------------------
        #region METHODS

        /// <summary>
        /// Copy the filter entry to another.
        /// </summary>
        public void CopyFilterTo(FilterEntry feTo)
            {
            // Copies the backing field, bypassing the setter's type check on the target.
            feTo.filterEntryType = this.filterEntryType;
            feTo.StoreInData = this.StoreInData;
            // Cleared first so that a source with no collection leaves the target null rather than
            // keeping its previous definition.
            feTo.dtc = null;
            if(this.dtc != null)
                feTo.dtc = this.dtc.Clone();
            }

        #endregion Methods
        //--------------------

        //--------------------
        // Accessors.
        //--------------------
        #region ACCESSORS

        /// <summary>
        /// Set or get the filter statement itself.
        /// </summary>
        [XmlIgnore]
        public String DefinitionTestSyntax
            {
            get
                {
                if(dtc == null)
                    return null;
                // Reads the same collection as the spaced property; only the rendering differs.
                return dtc.ToStringQDF();
                }
            set
                {
                if(!String.IsNullOrWhiteSpace(value))
                    {
                    dtc = new DefTestCollection(value.Trim());
                    }
                else
                    dtc = new DefTestCollection();
                }
            }

        /// <summary>
        /// A flag to indicate it is a real Filter.
        /// </summary>
        [XmlIgnore]
        public Boolean HasValidFilterType
            {
            get
                {
                // Tests the backing field directly rather than trusting the setter, and also
                // requires the entry to still be typed as a Filter.
                return typeOfEntry == EntryTypes.Filter
                        && (filterEntryType == FilterEntryTypes.Filter
                        || filterEntryType == FilterEntryTypes.Hold);
                }
            }

        #endregion
        //--------------------

        /// <summary>
        /// Change a filter into a simple question.
        /// </summary>
        public QuestionEntry ConvertToQuestion()
            {
            // The question gets a single answer of width 1 and keeps the filter's name, text and
            // data location; dtc, StoreInData and the filter kind are not carried over.
            QuestionEntry qe = new QuestionEntry()
                {
                AnswerType = AnswerType.Single,
                DataLocationPlacement = this.DataLocationPlacement,
                DataLocation = this.DataLocation,
                DataWidth = 1,
                Name = this.Name,
                Text = this.Text
                };
            // Makes sure a response list exists before the Add below.
            qe.ResponseListMake();
            QuestionResponse responseInsert = new QuestionResponse();
            // The single response reuses the filter's own text.
            responseInsert.Text = this.Text;
            qe.ResponseList.Add(responseInsert);
            // Numbering runs before key allocation. With false, the key width is not widened to
            // DataWidth. With one response the digit count is at most 1, so the key width is 1 and
            // the key is "1", or "0" with ZeroStart, unless the response is print-only or
            // supplemental.
            qe.AllocateResponseNumbers();
            qe.AllocateResponseKeys(false);
            return qe;
            }
        }
    }
