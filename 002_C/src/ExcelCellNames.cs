/*
 * Converts between one-based column numbers and spreadsheet column letters (A to Z, then AA, AB
 * and so on), builds cell and range references such as "B3:D10", and reads the column number back
 * out of a cell reference.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
    {
    public static class ExcelCellNames
        {
        public static string GetExcelRangeName(int colIndex1, int rowIndex1, int colIndex2, int rowIndex2)
            {
            return GetExcelCellName(colIndex1, rowIndex1) + ":" + GetExcelCellName(colIndex2, rowIndex2);
            }

        public static string GetExcelCellName(int colIndex, int rowIndex)
            {
            return GetExcelColumnName(colIndex) + rowIndex.ToString();
            }

        /// <summary>
        /// Bijective base 26 with no zero digit: for 28, modifier 1 gives 'B' and dividend becomes
        /// 1; modifier 0 then gives 'A', so the result is "AB". A value of zero or less returns an
        /// empty string.
        /// </summary>
        public static string GetExcelColumnName(int colIndex)
            {
            int dividend = colIndex;
            string columnName = String.Empty;

            while (dividend > 0)
                {
                int modifier = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modifier).ToString() + columnName;
                dividend = (dividend - modifier) / 26;
                }

            return columnName;
            }

        /// <summary>
        /// Reads the letters as base-26 digits with A worth 1, lowest place first after reversing:
        /// "AB" gives 2×1 + 1×26 = 28. If the regex finds no letters, the result is 0.
        /// </summary>
        public static int ExcelExtractColumnNumber(string cellReference)
            {
            string columnReference = RegexStore.regexExtractColumnBit.Match(cellReference).Value;

            if (string.IsNullOrEmpty(columnReference))
                return 0;

            char[] letters = columnReference.ToCharArray();
            Array.Reverse(letters);

            int result = 0;
            for (int i = 0; i < letters.Length; i++)
                {
                int letterValue = letters[i] - 'A' + 1;
                result += letterValue * (int)Math.Pow(26, i);
                }

            return result;
            }

        }
    }
