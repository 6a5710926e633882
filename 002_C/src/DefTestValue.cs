/*
 * Represents a numeric test on a named entry: equal to, greater than, less than, or within a
 * range. The bounds are held as doubles. DefToInteger can also copy whole-number bounds into Int64
 * fields and set IntegerTest; after that, rendering, TestValue and the IsDefInteger checks use the
 * integer copies. The TestValue setters work the other way, writing the integer and mirroring it
 * into the double.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Globalization;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    [XmlType(TypeName = "DTV")]
    public class DefTestValue : DefTestEntry
    {
        [XmlAttribute]
        public bool IntegerTest { get; set; }
        /// <summary>
        /// Serialized form of the lower (or only) bound; it reads and writes the same double that
        /// the constructors set.
        /// </summary>
        [XmlAttribute]
        public double TestValueFloat
        {
            get
            {
                return floatingLow;
            }
            set
            {
                floatingLow = value;
            }
        }
        [XmlAttribute]
        public double TestValueHighFloat
        {
            get
            {
                return floatingHigh;
            }
            set
            {
                floatingHigh = value;
            }
        }
        private double floatingLow { get; set; }
        private double floatingHigh { get; set; }
        private Int64 integerLow { get; set; }
        private Int64 integerHigh { get; set; }

        public DefTestValue()
        {
        }
        /// <summary>
        /// Builds single-bound tests only. A range needs the two-bound constructor, and any other
        /// type throws ArgumentException.
        /// </summary>
        public DefTestValue(string NameNew, bool NegativeNew, DefTestTypes TypeNew, double FloatingLow)
        {
            switch(TypeNew)
            {
                case DefTestTypes.OneValue:
                case DefTestTypes.GreaterThan:
                case DefTestTypes.LessThan:
                    EntryName = NameNew;
                    NegativeTest = NegativeNew;
                    TestType = TypeNew;
                    floatingLow = FloatingLow;
                    break;
                default:
                    throw new ArgumentException(AllTexts.ERR_Program_Arg + " - DefTest 3");
            }
        }
        public DefTestValue(string NameNew, bool NegativeNew, double FloatingLowNew, double FloatingHighNew)
        {
            EntryName = NameNew;
            NegativeTest = NegativeNew;
            TestType = DefTestTypes.Range;
            floatingLow = FloatingLowNew;
            floatingHigh = FloatingHighNew;
        }
        public DefTestValue Clone()
        {
            return (DefTestValue)MemberwiseClone();
        }


        /// <summary>
        /// Returns the integer lower bound only when IntegerTest is set, otherwise Int64.MinValue
        /// as a marker. Setting it copies the value into the double bound unless it is that marker,
        /// which keeps the float rendering in step. Setting it does not set IntegerTest.
        /// </summary>
        public Int64 TestValue
        {
            get
            {
                if (IntegerTest)
                {
                    return integerLow;
                }
                return Int64.MinValue;
            }
            set
            {
                integerLow = value;
                if (value != Int64.MinValue)
                    floatingLow = (double)integerLow;
            }
        }
        /// <summary>
        /// Upper-bound twin of TestValue, with the same marker rule.
        /// </summary>
        public Int64 TestValueHigh
        {
            get
            {
                if (IntegerTest)
                {
                    return integerHigh;
                }
                return Int64.MinValue;
            }
            set
            {
                integerHigh = value;
                if (value != Int64.MinValue)
                    floatingHigh = (double)integerHigh;
            }
        }

        /// <summary>
        /// Converts only when every bound is already a whole number, that is when Math.Round leaves
        /// it unchanged: 5.0 becomes 5 and returns true, while 5.5 returns false and leaves
        /// IntegerTest as it was. Bounds must lie strictly inside Int64's range because the nearest
        /// double to Int64.MaxValue is 2^63, one past the largest Int64. Types with no numeric
        /// bound return true and change nothing.
        /// </summary>
        public bool DefToInteger()
        {
            double dL, dH;

            switch(TestType)
            {
                case DefTestTypes.OneValue:
                case DefTestTypes.LessThan:
                case DefTestTypes.GreaterThan:
                    dL = Math.Round(floatingLow);
                    if ((dL == floatingLow) && (dL < Int64.MaxValue) && (dL > Int64.MinValue))
                    {
                        integerLow = (Int64)dL;
                        IntegerTest = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case DefTestTypes.Range:
                    dL = Math.Round(floatingLow);
                    dH = Math.Round(floatingHigh);
                    if ((dL == floatingLow) && (dH == floatingHigh)
                        && (dL < Int64.MaxValue) && (dL > Int64.MinValue) && (dH < Int64.MaxValue) && (dH > Int64.MinValue))
                    {
                        integerLow = (Int64)dL;
                        integerHigh = (Int64)dH;
                        IntegerTest = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return true;
            }
        }
        /// <summary>
        /// IsDefInteger9 checks against 10^9 and IsDefInteger15 against 10^15.
        /// </summary>
        public bool IsDefInteger9()
        {
            return IsDefIntegerFit(1000000000);
        }
        public bool IsDefInteger15()
        {
            return IsDefIntegerFit(1000000000000000);
        }
        /// <summary>
        /// Checks the integer fields against TestSize, so it assumes DefToInteger has run. The
        /// edges differ by type: a single value must lie strictly between -TestSize and TestSize, a
        /// greater-than bound may equal -TestSize, and a less-than bound may equal TestSize. A
        /// range's low end may equal -TestSize and its high end TestSize. With TestSize 10^9,
        /// "greater than -1000000000" fits but "equal to -1000000000" does not.
        /// </summary>
        public bool IsDefIntegerFit(Int64 TestSize)
        {
            switch (TestType)
            {
                case DefTestTypes.OneValue:
                    if ((integerLow >= TestSize) || (integerLow <= -TestSize))
                        return false;
                    return true;
                case DefTestTypes.GreaterThan:
                    if ((integerLow >= TestSize) || (integerLow < -TestSize))
                        return false;
                    return true;
                case DefTestTypes.LessThan:
                    if ((integerLow > TestSize) || (integerLow <= -TestSize))
                        return false;
                    return true;
                case DefTestTypes.Range:
                    if ((integerLow >= TestSize) || (integerLow < -TestSize) || (integerHigh > TestSize) || (integerHigh <= -TestSize))
                        return false;
                    return true;
                default:
                    return true;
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
        /// Integer bounds print plainly, while doubles use EntryConstants.StrDoubleFormat in the
        /// current culture, unlike HowManyDecimalPlaces.
        /// </summary>
        public string ValueToString()
        {
            if (IntegerTest)
                return integerLow.ToString();
            return floatingLow.ToString(EntryConstants.StrDoubleFormat);
        }
        public string ValueEndToString()
        {
            if (IntegerTest)
                return integerHigh.ToString();
            return floatingHigh.ToString(EntryConstants.StrDoubleFormat);
        }

        /// <summary>
        /// Formats each bound with the invariant culture, counts the digits after the "." and
        /// returns the larger count, never less than 1. "2.125" gives 3, and an integer test gives
        /// 1. Both bounds are formatted even for single-bound tests.
        /// </summary>
        public int HowManyDecimalPlaces()
        {
            int iMax = 1;
            string sTest;
            int iDot;
            int iTest;

            if (!IntegerTest)
            {
                sTest = floatingLow.ToString(EntryConstants.StrDoubleFormat, NumberFormatInfo.InvariantInfo);
                iDot = sTest.IndexOf('.');
                if (iDot > 0)
                {
                    iTest = sTest.Length - iDot - 1;
                    if (iTest > iMax)
                        iMax = iTest;
                }
                sTest = floatingHigh.ToString(EntryConstants.StrDoubleFormat, NumberFormatInfo.InvariantInfo);
                iDot = sTest.IndexOf('.');
                if (iDot > 0)
                {
                    iTest = sTest.Length - iDot - 1;
                    if (iTest > iMax)
                        iMax = iTest;
                }
            }
            return iMax;
        }

        /// <summary>
        /// Appends the value, "low..high", "&gt;value" or "&lt;value" after the "$name/" prefix and
        /// the optional "n". An integer range on AGE gives "$AGE/18..65", and other types end in
        /// "?".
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
                case DefTestTypes.OneValue:
                    return sb.ToString() + ValueToString();
                case DefTestTypes.Range:
                    return sb.ToString() + ValueToString() + ".." + ValueEndToString();
                case DefTestTypes.GreaterThan:
                    return sb.ToString() + '>' + ValueToString();
                case DefTestTypes.LessThan:
                    return sb.ToString() + '<' + ValueToString();
                default:
                    return sb.ToString() + '?';
            }
        }
    }
}
