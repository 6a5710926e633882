/*
 * Checks every entry of a portable project's definitions and records each problem in an entry log
 * instead of throwing. CheckBuildDefsAll walks the entries and passes each one to
 * CheckBuildDefsEntry. For filter entries, CheckBuildDefsEntry runs the syntax, reference and tidy
 * checks on the definition collection. For variable entries, it checks the arithmetic definition
 * and each response's filter definition. A status is raised to AllOK only from the status the
 * preceding check left, and an exception marks the collection Faulty.
 */
using System;
using System.Windows.Forms;
using System.Text;
//=================================================
namespace VeldaTro.Britenix.Portable.Library
{
    public class CheckDefinitionsClass
    {
        /// <summary>
        /// Always returns true; callers learn about problems only through the faults added to
        /// elLog.
        /// </summary>
        public static Boolean CheckBuildDefsAll(EntryLog elLog, ProjectDetailsPortable pdpCheck)
        {
            try
            {
                // The counter is 1-based so that the logged position matches the entry's place in
                // the list, e.g. the third entry is logged as 3.
                for (Int32 i = 1; i <= pdpCheck.Entries.Count; i++) {
                    Entry entry = pdpCheck.Entries[i - 1];
                    // The per-entry try lets the remaining entries still be checked after one
                    // entry throws.
                    try {
                        CheckBuildDefsEntry(elLog, pdpCheck, i, entry);
                    }
                    catch (Exception ex)
                    {
                        elLog.AddFault(i, entry.Name, null, AllTexts.ERR_Entry_Syntax, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-entry work, such as a null pdpCheck or Entries,
                // which ends the whole loop.
                elLog.AddFault(null, AllTexts.ERR_Location_Check, ex);
            }
            return true;
        }
        //-----------------------------------------------------
        public static Boolean CheckBuildDefsEntry(EntryLog elLog, ProjectDetailsPortable pdpCheck,
             Int32 indexEntryBase1, Entry entryToCheck)
        {
            String strWhatToCheck;
            // Entry types other than Filter and Variable get no checks but still reach the usable
            // flag below.
            switch (entryToCheck.EntryType)
            {
                case EntryTypes.Filter:
                    FilterEntry fec = (FilterEntry)entryToCheck;
                    strWhatToCheck = fec.Name;
                    try {
                        CheckFilterClass.CheckBuildFilterSyntax(elLog, pdpCheck, strWhatToCheck, indexEntryBase1, fec.dtc);
                        CheckFilterClass.CheckBuildFilterRefs(elLog, pdpCheck, strWhatToCheck, indexEntryBase1, fec.dtc, null);
                        // Promotion happens only if the reference check left RefsOK, so a lower
                        // status set by the syntax or reference check is kept; the tidy step runs
                        // after promotion.
                        if (fec.dtc.DefinitionStatus == DefStatus.RefsOK) {
                            fec.dtc.DefinitionStatus = DefStatus.AllOK;
                        }
                        CheckFilterClass.CheckBuildFilterTidy(elLog, pdpCheck, strWhatToCheck, indexEntryBase1, fec.dtc);

                    }
                    catch (Exception ex)
                    {
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Check_Fail, ex);
                        fec.dtc.DefinitionStatus = DefStatus.Faulty;
                    }
                    break;
                case EntryTypes.Variable:
                    VariableEntry vec = (VariableEntry)entryToCheck;
                    strWhatToCheck = vec.Name;
                    if (vec.HasResponseAsValue)
                    {
                        try {
                            // An empty collection is created so that the syntax check always has a
                            // collection to work on and to set a status on.
                            if (vec.dac == null) {
                                vec.dac = new DefArithCollection();
                            }
                            CheckArithmeticClass.CheckBuildArithSyntax(elLog, pdpCheck, 
                                strWhatToCheck, indexEntryBase1, vec.dac);
                            if (vec.dac.DefinitionStatus == DefStatus.SyntaxOK) {
                                    vec.dac.DefinitionStatus = DefStatus.AllOK;
                            }
                        }
                        catch (Exception ex)
                        {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Arith_Syntax, ex);
                            vec.dac.DefinitionStatus = DefStatus.Faulty;
                        }
                    }
                    if (vec.HasResponseFromList)
                    {
                        if (vec.HasOnePlusResponses)
                        {
                            // Counts responses whose definition is exactly one
                            // ControlSpecialReject test; more than one such response is reported
                            // as surplus.
                            Int32 iCountTrue = 0;
                            for (Int32 i = 1; i <= vec.ResponseList.Count; i++)
                            {
                                VariableResponse rr = (VariableResponse)vec.ResponseList[i - 1];
                                // The label joins the variable's text with the 1-based response
                                // number, so the second response is labelled with a trailing "/2".
                                strWhatToCheck = vec.ToString() + "/" + i.ToString();
                                try
                                {
                                    CheckFilterClass.CheckBuildFilterSyntax(elLog, pdpCheck, strWhatToCheck, indexEntryBase1, rr.dtc);
                                    CheckFilterClass.CheckBuildFilterRefs(elLog, pdpCheck, strWhatToCheck, indexEntryBase1, rr.dtc, null);
                                    if (rr.dtc.DefinitionStatus == DefStatus.RefsOK) {
                                        rr.dtc.DefinitionStatus = DefStatus.AllOK;
                                    }
                                    CheckFilterClass.CheckBuildFilterTidy(elLog, pdpCheck, strWhatToCheck, indexEntryBase1, rr.dtc);
                                    if (rr.dtc.Count == 1 && rr.dtc[0].TestType == DefTestTypes.ControlSpecialReject) {
                                        iCountTrue++;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Definition_Syntax, ex);
                                    rr.dtc.DefinitionStatus = DefStatus.Faulty;
                                }
                            }
                            if (iCountTrue > 1)
                            {
                                // After the loop, strWhatToCheck still holds the last response's
                                // label, so the surplus fault is logged against that label.
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Reject_Surplus);
                            }
                        }
                        else
                        {
                            // Reached when the variable takes its response from a list but
                            // HasOnePlusResponses is false.
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Response_None);
                        }
                    }
                    break;
            }
            // The entry is marked usable even if faults were logged for it above.
            entryToCheck.IsEntryUsable = true;
            return true;
        }
        //-----------------------------------------------------
        public static String StripExceptQuoted(String inputText)
        {
            // Fast paths: with no quote character, every space is removed, and a string with no
            // spaces is returned as it is.
            if (inputText.IndexOf('\'') < 0) {
                if (inputText.IndexOf(' ') < 0) {
                    return inputText;
                }
                return inputText.Replace(" ", "");
            }
            Int32 iLength = inputText.Length;
            StringBuilder sb = new StringBuilder(iLength);
            Boolean bInQuote = false;
            for (Int32 i = 0; i < iLength; i++) {
                // Quote characters flip the state and are kept themselves, so "a b 'c d' e"
                // becomes "ab'c d'e"; an unpaired quote protects every space after it.
                if (inputText[i] == '\'') {
                    bInQuote = !bInQuote;
                } else if (inputText[i] == ' ' && !bInQuote) {
                    continue;
                }
                sb.Append(inputText[i]);
            }
            return sb.ToString();
        }
        //-----------------------------------------------------
    }
}
