/*
 * Orders strings by splitting each one into the pieces matched by RegexStore.regexGoodString and
 * comparing them one by one. Pieces that both match its num group compare by integer value, and
 * other pieces compare as text ignoring case. A null string sorts after any non-null string.
 * StringMixed wraps one string and also serves as an IComparer<string> for plain strings. Its
 * equality, hashing and == are case-sensitive even though ordering is not. StringSortNull keeps
 * the same null rule but uses a plain case-insensitive compare.
 */
using System;
using System.Collections.Generic;

using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
    {
    public class StringMixed : IComparer<string>, IComparable
        {
        private string strUse;

        public override int GetHashCode()
            {
            // The hash follows the wrapped string, so wrappers that are equal hash alike.
            return this.strUse.GetHashCode();
            }

        public override bool Equals(object obj)
            {
            // A null argument equals only a wrapper whose string is null. Any argument that is
            // neither a StringMixed nor a string throws InvalidCastException.
            if (obj == null) return (this.strUse == null);
            if (obj is StringMixed) return (this.strUse == ((StringMixed)obj).strUse);
            return (this.strUse == ((StringMixed)(string)obj).strUse);
            }

        public override string ToString()
            {
            return this.strUse.ToString();
            }

        /* five methods below must be passed objects */
        public int CompareTo(object obj)
        {
            // obj must be a StringMixed; any other type throws InvalidCastException.
            return DoCompare(this.strUse, ((StringMixed)obj).strUse);
        }

        public int Compare(string str1, string str2)
        {
            return DoCompare(str1, str2);
        }

        public static bool operator == (StringMixed smA, StringMixed smB)
        {
            // Compares the wrapped strings exactly, with case, and reads both operands, so neither
            // may be a null reference.
            return (smA.strUse == smB.strUse);
        }

        public static bool operator != (StringMixed smA, StringMixed smB)
        {
            return (smA.strUse != smB.strUse);
        }

        public static StringMixed operator +(StringMixed smA, StringMixed smB)
        {
            StringMixed sn = new StringMixed();            
            // A null wrapped string joins as an empty string.
            sn.strUse = smA.strUse + smB.strUse;
            return sn;
        }

        public static explicit operator StringMixed(string strToConvert)
        {
            StringMixed sn = new StringMixed();
            sn.strUse = strToConvert;
            return sn;
        }

        public static explicit operator string(StringMixed smToConvert)
        {
            return (smToConvert.strUse);
        }
        
        public static int DoCompare(string str1, string str2)
        {
        if (str1 == null && str2 == null)
            return 0;
        if (str1 == null) return 1;       /* to make this compare like Compare function */
        if (str2 == null) return -1;      /* to make this compare like Compare function */
        

        MatchCollection mcA = RegexStore.regexGoodString.Matches(str1);
        MatchCollection mcB = RegexStore.regexGoodString.Matches(str2);
        // The loop never reaches its bound; it always returns once either side runs out of pieces
        // or a difference is found. When all shared pieces are equal, the side with fewer pieces
        // sorts first.
        for(int i1 = 0; i1 < int.MaxValue; i1++)    /* loops escape when both run out */
            {            
            if (i1 >= mcA.Count)
            {
                if (i1 >= mcB.Count) return 0;        /* end reached, return 0 if equal */
                return -1;                            /* as B is longer, making A lesser */
            }
            if (i1 >= mcB.Count) return 1;        /* escape as A is longer, making it greater */

            string strFirstBit = mcA[i1].Value;    /* should be number or the rest */
            string strSecondBit = mcB[i1].Value;   /* will try conversion to numbers if so */

            int iCompare = String.Compare(strFirstBit, strSecondBit, true);
            if (iCompare != 0)
                {
                // If only one side is numeric, the case-insensitive text result is returned. If
                // both are numeric but int.TryParse fails, or the values are equal (as with "007"
                // and "7"), the pieces count as equal and the loop goes on.
                if (mcA[i1].Result("${num}") != "" && mcB[i1].Result("${num}") != "")
                    {
                    int iA, iB;
                    if (int.TryParse(strFirstBit, out iA) && int.TryParse(strSecondBit, out iB))
                        {
                        // Numeric order puts 2 before 10, where text order would put "10" first.
                        if (iA != iB)
                            return iA.CompareTo(iB);   /* should escape from loop */
                        }
                    }
                else if (iCompare != 0)
                    return iCompare;
                }
            }

        return 0;    /* if false point last char is a repeat */
        }

        }

    public static class StringSortNull
        {
        public static int DoCompare(string str1, string str2)
            {
            if (str1 == null && str2 == null)
                return 0;
            if (str1 == null) return 1;
            if (str2 == null) return -1;

            // Unlike StringMixed, numbers are compared as text here, so "10" sorts before "2".
            return String.Compare(str1, str2, true);
            }
        }
    }
