/*
 * Pairs a string key with attached text and keeps such pairs in a keyed collection that is looked
 * up by that key. Equality, hashing and ordering look only at Identifier, so two pairs with the
 * same Identifier but different Attached text count as equal. A repeated key updates the stored
 * pair in place instead of adding a second entry.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Class to store a string along with attached information (also a string)
    /// </summary>
    public class ListStringString : IComparable
    {
        public string Identifier;
        public string Attached;

        public ListStringString(string IdentifierNew, string AttachedNew)
        {
            Identifier = IdentifierNew;
            Attached = AttachedNew;
        }

        /// <summary>
        /// MemberwiseClone copies both string references, and because strings are immutable the
        /// copy's fields can be reassigned without touching the original.
        /// </summary>
        public ListStringString Clone()
        {
            return ((ListStringString)this.MemberwiseClone());
        }

        
        #region IComparable Members

        public override int GetHashCode()
        {
            return Identifier.GetHashCode();
        }

        /// <summary>
        /// Only Identifier is compared and Attached is ignored, which keeps Equals consistent with
        /// GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((ListStringString)obj).Identifier == this.Identifier;
        }


        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive, so Sort follows the current culture's
        /// rules rather than ordinal order.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return this.Identifier.CompareTo(((ListStringString)obj).Identifier);
        }
        #endregion
    }


    /// <summary>
    /// A collection of strings and attached strings that can be accessed by index or by key value
    /// Stored as KeyedCollection<string, ListStringString>
    /// </summary>
    public class KeyedListStringString : KeyedCollection<string, ListStringString>
    {
        protected override string GetKeyForItem(ListStringString lss)
        {
            return lss.Identifier;
        }

       
        /// <summary>
        /// Returns true when a new pair was added and false when an existing pair's Attached text
        /// was overwritten. In the overwrite case the stored object is kept and lssIn is not
        /// stored, e.g. adding ("a","x") then ("a","y") returns true, then false, and
        /// GetAttached("a") gives "y".
        /// </summary>
        public bool ReplaceOrAdd(ListStringString lssIn)
        {
            if (this.Contains(lssIn.Identifier))
            {
                this[lssIn.Identifier].Attached = lssIn.Attached;

                return (false);
            }
            else
            {
                this.Add(lssIn);

                return (true);
            }
        }
       

        /// <summary>
        /// Returns null both when the key is absent and when the stored Attached is itself null.
        /// </summary>
        public string GetAttached(string IdentifierToGet)

        {
            if (this.Contains(IdentifierToGet) == true)
                return (this[IdentifierToGet].Attached);

            return (null);
        }
    }
}
