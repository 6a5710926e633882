/*
 * Keeps a list of entries, each paired with a LastKnownBase1 number, so callers can work on a
 * chosen set of entries without changing the entries themselves. The list is built from an
 * EntryCollection or filled one entry at a time, copied with CloneList, and trimmed to entries
 * that have answers in the data. TestDefinitionDeleteReferences then strips from a test collection
 * every test that names any listed entry.
 */
using System;
using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library
    {
    public class EntryListInfoCollection : List<EntryListInfo>
        {
        public EntryListInfoCollection()
            {
            }

        /// <summary>
        /// Every entry gets LastKnownBase1 0, not its position in ecNew, so callers that need
        /// positions must use AddKnownBase1 instead.
        /// </summary>
        public EntryListInfoCollection(EntryCollection ecNew)
            {
            foreach (Entry ee in ecNew)
                {
                EntryListInfo eli = new EntryListInfo(0, ee);
                this.Add(eli);
                }
            }

        /// <summary>
        /// The wrappers are new but the Entry objects are shared, so a change made through one
        /// list's entry shows in the clone.
        /// </summary>
        public EntryListInfoCollection CloneList()
            {
            EntryListInfoCollection eliC = new EntryListInfoCollection();
            foreach (EntryListInfo eli in this)
                {
                eliC.AddKnownBase1(eli.LastKnownBase1, eli.EntryGet);
                }
            return eliC;
            }

        public void AddKnownBase1(int Base1New, Entry EntryNew)
            {
            EntryListInfo eli = new EntryListInfo(Base1New, EntryNew);
            Add(eli);
            }

        public void RemoveAllNonData()
            {
            try
                {
                // Walking backwards keeps the indexes still to be visited valid while items are
                // removed. If an exception is thrown part way, it is swallowed and the list is
                // left partly filtered.
                for (int j1 = this.Count - 1; j1 >= 0; j1--)
                    {
                    if (this[j1].EntryGet.HasAnswerInData == false)
                        this.Remove(this[j1]);
                    }
                }
            catch { }
            }

        public bool TestDefinitionDeleteReferences(DefTestCollection dtc)
            {
            // Each pass removes at most one test per entry, breaking out of the inner loop at once
            // so the changed collection is not enumerated again. The do-while repeats the full
            // pass while the last pass shrank dtc. For example, if two of five tests name entry
            // "Q1", the first pass drops the count to 4, the second pass drops it to 3, and the
            // third pass removes nothing and ends the loop.
            bool bRemoved = false;   /* return true to caller for outer loop retest */
            try
                {
                int iLimit;     /* because we are removing records from the definition list for entries */
                do
                    {
                    iLimit = dtc.Count;
                    foreach (EntryListInfo eli in this)
                        {
                        foreach (DefTest dt in dtc)
                            {
                            if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                                {
                                // Names are matched without regard to case.
                                if (string.Compare(eli.EntryGet.Name, ((DefTestEntry)dt).EntryName, true) == 0)
                                    {
                                    dtc.Remove(dt);
                                    bRemoved = true;
                                    break;      /* out of foreach */
                                    }
                                }
                            if (dt.TestRefersToEntryCompare)
                                {
                                if (string.Compare(eli.EntryGet.Name, ((DefTestValueCompare)dt).CompareEntryName, true) == 0)
                                    {
                                    dtc.Remove(dt);
                                    bRemoved = true;
                                    break;      /* out of foreach */
                                    }
                                }
                            }
                        }
                    }
                while (dtc.Count < iLimit);     /* because we remove records from the enumerable above */
                }
            catch { }

            // Any exception thrown during removal is swallowed, and whatever was removed before it
            // still counts.
            if (bRemoved)
                return true;
            else
                return false;
            }
        }           /* end of EntryListInfoCollection */

    public class EntryListInfo
        {
        public Entry EntryGet;          /* so this can not change */
        /// <summary>
        /// Stays 0 unless set by the two-argument constructor.
        /// </summary>
        public int LastKnownBase1 = 0;  /* not spotters as used when next entry may be removed */

        public EntryListInfo() { }

        public EntryListInfo(int entryBase1In, Entry entryIn)
            {
            EntryGet = entryIn;
            LastKnownBase1 = entryBase1In;
            }
        }
    }
