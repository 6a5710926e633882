using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Collection for ListStringCount
    /// </summary>
    public class ListStringCountCollection : List<ListStringCount>
    {
        public ListStringCountCollection() : base() { }

        /// <summary>
        /// Make a normal list from a hashtable containing number of times each identifier appears
        /// </summary>
        /// <param name="htsc">Hashtable of number of times each identifier appears</param>
        /// <param name="SortMixed">true to sort in mixed text and number ordering</param>
        public ListStringCountCollection(HashtableStringCount htsc, bool SortMixed)
            : base()
        {
            // Dictionary order is unspecified, and one of the sorts below always runs to fix the
            // list order.
            foreach (KeyValuePair<string, long> kvp in htsc)
            {
                this.Add(new ListStringCount(kvp.Key, kvp.Value));
            }

            if (SortMixed)
                this.SortMixed();
            else
                this.Sort();
        }


        /// <summary>
        /// Orders by StringMixed.DoCompare in place of the default CompareTo.
        /// </summary>
        public void SortMixed()
        {
            this.Sort(new ListStringCountSortMixed());
        }


        /// <summary>
        /// An empty list gives 0. The long sum is unchecked by default and wraps past
        /// long.MaxValue.
        /// </summary>
        public long TotalCount()
        {
            long total = 0;

            foreach (ListStringCount lsc in this)
            {
                total = total + lsc.Count;
            }

            return (total);
        }
    }


    /// <summary>
    /// Class to store a string containing a count of how many times that term appears
    /// </summary>
    public class ListStringCount :  IComparable 
    {
        /// <summary>
        /// Create a ListStringCount object and populate its members
        /// </summary>
        /// <param name="IdentifierNew"></param>
        /// <param name="CountNew"></param>
        public ListStringCount(string IdentifierNew, long CountNew)
        {
            identifier = IdentifierNew;
            count = CountNew;
        }

        /// <summary>
        /// The clone refers to the same identifier string, and strings cannot be changed in place.
        /// </summary>
        public ListStringCount Clone()
        {
            return ((ListStringCount)this.MemberwiseClone());
        }

        
        public string Identifier
        {
            get { return (identifier); }
            set { identifier = value; }
        }

        public long Count
        {
            get { return (count); }
            set { count = value; }
        }


        #region IComparable Members

        /// <summary>
        /// A null identifier makes hashing throw.
        /// </summary>
        public override int GetHashCode()
        {
            return identifier.GetHashCode();
        }

        /// <summary>
        /// Equality uses == on strings, which is ordinal and case-sensitive. A null or other-typed
        /// argument throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((ListStringCount)obj).identifier == this.identifier;
        }


        /// <summary>
        /// string.CompareTo is culture-sensitive, so sort order can disagree with the ordinal
        /// equality above. For example, "a" usually sorts before "B", though ordinally "B" comes
        /// first.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return this.identifier.CompareTo(((ListStringCount)obj).identifier);
        }
        #endregion

        private string identifier;										   // which string occurs
        private long count;													   // how many times occurs
    }


    /// <summary>
    /// For comparing ListStringCount objects using the Compare function in the StringMixed class
    /// </summary>
    public class ListStringCountSortMixed : IComparer<ListStringCount>
    {
        public int Compare(ListStringCount objA, ListStringCount objB)
        {
            return (StringMixed.DoCompare(objA.Identifier, objB.Identifier));
        }
    }
    
    
    /// <summary>
    /// Hashtable of strings that record how many times that string occurs
    /// </summary>
    public class HashtableStringCount : Dictionary<string, long>
    {
        /// <summary>
        /// If the supplied string is already there increment the count by how many times string is in 
        /// the parameter otherwise add the string (and its count)
        /// </summary>
        /// <param name="lscIn"></param>
        public void IncludeOrAdd(ListStringCount lscIn)
        {
            long val;

            // Keys use the dictionary's default ordinal, case-sensitive comparer, so "Site" and
            // "site" are counted separately. A null identifier throws.
            if (this.TryGetValue(lscIn.Identifier, out val))
            {
                string id = lscIn.Identifier;
                this[id] = this[id] + lscIn.Count;
            }
            else
                this.Add(lscIn.Identifier, lscIn.Count);
        }


        /// <summary>
        /// If the supplied string is in the hashtable decrement the count by how many times string is in 
        /// the parameter. 
        /// If that count is less than or equal to 0 remove the string
        /// </summary>
        /// <param name="lscIn"></param>
        public void RemoveOrSubtract(ListStringCount lscIn)
        {
            long val;

            // Missing strings are ignored, and a count reduced to zero or less removes the key.
            if (this.TryGetValue(lscIn.Identifier, out val))
            {
                string id = lscIn.Identifier;
                this[id] = this[id] - lscIn.Count;

                if (this[lscIn.Identifier] <= 0)
                    this.Remove(lscIn.Identifier);
            }
        }
    }
}
