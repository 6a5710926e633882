using System;
using System.Collections.Generic;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// List to store how many times certain double identifiers (e.g. site ids) appear in the data
    /// </summary>
    public class ListDoubleCountCollection : List<ListDoubleCount>
    {
        public ListDoubleCountCollection()
            : base() { }
        /// <summary>
        /// Make a normal list from a hashtable containing number of times each identifier appears
        /// </summary>
        /// <param name="htdc">Hashtable of number of times each identifier appears</param>
        public ListDoubleCountCollection(HashtableDoubleCount htdc)
            : base()
        {
            // Dictionary enumeration order is unspecified, so the Sort below is what gives
            // ascending identifier order.
            foreach (KeyValuePair<double, long> kvp in htdc)
            {
                this.Add(new ListDoubleCount(kvp.Key, kvp.Value));
            }
            this.Sort();
        }


        /// <summary>
        /// Sums every count, and an empty list gives 0. Addition is unchecked by default, so a sum
        /// past long.MaxValue wraps.
        /// </summary>
        public long TotalCount()
        {
            long total = 0;

            foreach (ListDoubleCount ldc in this)
            {
                total = total + ldc.Count;
            }

            return (total);
        }

    }


    /// <summary>
    /// Class to store a double number containing a count of how many times that number appears
    /// </summary>
    public class ListDoubleCount : IComparable
    {
        /// <summary>
        /// Create a ListDoubleCount object and populate its members
        /// </summary>
        /// <param name="IdentifierNew"></param>
        /// <param name="CountNew"></param>
        public ListDoubleCount(double IdentifierNew, long CountNew)
        {
            identifier = IdentifierNew;
            count = CountNew;
        }

        /// <summary>
        /// Shallow copy; both fields are value types, so the clone shares nothing with the
        /// original.
        /// </summary>
        public ListDoubleCount Clone()
        {
            return ((ListDoubleCount)this.MemberwiseClone());
        }


        public double Identifier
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
        /// Hashing and equality look only at the identifier, so entries that differ only in count
        /// are equal.
        /// </summary>
        public override int GetHashCode()
        {
            return identifier.GetHashCode();
        }

        /// <summary>
        /// Casts without a check, so a null or other-typed argument throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((ListDoubleCount)obj).identifier == this.identifier;
        }


        public int CompareTo(Object obj)
        {
            return this.identifier.CompareTo(((ListDoubleCount)obj).identifier);
        }
        #endregion

        private double identifier;										// which number occurs
        private long count;													// how many times occurs
    }


    /// <summary>
    /// Hashtable of numbers that record how many times that number occurs
    /// </summary>
    public class HashtableDoubleCount : Dictionary<double, long>
    {
        /// <summary>
        /// If the supplied number is already there increment the count by how many times number is in 
        /// the parameter otherwise add the number (and its count)
        /// </summary>
        /// <param name="ldcIn"></param>
        public void IncludeOrAdd(ListDoubleCount ldcIn)
        {
            long val;

            // For an existing identifier the supplied count is added, e.g. stored 3 plus supplied
            // 2 gives 5.
            if (this.TryGetValue(ldcIn.Identifier, out val))
            {
                double id = ldcIn.Identifier;
                this[id] = this[id] + ldcIn.Count;
            }
            else
                this.Add(ldcIn.Identifier, ldcIn.Count);
        }


        /// <summary>
        /// If the supplied number is in the hashtable decrement the count by how many times number is in 
        /// the parameter. 
        /// If that count is less than or equal to 0 remove the number
        /// </summary>
        /// <param name="ldcIn"></param>
        public void RemoveOrSubtract(ListDoubleCount ldcIn)
        {
            long val;

            // Unknown identifiers are ignored. Stored 5 minus supplied 7 gives -2, which removes
            // the entry instead of keeping a negative count.
            if (this.TryGetValue(ldcIn.Identifier, out val))
            {
                double id = ldcIn.Identifier;
                this[id] = this[id] - ldcIn.Count;

                if (this[ldcIn.Identifier] <= 0)
                    this.Remove(ldcIn.Identifier);
            }
        }
    }
}
