/*
 * Defines the operands of arithmetic expressions: a single named entry, used as a plain value, a
 * count or a score, and a min or max function over a list of entry names. Each type writes itself
 * as expression text, either with its stored name or, for the QDF form, with each name passed
 * through General.NameForQDF. The constructors that take values accept only the arith types that
 * the rendering handles, and throw ArgumentException for any other type. Clone on the min/max type
 * rebuilds its entry list, while the entry types are copied member by member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ServiceModel;
using MsdReaderWriter;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// To define an entry
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    [XmlType("ATE")]
    public class DefArithEntry : DefArith
    {
        /// <summary>
        /// basic info
        /// </summary>
        [XmlAttribute]
        public string EntryName
        {
            // The name is exposed only for the three entry-style types; for any other ArithType
            // the getter returns an empty string, even if a name is stored.
            get
            {
                switch (ArithType)
                {
                    case DefArithTypes.ValueEntry:
                    case DefArithTypes.FunctionCount:
                    case DefArithTypes.FunctionScore:
                        return arithName;
                    default:
                        return "";
                }
            }
            set
            {
                // The setter stores the name whatever ArithType is, so the name is kept even if
                // the type is set later; only the getter filters by type.
                arithName = value;
            }
        }

        /// <summary>
        /// Changeable - updated during questionnaire load
        /// </summary>
        public int LastBase1 { get; set; }
        public int DataColumnBase1 { get; set; }

        /// <summary>
        /// Name standardised to rid of spaces, etc
        /// </summary>
        private string arithName { get; set; }

        /// <summary>
        /// blank
        /// </summary>
        public DefArithEntry()
        {
        }

        /// <summary>
        /// specific values
        /// </summary>
        /// <param name="TypeNew"></param>
        /// <param name="NameNew"></param>
        public DefArithEntry(DefArithTypes TypeNew, string NameNew)
        {
            // Only count and score are accepted here, because a plain value entry comes from the
            // name-only constructor; any other type throws with ERR_Program_Arg plus " - DefArith
            // 2".
            switch (TypeNew)
            {
                case DefArithTypes.FunctionCount:
                case DefArithTypes.FunctionScore:
                    arithName = NameNew;
                    ArithType = TypeNew;
                    break;
                default:
                    throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - DefArith 2");
            }
        }

        /// <summary>
        /// specific values
        /// </summary>
        /// <param name="NameNew"></param>
        public DefArithEntry(string NameNew)
        {
            // The name-only constructor always makes a ValueEntry, which renders as "$" followed
            // by the name.
            arithName = NameNew;
            ArithType = DefArithTypes.ValueEntry;
        }

        public DefArithEntry Clone()
        {
            // MemberwiseClone copies every field one level deep, including the inherited ones; the
            // fields declared here are strings and ints, so the copy can be changed without
            // affecting this object.
            return (DefArithEntry)this.MemberwiseClone();
        }
        #region ToText
        public override string ToText()
        {
            // ToText and ToString give the same text; ToStringQDF differs only in converting the
            // name with General.NameForQDF first.
            return ToStringThisName(arithName);
        }

        public override string ToString()
        {
            return ToStringThisName(arithName);
        }

        public override string ToStringQDF()
        {
            return ToStringThisName(General.NameForQDF(arithName));
        }

        /// <summary>
        /// The name is wrapped according to ArithType; for example "age" gives "$age" for
        /// ValueEntry, "ct($age)" for FunctionCount, "score($age)" for FunctionScore and "?" for
        /// any other type.
        /// </summary>
        public string ToStringThisName(string NameToUse)
        {
            switch (ArithType)
            {
                case DefArithTypes.ValueEntry:
                    return "$" + NameToUse;
                case DefArithTypes.FunctionCount:
                    return "ct($" + NameToUse + ")";
                case DefArithTypes.FunctionScore:
                    return "score($" + NameToUse + ")";
                default:
                    return "?";
            }
        }
        #endregion ToText

    }

    /// <summary>
    /// To define an entry
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    [XmlType("ATMM")]
    public class DefArithMinMax : DefArith
    {
        /// <summary>
        /// entry names for min or max lists
        /// </summary>
        [XmlArray]
        public List<DefArithMMEntry> EntryNames { get; set; }

        /// <summary>
        /// blank
        /// </summary>
        public DefArithMinMax()
        {
            // The list starts empty rather than null so that ToString can read Count directly; a
            // function with no entries renders as "min()" or "max()".
            EntryNames = new List<DefArithMMEntry>();
        }

        /// <summary>
        /// specific values
        /// </summary>
        /// <param name="TypeNew"></param>
        public DefArithMinMax(DefArithTypes TypeNew)
        {
            EntryNames = new List<DefArithMMEntry>();
            // Only min and max are accepted; any other type throws with ERR_Program_Arg plus " -
            // DefArithMinMax", after the list has been created.
            switch (TypeNew)
            {
                case DefArithTypes.FunctionMin:
                case DefArithTypes.FunctionMax:
                 ArithType = TypeNew;
                    break;
                default:
                    throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - DefArithMinMax");
            }
        }

        public DefArithMinMax Clone()
        {
            DefArithMinMax Answer = (DefArithMinMax)this.MemberwiseClone();
            // MemberwiseClone alone would leave both objects sharing one list, so the copy gets a
            // new list filled with cloned entries; a null source list gives the copy an empty
            // list.
            Answer.EntryNames = new List<DefArithMMEntry>();
            if (this.EntryNames != null)
            {
                foreach (DefArithMMEntry DaT in this.EntryNames)
                {
                    Answer.EntryNames.Add(DaT.Clone());
                }
            }
            return Answer;
        }

        public override string ToText()
        {
            return this.ToString();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // An unsupported type returns "?" before any entry name is written.
            switch (ArithType)
            {
                case DefArithTypes.FunctionMin:
                    sb.Append("min(");
                    break;
                case DefArithTypes.FunctionMax:
                    sb.Append("max(");
                    break;
                default:
                    return "?";
            }
            // Commas go only between names, so the entries "a" and "b" under FunctionMax give
            // "max(a,b)"; unlike DefArithEntry, the names get no "$" prefix. EntryNames must not
            // be null here.
            for (int Base0 = 0; Base0 < EntryNames.Count; Base0++)
            {
                if (Base0 > 0)
                {
                    sb.Append(',');
                }
                DefArithMMEntry Dam = EntryNames[Base0];
                sb.Append(Dam.EntryName);
            }
            sb.Append(')');
            return sb.ToString();
        }

        /// <summary>
        /// This matches ToString except that each name is converted with General.NameForQDF.
        /// </summary>
        public override string ToStringQDF()
        {
            StringBuilder sb = new StringBuilder();
            switch (ArithType)
            {
                case DefArithTypes.FunctionMin:
                    sb.Append("min(");
                    break;
                case DefArithTypes.FunctionMax:
                    sb.Append("max(");
                    break;
                default:
                    return "?";
            }
            for (int Base0 = 0; Base0 < EntryNames.Count; Base0++)
            {
                if (Base0 > 0)
                {
                    sb.Append(',');
                }
                DefArithMMEntry Dam = EntryNames[Base0];
                sb.Append(General.NameForQDF(Dam.EntryName));
            }
            sb.Append(')');
            return sb.ToString();
        }
    }

    /// <summary>
    /// To define an entry
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    [XmlType("ATMME")]
    public class DefArithMMEntry
    {
        /// <summary>
        /// basic info
        /// </summary>
        [XmlAttribute]
        public string EntryName { get; set; }

        /// <summary>
        /// Changeable - updated during questionnaire load
        /// </summary>
        public int LastBase1 { get; set; }
        public int DataColumnBase1 { get; set; }

        /// <summary>
        /// blank
        /// </summary>
        public DefArithMMEntry()
        {
        }

        /// <summary>
        /// specific values
        /// </summary>
        /// <param name="NameNew"></param>
        public DefArithMMEntry(string NameNew)
        {
            EntryName = NameNew;
        }

        public DefArithMMEntry Clone()
        {
            // Every member of this class is a string or an int, so the shallow copy is independent
            // of the original.
            return (DefArithMMEntry)this.MemberwiseClone();
        }
    }
}
