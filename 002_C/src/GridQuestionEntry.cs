using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
    {
    /// <summary>
    /// Class for a Grid Single or Grid Multi Question which is a one pass type.
    /// It is a subclass of the Question Entry class.
    /// </summary>
    [DataContractAttribute]
    [XmlSerializerFormatAttribute]
    public class GridQuestionEntry : QuestionEntry
        {
        //--------------------
        // Default constructor.
        //--------------------
        // Constructors.
        //--------------------
        #region CONSTRUCTORS

        public GridQuestionEntry()
            {
            // The QuestionEntry constructor runs first and sets the type to Question. This
            // overrides it with GridIn.
            this.isUsable = false;
            typeOfEntry = EntryTypes.GridIn;
            }

        #endregion
        //--------------------

        //--------------------
        // Secondary methods.
        //--------------------
        #region METHODS

        /// <summary>
        /// Convert a gridin question to a regular question.
        /// </summary>
        public QuestionEntry TurnIntoQuestion()
            {
            // Copy order is entry, then QueVar, then question data. EntryType is set after
            // CopyEntryTo, so the result is a plain Question whatever that copy brings over.
            // GridInElements is not carried across.
            QuestionEntry qe = new QuestionEntry();
            CopyEntryTo(qe);
            qe.EntryType = EntryTypes.Question;
            CopyQueVarTo(qe);
            CopyQuestionTo(qe);
            return qe;
            }

        #endregion
        //--------------------

        //--------------------
        // Backing storage.
        //--------------------
        #region LOGIC-FIELDS
        List<String> scGridInElements { get; set; }
        #endregion
        //--------------------

        //--------------------
        // Property for use of the gridin elements at test run time.
        //--------------------
        #region ACCESSORS

        /// <summary>
        /// List of grid element names
        /// </summary>
        [XmlIgnore]
        public List<String> GridInElements
            {
            get
                {
                // The list is created lazily so readers never get null. Setting null only resets
                // it to a fresh empty list on the next read.
                if(scGridInElements == null)
                    scGridInElements = new List<String>();
                return scGridInElements;
                }
            set
                {
                scGridInElements = value;
                }
            }

        #endregion
        //--------------------
        }
    }
