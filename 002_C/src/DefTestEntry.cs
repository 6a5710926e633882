/*
 * Base test on one named entry. It covers the blank, single-coded, multi-coded and undefined
 * checks itself, while DefTestValue, DefTestCharacter and DefTestValueCompare derive from it for
 * value, text and entry-to-entry tests. Every rendering starts with "$", the name, "/" and then
 * "n" when negated. ToString passes the plain name and ToStringQDF the name run through
 * General.NameForQDF, and both funnel into the virtual ToStringThisName that the subclasses
 * override.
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
    [XmlType(TypeName = "DTE")]
    public class DefTestEntry : DefTest
    {
        [XmlAttribute]
        public string EntryName { get; set; }
        [XmlAttribute]
        public bool NegativeTest { get; set; }

        public int LastBase1 { get; set; }
        public int DataColumnBase1 { get; set; }

        public DefTestEntry()
        {
        }

        /// <summary>
        /// Accepts only the four test types that carry no value; any other type throws
        /// ArgumentException, and those types are built through a subclass constructor instead.
        /// </summary>
        public DefTestEntry(string NameNew, bool NegativeNew, DefTestTypes TypeNew)
        {
            switch(TypeNew)
            {
                case DefTestTypes.Empty:
                case DefTestTypes.SingleCoded:
                case DefTestTypes.MultiCoded:
                case DefTestTypes.NotValid:
                    EntryName = NameNew;
                    NegativeTest = NegativeNew;
                    TestType = TypeNew;
                    break;
                default:
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DefTest 2");
            }
        }
        /// <summary>
        /// Picks the subclass Clone by exact runtime type name, because those methods hide this one
        /// rather than override it. A class deriving further from one of them falls through to a
        /// shallow MemberwiseClone.
        /// </summary>
        public DefTestEntry Clone()
        {
            if (this.GetType().Name == "DefTestValue")
                return ((DefTestValue)this).Clone();
            else if (this.GetType().Name == "DefTestCharacter")
                return ((DefTestCharacter)this).Clone();
            else if (this.GetType().Name == "DefTestValueCompare")
                return ((DefTestValueCompare)this).Clone();
            return (DefTestEntry)MemberwiseClone();
        }

        public bool TestIsNegative
        {
            get
            {
                return NegativeTest;
            }
        }
        public bool TestIsPositive
        {
            get
            {
                return !NegativeTest;
            }
        }
        public bool TestIsCharacter
        {
            get
            {
                if (this.GetType().Name == "DefTestCharacter")
                    return true;
                return false;
            }
        }
        /// <summary>
        /// True only for a DefTestValue whose IntegerTest is set, for example after a successful
        /// DefToInteger. TestIsFloat is its opposite for DefTestValue, and both give false for any
        /// other type.
        /// </summary>
        public bool TestIsInteger
        {
            get
            {
                if (this.GetType().Name == "DefTestValue")
                {
                    if (((DefTestValue)this).IntegerTest)
                        return true;
                    return false;
                }
                return false;
            }
        }
        public bool TestIsFloat
        {
            get
            {
                if (this.GetType().Name == "DefTestValue")
                {
                    if (!((DefTestValue)this).IntegerTest)
                        return true;
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Builds display wording from the name, the is/is-not phrase and a phrase per test type,
        /// using the faulty-definition text for types this class does not cover.
        /// </summary>
        public override string ToText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(EntryName);
            if (NegativeTest)
                sb.Append(" " + AllTexts.CON_Filter_IsNot);
            else
                sb.Append(" " + AllTexts.CON_Filter_Is);
            switch (TestType)
            {
                case DefTestTypes.Empty:
                    return sb.ToString() + AllTexts.CON_Filter_Blank;
                case DefTestTypes.SingleCoded:
                    return sb.ToString() + AllTexts.CON_Filter_Single;
                case DefTestTypes.MultiCoded:
                    return sb.ToString() + AllTexts.CON_Filter_Multi;
                case DefTestTypes.NotValid:
                    return sb.ToString() + AllTexts.CON_Filter_Undefined;
                default:
                    return sb.ToString() + AllTexts.CON_Definition_Faulty;
            }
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
        /// Compact form with a one-letter code: blank "b", single "s", multi "m", undefined "u". A
        /// negated blank test on AGE gives "$AGE/nb", and unknown types end in "?".
        /// </summary>
        public virtual string ToStringThisName(string NameToUse, string NameToUseCompare)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append('$');
            sb.Append(NameToUse);
            sb.Append('/');
            if (NegativeTest)
                sb.Append('n');
            switch (TestType)
            {
                case DefTestTypes.Empty:
                    return sb.ToString() + 'b';
                case DefTestTypes.SingleCoded:
                    return sb.ToString() + 's';
                case DefTestTypes.MultiCoded:
                    return sb.ToString() + 'm';
                case DefTestTypes.NotValid:
                    return sb.ToString() + 'u';
                default:
                    return sb.ToString() + '?';
            }
        }
    }
}
