/*
 * Represents a text test on a named entry. It renders as "$name/", then "n" when negated, then the
 * quoted text, for example "$CITY/n'York'". The constructor sets OneValue; any other TestType
 * renders "?" or the faulty-definition text.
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
    [XmlType(TypeName = "DTC")]
    public class DefTestCharacter : DefTestEntry
    {
        [DataMember]
        [XmlAttribute]
        public string TestString { get; set; }
        private int entryLength { get; set; }

        public DefTestCharacter()
        {
        }
        /// <summary>
        /// Trailing spaces are trimmed from the text. A null text leaves TestString null, which
        /// ValueToString treats as empty.
        /// </summary>
        public DefTestCharacter(string NameNew, bool NegativeNew, string sNew)
        {
            EntryName = NameNew;
            NegativeTest = NegativeNew;
            TestType = DefTestTypes.OneValue;
            if (sNew != null)
            {
                TestString = sNew.TrimEnd();
            }
        }
        public DefTestCharacter Clone()
        {
            return (DefTestCharacter)MemberwiseClone();
        }


        public void SetLength(int EntryLengthNew)
        {
            entryLength = EntryLengthNew;
        }

        public override string ToText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(EntryName);
            if (NegativeTest)
                sb.Append(" " + AllTexts.CON_Filter_IsNot);
            else
                sb.Append(" " + AllTexts.CON_Filter_Is);
            if (TestType == DefTestTypes.OneValue)
                return sb.ToString() + TestString;
            else
                return sb.ToString() + AllTexts.CON_Definition_Faulty;
        }
        public override string ToString()
        {
            return ToStringThisName(EntryName, null);
        }
        public override string ToStringQDF()
        {
            return ToStringThisName(General.NameForQDF(EntryName), null);
        }
        /// <summary>
        /// Overrides the entry rendering; a text test does not use the compare name.
        /// </summary>
        public override string ToStringThisName(string NameToUse, string NameToUseCompare)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('$');
            sb.Append(NameToUse);
            sb.Append('/');
            if (NegativeTest)
                sb.Append('n');
            if (TestType == DefTestTypes.OneValue)
                return sb.ToString() + ValueToString();
            else
                return sb.ToString() + '?';
        }


        /// <summary>
        /// Wraps the text in single quotes and doubles any quote inside it, so it's becomes
        /// 'it''s', and a null text yields ''.
        /// </summary>
        public string ValueToString()
        {
            string s;

            s = '\'' + (TestString ?? string.Empty).TrimEnd().Replace("'", "''") + '\'';
            return s;
        }
    }
}
