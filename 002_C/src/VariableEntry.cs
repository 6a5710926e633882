/*
 * Builds a variable entry whose value is defined by arithmetic syntax held in a DefArithCollection
 * (dac). The XML attribute DefinitionArithSyntaxSpaced and the DefinitionArithSyntax property both
 * rebuild dac from trimmed text, and each renders it back in spaced or QDF form. CopyVariableTo
 * moves the variable-only state to another variable. ConvertToQuestion builds a QuestionEntry that
 * keeps the shared entry data, with each block cloned.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
    {
    /// <summary>
    /// Class for a Variable of any number of answer types.
    /// It is a subclass of the QueVarEntry base class.
    /// </summary>
    [DataContractAttribute]
    [XmlSerializerFormatAttribute]
    [XmlType("VE")]
    public class VariableEntry : QueVarEntry
        {
        //--------------------
        // XML serializable fields.
        //--------------------
        #region FIELDS-STORED

        [XmlAttribute("VStore")]
        public Boolean StoreInData { get; set; }

        /// <summary>
        /// The XML serializer skips this collection; it is saved and restored only as text through
        /// the VESyntax attribute.
        /// </summary>
        [XmlIgnore]
        public DefArithCollection dac { get; set; }

        [XmlAttribute("VESyntax")]
        public String DefinitionArithSyntaxSpaced
            {
            get
                {
                if(dac == null)
                    return null;
                return dac.ToStringSpaced();
                }
            set
                {
                // Blank or null text yields an empty collection, so the getter returns null only
                // when dac itself is null, for example after CopyVariableTo from a source without
                // one.
                if(!String.IsNullOrWhiteSpace(value))
                    {
                    dac = new DefArithCollection(value.Trim());
                    }
                else
                    dac = new DefArithCollection();
                }
            }

        #endregion
        //--------------------

        //--------------------
        // Default constructor.
        //--------------------
        // Constructors.
        //--------------------
        #region CONSTRUCTORS

        public VariableEntry()
            {
            // A new variable starts unusable and typed as a Variable.
            this.isUsable = false;
            typeOfEntry = EntryTypes.Variable;
            }

        #endregion
        //--------------------

        //--------------------
        // Methods.
        //--------------------
        #region METHODS

        /// <summary>
        /// Method for getting the definition display in QDF format.
        /// </summary>
        [XmlIgnore]
        public String DefinitionArithSyntax
            {
            get
                {
                if(dac == null)
                    return null;
                // Shares the same collection as the spaced property, but renders it in QDF form.
                return dac.ToStringQDF();
                }
            set
                {
                if(!String.IsNullOrWhiteSpace(value))
                    {
                    dac = new DefArithCollection(value.Trim());
                    }
                else
                    dac = new DefArithCollection();
                }
            }

        /// <summary>
        /// Copy the variable's definition to another variable.
        /// </summary>
        public void CopyVariableTo(VariableEntry veTo)
            {
            // Cleared first so that a null source definition does not leave the target's old
            // collection in place.
            veTo.dac = null;
            if(this.dac != null)
                veTo.dac = this.dac.Clone();
            veTo.StoreInData = this.StoreInData;
            }

        /// <summary>
        /// Unlike the filter conversion, this keeps the variable's AnswerType and responses and
        /// does not allocate response numbers or keys. dac, StoreInData, the flags and
        /// DecimalPlaces are not copied.
        /// </summary>
        public QuestionEntry ConvertToQuestion()
            {
            QuestionEntry qe = new QuestionEntry()
                {
                AnswerType = this.AnswerType,
                DataLocationPlacement = this.DataLocationPlacement,
                DataLocation = this.DataLocation,
                Name = this.Name,
                Text = this.Text
                };
            // Each block is cloned only when present; otherwise the new question keeps its
            // constructor default.
            if(this.EntryGroupCollection != null)
                qe.EntryGroupCollection = this.EntryGroupCollection.Clone();
            if(this.FiltersApplied != null)
                qe.FiltersApplied = this.FiltersApplied.Clone();
            // EntrySizes carries DataWidth, DataRepeats and IndividualLocations, so cloning it
            // carries all three sizes across at once.
            if(this.EntrySizes != null)
                qe.EntrySizes = this.EntrySizes.Clone();
            // The response list is converted with CloneVToQ rather than Clone.
            if(this.ResponseList != null)
                qe.ResponseList = this.ResponseList.CloneVToQ();
            return qe;
            }
        #endregion
        //--------------------
        }
    }
