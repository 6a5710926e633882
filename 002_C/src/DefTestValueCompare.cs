/*
 * Represents a test comparing one named entry with another: equal to, greater than or less than.
 * It renders as "$name/", then "n" when negated, then the operator and the second name in square
 * brackets, for example "$INCOME/n>[COSTS]". The QDF form passes both names through
 * General.NameForQDF.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    [XmlType(TypeName = "DTVC")]
    public class DefTestValueCompare : DefTestEntry
    {
        [XmlAttribute]
        public string CompareEntryName { get; set; }

        public int CompareLastBase1 { get; set; }
        public int CompareDataColumnBase1 { get; set; }

        public DefTestValueCompare()
        {
        }

        /// <summary>
        /// Accepts only the three compare types; any other throws ArgumentException, so the second
        /// name is assigned only together with a compare type.
        /// </summary>
        public DefTestValueCompare(string NameNew, bool NegativeNew, DefTestTypes TypeNew, string NameCompareNew)
        {
            switch(TypeNew)
            {
                case DefTestTypes.CompareEqualTo:
                case DefTestTypes.CompareGreaterThan:
                case DefTestTypes.CompareLessThan:
                    EntryName = NameNew;
                    NegativeTest = NegativeNew;
                    TestType = TypeNew;
                    CompareEntryName = NameCompareNew;
                    break;
                default:
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DefTestValueCompare");
            }
        }
        /// <summary>
        /// Shallow copy; DefTestEntry.Clone reaches it by type name.
        /// </summary>
        public DefTestValueCompare Clone()
        {
            return (DefTestValueCompare)MemberwiseClone();
        }


        public override string ToString()
        {
            return ToStringThisName(EntryName, CompareEntryName);
        }
        public override string ToStringQDF()
        {
            return ToStringThisName(General.NameForQDF(EntryName), General.NameForQDF(CompareEntryName));
        }
        /// <summary>
        /// Uses the compare-name argument rather than CompareEntryName, so that ToString and
        /// ToStringQDF can supply plain or converted names. Types outside the three compare kinds
        /// end in "?".
        /// </summary>
        public override string ToStringThisName(string NameToUse, string NameToUseCompare)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('$');
            sb.Append(NameToUse);
            sb.Append('/');
            if (NegativeTest)
                sb.Append('n');
            switch (TestType)
            {
                case DefTestTypes.CompareEqualTo:
                    return sb.ToString() + "=[" + NameToUseCompare + "]";
                case DefTestTypes.CompareGreaterThan:
                    return sb.ToString() + ">[" + NameToUseCompare + "]";
                case DefTestTypes.CompareLessThan:
                    return sb.ToString() + "<[" + NameToUseCompare + "]";
                default:
                    return sb.ToString() + '?';
            }
        }
    }
}
