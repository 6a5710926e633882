/*
 * Records one change: which EntryParts item changed, the new value as an object, and the UTC time
 * of construction. All three are fixed once the object is built. The typed getters cast the stored
 * value, so AsString needs a string and AsInt needs a boxed int, or they throw
 * InvalidCastException; a null value gives null or 0.
 */
using System;

using System.Windows;
/* used by both mobile and windows */

namespace VeldaTro.Britenix.Portable.Library
    {
    public class UpdateDetails
        {
        private readonly EntryParts entryPart;
        private readonly object objectUpdated;
        private readonly DateTime dtStored;

        public UpdateDetails(EntryParts entryPartIn, object objectUpdatedIn)
            {
            entryPart = entryPartIn;
            objectUpdated = objectUpdatedIn;
            dtStored = DateTime.UtcNow;
            }

        public EntryParts EntryPart
            {
            get { return entryPart; }
            }

        public DateTime DateTimeStored
            {
            get { return dtStored; }
            }

        public string AsString
            {
            get
                {
                return objectUpdated == null ? null : (string)objectUpdated;
                }
            }

        public int AsInt
            {
            get
                {
                // Unboxing needs exactly an int, so a boxed long or short throws even when its
                // value would fit.
                return objectUpdated == null ? 0 : (int)objectUpdated;
                }
            }

        public object AsObject
            {
            get
                {
                return objectUpdated;
                }
            }
        }
    }
