using System;
using System.Collections.Generic;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// List to store how many times certain long integer identifiers (e.g. site ids) appear in the data
    /// </summary>
    public class ListLongCountCollection : List<ListLongCount>
    {
        public ListLongCountCollection() : base() { }

        /// <summary>
        /// Make a normal list from a hashtable containing number of times each identifier appears
        /// </summary>
        /// <param name="htlc">Hashtable of number of times each identifier appears</param>
        public ListLongCountCollection(HashtableLongCount htlc)
            : base()
        {            
            // The dictionary's enumeration order is not defined; Sort gives ascending identifier
            // order through CompareTo.
            foreach (KeyValuePair<long, long> kvp in htlc)
            {
                this.Add(new ListLongCount(kvp.Key, kvp.Value));
            }
            this.Sort();
        }


        /// <summary>
        /// An empty list totals 0. The long sum is unchecked by default and wraps if it passes
        /// long.MaxValue.
        /// </summary>
        public long TotalCount()
        {
            long total = 0;

            foreach (ListLongCount llc in this)
            {
                total = total + llc.Count;
            }

            return (total);
        }

    }


    /// <summary>
    /// Class to store a long integer and a count of how many times that number appears
    /// </summary>
    public class ListLongCount : IComparable
    {
        /// <summary>
        /// Create a ListLongCount object and populate its members
        /// </summary>
        /// <param name="IdentifierNew"></param>
        /// <param name="CountNew"></param>
        public ListLongCount(long IdentifierNew, long CountNew)
        {
            identifier = IdentifierNew;
            count = CountNew;
        }

        /// <summary>
        /// Both fields are value types, so this shallow copy is fully independent.
        /// </summary>
        public ListLongCount Clone()
        {
            return ((ListLongCount)this.MemberwiseClone());
        }


        public long Identifier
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
        /// Identity is the identifier alone; Count plays no part in hashing, equality or ordering.
        /// </summary>
        public override int GetHashCode()
        {
            return identifier.GetHashCode();
        }

        /// <summary>
        /// A null or non-ListLongCount argument throws from the cast.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((ListLongCount)obj).identifier == this.identifier;
        }


        public int CompareTo(Object obj)
        {
            return this.identifier.CompareTo(((ListLongCount)obj).identifier);
        }
        #endregion

        private long identifier;										// which number occurs
        private long count;														// how many times occurs
    }


    /// <summary>
    /// Hashtable of numbers that record how many times that number occurs
    /// </summary>
    public class HashtableLongCount : Dictionary<long, long>
    {
        /// <summary>
        /// If the supplied number is already there increment the count by how many times number is in 
        /// the parameter otherwise add the number (and its count)
        /// </summary>
        /// <param name="llcIn"></param>
        public void IncludeOrAdd(ListLongCount llcIn)
        {
            long val;

            // Adds to an existing count, e.g. 10 stored and 4 supplied leaves 14. Otherwise it
            // inserts the supplied count as is, even if zero or negative.
            if (this.TryGetValue(llcIn.Identifier, out val))
            {
                long id = llcIn.Identifier;
                this[id] = this[id] + llcIn.Count;
            }
            else
                this.Add(llcIn.Identifier, llcIn.Count);
        }


        /// <summary>
        /// If the supplied number is in the hashtable decrement the count by how many times number is in 
        /// the parameter. 
        /// If that count is less than or equal to 0 remove the number
        /// </summary>
        /// <param name="llcIn"></param>
        public void RemoveOrSubtract(ListLongCount llcIn)
        {
            long val;

            // Absent identifiers are left alone. A result of zero or below deletes the key, e.g. 4
            // stored minus 4 supplied removes it.
            if (this.TryGetValue(llcIn.Identifier, out val))
            {
                long id = llcIn.Identifier;
                this[id] = this[id] - llcIn.Count;

                if (this[llcIn.Identifier] <= 0)
                    this.Remove(llcIn.Identifier);
            }
        }
    }
}
