using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Collection for ListStringInts
    /// </summary>
    public class ListStringIntsCollection : List<ListStringInts>
    {
        public ListStringIntsCollection() : base() { }

        /// <summary>
        /// Make a normal list from a KeyedListStringInts
        /// </summary>
        /// <param name="klsi">KeyedListStringInts to convert to a list</param>
        /// <param name="SortMixed">true to sort in mixed text and number ordering</param>
        public ListStringIntsCollection(KeyedListStringInts klsi, bool SortMixed)
            : base()
        {
            // Adds the same ListStringInts objects, not copies, so their Ints collections are
            // shared with klsi.
            foreach (ListStringInts lsi in klsi)
            {
                this.Add(lsi);
            }

            if (SortMixed)
                this.SortMixed();
            else
                this.Sort();
        }


        public void SortMixed()
        {
            this.Sort(new ListStringIntsSortMixed());
        }

        private class ListStringIntsSortMixed : IComparer<ListStringInts>
        {
            public int Compare(ListStringInts objA, ListStringInts objB)
            {
                return (StringMixed.DoCompare(objA.Identifier, objB.Identifier));
            }
        }


        /// <summary>
        /// Flattens in list order and keeps duplicates; an empty list gives an empty collection.
        /// </summary>
        public Collection<int> GetInts()
        {
            Collection<int> ic = new Collection<int>();

            foreach (ListStringInts lsi in this)
                foreach (int i in lsi.Ints)
                    ic.Add(i);

            return (ic);
        }

    }


    /// <summary>
    /// Class to store a string together with a collection of integers
    /// </summary>
    public class ListStringInts : IComparable
    {
        /// <summary>
        /// Create a ListStringInts object with identifier and one integer
        /// </summary>
        /// <param name="IdentifierNew"></param>
        /// <param name="iNew"></param>
        public ListStringInts(string IdentifierNew, int iNew)
        {
            identifier = IdentifierNew;
            ic = new Collection<int> {iNew};
        }


        /// <summary>
        /// Changing Identifier after the item is in a KeyedListStringInts leaves it stored under
        /// the old key.
        /// </summary>
        public string Identifier
        {
            get { return (identifier); }
            set { identifier = value; }
        }

        public Collection<int> Ints
        {
            get { return (ic); }
            set { ic = value; }
        }


        #region IComparable Members

        /// <summary>
        /// A null identifier makes hashing throw. Equality and ordering use only the identifier,
        /// never Ints.
        /// </summary>
        public override int GetHashCode()
        {
            return identifier.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return ((ListStringInts)obj).identifier == this.identifier;
        }


        /// <summary>
        /// This is a culture-sensitive string comparison, while Equals is ordinal.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return this.identifier.CompareTo(((ListStringInts)obj).identifier);
        }
        #endregion

        private string identifier;						// first part of pair
        private Collection<int> ic;						// second part of pair
    }


    /// <summary>
    /// A collection of strings and collections of integers that can be accessed by index or by key value
    /// Stored as KeyedCollection<string, ListStringInts>
    /// </summary>
    public class KeyedListStringInts : KeyedCollection<string, ListStringInts>
    {
        protected override string GetKeyForItem(ListStringInts lsi)
        {
            return lsi.Identifier;
        }


        public void IncludeOrAdd(ListStringInts lsiIn)
        {
            // Keys are unique here. A repeated identifier merges its integers into the stored
            // entry instead of calling Add, which would throw on a duplicate key.
            if (this.Contains(lsiIn.Identifier))
            {
                ListStringInts lsiPrev = this[lsiIn.Identifier];

                // Duplicates are appended, not filtered, and lsiIn itself is not stored.
                foreach (int iAdd in lsiIn.Ints)
                    lsiPrev.Ints.Add(iAdd);
            }
            else
                this.Add(lsiIn);

        }
    }
}
