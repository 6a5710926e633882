using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.ServiceModel;
using MsdReaderWriter;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// To define external entries sizes
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class EntrySizesBlock
    {
        /// <summary>
        /// width of each entry
        /// </summary>
        [XmlAttribute(AttributeName = "Individual")]
        public bool IndividualLocations { get; set; }
        [XmlAttribute(AttributeName = "SWidth")]
        public int DataWidth { get; set; }

        /// <summary>
        /// repeat of entry of each width
        /// </summary>
        [XmlAttribute(AttributeName = "SRepeats")]
        public int DataRepeats { get; set; }

        /// <summary>
        /// blank
        /// </summary>
        public EntrySizesBlock()
        {
        }

        public EntrySizesBlock Clone()
        {
            // This is a shallow copy. Every member is a bool or an int, so the clone shares
            // nothing with the original.
            return (EntrySizesBlock)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// To define text - independent text block for query text, etc
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class TextColourBlock
    {
        //The colour of the text, as ARGB
        [XmlAttribute(AttributeName = "TColour")]
        public string ARGB { get; set; }

        //The text, with selected notation
        [XmlElement]
        public string Text { get; set; }

        /// <summary>
        /// The XmlSerializer needs this public parameterless constructor. After construction both
        /// properties are null until set.
        /// </summary>
        public TextColourBlock()
        {
        }

        public TextColourBlock(string TextNew, string ARGBNew)
        {
            Text = TextNew;
            ARGB = ARGBNew;
        }
        public TextColourBlock Clone()
        {
            // This is a shallow copy. Both members are strings, which are immutable, so changing
            // one copy's text or colour does not affect the other.
            return (TextColourBlock)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// To define text - independent text block for query text, etc
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class EntryValidRangeBlock
    {
        /// <summary>
        /// The XML attribute name, not the property name, is what existing documents use. Changing
        /// AttributeName stops them reading back.
        /// </summary>
        [XmlAttribute(AttributeName = "RangeLow")]
        public string ValidRangeLow
        {
            get
            {
                return validRangeLow;
            }
            set
            {
                // Blank, whitespace-only or "u" in any case after trimming is stored as null, and
                // anything else is stored trimmed. For example " 5 " becomes "5", and " U "
                // becomes null.
                if (!string.IsNullOrWhiteSpace(value) &&
                    string.Compare(value.Trim(), "u", StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    validRangeLow = value.Trim();
                }
                else
                {
                    validRangeLow = null;
                }
            }
        }

        [XmlAttribute(AttributeName = "RangeHigh")]
        public string ValidRangeHigh
        {
            get
            {
                return validRangeHigh;
            }
            set
            {
                // Same rule as ValidRangeLow. Blank or "u" means no high bound and is kept as
                // null.
                if (!string.IsNullOrWhiteSpace(value) &&
                    string.Compare(value.Trim(), "u", StringComparison.CurrentCultureIgnoreCase) != 0)
                {
                    validRangeHigh = value.Trim();
                }
                else
                {
                    validRangeHigh = null;
                }
            }
        }
        /// <summary>
        /// These are private, so the XmlSerializer writes only the public RangeLow and RangeHigh
        /// attributes. Reading them back goes through the normalising setters above.
        /// </summary>
        private string validRangeLow { get; set; }
        private string validRangeHigh { get; set; }
        /// <summary>
        /// Null for both bounds matches what the setters store for "u" or blank input.
        /// </summary>
        public EntryValidRangeBlock()
        {
            validRangeLow = null;
            validRangeHigh = null;
        }

        public EntryValidRangeBlock Clone()
        {
            return (EntryValidRangeBlock)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// To define entry preselect
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class EntryPreSelectBlock
    {
        /// <summary>
        /// entry name - when constant set to false
        /// </summary>
        private string selectFromEntryName { get; set; }
        [XmlAttribute(AttributeName = "AutoSelect")]
        public bool AutoSelect { get; set; }
        [XmlAttribute(AttributeName = "ConstantSelect")]
        public bool ConstantSelect { get; set; }
        [XmlAttribute(AttributeName = "EntrySelect")]
        public string SelectFromEntryName
        {
            get
            {
                return selectFromEntryName;
            }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    selectFromEntryName = value.Trim();
                }
                else
                {
                    selectFromEntryName = null;
                }
            }
        }

        /// <summary>
        /// blank
        /// </summary>
        public EntryPreSelectBlock()
        {
        }
        /// <summary>
        /// specific values
        /// </summary>
        /// <param name="EntryName"></param>
        /// <param name="AutoSelectNew"></param>
        /// <param name="ConstantSelectNew"></param>
        public EntryPreSelectBlock(string EntryName, bool AutoSelectNew, bool ConstantSelectNew)
        {
            // This assigns the backing member directly, so EntryName is kept exactly as given,
            // without the trimming and blank-to-null rule of SelectFromEntryName.
            selectFromEntryName = EntryName;
            AutoSelect = AutoSelectNew;
            ConstantSelect = ConstantSelectNew;
        }

        public EntryPreSelectBlock Clone()
        {
            // The clone copies the already-normalised entry name and both flags as they are. The
            // name is not re-trimmed.
            return (EntryPreSelectBlock)this.MemberwiseClone();
        }
        public bool RefersToEntry
        {
            get
            {
                // This is true whenever ConstantSelect is false, even if SelectFromEntryName is
                // null.
                return !ConstantSelect;
            }
        }
    }

    /// <summary>
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class LayoutValuesBlock
    {
        /// <summary>
        /// Each layout value is written under its short LV attribute name. Renaming an attribute
        /// makes older documents load it as zero.
        /// </summary>
        [XmlAttribute(AttributeName = "LVBefore")]
        public int ValueQuestBefore { get; set; }
        [XmlAttribute(AttributeName = "LVCols")]
        public int ValueQuestCols { get; set; }
        [XmlAttribute(AttributeName = "LVGWidth")]
        public int ValueQuestGridWidth { get; set; }
        [XmlAttribute(AttributeName = "LVLength")]
        public int ValueQuestLength { get; set; }
        [XmlAttribute(AttributeName = "LVWidth")]
        public int ValueQuestWidth { get; set; }
        [XmlAttribute(AttributeName = "LVTLength")]
        public int ValueTabsLength { get; set; }
        [XmlAttribute(AttributeName = "LVTWidth")]
        public int ValueTabsWidth { get; set; }

        /// <summary>
        /// blank
        /// </summary>
        public LayoutValuesBlock()
        {
        }

        public LayoutValuesBlock Clone()
        {
            return (LayoutValuesBlock)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class RoutingAfterBlock
    {
        [XmlAttribute(AttributeName = "RTType")]
        public RoutingTypes RoutingType { get; set; }

        private string routingText;
        [XmlAttribute(AttributeName = "RTText")]
        public string RoutingText  
        {
        get
        {return routingText;}
        set
        {if (!string.IsNullOrWhiteSpace(value))
        {
            // Whitespace-only text is stored as null, so a reader of RoutingText never sees an
            // empty or padded value after it has been set through this property.
            routingText = value.Trim();           }
          else
        {routingText = null;}}
        }


        public RoutingAfterBlock(){}

        public RoutingAfterBlock(RoutingTypes rtNew, string sNew)
        {
            RoutingType = rtNew;
            // This assigns the field directly, so sNew keeps any surrounding spaces and an empty
            // string stays empty instead of becoming null as through RoutingText.
            routingText = sNew;
        }

        public RoutingAfterBlock Clone()
        {
            // The clone copies the enum and the string as they stand, including any untrimmed text
            // set through the constructor.
            return (RoutingAfterBlock)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// To define syntax and text
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class SyntaxAndText
    {
        /// <summary>
        /// Syntax
        /// </summary>
        [XmlElement]
        public string Syntax { get; set; }

        /// <summary>
        /// Text
        /// </summary>
        [XmlElement]
        public string Text { get; set; }

        public SyntaxAndText(){}
    }

    /// <summary>
    /// To define information for saving data
    /// XML Serializable - must be public - XmlInclude added programmatically
    /// DataContract and XmlSerializerFormat - for use in Silverlight
    /// </summary>
    [DataContract]
    [XmlSerializerFormat]
    public class InfoURL
    {
        /// <summary>
        /// Address
        /// </summary>
        [XmlElement]
        public string URL { get; set; }

        /// <summary>
        /// User name
        /// </summary>
        [XmlElement]
        public string UserName { get; set; }

        /// <summary>
        /// Password
        /// </summary>
        [XmlElement]
        public string Password { get; set; }

        /// <summary>
        /// The XmlSerializer needs this public parameterless constructor to rebuild the object from
        /// XML.
        /// </summary>
        public InfoURL(){}

        public InfoURL Clone()
        {
            // This is a shallow copy of three strings, so the clone carries the same URL, user
            // name and password values.
            return (InfoURL)this.MemberwiseClone();
        }
    }
}
