using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Filter settings for choosing entries from a project, and how the result combines with the
    /// current selection. The name and text checks run only when their search type is Simple or
    /// Regular, and both read the prepared Regex fields rather than the raw strings.
    /// </summary>
    public class EntrySelectionCriteria
    {
        // Name criteria.
        public SearchTypes stName;
        public String sName;
        public Regex regexName;

        // Entry types criteria.
        public Boolean EntryTypesAll;
        public Boolean EntryTypesQuestions;
        public Boolean EntryTypesFilters;
        public Boolean EntryTypesFiltersHold;
        public Boolean EntryTypesFiltersOther;
        public Boolean EntryTypesVariables;
        public Boolean EntryTypesOther;

        // Response types criteria - 1+ but using show all switch to show all that don't have responses, like filters.
        public Boolean ResponseTypesAll;
        public Boolean ResponseTypesSingle;
        public Boolean ResponseTypesMulti;
        public Boolean ResponseTypesInteger;
        public Boolean ResponseTypesFloat;
        public Boolean ResponseTypesDate;
        public Boolean ResponseTypesTime;
        public Boolean ResponseTypesCharacter;
        public Boolean ResponseTypesVerbatim;
        public Boolean ResponseTypesInterviewer;

        // Reference name criteria.
        public EntryReferenceTypes ertRefName;
        public String sRefName;
        // Reference name should be: none, indirect, direct.

        // Text criteria.
        public SearchTypes stText;
        public String sText;
        public Regex regexText;
        public Boolean TextEntry;
        public Boolean TextInstructions;
        public Boolean TextResponse;
        public Boolean TextBase;

        // Result criteria.
        public EntrySelectActions esa;


        /// <summary>
        /// Defaults select everything: every entry and response type and all four text sources. The
        /// Only action makes the matches replace the selection.
        /// </summary>
        public EntrySelectionCriteria()
        {
            this.EntryTypesAll = true;
            this.ResponseTypesAll = true;
            this.TextEntry = true;
            this.TextInstructions = true;
            this.TextResponse = true;
            this.TextBase = true;
            this.esa = EntrySelectActions.Only;
        }

        // Main entry point.
        public Int32 ChangeSelectedList(ProjectDetailsPortable Pdp)
        {
            Int32 itemNeeded;
            // itemNeeded is the count of matching entries, not the size of the new selection, so
            // with Add, Deselect or AllBut the two can differ.
            EntryCollection ec = this.GetSelectedList(Pdp, out itemNeeded);

            // Make the new collection.
            Pdp.EntryListInfoSelected = new EntryListInfoCollection(ec);

            // Return the number selected.
            return itemNeeded;
        }

        /// <summary>
        /// Add and Deselect start from the current selection so its order survives, while Only and
        /// AllBut start empty. wantedTotal is always the number of matches, whatever the action.
        /// </summary>
        public EntryCollection GetSelectedList(ProjectDetailsPortable Pdp, out Int32 wantedTotal)
        {
            wantedTotal = 0;
            EntryCollection ecSelected = new EntryCollection();

            // If we're adding, put the current selection back into the selected list. Done like this to preserve precise ordering of selected entries!
            if ( this.esa == EntrySelectActions.Add || this.esa == EntrySelectActions.Deselect)
            {
                // A null selection is treated as an empty one.
                if (Pdp.EntryListInfoSelected != null)
                {
                    foreach (EntryListInfo ei in Pdp.EntryListInfoSelected)
                    {
                        ecSelected.Add(ei.EntryGet);
                    }
                }
            }


            // ----------------------------------------------------
            // Obtain the required references first.
            // ----------------------------------------------------

            // Obtain the entries that need the given name.
            EntryCollection ecHasReference = new EntryCollection();
            if (this.ertRefName != EntryReferenceTypes.None)
            {
                // See if the actual entry exists.
                Int32 itemRef = Pdp.Entries.EntryFindEntryBase1(this.sRefName, 0);
                // When the name is not found, ecHasReference stays empty and the reference check
                // below rejects every entry.
                if (itemRef > 0)
                {
                    Entry entRef = Pdp.Entries[itemRef - 1];

                    // Get the entries that directly or indirectly need the reference.
                    if (this.ertRefName == EntryReferenceTypes.NeededForDirect || this.ertRefName == EntryReferenceTypes.NeededForIndirect)
                    {
                        // The flag chooses indirect dependants over direct ones.
                        ecHasReference = Pdp.Entries.GetDependantEntries(entRef, this.ertRefName == EntryReferenceTypes.NeededForIndirect);
                    }

                    // Get the entries that directly or indirectly refer to the required reference.
                    if (this.ertRefName == EntryReferenceTypes.RefersToDirect || this.ertRefName == EntryReferenceTypes.RefersToIndirect)
                    {
                        // Add the base.
                        ecHasReference.Add(entRef);

                        // Get the others.
                        foreach (Entry entTest in Pdp.Entries)
                        {
                            // Direct compare.
                            if (this.ertRefName == EntryReferenceTypes.RefersToDirect)
                            {
                                if (Pdp.Entries.DoesEntryReferToName(this.sRefName, entTest))
                                {
                                    ecHasReference.Add(entTest);
                                }
                            }
                            else if (this.ertRefName == EntryReferenceTypes.RefersToIndirect)
                            {
                                // See if this referers to any queries/vars which already have a reference.
                                Boolean blnFound = false;
                                // ecHasReference grows during this loop, so an entry is caught if
                                // it refers to the base or to any entry accepted earlier in
                                // Pdp.Entries. Only one pass is made, so a chain is followed only
                                // in list order.
                                for (int i = 0; i < ecHasReference.Count; i++)
                                {
                                    if (Pdp.Entries.DoesEntryReferToName(ecHasReference[i].Name, entTest))
                                    {
                                        blnFound = true;
                                        break;
                                    }
                                }

                                if (blnFound)
                                {
                                    ecHasReference.Add(entTest);
                                }
                            }
                        }
                    }
                }
            }


            // ----------------------------------------------------
            // Now compare properties to get a list of unordered required entries.
            // ----------------------------------------------------

            EntryCollection ecWanted = new EntryCollection();
            try
            {
                // Get the entries that match the given criteria.
                foreach (Entry entTest in Pdp.Entries)
                {
                    Boolean blnOk = true;

                    // Check the name fits the criteria.
                    if (this.stName == SearchTypes.Simple || this.stName == SearchTypes.Regular)
                    {
                        // A null regex lets every name through.
                        if (this.regexName != null)
                        {
                            // Once a name regex is set, an entry with no name fails.
                            blnOk = entTest.Name != null && this.regexName.IsMatch(entTest.Name);
                        }
                    }

                    // Check the entry type.
                    if (blnOk && !this.EntryTypesAll)
                    {
                        switch (entTest.EntryType)
                        {
                            case EntryTypes.Question: blnOk = this.EntryTypesQuestions; break;
                            // Filter entries are cast to FilterEntry. Hold filters have their own
                            // flag and all other filter kinds share EntryTypesFiltersOther.
                            case EntryTypes.Filter: if (((FilterEntry)entTest).FilterEntryType == FilterEntryTypes.Hold) { blnOk = this.EntryTypesFiltersHold; } else { blnOk = this.EntryTypesFiltersOther; } break;
                            case EntryTypes.Variable: blnOk = this.EntryTypesVariables; break;
                            default: blnOk = this.EntryTypesOther; break;
                        }
                    }


                    // Check the response type if show all entry types, which are questions and variables.
                    if (blnOk && (this.EntryTypesAll && !this.ResponseTypesAll))
                    {
                        // With all entry types allowed but response types narrowed, only questions
                        // and variables survive, since other entries have no response type to
                        // match.
                        blnOk = entTest.IsQuestionOrVariable;
                    }

                    // Check the response type.
                    if (blnOk && (!this.ResponseTypesAll))
                    {
                        // An AnswerType with no case here leaves blnOk unchanged.
                        switch (entTest.AnswerType)
                        {
                            case AnswerType.Single: blnOk = this.ResponseTypesSingle; break;
                            case AnswerType.Multi: blnOk = this.ResponseTypesMulti; break;
                            case AnswerType.Integer: blnOk = this.ResponseTypesInteger; break;
                            case AnswerType.Float: blnOk = this.ResponseTypesFloat; break;
                            case AnswerType.Date: blnOk = this.ResponseTypesDate; break;
                            case AnswerType.Time: blnOk = this.ResponseTypesTime; break;
                            case AnswerType.Character: blnOk = this.ResponseTypesCharacter; break;
                            case AnswerType.Verbatim: blnOk = this.ResponseTypesVerbatim; break;
                            // Entries with no answer type fall under the interviewer flag.
                            case AnswerType.None: blnOk = this.ResponseTypesInterviewer; break;
                        }
                    }

                    // Check the reference.
                    if (blnOk && this.ertRefName != EntryReferenceTypes.None)
                    {
                        blnOk = ecHasReference.Contains(entTest);
                    }

                    // Check the text fields fits the criteria.
                    Boolean blnGotText = false;
                    if (blnOk)
                    {
                        // With any other search type the text check is skipped and blnOk stands as
                        // it is.
                        if (this.stText == SearchTypes.Simple || this.stText == SearchTypes.Regular)
                        {
                            if (this.regexText != null)
                            {
                                // Entry text.
                                if (this.TextEntry && entTest.Text != null && this.regexText.IsMatch(entTest.Text)) { blnGotText = true; }

                                // Instructions.
                                if (this.TextInstructions && entTest.EntryType == EntryTypes.Question && ((QuestionEntry)entTest).Instruct != null && ((QuestionEntry)entTest).Instruct.Text != null && this.regexText.IsMatch(((QuestionEntry)entTest).Instruct.Text)) { blnGotText = true; }


                                // Base text and responses exist only on questions and variables,
                                // hence the QueVarEntry cast.
                                if (entTest.IsQuestionOrVariable)
                                {
                                    QueVarEntry qv = (QueVarEntry)entTest;

                                    // Base text.
                                    if (this.TextBase)
                                    {
                                        if (qv.FiltersApplied != null && qv.FiltersApplied.BaseText != null && this.regexText.IsMatch(qv.FiltersApplied.BaseText)) { blnGotText = true; }
                                    }

                                    // See if any responses match.
                                    if (this.TextResponse)
                                    {
                                        if (qv.HasOnePlusResponses)
                                        {
                                            foreach (Response rs in qv.ResponseList)
                                            {
                                                if (rs.Text != null && this.regexText.IsMatch(rs.Text))
                                                {
                                                    blnGotText = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
 
                            // Any one matching source is enough. With a null regexText nothing
                            // sets blnGotText, so a text search then rejects every entry, unlike a
                            // null name regex.
                            blnOk = blnGotText;
                        }
                    }
                    

                    // If matched add them to our list.
                    if (blnOk)
                    {
                        // First get them in a list so we have no duplicates and get a total of entries that actually match.
                        Boolean blnFound = false;
                        foreach (Entry entTest2 in ecWanted)
                        {
                            if (entTest == entTest2) { blnFound = true; break; }     // Uses reference comparison, so if instances are same then fine. Could also use entTest.Position.
                        }
                        if (!blnFound)
                        {
                            ecWanted.Add(entTest);
                        }
                    }
                }

                // So now we have a list of entries that represent the matching entries.
                wantedTotal = ecWanted.Count;

                // Either add them to the selected list, deselect entries from it or only the matched.
                if (this.esa == EntrySelectActions.Add)
                {
                    // Add all to the selected list.
                    foreach (Entry ent in ecWanted)
                    {
                        // Existing entries keep their place and new matches are appended in
                        // Pdp.Entries order.
                        if (!ecSelected.Contains(ent))      // Only if not already in the list.
                        {
                            ecSelected.Add(ent);
                        }
                    }
                }
                else if (this.esa == EntrySelectActions.Deselect)
                {
                    // Remove all from the selected list.
                    foreach (Entry ent in ecWanted)
                    {
                        if (ecSelected.Contains(ent))       // Only if in the list!
                        {
                            ecSelected.Remove(ent);
                        }
                    }
                }
                else if (this.esa == EntrySelectActions.AllBut)
                {
                    // Add all those not found!
                    foreach (Entry ent in Pdp.Entries)
                    {
                        // ecSelected is empty here, so the result is every unmatched entry in
                        // Pdp.Entries order and the current selection is dropped.
                        if (!ecWanted.Contains(ent))       // Only if not already in the list.
                        {
                            ecSelected.Add(ent);
                        }
                    }
                }
                else
                {
                    // Use the wanted list as the new selected list.
                    foreach (Entry ent in ecWanted)
                    {
                        // The new selection is the matches in Pdp.Entries order.
                        ecSelected.Add(ent);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return ecSelected;
        }
    }
}
