/*
 * Converts field values between fixed-width records kept as text and records kept as arrays of
 * 12-bit column masks, and converts those mask arrays to and from three byte layouts picked by
 * file extension. CharToBinary maps a character code to its mask, and BinaryToChar, filled once by
 * the static constructor as its inverse, maps a mask back; text reaches masks through
 * Encoding.Default bytes and returns the same way. Numeric reads from mask records decode the
 * columns to a string and then parse it, and numeric writes format the value to the field width
 * and then encode it. Value and text reads report their outcome as a DataValueTypes status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace VeldaTro.Britenix.Portable.Library
{
    public class RawDataConvert
    {
        /// <summary>
        /// Each character names the bit at the same position in BinaryCodes, so index 0 ('V')
        /// labels 0x800 and index 11 ('9') labels 0x001.
        /// </summary>
        public const string BinaryCodeNames = "VX0123456789";
        /// <summary>
        /// Twelve single-bit masks, from the highest bit of a column down to the lowest;
        /// BinaryColumnToCodeString walks them in this order.
        /// </summary>
        public static short[] BinaryCodes =
        {
          0x800, 0x400, 0x200, 0x100, 0x080, 0x040, 0x020, 0x010, 0x008, 0x004, 0x002, 0x001
        };
        /// <summary>
        /// Indexed by character code 0 to 255, each entry is the 12-bit column mask written for
        /// that character. Entries 32 to 255 also build the reverse table, so a change here changes
        /// decoding too.
        /// </summary>
        public static short[] CharToBinary =
        {
          0xB03, 0x901, 0x881, 0x841, 0x005, 0x213, 0x20B, 0x207, 0x409, 0x811, 0x821, 0x843, 0x823, 0x813, 0x80B, 0x807,
          0xD03, 0x501, 0x481, 0x441, 0x023, 0x013, 0x081, 0x209, 0x403, 0x503, 0x007, 0x205, 0x423, 0x413, 0x40B, 0x407,
          0x000, 0x806, 0x006, 0x042, 0x442, 0x222, 0x800, 0x012, 0x812, 0x412, 0x422, 0x80A, 0x242, 0x400, 0x842, 0x300,
          0x200, 0x100, 0x080, 0x040, 0x020, 0x010, 0x008, 0x004, 0x002, 0x001, 0x082, 0x40A, 0x822, 0x00A, 0x20A, 0x206,
          0x022, 0x900, 0x880, 0x840, 0x820, 0x810, 0x808, 0x804, 0x802, 0x801, 0x500, 0x480, 0x440, 0x420, 0x410, 0x408,
          0x404, 0x402, 0x401, 0x280, 0x240, 0x220, 0x210, 0x208, 0x204, 0x202, 0x201, 0x882, 0x282, 0x482, 0x406, 0x212,
          0x102, 0xB00, 0xA80, 0xA40, 0xA20, 0xA10, 0xA08, 0xA04, 0xA02, 0xA01, 0xD00, 0xC80, 0xC40, 0xC20, 0xC10, 0xC08,
          0xC04, 0xC02, 0xC01, 0x680, 0x640, 0x620, 0x610, 0x608, 0x604, 0x602, 0x601, 0xA00, 0xC00, 0x600, 0x700, 0x805,
          0xB3B, 0x939, 0x8B9, 0x879, 0x03D, 0x22B, 0x233, 0x23F, 0x431, 0x829, 0x819, 0x87B, 0x81B, 0x82B, 0x833, 0x83F,
          0xD3B, 0x539, 0x4B9, 0x479, 0x01B, 0x02B, 0x0B9, 0x231, 0x43B, 0x53B, 0x03F, 0x23D, 0x41B, 0x42B, 0x433, 0x43F,
          0x038, 0x83E, 0x03E, 0x07A, 0x47A, 0x21A, 0x838, 0x02A, 0x82A, 0x42A, 0x41A, 0x832, 0x27A, 0x438, 0x87A, 0x338,
          0x238, 0x138, 0x0B8, 0x078, 0x018, 0x028, 0x030, 0x03C, 0x03A, 0x039, 0x0BA, 0x432, 0x81A, 0x032, 0x232, 0x23E,
          0x01A, 0x938, 0x8B8, 0x878, 0x818, 0x828, 0x830, 0x83C, 0x83A, 0x839, 0x538, 0x4B8, 0x478, 0x418, 0x428, 0x430,
          0x43C, 0x43A, 0x439, 0x2B8, 0x278, 0x218, 0x228, 0x230, 0x23C, 0x23A, 0x239, 0x8BA, 0x2BA, 0x4BA, 0x43E, 0x22A,
          0x13A, 0xB38, 0xAB8, 0xA78, 0xA18, 0xA28, 0xA30, 0xA3C, 0xA3A, 0xA39, 0xD38, 0xCB8, 0xC78, 0xC18, 0xC28, 0xC30,
          0xC3C, 0xC3A, 0xC39, 0x6B8, 0x678, 0x618, 0x628, 0x630, 0x63C, 0x63A, 0x639, 0xA38, 0xC38, 0x638, 0x738, 0x83D
        };
        /// <summary>
        /// One slot for every possible 12-bit mask, giving the character that column decodes to.
        /// </summary>
        public static char[] BinaryToChar = new char[4096];
        static RawDataConvert()
        {
            // Slots start as 127, so a mask no character produces decodes to 127, which
            // BinarytoCBE then escapes. Only codes 32 to 255 are inverted; if two of them shared a
            // mask, the higher code would win.
            for (int i = 0; i < 4096; i++)
                BinaryToChar[i] = (char)127;
            for (int i = 32; i < 256; i++)
                BinaryToChar[CharToBinary[i]] = (char)i;
        }

        /// <summary>
        /// True only when the character at Index equals Code exactly; a null text or an Index past
        /// the end gives false.
        /// </summary>
        public static bool GetCodeFromString(string sText, int Index, char Code)
        {
            if (sText == null)
                return false;
            if (Index >= sText.Length)
                return false;
            if (sText[Index] != Code)
                return false;
            return true;
        }
        /// <summary>
        /// Tests whether the column at Index shares any bit with Code's mask, not whether the masks
        /// are equal; e.g. column 0x801 matches a code whose mask is 0x800. A Code above 255 has
        /// mask 0 and never matches.
        /// </summary>
        public static bool GetCodeFromBinary(short[] BinaryRecord, int Index, char Code)
        {
            if (BinaryRecord == null)
                return false;
            if (Index >= BinaryRecord.Length)
                return false;
            if ((BinaryRecord[Index] & RawDataConvert.CharToBinaryColumn(Code)) == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Reads through the long overload and narrows; a value outside the int range gives
        /// OutOfRange with ValueFound left at 0.
        /// </summary>
        public static DataValueTypes GetValueFromBinary(short[] binaryRecord, int index, int length, out int ValueFound)
        {
            ValueFound = 0;
            long tempValue;
            DataValueTypes dvt = GetValueFromBinary(binaryRecord, index, length, out tempValue);
            if (dvt == DataValueTypes.Good)
            {
                if (tempValue < int.MinValue || tempValue > int.MaxValue)
                    return DataValueTypes.OutOfRange;
                ValueFound = (int)tempValue;
            }
            return dvt;
        }
        /// <summary>
        /// A null record is Faulty, while a start past the end or a non-positive length is Blank.
        /// Columns are copied up to length; if the record ends first, the remaining columns stay 0
        /// and are decoded like any other zero column. Any exception, such as from a negative
        /// index, becomes Faulty.
        /// </summary>
        public static DataValueTypes GetValueFromBinary(short[] binaryRecord, int index, int length, out long ValueFound)
        {
            ValueFound = 0;
            try
            {
                if (binaryRecord == null)
                    return DataValueTypes.Faulty;
                if (binaryRecord.Length <= index || length <= 0)
                    return DataValueTypes.Blank;
                short[] columns = new short[length];
                int j = index;
                for (int i = 0; i < length; i++)
                {
                    if (j >= binaryRecord.Length)
                        break;
                    columns[i] = binaryRecord[j++];
                }
                // Parsing goes through the text form, so binary and text records follow the same
                // number rules.
                string sTemp = BinaryToString(columns);
                return RawDataConvert.GetValueFromString(sTemp, out ValueFound);
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }
        /// <summary>
        /// Same steps as the long overload, with the decoded text parsed as a double.
        /// </summary>
        public static DataValueTypes GetValueFromBinary(short[] binaryRecord, int index, int length, out double ValueFound)
        {
            ValueFound = 0;
            try
            {
                if (binaryRecord == null)
                    return DataValueTypes.Faulty;
                if (binaryRecord.Length <= index || length <= 0)
                    return DataValueTypes.Blank;
                short[] columns = new short[length];
                int j = index;
                for (int i = 0; i < length; i++)
                {
                    if (j >= binaryRecord.Length)
                        break;
                    columns[i] = binaryRecord[j++];
                }
                string sTemp = BinaryToString(columns);
                return RawDataConvert.GetValueFromString(sTemp, out ValueFound);
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }

        /// <summary>
        /// Narrows the long result; a value outside the int range gives OutOfRange and leaves
        /// ValueFound at 0.
        /// </summary>
        public static DataValueTypes GetValueFromString(string sText, int index, int length, out int ValueFound)
        {
            ValueFound = 0;
            long tempValue;
            DataValueTypes dvt = GetValueFromString(sText, index, length, out tempValue);
            if (dvt == DataValueTypes.Good)
            {
                if (tempValue < int.MinValue || tempValue > int.MaxValue)
                    return DataValueTypes.OutOfRange;
                ValueFound = (int)tempValue;
            }
            return dvt;
        }
        /// <summary>
        /// Cuts length characters at index. When the text is shorter, the tail is padded with
        /// spaces to length, e.g. "12345" with index 3 and length 4 yields "45  ", which parses as
        /// 45 because trailing white space is accepted.
        /// </summary>
        public static DataValueTypes GetValueFromString(string sText, int index, int length, out long ValueFound)
        {
            ValueFound = 0;
            try
            {
                if (sText == null)
                    return DataValueTypes.Faulty;
                if (sText.Length <= index || length <= 0)
                    return DataValueTypes.Blank;
                string sTemp = "";
                if (sText.Length >= (index + length))
                    sTemp = sText.Substring(index, length);
                else
                    sTemp = sText.Substring(index).PadRight(length);
                return GetValueFromString(sTemp, out ValueFound);
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }
        /// <summary>
        /// Same slicing as the long overload, parsed as a double.
        /// </summary>
        public static DataValueTypes GetValueFromString(string sText, int index, int length, out double ValueFound)
        {
            ValueFound = 0;
            try
            {
                if (sText == null)
                    return DataValueTypes.Faulty;
                if (sText.Length <= index || length <= 0)
                    return DataValueTypes.Blank;
                string sTemp = "";
                if (sText.Length >= (index + length))
                    sTemp = sText.Substring(index, length);
                else
                    sTemp = sText.Substring(index).PadRight(length);
                return GetValueFromString(sTemp, out ValueFound);
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }

        /// <summary>
        /// Null is Faulty and all-white-space is Blank. An integer string is taken directly;
        /// otherwise the text is parsed as a double and accepted only when it lies in the long
        /// range and has no fractional part, so "12.0" and "1e3" give 12 and 1000, while "12.5" is
        /// Faulty.
        /// </summary>
        public static DataValueTypes GetValueFromString(string sField, out long ValueFound)
        {
            ValueFound = 0;
            if (sField == null)
                return DataValueTypes.Faulty;
            if (sField.Trim().Length == 0)
                return DataValueTypes.Blank;
            try
            {
                long newValue;
                if (long.TryParse(sField, out newValue) && newValue >= long.MinValue && newValue <= long.MaxValue)
                {
                    try
                    {
                        ValueFound = newValue;
                    }
                    catch
                    {
                        return DataValueTypes.Faulty;
                    }
                }
                else
                {
                    double temp;
                    if (GetValueFromString(sField, out temp) == DataValueTypes.Good)
                    {
                        if (temp < (double)long.MinValue || temp > (double)long.MaxValue)
                            return DataValueTypes.Faulty;
                        newValue = (long)temp;
                        // The long is widened back to double for this comparison, so any fraction
                        // lost by the cast makes the two differ.
                        if (newValue != temp)
                            return DataValueTypes.Faulty;
                        ValueFound = newValue;
                    }
                    else
                        return DataValueTypes.Faulty;
                }
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
            return DataValueTypes.Good;
        }
        /// <summary>
        /// Uses NumberStyles.Float with the current culture: leading and trailing white space, a
        /// sign, a decimal point and an exponent are allowed but group separators are not. The
        /// decimal separator is the culture's, so "1.5" can fail under a culture that uses a comma.
        /// </summary>
        public static DataValueTypes GetValueFromString(string sField, out double ValueFound)
        {
            ValueFound = 0;
            if (sField == null)
                return DataValueTypes.Faulty;
            if (sField.Trim().Length == 0)
                return DataValueTypes.Blank;
            try
            {
                double temp;
                if (double.TryParse(sField, System.Globalization.NumberStyles.Float,
                                    System.Globalization.NumberFormatInfo.CurrentInfo, out temp))
                {
                    try
                    {
                        // This second parse is the one that writes ValueFound; both parse the same
                        // text with the same settings.
                        if (double.TryParse(sField, System.Globalization.NumberStyles.Float,
                                            System.Globalization.NumberFormatInfo.CurrentInfo, out ValueFound))
                            return DataValueTypes.Good;
                        return DataValueTypes.Faulty;
                    }
                    catch
                    {
                        return DataValueTypes.Faulty;
                    }
                }
                return DataValueTypes.Faulty;
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }

        /// <summary>
        /// Finds the last non-zero column within the field and decodes only up to it, so trailing
        /// zero columns are dropped while zero columns between others are kept; e.g. columns [a, 0,
        /// b, 0, 0] with length 5 decode three columns. A field of only zero columns is Blank with
        /// sField null.
        /// </summary>
        public static DataValueTypes GetTextFromBinary(short[] binaryRecord, int index, int length, out string sField)
        {
            sField = null;
            try
            {
                if (binaryRecord == null)
                    return DataValueTypes.Faulty;
                if (binaryRecord.Length <= index || length <= 0)
                    return DataValueTypes.Blank;

                int nonBlank = 0;
                int j = index;
                for (int i = 0; i < length; i++)
                {
                    if (j >= binaryRecord.Length)
                        break;
                    if (binaryRecord[j++] != 0)
                        nonBlank = i + 1;
                }
                if (nonBlank == 0)
                    return DataValueTypes.Blank;
                short[] columns = new short[nonBlank];
                j = index;
                // nonBlank never exceeds the columns that exist, so this copy stays inside the
                // record.
                for (int i = 0; i < nonBlank; i++)
                    columns[i] = binaryRecord[j++];
                sField = BinaryToString(columns);
                return DataValueTypes.Good;
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }
        /// <summary>
        /// Takes at most length characters from index and trims only trailing white space, so
        /// leading spaces are kept; a result that trims to nothing is Blank with sField null.
        /// </summary>
        public static DataValueTypes GetTextFromString(string sText, int index, int length, out string sField)
        {
            sField = null;
            try
            {
                if (sText == null)
                    return DataValueTypes.Faulty;
                if (sText.Length <= index || length <= 0)
                    return DataValueTypes.Blank;
                if (sText.Length >= (index + length))
                    sField = sText.Substring(index, length).TrimEnd();
                else
                    sField = sText.Substring(index).TrimEnd();
                if (sField.Length == 0)
                {
                    sField = null;
                    return DataValueTypes.Blank;
                }
                return DataValueTypes.Good;
            }
            catch
            {
                return DataValueTypes.Faulty;
            }
        }

        /// <summary>
        /// The field must lie wholly inside the builder. The value is formatted to exactly Length
        /// characters before anything changes, so a value too wide leaves the builder untouched and
        /// returns false; on success the span is replaced and the builder keeps its length.
        /// </summary>
        public static bool PutValueToSB(StringBuilder sbRecord, int Index, int Length, long ValueToStore)
        {
            if (sbRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > sbRecord.Length)
                return false;
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, Length, out strValueToStore);
            if (dvt != DataValueTypes.Good)
                return false;
            sbRecord.Remove(Index, Length);
            sbRecord.Insert(Index, strValueToStore);
            return true;
        }
        /// <summary>
        /// Same as the long overload, using the double formatter that fills the width with decimals
        /// where it can.
        /// </summary>
        public static bool PutValueToSB(StringBuilder sbRecord, int Index, int Length, double ValueToStore)
        {
            if (sbRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > sbRecord.Length)
                return false;
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, Length, out strValueToStore);
            if (dvt != DataValueTypes.Good)
                return false;
            sbRecord.Remove(Index, Length);
            sbRecord.Insert(Index, strValueToStore);
            return true;
        }
        /// <summary>
        /// Formats with the requested decimal places, which the formatter may reduce so the text
        /// fits Length.
        /// </summary>
        public static bool PutValueToSB(StringBuilder sbRecord, int Index, int Length,
            int DecimalPlaces, double ValueToStore)
        {
            if (sbRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > sbRecord.Length)
                return false;
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, Length, DecimalPlaces, out strValueToStore);
            if (dvt != DataValueTypes.Good)
                return false;
            sbRecord.Remove(Index, Length);
            sbRecord.Insert(Index, strValueToStore);
            return true;
        }
        /// <summary>
        /// Text is padded with spaces or cut to exactly Length, e.g. "abc" in a 5-wide field
        /// becomes "abc  " and "abcdefg" becomes "abcde", so the builder keeps its length.
        /// </summary>
        public static bool PutStringToSB(StringBuilder sbRecord, int Index, int Length, string ValueToStore)
        {
            if (sbRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > sbRecord.Length)
                return false;
            sbRecord.Remove(Index, Length);
            if (ValueToStore.Length < Length)
                sbRecord.Insert(Index, ValueToStore.PadRight(Length));
            else if (ValueToStore.Length == Length)
                sbRecord.Insert(Index, ValueToStore);
            else
                sbRecord.Insert(Index, ValueToStore.Substring(0, Length));
            return true;
        }


        /// <summary>
        /// Formats the value as text of exactly Length characters, encodes it, and copies the
        /// columns over the field in place. The column count is the byte count of the text in
        /// Encoding.Default, which equals Length when each character takes one byte.
        /// </summary>
        public static bool PutValueToBinary(short[] BinaryRecord, int Index, int Length, long ValueToStore)
        {
            if (BinaryRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > BinaryRecord.Length)
                return false;
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, Length, out strValueToStore);
            if (dvt != DataValueTypes.Good)
                return false;
            StringToBinary(strValueToStore).CopyTo(BinaryRecord, Index);
            return true;
        }
        /// <summary>
        /// Double variant of the overload above, with the same fitting rules as the double
        /// formatter.
        /// </summary>
        public static bool PutValueToBinary(short[] BinaryRecord, int Index, int Length, double ValueToStore)
        {
            if (BinaryRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > BinaryRecord.Length)
                return false;
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, Length, out strValueToStore);
            if (dvt != DataValueTypes.Good)
                return false;
            StringToBinary(strValueToStore).CopyTo(BinaryRecord, Index);
            return true;
        }
        public static bool PutValueToBinary(short[] BinaryRecord, int Index, int Length,
            int DecimalPlaces, double ValueToStore)
        {
            if (BinaryRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > BinaryRecord.Length)
                return false;
            // Checked here as well as in the formatter, so an impossible decimal count returns
            // false before any formatting.
            if (DecimalPlaces > (Length - 2))
                return false;
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, Length, DecimalPlaces, out strValueToStore);
            if (dvt != DataValueTypes.Good)
                return false;
            StringToBinary(strValueToStore).CopyTo(BinaryRecord, Index);
            return true;
        }
        /// <summary>
        /// Pads with spaces or cuts to Length before encoding, as PutStringToSB does; the copy
        /// covers Length columns when each character encodes to one byte.
        /// </summary>
        public static bool PutStringToBinary(short[] BinaryRecord, int Index, int Length, string ValueToStore)
        {
            if (BinaryRecord == null)
                return false;
            if (Index < 0 || Length <= 0 || (Index + Length) > BinaryRecord.Length)
                return false;
            if (ValueToStore.Length < Length)
                StringToBinary(ValueToStore.PadRight(Length)).CopyTo(BinaryRecord, Index);
            else if (ValueToStore.Length == Length)
                StringToBinary(ValueToStore).CopyTo(BinaryRecord, Index);
            else
                StringToBinary(ValueToStore.Substring(0, Length)).CopyTo(BinaryRecord, Index);
            return true;
        }


        /// <summary>
        /// Only the space character counts as blank. A null builder, a start outside it, or a
        /// Length of zero or less reports blank; otherwise the first non-space character inside the
        /// field reports not blank, and a field that runs past the end is blank if all its
        /// characters inside are spaces.
        /// </summary>
        public static bool IsBlankSB(StringBuilder sbRecord, int Index, int Length)
        {
            if (sbRecord == null)
                return true;
            if (Index < 0 || Index >= sbRecord.Length)
                return true;
            int j = Index;
            for (int i = 0; i < Length; i++)
            {
                if (j >= sbRecord.Length)
                    return true;
                if (sbRecord[j] != ' ')
                    return false;
                j += 1;
            }
            return true;
        }
        /// <summary>
        /// Same rule for column records, where only a zero column is blank.
        /// </summary>
        public static bool IsBlankBinary(short[] BinaryRecord, int Index, int Length)
        {
            if (BinaryRecord == null)
                return true;
            if (Index < 0 || Index >= BinaryRecord.Length)
                return true;
            int j = Index;
            for (int i = 0; i < Length; i++)
            {
                if (j >= BinaryRecord.Length)
                    return true;
                if (BinaryRecord[j] != 0)
                    return false;
                j += 1;
            }
            return true;
        }

        /// <summary>
        /// Overwrites one character; false for a null builder or an Index outside it.
        /// </summary>
        public static bool PutCodeToSB(StringBuilder sbRecord, int Index, char Code)
        {
            if (sbRecord == null)
                return false;
            if (Index < 0 || Index >= sbRecord.Length)
                return false;
            sbRecord[Index] = Code;
            return true;
        }
        /// <summary>
        /// ORs the code's mask into the column instead of replacing it, so earlier bits stay set;
        /// e.g. column 0x800 with a code whose mask is 0x001 becomes 0x801. A code above 255 adds
        /// nothing but still returns true.
        /// </summary>
        public static bool PutCodeToBinary(short[] BinaryRecord, int Index, char Code)
        {
            if (BinaryRecord == null)
                return false;
            if (Index < 0 || Index >= BinaryRecord.Length)
                return false;
            uint currentMask = (uint)BinaryRecord[Index];
            uint columnMask = (uint)CharToBinaryColumn(Code);
            BinaryRecord[Index] = (short)(currentMask | columnMask);
            return true;
        }

        /// <summary>
        /// Gives the integer range a fixed-width field can hold when one position may carry a minus
        /// sign. For Width 1 to 18 the loop builds 10^(Width-1): e.g. Width 3 gives 100, so
        /// MinValue is 1 - 100 = -99 and MaxValue is 100 * 10 - 1 = 999. Width 19 keeps the
        /// 18-digit negative bound but allows up to Int64.MaxValue, and wider fields allow the
        /// whole long range.
        /// </summary>
        public static bool MaxValueForWidth(int Width, out long MinValue, out long MaxValue)
        {
            if (Width <= 0)
            {
                MinValue = 0;
                MaxValue = 0;
                return false;
            }
            else if (Width <= 18)
            {
                long maxvalue = 1;
                long minvalue = 1;
                for (int i = 2; i <= Width; i++)
                {
                    maxvalue *= 10;
                    minvalue *= 10;
                }
                minvalue = 1 - minvalue;
                maxvalue *= 10;
                maxvalue -= 1;
                MinValue = minvalue;
                MaxValue = maxvalue;
            }
            else if (Width == 19)
            {
                MinValue = -999999999999999999;
                MaxValue = Int64.MaxValue;
            }
            else
            {
                MinValue = Int64.MinValue;
                MaxValue = Int64.MaxValue;
            }
            return true;
        }

        #region Conversion
        /// <summary>
        /// Matches the extension including its leading dot, ignoring case under the current
        /// culture; anything else, including null, gives Unknown.
        /// </summary>
        public static RawDataTypes RawDataTypeFromExtension(string sExtension)
        {
            try
            {
                if (string.Compare(sExtension, ".asc", StringComparison.CurrentCultureIgnoreCase) == 0)
                    return RawDataTypes.ASC;
                else if (string.Compare(sExtension, ".uni", StringComparison.CurrentCultureIgnoreCase) == 0)
                    return RawDataTypes.UNI;
                else if (string.Compare(sExtension, ".cba", StringComparison.CurrentCultureIgnoreCase) == 0)
                    return RawDataTypes.CBA;
                else if (string.Compare(sExtension, ".cbe", StringComparison.CurrentCultureIgnoreCase) == 0)
                    return RawDataTypes.CBE;
                else if (string.Compare(sExtension, ".csi", StringComparison.CurrentCultureIgnoreCase) == 0)
                    return RawDataTypes.CSI;
                else
                    return RawDataTypes.Unknown;
            }
            catch
            {
            }
            return RawDataTypes.Unknown;
        }

        /// <summary>
        /// Codes 0 to 255 read CharToBinary directly; higher character codes have no entry and give
        /// mask 0.
        /// </summary>
        public static short CharToBinaryColumn(char ColumnAsChar)
        {
            short value = 0;
            int index = (int)ColumnAsChar;
            if (index >= 0 && index < 256)
                value = CharToBinary[index];
            return value;
        }

        /// <summary>
        /// The text is re-encoded from UTF-16 into Encoding.Default and each resulting byte becomes
        /// one column, so a multi-byte character yields several columns and characters the encoding
        /// lacks become replacement bytes. ASCIIEncoding.Unicode is the inherited static
        /// Encoding.Unicode.
        /// </summary>
        public static short[] StringToBinary(string ColsAsString)
        {
            byte[] bytesOrg = ASCIIEncoding.Unicode.GetBytes(ColsAsString);
            byte[] bytesNew = Encoding.Convert(Encoding.Unicode, Encoding.Default, bytesOrg);
            short[] columns = new short[bytesNew.Length];
            int i = 0;
            foreach (byte aByte in bytesNew)
                columns[i++] = RawDataConvert.CharToBinaryColumn((char)aByte);
            return columns;
        }

        /// <summary>
        /// Each column is stored as two bytes, each carrying six bits plus 32: the first holds bits
        /// 6 to 11 and the second bits 0 to 5, e.g. bytes 33 and 34 give (1 &lt;&lt; 6) | 2 =
        /// 0x042. An odd final byte yields a column with only its high six bits.
        /// </summary>
        public static short[] CBAtoBinary(byte[] RecordAsBytes)
        {
            int count = (RecordAsBytes.Length + 1) / 2;
            short[] columns = new short[count];
            int i = 0;
            for (int j = 0; j < count; j++)
            {
                short kbyte1 = (short)(RecordAsBytes[i++] - 32);
                kbyte1 = (short)((kbyte1 << 6) & 0xFC0);
                short kbyte2 = 0;
                if (i < RecordAsBytes.Length)
                {
                    kbyte2 = (short)((RecordAsBytes[i++] - 32) & 0x3F);
                }
                columns[j] = (short)(kbyte1 | kbyte2);
            }
            return columns;
        }

        /// <summary>
        /// Bytes before the first 127 are one per column: a 42 marks a column whose two 6-bit
        /// halves are taken in order from the bytes after the 127, and any other byte is looked up
        /// in CharToBinary. Masking with 0xFC0 and 0x3F discards the 64 that BinarytoCBE adds to
        /// those bytes, and when the pair bytes run out the missing half is 0.
        /// </summary>
        public static short[] CBEtoBinary(byte[] RecordAsBytes)
        {
            if (RecordAsBytes == null)
                return null;
            int sbLength = RecordAsBytes.Length;
            int splitPoint = -1;
            for (int i = 0; i < sbLength; i++)
            {
                if (RecordAsBytes[i] == 127)
                {
                    splitPoint = i;
                    break;
                }
            }
            if (splitPoint >= 0)
                sbLength = splitPoint;
            short[] columns = new short[sbLength];
            int secondByteIndex = splitPoint + 1;
            for (int j = 0; j < sbLength; j++)
            {
                if (RecordAsBytes[j] == 42)
                {
                    short kbyte1 = 0;
                    short kbyte2 = 0;
                    if (secondByteIndex < RecordAsBytes.Length)
                        kbyte1 = (short)((RecordAsBytes[secondByteIndex++] << 6) & 0xFC0);
                    if (secondByteIndex < RecordAsBytes.Length)
                        kbyte2 = (short)(RecordAsBytes[secondByteIndex++] & 0x3F);
                    columns[j] = (short)(kbyte1 | kbyte2);
                }
                else
                {
                    char aChar = (char)RecordAsBytes[j];
                    // A byte is at most 255, so this index lands inside the 256-entry table.
                    columns[j] = RawDataConvert.CharToBinary[aChar];
                }

            }
            return columns;
        }

        /// <summary>
        /// Same two-bytes-per-column layout as CBA without the offset of 32, so each byte holds its
        /// six bits directly.
        /// </summary>
        public static short[] CSItoBinary(byte[] RecordAsBytes)
        {
            if (RecordAsBytes == null)
                return null;
            int count = (RecordAsBytes.Length + 1) / 2;
            short[] columns = new short[count];
            int i = 0;
            for (int j = 0; j < count; j++)
            {
                short kbyte1 = RecordAsBytes[i++];
                kbyte1 = (short)((kbyte1 << 6) & 0xFC0);
                short kbyte2 = 0;
                if (i < RecordAsBytes.Length)
                {
                    kbyte2 = (short)(RecordAsBytes[i++] & 0x3F);
                }
                columns[j] = (short)(kbyte1 | kbyte2);
            }
            return columns;
        }

        /// <summary>
        /// Inverse of CBAtoBinary: bits above the twelfth are dropped and each half gets 32 added,
        /// so every byte falls between 32 and 95; e.g. 0x042 gives 33 and 34. The output is twice
        /// the column count.
        /// </summary>
        public static byte[] BinarytoCBA(short[] BinaryRecord)
        {
            byte[] RecordAsBytes = new byte[BinaryRecord.Length * 2];
            int i = 0;
            for (int j = 0; j < BinaryRecord.Length; j++)
            {
                RecordAsBytes[i++] = (byte)(((BinaryRecord[j] & 0xFC0) >> 6) + 32);
                RecordAsBytes[i++] = (byte)((BinaryRecord[j] & 0x3F) + 32);
            }
            return RecordAsBytes;
        }

        /// <summary>
        /// Writes one byte per column: the column's decoded character when it is printable ASCII
        /// outside the escape set, otherwise 42. When any column was escaped, a 127 follows, then
        /// two bytes per escaped column in order, each a six-bit half with 64 added. The first pass
        /// only counts escapes, sizing the array as columns plus 1 plus two per escape.
        /// </summary>
        public static byte[] BinarytoCBE(short[] BinaryRecord)
        {
            int RecordAsBytesLength = BinaryRecord.Length;
            int NumberSeen = 0;
            for (int j = 0; j < BinaryRecord.Length; j++)
            {
                char aChar = RawDataConvert.BinaryToChar[(int)BinaryRecord[j] & 0xfff];
                // '*' is in the escape set because 42 is the escape marker, and 127 falls outside
                // 32 to 126, so the plain part holds neither and the first 127 that CBEtoBinary
                // finds is the separator. Masks with no character decode to 127 and are escaped,
                // so their bits are kept.
                if (aChar < 32 || aChar > 126 || "/*?[]^`!|\"".IndexOf(aChar) >= 0)
                    NumberSeen++;
            }
            if (NumberSeen > 0)
            {
                RecordAsBytesLength += 1 + (NumberSeen * 2);
            }
            byte[] RecordAsBytes = new byte[RecordAsBytesLength];
            int i = 0;
            for (int j = 0; j < BinaryRecord.Length; j++)
            {
                char aChar = RawDataConvert.BinaryToChar[(int)BinaryRecord[j] & 0xfff];
                if (aChar < 32 || aChar > 126 || "/*?[]^`!|\"".IndexOf(aChar) >= 0)
                    RecordAsBytes[i++] = 42;
                else
                    RecordAsBytes[i++] = (byte)aChar;
            }

            // E.g. two columns decoding to 'A' and '*' give 'A', 42, 127 and the two halves of the
            // second column with 64 added: five bytes.
            if (NumberSeen > 0)
            {
                RecordAsBytes[i++] = 127;
                for (int j = 0; j < BinaryRecord.Length; j++)
                {
                    char aChar = RawDataConvert.BinaryToChar[(int)BinaryRecord[j] & 0xfff];
                    if (aChar < 32 || aChar > 126 || "/*?[]^`!|\"".IndexOf(aChar) >= 0)
                    {
                        RecordAsBytes[i++] = (byte)(((BinaryRecord[j] & 0xFC0) >> 6) | 64);
                        RecordAsBytes[i++] = (byte)((BinaryRecord[j] & 0x3F) | 64);
                    }
                }
            }
            return RecordAsBytes;
        }

        /// <summary>
        /// Like BinarytoCBA without the offset: each byte holds a bare six-bit value from 0 to 63.
        /// </summary>
        public static byte[] BinarytoCSI(short[] BinaryRecord)
        {
            byte[] RecordAsBytes = new byte[BinaryRecord.Length * 2];
            int i = 0;
            for (int j = 0; j < BinaryRecord.Length; j++)
            {
                RecordAsBytes[i++] = (byte)((BinaryRecord[j] & 0xFC0) >> 6);
                RecordAsBytes[i++] = (byte)((BinaryRecord[j] & 0x3F));
            }
            return RecordAsBytes;
        }

        /// <summary>
        /// Lists the name of each set bit from the highest down, e.g. 0x801 gives "V9"; a column
        /// with none of the twelve bits set gives a single space.
        /// </summary>
        public static string BinaryColumnToCodeString(int binaryColumn)
        {
            StringBuilder sb = new StringBuilder(12);
            for (int i = 0; i < 12; i++)
            {
                if ((binaryColumn & BinaryCodes[i]) != 0)
                    sb.Append(BinaryCodeNames[i]);
            }
            if (sb.Length == 0)
                return " ";
            return sb.ToString();
        }

        /// <summary>
        /// Each column's low twelve bits pick a character from BinaryToChar, which is taken as one
        /// byte and decoded through Encoding.Default, reversing StringToBinary. Any exception, such
        /// as from a null record, returns the fixed message text instead of throwing, which the
        /// numeric readers then fail to parse.
        /// </summary>
        public static string BinaryToString(short[] BinaryRecord)
        {
            try
            {
                byte[] bytesOrg = new byte[BinaryRecord.Length];
                int i = 0;
                foreach (int binValue in BinaryRecord)
                    bytesOrg[i++] = (byte)BinaryToChar[binValue & 0xfff];
                byte[] bytesNew = Encoding.Convert(Encoding.Default,
                            Encoding.Unicode, bytesOrg);
                return Encoding.Unicode.GetString(bytesNew);
            }
            catch
            {
                return "Error converting file";
            }
        }

        /// <summary>
        /// Control, format, separator, non-spacing mark and unassigned characters become '?', and
        /// any other character above U+00FF becomes '~'; e.g. "a\tb" becomes "a?b". One character
        /// is appended per input character, so the length is unchanged.
        /// </summary>
        public static string StringToPrintable(string strToConvert)
        {
            StringBuilder sbBuilder = new StringBuilder(strToConvert.Length);
            string strToUse = strToConvert;
            for (int i = 0; i < strToUse.Length; i++)
            {
                char c = strToUse[i];
                System.Globalization.UnicodeCategory uc =
                          System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);

                if ((uc == System.Globalization.UnicodeCategory.Control) ||
                    (uc == System.Globalization.UnicodeCategory.Format) ||
                    (uc == System.Globalization.UnicodeCategory.LineSeparator) ||
                    (uc == System.Globalization.UnicodeCategory.NonSpacingMark) ||
                    (uc == System.Globalization.UnicodeCategory.OtherNotAssigned) ||
                    (uc == System.Globalization.UnicodeCategory.ParagraphSeparator))
                    sbBuilder.Append('?');
                else if (c > '\u00ff')
                    sbBuilder.Append('~');
                else
                    sbBuilder.Append(c);
            }
            return sbBuilder.ToString();
        }


        /// <summary>
        /// Shows up to HowMany columns from Start as bracketed bit names, stopping at the record
        /// end, e.g. columns 0x801 and 0 give "[V9][ ]". A null record or a Start outside it gives
        /// null.
        /// </summary>
        public static string BinaryToCodeDisplay(short[] BinaryRecord, int Start, int HowMany)
        {
            if (BinaryRecord == null || Start < 0 || Start >= BinaryRecord.Length)
                return null;
            StringBuilder sb = new StringBuilder(HowMany * 3);
            int nextIndex = Start;
            for (int j = 0; j < HowMany; j++)
            {
                if (nextIndex >= BinaryRecord.Length)
                    break;
                sb.Append("[");
                sb.Append(RawDataConvert.BinaryColumnToCodeString(BinaryRecord[nextIndex++]));
                sb.Append("]");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The status is passed through, but the columns are built in every case: an out-of-range
        /// value yields the encoded all-space text of LengthToUse, and a LengthToUse of zero or
        /// less yields an empty array.
        /// </summary>
        public static DataValueTypes PutValueToBinary(long ValueToStore, int LengthToUse, out short[] ValueAsBinary)
        {
            string strValueToStore;
            DataValueTypes dvt = RawDataConvert.PutValueToString(ValueToStore, LengthToUse, out strValueToStore);
            ValueAsBinary = StringToBinary(strValueToStore);
            return dvt;
        }

        /// <summary>
        /// Fits the decimal text of the value into exactly LengthToUse characters: text already
        /// that long is used as is, a shorter non-negative value gets leading zeros, and a negative
        /// one gets zeros after its minus sign, e.g. 42 and -42 in width 5 give "00042" and
        /// "-0042". Too long a value, such as 123456 in width 5, gives LengthToUse spaces and
        /// OutOfRange.
        /// </summary>
        public static DataValueTypes PutValueToString(long ValueToStore, int LengthToUse, out string sValueAsText)
        {
            sValueAsText = "";
            if (LengthToUse <= 0)
                return DataValueTypes.OutOfRange;

            // ToString uses the current culture, so its negative sign may not be '-'.
            StringBuilder sbText = new StringBuilder(ValueToStore.ToString());
            if (sbText.Length > LengthToUse)
            {
                sValueAsText = new string(' ', LengthToUse);
                return DataValueTypes.OutOfRange;
            }
            else if (sbText.Length == LengthToUse)
            {
                sValueAsText = sbText.ToString();
                return DataValueTypes.Good;
            }
            if (ValueToStore >= 0)
            {
                sbText.Insert(0, "0", LengthToUse - sbText.Length);
                sValueAsText = sbText.ToString();
                return DataValueTypes.Good;
            }
            if (sbText[0] == '-')
            {
                sbText.Insert(1, "0", LengthToUse - sbText.Length);
                sValueAsText = sbText.ToString();
                return DataValueTypes.Good;
            }
            // Reached only for a negative value whose text does not begin with '-'; spaces rather
            // than zeros go in front.
            sbText.Insert(0, " ", LengthToUse - sbText.Length);
            sValueAsText = sbText.ToString();
            return DataValueTypes.Good;
        }

        /// <summary>
        /// NaN gives a blank field. The value is first rounded to a whole number; when that leaves
        /// room for a point and a digit, two formats are tried, the first allowing up to
        /// LengthToUse - len decimals and the second one fewer, keeping whichever is exactly
        /// LengthToUse wide. Otherwise the last text is padded like the integer overload. E.g.
        /// 3.14159 in width 6: "3" has length 1, "3.14159" is 7 wide, "3.142" is 5, so the result
        /// is "03.142".
        /// </summary>
        public static DataValueTypes PutValueToString(double ValueToStore, int LengthToUse, out string sValueAsText)
        {
            sValueAsText = "";
            if (LengthToUse <= 0)
                return DataValueTypes.OutOfRange;
            if (double.IsNaN(ValueToStore))
            {
                sValueAsText = new string(' ', LengthToUse);
                return DataValueTypes.Blank;
            }

            string strFormat = "0";
            string strFull = ValueToStore.ToString(strFormat);
            int len = strFull.Length;

            if (len > LengthToUse)
            {
                sValueAsText = new string(' ', LengthToUse);
                return DataValueTypes.OutOfRange;
            }
            else if (len == LengthToUse)
            {
                sValueAsText = strFull;
                return DataValueTypes.Good;
            }

            string strNew = strFull;
            // With LengthToUse exactly one more than len there is no room for a point and a digit,
            // so the whole number is padded by one, e.g. 42 in width 3 gives "042".
            if (LengthToUse > (len + 1))
            {
                StringBuilder sbFormat = new StringBuilder("0.0");
                int nLeft = LengthToUse - len - 1;
                if (nLeft > 0)
                    sbFormat.Append('#', nLeft);
                strNew = ValueToStore.ToString(sbFormat.ToString());
                if (strNew.Length == LengthToUse)
                {
                    sValueAsText = strNew;
                    return DataValueTypes.Good;
                }
                sbFormat = new StringBuilder("0.0");
                nLeft = LengthToUse - len - 2;
                if (nLeft > 0)
                    sbFormat.Append('#', nLeft);
                strNew = ValueToStore.ToString(sbFormat.ToString());
                if (strNew.Length == LengthToUse)
                {
                    sValueAsText = strNew;
                    return DataValueTypes.Good;
                }
            }
            int lenNew = strNew.Length;
            StringBuilder sbText = new StringBuilder(strNew);
            if (ValueToStore >= 0)
            {
                sbText.Insert(0, "0", LengthToUse - lenNew);
                sValueAsText = sbText.ToString();
                return DataValueTypes.Good;
            }
            if (sbText[0] == '-')
            {
                sbText.Insert(1, "0", LengthToUse - lenNew);
                sValueAsText = sbText.ToString();
                return DataValueTypes.Good;
            }
            sbText.Insert(0, " ", LengthToUse - lenNew);
            sValueAsText = sbText.ToString();
            return DataValueTypes.Good;
        }

        /// <summary>
        /// Like the overload above but with a fixed count of decimals; a count above LengthToUse -
        /// 2 is OutOfRange with a blank field. E.g. 123.456 in width 6 with 3 places becomes
        /// "123.46", and 1.5 in width 6 with 2 places gives "1.50", padded to "001.50", while -1.5
        /// gives "-01.50".
        /// </summary>
        public static DataValueTypes PutValueToString(double ValueToStore, int LengthToUse,
            int DecimalPlaces, out string sValueAsText)
        {
            sValueAsText = "";
            if (LengthToUse <= 0)
                return DataValueTypes.OutOfRange;
            if (double.IsNaN(ValueToStore))
            {
                sValueAsText = new string(' ', LengthToUse);
                return DataValueTypes.Blank;
            }

            if (DecimalPlaces > (LengthToUse - 2))
            {
                sValueAsText = new string(' ', LengthToUse);
                return DataValueTypes.OutOfRange;
            }
            string strFormat = "0." + new string('0', DecimalPlaces);
            string strFull = ValueToStore.ToString(strFormat);
            int len = strFull.Length;

            // We can adjust the number of decimal places to make the string
            // shorter to fit into the space.  If the number of blank spaces
            // to fill is equal to or less than the number of decimal places,
            // then we can adjust the string.
            if (LengthToUse < len)
            {
                if (len - LengthToUse <= DecimalPlaces)
                {
                    DecimalPlaces -= (len - LengthToUse);
                    strFormat = "0." + new string('0', DecimalPlaces);
                    strFull = ValueToStore.ToString(strFormat);
                    len = strFull.Length;
                }
                else
                {
                    // Here we can get rid of the decimal places
                    strFull = ValueToStore.ToString("0");
                    len = strFull.Length;
                }
                // Even with no decimals the whole number may still be wider than the field, e.g.
                // 1234567.8 in width 6.
                if (LengthToUse < len)
                {
                    sValueAsText = new string(' ', LengthToUse);
                    return DataValueTypes.OutOfRange;
                }
            }

            if (LengthToUse == len)
            {
                sValueAsText = strFull;
                return DataValueTypes.Good;
            }
            StringBuilder sbText = new StringBuilder(strFull);
            // We want to fill the space by pad starting with '0' after a minus sign
            int nStart = 0;
            if (sbText[0] == '-')
                nStart = 1;
            sbText.Insert(nStart, "0", LengthToUse - len);
            sValueAsText = sbText.ToString();
            return DataValueTypes.Good;
        }
        #endregion  // Conversion section
    }
}
