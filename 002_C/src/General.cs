/*
 * Static helpers for values held as fixed-width text: the largest and smallest integer or
 * one-decimal number that fits a given number of columns, and the digits a value needs. The class
 * also maps between the current and old serial names, returns a fixed list of extra types, and
 * removes blanks from text or splits it. Both text routines track single and double quotes, so
 * whitespace and separators inside quotes are left alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace VeldaTro.Britenix.Portable.Library
    {
    public class General
        {
        /// <summary>
        /// Returns the length of the string passed
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int TextLength(string str)
            {
            // A null string counts as length 0 instead of throwing.
            return str == null ? 0 : str.Length;
            }

        public static long GetMaxLong(int Digits)
            {
            // Digits 3 gives 10 × 10 × 10 − 1 = 999, and Digits of 1 or less gives 9. Past 18
            // digits the multiplication overflows long.
            long lMax = 10;
            for (int i1 = 1; i1 < Digits; i1++)
                lMax *= 10;
            return lMax - 1;
            }

        public static long MinIntegerInData(int Width)
            {
            long lMinP;
            // A single column has no room for a minus sign, so the minimum is 0. Width 4 gives
            // "-999", which is −999. Widths of zero or less, or above 18, fall back to
            // long.MinValue.
            if (Width == 1)
                lMinP = 0;
            else if (Width > 1 && Width <= 18)
                {
                StringBuilder sb1 = new StringBuilder(Width);
                sb1.Append('-');
                sb1.Append('9', Width - 1);
                lMinP = long.Parse(sb1.ToString());
                }
            else
                lMinP = long.MinValue;

            return lMinP;
            }

        public static long MaxIntegerInData(int Width)
            {
            long lMaxP;
            // Width 3 gives 999. Any width outside 1 to 18 gives long.MaxValue.
            if (Width > 0 && Width <= 18)
                {
                StringBuilder sb1 = new StringBuilder(Width);
                sb1.Append('9', Width);
                lMaxP = long.Parse(sb1.ToString());
                }
            else
                lMaxP = long.MaxValue;

            return lMaxP;
            }

        public static double MinFloatInData(int Width)
            {
            double dMinP;
            // The minus sign, the point and one decimal digit take three columns, so width 5
            // builds "-99.9". Widths 1 to 3 give 0, and widths outside 1 to 100 give
            // double.MinValue.
            if (Width >= 1 && Width <= 3)
                dMinP = 0;
            else if (Width > 3 && Width <= 100)
                {
                StringBuilder sb1 = new StringBuilder(Width);
                sb1.Append('-');
                sb1.Append('9', Width - 3);
                sb1.Append(".9");
                // The invariant culture makes '.' parse as the decimal point, whatever the
                // machine's locale.
                dMinP = double.Parse(sb1.ToString(), CultureInfo.InvariantCulture);
                }
            else
                dMinP = double.MinValue;

            return dMinP;
            }

        public static double MaxFloatInData(int Width)
            {
            double dMaxP;
            // The point and one decimal digit take two columns, so width 4 builds "99.9". Widths 1
            // and 2 give 0.
            if (Width >= 1 && Width <= 2)
                dMaxP = 0;
            else if (Width > 2 && Width <= 100)
                {
                StringBuilder sb1 = new StringBuilder(Width);
                sb1.Append('9', Width - 2);
                sb1.Append(".9");
                dMaxP = double.Parse(sb1.ToString(), CultureInfo.InvariantCulture);
                }
            else
                dMaxP = double.MaxValue;

            return dMaxP;
            }

        public static int DigitsNeeded(long MaxValue)
            {
            // Counts the characters of the printed value, so a minus sign counts too: −999 needs
            // 4.
            return MaxValue.ToString().Length;
            }

        public static string NameForQDF(string CheckName)
            {
            // Only the current serial name, matched without regard to case, is swapped for the old
            // name; every other name passes through unchanged.
            if (string.Compare(CheckName, EntryConstants.SerialName, true) == 0)
                return EntryConstants.SerialNameOld;
            else
                return CheckName;
            }

        public static bool IsSerialName(string sNameToCheck)
            {
            if (string.Compare(sNameToCheck, EntryConstants.SerialName, true) == 0)
                return true;
            if (string.Compare(sNameToCheck, EntryConstants.SerialNameOld, true) == 0)
                return true;
            return false;
            }

        public static Type[] GetExtraTypes()
            {
            Type[] extraTypes = { typeof(QuestionEntry),
                        typeof(VariableEntry),
                        typeof(FilterEntry),
                        typeof(ProgramEntry),
                        typeof(QuestionResponse),
                        typeof(VariableResponse),
                        typeof(ProjectDetailsPortable)
                        };

            return extraTypes;
            }

        public static string StripText(string strToStrip, bool alsoLineEnds, bool upcaseOutside)
            {
            // strToStrip must not be null. Outside quotes, spaces and tabs are dropped. With
            // alsoLineEnds set, CR and LF are dropped even inside quotes. Quote characters are
            // kept. A closing quote that is followed at once by the same quote is skipped, and the
            // next one reopens the quote: 'a''b' becomes 'a'b'. With upcaseOutside, "a b 'c d'"
            // becomes "AB'c d'".
            int qState = 0; /* zero outside quotes, 1 for single quote, 2 for double */
            StringBuilder sb1 = new StringBuilder();
            for (int c1 = 0; c1 < strToStrip.Length; c1++)
                {
                if ((strToStrip[c1] == ' ' || strToStrip[c1] == '\t') && qState == 0) continue;
                if (alsoLineEnds)
                    {
                    if (strToStrip[c1] == '\r' || strToStrip[c1] == '\n') continue;
                    }
                if (strToStrip[c1] == '\'' && qState != 2)
                    {
                    if (qState == 1)
                        {
                        qState = 0;
                        if (c1 < (strToStrip.Length - 1))     /* function stops for last quote if single or unterminated */
                            {
                            if (strToStrip[c1 + 1] == '\'')   /* allow two quotes in a row to be no quotes at all */
                                continue;                     /* skips quote completely so two quotes become none */
                            }
                        }
                    else if (qState == 0)
                        qState = 1;
                    }
                if (strToStrip[c1] == '"' && qState != 1)
                    {
                    if (qState == 2)
                        {
                        qState = 0;
                        if (c1 < (strToStrip.Length - 1))    /* function stops for last quote if single or unterminated */
                            {
                            if (strToStrip[c1 + 1] == '"')
                                continue;
                            }
                        }
                    else if (qState == 0)
                        qState = 2;
                    }

                if (upcaseOutside && qState == 0)
                    sb1.Append(char.ToUpper(strToStrip[c1]));
                else
                    sb1.Append(strToStrip[c1]);
                }

            return sb1.ToString();
            }

        /* csv not included as have other class for that */

        public static List<string> SplitText(string strToStrip, char cToUse)
            {
            // Splits on cToUse only outside quotes and keeps the quote characters in the pieces:
            // "a,'b,c',d" gives a, 'b,c' and d. Empty pieces are dropped, so "a,,b" gives two
            // items and a trailing separator adds nothing. An unclosed quote stops splitting for
            // the rest of the text. An empty string returns an empty list.
            List<string> lst1 = new List<string>();

            int indexPrevious = 0;
            int indexEnd = 0;
            int qState = 0; /* zero outside quotes, 1 for single quote, 2 for double */

            for (int c1 = 0; c1 < strToStrip.Length; c1++)
                {
                if (strToStrip[c1] == '\'')        /* state change */
                    {
                    if (qState == 0)
                        qState = 1;
                    else if (qState == 1)
                        qState = 0;
                    //ELSE we are in a double-quoted section and ignoring this
                    }
                if (strToStrip[c1] == '\"')        /* state change */
                    {
                    if (qState == 0)
                        qState = 2;
                    else if (qState == 2)
                        qState = 0;
                    //ELSE we are in a single-quoted section and ignoring this
                    }

                if (strToStrip[c1] == cToUse && qState == 0)
                    {
                    // A separator right after the previous one, or at the very start, marks an
                    // empty piece, so the start just moves past it.
                    indexEnd = c1 - 1;
                    if (indexEnd < indexPrevious)
                        {
                        indexPrevious = c1 + 1;
                        continue;    /* no length for string */
                        }

                    string str1 = strToStrip.Substring(indexPrevious, indexEnd - indexPrevious + 1);
                    lst1.Add(str1);
                    indexPrevious = c1 + 1;   /* point to next after this */
                    }
                else if (c1 == strToStrip.Length - 1)    /* last character special needs */
                    {
                    indexEnd = c1;   /* none because last character is the trouble maker */
                    if (indexEnd < indexPrevious) break;     /* no point as already found and not prior to the final 'funny' char */
                    string str1 = strToStrip.Substring(indexPrevious, indexEnd - indexPrevious + 1);
                    lst1.Add(str1);
                    indexPrevious = c1 + 1;   /* point to next after this */
                    }
                }

            return lst1;
            }
        }
    }
