/*
 * Holds the ordered list of entries (questions, variables, filters and others) and finds them by
 * name using 1-based positions, with 0 meaning not found. Lookups use a cache from upper-cased
 * name to position, and each lookup checks that cache and repairs it when it is out of date. A
 * lookup can take a last-known position as a hint, and the filter placement and base-filter
 * methods store each result back into those hints. Building on lookup, the class places new
 * questions after runs of filters, moves a filter below the entries its tests name, and collects
 * entries linked by name references in tests, texts, routing, base filters and arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    public class EntryCollection : List<Entry>
    {
        /// <summary>
        /// Maps an upper-cased entry name to its 1-based position. Entries can go out of date when
        /// the list changes, so every cache hit is checked against the list before use.
        /// </summary>
        private readonly Dictionary<string, int> dictBase1;

        #region Construction
        public EntryCollection()
            : base()
        {
            dictBase1 = new Dictionary<string, int>();
        }

        #endregion

        #region Clone
        /// <summary>
        /// Clones each entry into a new collection whose name cache starts empty. Lookups on the
        /// copy fall back to a linear scan and refill the cache as they go.
        /// </summary>
        public EntryCollection Clone()
        {
            EntryCollection ec = new EntryCollection();

            foreach (Entry e in this)
            {
                ec.Add(e.Clone());
            }

            return ec;
        }
        #endregion

        #region Scan Entries
        /// <summary>
        /// Rebuilds the cache from scratch in the current order, which brings it back in line after
        /// inserts, removals or reordering.
        /// </summary>
        public void AddAllToDict()
        {
            // use this or this.AddToDict(entry, indexBase1) after add to collection
            dictBase1.Clear();
            for (int i = 0; i < this.Count; i++)
            {
                AddToDict(this[i], i + 1);
            }
        }
        /// <summary>
        /// Skips null entries, Program entries and blank names. The first position stored for a
        /// name is kept, so a later entry with the same name never replaces it.
        /// </summary>
        public void AddToDict(Entry entry, int indexBase1)
        {
            if (entry == null)
                return;
            if (entry.EntryType == EntryTypes.Program)
                return;
            if (string.IsNullOrWhiteSpace(entry.Name))
                return;
            string upper = entry.Name.ToUpper();
            int value;
            if (dictBase1.TryGetValue(upper, out value))
                return;
            dictBase1.Add(upper, indexBase1);
        }
        #endregion

        #region Get Entry & Index
        /// <summary>
        /// Returns null instead of throwing when the name is not found.
        /// </summary>
        public Entry GetEntry(string nameToFind)
        {
            int i = EntryFindEntryBase1(nameToFind, 0);
            if (i <= 0)
                return null;
            return this[i - 1];
        }

        public Entry GetEntry(string nameToFind, int lastKnownBase1)
        {
            int i = EntryFindEntryBase1(nameToFind, lastKnownBase1);
            if (i <= 0)
                return null;
            return this[i - 1];
        }

        public int EntryFindEntryBase1(string nameToFind)
        {
            return EntryFindEntryBase1(nameToFind, 0);
        }

        /// <summary>
        /// Tries three sources in order: the hint position, then the cache, then a full scan from
        /// the top, always comparing names ignoring case in the current culture. A cached position
        /// whose entry no longer has that name is removed, and a scan hit is cached unless the
        /// entry is a Program entry. If nothing matches and the name ends in % plus a letter, it is
        /// retried with _ plus that letter and the result is not cached; for example Q4%b is
        /// retried as Q4_b. A null or empty name returns 0, and any exception is rethrown as an
        /// ArgumentException.
        /// </summary>
        public int EntryFindEntryBase1(string nameToFind, int lastKnownBase1)
        {
            try
            {
                if (string.IsNullOrEmpty(nameToFind))
                    return 0;
                // A hint of 0 or above Count is ignored and the lookup goes on to the cache.
                if (lastKnownBase1 > 0 && lastKnownBase1 <= this.Count &&
                    string.Compare(this[lastKnownBase1 - 1].Name, nameToFind, StringComparison.CurrentCultureIgnoreCase) == 0)
                    return lastKnownBase1;

                string upper = nameToFind.ToUpper();

                int value;
                if (dictBase1.TryGetValue(upper, out value))
                {
                    if (value > 0 && value <= this.Count &&
                        string.Compare(this[value - 1].Name, nameToFind, StringComparison.CurrentCultureIgnoreCase) == 0)
                        return value;
                    // Removes the out-of-date key before the scan, so the Add below cannot fail on
                    // a duplicate key.
                    dictBase1.Remove(upper);
                }

                for (int i = 0; i < this.Count; i++)
                {
                    if (string.Compare(this[i].Name, nameToFind, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        if (this[i].EntryType != EntryTypes.Program)
                            dictBase1.Add(upper, i + 1);
                        return i + 1;
                    }
                }

                // try to fix _number vs %number
                int len = nameToFind.Length;
                if (len > 2 &&
                    char.IsLetter(nameToFind[len - 1]) && nameToFind[len - 2] == '%')
                {
                    string trimName = nameToFind.Substring(0, len - 2) + '_' + nameToFind[len - 1];
                    for (int i = 0; i < this.Count; i++)
                    {
                        if (string.Compare(this[i].Name, trimName, StringComparison.CurrentCultureIgnoreCase) == 0)
                            return i + 1;
                    }
                }
            }
            catch
            {
                throw new ArgumentException(AllTexts.ERR_Program_Fail + " - EntryFindEntryBase1");
            }
            return 0;
        }

        #endregion

        #region Is Used & Type
        /// <summary>
        /// Scans every entry, including Program entries, comparing names ignoring case; any
        /// exception gives false.
        /// </summary>
        public bool IsNameUsed(string nameToFind)
        {
            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (string.Compare(this[i].Name, nameToFind, StringComparison.CurrentCultureIgnoreCase) == 0)
                        return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Returns true as soon as one entry has a Verbatim answer type.
        /// </summary>
        public bool HasVerbatimEntries()
        {
            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].AnswerType == AnswerType.Verbatim)
                        return true;
                }
            }
            catch { }
            return false;
        }
        #endregion

        #region Add Question - find where to put
        /// <summary>
        /// Clamps the suggestion to the range 1 to Count+1, then skips any filters found there. It
        /// returns the position of the first non-filter entry, or Count+1 if none is left. For
        /// example, with five entries where positions 3 and 4 are filters, a suggestion of 3
        /// returns 5.
        /// </summary>
        public int WhereToPutQuestionBase1(int suggestedBase1)
        {
            int iShow = suggestedBase1 - 1;
            if (iShow > Count)
                iShow = Count;
            if (iShow < 0)
                iShow = 0;

            for (int i = iShow; i < Count; i++)
            {
                if (this[i].EntryType != EntryTypes.Filter)
                    return i + 1;
            }
            return Count + 1;
        }
        #endregion

        #region Move Filter Within Collection if affecting other entries

        #region Entry Position (Filter) - must be after other dependant entries
        /// <summary>
        /// Works out where a filter belongs, moves it there and returns its new 1-based position,
        /// or 0 when the filter is not in the list. The search starts one past the furthest entry
        /// named by any of its tests, at least at 1. It then walks down over neighbouring filters
        /// until it meets a non-filter, the filter itself, or a filter that should come after this
        /// one. Lookups here also refresh the LastBase1 hints stored in the tests.
        /// </summary>
        public int EntryPositionFilterBase1(FilterEntry feToMove)
        {
            int iPosBase1FT = IndexOf(feToMove) + 1;
            if (iPosBase1FT <= 0)
                return 0;

            DefTestEntry dteThis = null;    // if any criteria
            int iHere = 1;                  // at least after first entry as there must be a question above.
            // search up from entry
            //because dependancy cannot go down

            if (feToMove.dtc != null)
            {
                foreach (DefTest dt in feToMove.dtc)
                {
                    if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                    {
                        // Entry-referring tests are cast to DefTestEntry; compare tests are also
                        // cast to DefTestValueCompare, and their second entry name can raise the
                        // start position as well.
                        DefTestEntry dte = (DefTestEntry)dt;
                        dte.LastBase1 = this.EntryFindEntryBase1(dte.EntryName, dte.LastBase1);
                        // A test naming the entry at position 6 makes 7 the earliest allowed
                        // position. A name that is not found resolves to 0 and leaves the start
                        // unchanged.
                        if (dte.LastBase1 + 1 > iHere)
                            iHere = dte.LastBase1 + 1;
                    }
                    if (dt.TestRefersToEntryCompare)
                    {
                        DefTestValueCompare dtvc = (DefTestValueCompare)dt;
                        dtvc.CompareLastBase1 = this.EntryFindEntryBase1(dtvc.CompareEntryName, dtvc.CompareLastBase1);
                        if (dtvc.CompareLastBase1 + 1 > iHere)
                            iHere = dtvc.CompareLastBase1 + 1;
                    }
                }
                // The first test that names an entry is the key used to order this filter among
                // the neighbouring filters.
                dteThis = feToMove.dtc.GetFirstWithEntry();
            }

            bool bMoveToHere = false;
            for (int i = iHere; i <= Count; i++)
            {
                // Reaching the filter's own position means nothing before it must stay ahead, so
                // the filter stays where it is.
                if (i == iPosBase1FT)
                {
                    bMoveToHere = true;
                    break;
                }
                Entry eNow = this[i - 1];
                if (eNow.EntryType != EntryTypes.Filter)
                    break;      // not a filter found

                FilterEntry fe = (FilterEntry)eNow;
                // look for criteria

                DefTestEntry dteNow = null;
                if (fe.dtc != null)
                {
                    dteNow = fe.dtc.GetFirstWithEntry();
                }

                // A filter with no entry tests goes before any filter that has them.
                if (dteThis == null && dteNow != null)
                    break;  // this does not depend on anything, other filter does

                if (dteNow == null)
                {
                    // no dependancy, just move on
                    iHere = i + 1;
                }
                else
                {
                    dteNow.LastBase1 = this.EntryFindEntryBase1(dteNow.EntryName, dteNow.LastBase1);

                    // A negative DoCompare result means this filter should come before the other
                    // one, so the walk stops there.
                    if (DefTest.DoCompare(dteThis, dteNow) < 0)
                        break;
                    iHere = i + 1;
                }
            }

            if (bMoveToHere)
                iHere = iPosBase1FT;

            if (iHere != iPosBase1FT)
            {
                // Removing the filter first shifts everything below it up by one, so a target
                // below its current place is reduced by one. For example, moving from position 2
                // to before the entry at 6 inserts it at position 5.
                if (iHere > iPosBase1FT)
                    iHere = iHere - 1;

                Remove(feToMove);
                Insert(iHere - 1, feToMove);
            }
            return iHere;
        }
        #endregion

        #region Get Dependants
        /// <summary>
        /// Starts from the given entries and walks this list from the last entry to the first. It
        /// adds each entry whose name is referred to by anything already gathered, so chains of
        /// references pointing upward are followed in a single pass.
        /// </summary>
        public EntryCollection GetDependantEntries(EntryCollection ecTo)
        {
            // dependants of selection are first
            EntryCollection ecNew = new EntryCollection();
            foreach (Entry e in ecTo)
                ecNew.Add(e);

            for (int i = this.Count - 1; i >= 0; i--)
            {
                foreach (Entry e in ecNew)
                {
                    if (DoesEntryReferToName(this[i].Name, e))
                    {
                        ecNew.Add(this[i]);
                        // The break is needed because ecNew has just been added to while it is
                        // being enumerated, and continuing the foreach would throw.
                        break;
                    }
                }
            }
            return ecNew;
        }
        #endregion

        #region Get Dependants - One Pass
        /// <summary>
        /// Collects the entries whose names entryTo refers to, scanning from last to first. With
        /// Indirect set, it also follows references from entries already collected, like the
        /// list-based overload. entryTo is the first item in the result.
        /// </summary>
        public EntryCollection GetDependantEntries(Entry entryTo, bool Indirect)
        {
            EntryCollection ecNew = new EntryCollection();
            ecNew.Add(entryTo);

            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (DoesEntryReferToName(this[i].Name, entryTo))
                    ecNew.Add(this[i]);
                else if (Indirect)
                {
                    foreach (Entry e in ecNew)
                    {
                        if (DoesEntryReferToName(this[i].Name, e))
                        {
                            ecNew.Add(this[i]);
                            break;
                        }
                    }
                }
            }
            return ecNew;
        }
        #endregion

        #region Does Name refer to entry
        /// <summary>
        /// Reports whether entryFrom names Name, ignoring case, anywhere it can hold a reference.
        /// For filters, these places are the entry and compare-entry names in its tests and
        /// carry-forwards in its text. For questions, they are the code-to entry, the preselect
        /// source, base filters, text, instruction, routing to a question, and each response's
        /// text, routing and base filter. For variables, they are base filters, text, entry-based
        /// arithmetic terms, and each response's text and tests. Other entry types and any
        /// exception give false.
        /// </summary>
        public bool DoesEntryReferToName(string Name, Entry entryFrom)
        {
            try
            {
                switch (entryFrom.EntryType)
                {
                    case EntryTypes.Filter:
                        {   // dtc of DefTestEntry
                            FilterEntry fe = (FilterEntry)entryFrom;
                            if (fe.dtc != null)
                            {
                                foreach (DefTest dt in fe.dtc)
                                {
                                    if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                                    {
                                        if (string.Compare(((DefTestEntry)dt).EntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                            return true;
                                    }
                                    if (dt.TestRefersToEntryCompare)
                                    {
                                        if (string.Compare(((DefTestValueCompare)dt).CompareEntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                            return true;
                                    }
                                }
                            }
                            // carry forward in statement text
                            if (this.DoesTextReferToName(Name, fe.Text))
                                return true;
                        }
                        break;
                    case EntryTypes.Question:
                        {
                            QuestionEntry qe = (QuestionEntry)entryFrom;
                            if (string.Compare(qe.strCodeToEntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                return true;
                            if (qe.EntryPreSelect != null && qe.EntryPreSelect.RefersToEntry &&
                                string.Compare(qe.EntryPreSelect.SelectFromEntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                return true;
                            if (qe.HasFiltersApplied)
                            {
                                foreach (BaseFilter bf in qe.FiltersApplied.BaseList)
                                {
                                    if (string.Compare(bf.BaseName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                        return true;
                                }
                            }
                            if (this.DoesTextReferToName(Name, qe.Text))
                                return true;
                            if (qe.Instruct != null && this.DoesTextReferToName(Name, qe.Instruct.Text))
                                return true;
                            if (qe.RoutingAfter != null && qe.RoutingAfter.RoutingType == RoutingTypes.Question &&
                                string.Compare(qe.RoutingAfter.RoutingText, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                return true;
                            if (qe.HasResponseFromList && qe.ResponseList != null)
                            {
                                for (int i = 1; i <= qe.ResponseList.Count; i++)
                                {
                                    QuestionResponse qr = (QuestionResponse)(qe.ResponseList[i - 1]);
                                    if (this.DoesTextReferToName(Name, qr.Text))
                                        return true;
                                    if (qr.RoutingAfter != null && qr.RoutingAfter.RoutingType == RoutingTypes.Question &&
                                        string.Compare(qr.RoutingAfter.RoutingText, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                        return true;
                                    if (qr.BaseFilter != null &&
                                        string.Compare(qr.BaseFilter.BaseName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                        return true;
                                }
                            }
                        }
                        break;
                    case EntryTypes.Variable:
                        {
                            VariableEntry ve = (VariableEntry)entryFrom;
                            if (ve.HasFiltersApplied)
                            {
                                foreach (BaseFilter bf in ve.FiltersApplied.BaseList)
                                {
                                    if (string.Compare(bf.BaseName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                        return true;
                                }
                            }
                            if (this.DoesTextReferToName(Name, ve.Text))
                                return true;
                            if (ve.HasResponseAsValue && ve.dac != null)
                            {
                                foreach (DefArith dar in ve.dac)
                                {
                                    // Only these three arithmetic kinds are cast to DefArithEntry
                                    // and checked by name.
                                    if (dar.ArithType == DefArithTypes.ValueEntry
                                        || dar.ArithType == DefArithTypes.FunctionCount
                                        || dar.ArithType == DefArithTypes.FunctionScore)
                                    {
                                        if (string.Compare(((DefArithEntry)dar).EntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                            return true;
                                    }
                                }
                            }
                            if (ve.HasResponseFromList && ve.ResponseList != null)
                            {
                                for (int i = 1; i <= ve.ResponseList.Count; i++)
                                {
                                    VariableResponse vr = (VariableResponse)(ve.ResponseList[i - 1]);
                                    if (this.DoesTextReferToName(Name, vr.Text))
                                        return true;
                                    if (vr.dtc != null)
                                    {
                                        foreach (DefTest dt in vr.dtc)
                                        {
                                            if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                                            {
                                                if (string.Compare(((DefTestEntry)dt).EntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                                    return true;
                                            }
                                            if (dt.TestRefersToEntryCompare)
                                            {
                                                if (string.Compare(((DefTestValueCompare)dt).CompareEntryName, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                                                    return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Runs the carry-forward pattern only when the text contains '['. Each match's carry group
        /// loses its first and last characters and is cut at the first space, so a group of [Q5 2]
        /// yields Q5, which is then compared with Name ignoring case. Any exception gives false.
        /// </summary>
        public bool DoesTextReferToName(string Name, string TextToScan)
        {
            try
            {
                if (TextToScan != null && TextToScan.IndexOf('[') >= 0)
                {
                    foreach (Match m in RegexStore.regexCarryForwardCheck.Matches(TextToScan))
                    {
                        string smatch = m.Result("${carry}");
                        string scheck = smatch.Substring(1, smatch.Length - 2);
                        int iStop = scheck.IndexOf(' ');
                        if (iStop >= 0)
                            scheck = scheck.Substring(0, iStop);
                        if (string.Compare(scheck, Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                            return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// An explicit BaseText wins. Otherwise each whole-entry or not-whole-entry filter whose
        /// entry is found and has text sets the result, so the last such filter decides, and
        /// not-whole-entry adds the Not text in front. Resolving the positions also updates the
        /// LastBase1 hints in fab.BaseList. If no filter is usable, the result is an empty string.
        /// </summary>
        public string BaseTextUse(FiltersAppliedBlock fab)
        {
            if (!string.IsNullOrEmpty(fab.BaseText))
                return fab.BaseText;

            string sUse = "";
            // see if it's this entry not yet set - then use, this is a copy so okay
            this.BaseSetAllBase1(fab.BaseList);
            foreach (BaseFilter bf in fab.BaseList)
            {
                if (bf.FilterType == FilterTypes.WholeEntry || bf.FilterType == FilterTypes.NotWholeEntry)
                {
                    if (bf.LastBase1 > 0)
                    {
                        Entry bfe = this[bf.LastBase1 - 1];
                        if (!string.IsNullOrWhiteSpace(bfe.Text))
                        {
                            if (bf.FilterType == FilterTypes.NotWholeEntry)
                                sUse = AllTexts.INF_Logic_Not + " " + bfe.Text;
                            else
                                sUse = bfe.Text;
                        }
                    }
                }
            }

            return sUse;
        }
        #endregion

        #region Tidy Filters - sort, must be on one specific entry only
        public void BasesTidy(FiltersAppliedBlock fab)
        { this.BasesTidy(fab.BaseList, false); }

        /// <summary>
        /// Refreshes each filter's position hint, then hands the tidying to the filter collection;
        /// the one-argument overload passes allowBoth as false.
        /// </summary>
        public void BasesTidy(BaseFilterCollection bfc, bool allowBoth)
        {
            this.BaseSetAllBase1(bfc);
            bfc.BasesTidy(allowBoth);
        }
        /// <summary>
        /// Only whole-entry and not-whole-entry filters are resolved here, and a name that is not
        /// found sets LastBase1 to 0.
        /// </summary>
        public void BaseSetAllBase1(BaseFilterCollection bfc)
        {
            foreach (BaseFilter bf in bfc)
                if (bf.FilterType == FilterTypes.WholeEntry || bf.FilterType == FilterTypes.NotWholeEntry)
                    bf.LastBase1 = this.EntryFindEntryBase1(bf.BaseName, bf.LastBase1);
        }
        #endregion

        #region Set Special Numbers - ranks, scores
        /// <summary>
        /// Asks each question entry to compute its special response numbers and skips other entry
        /// types. An exception ends the loop and is swallowed, so the later questions are left
        /// unprocessed.
        /// </summary>
        public void GetAllSpecialResponseNumbers()
        {
            try
            {
                for (int i = 0; i < Count; i++)
                {
                    QuestionEntry qe = this[i] as QuestionEntry;
                    if (qe != null)
                        qe.GetSpecialResponseNumbers();
                }
            }
            catch { }
        }
        #endregion

        #endregion
    }
}
