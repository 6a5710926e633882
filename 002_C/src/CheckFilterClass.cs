/*
 * Checks a filter definition written as text and turns it into a DefTestCollection of tests, in
 * four stages that record their progress in the collection's DefinitionStatus. The syntax stage
 * splits the text into tokens with a shared regular expression, builds one test per token and
 * checks how operators, parentheses and entry tests follow one another. The reference stage finds
 * each named entry in the project, or in a main project when one is given, and checks each test
 * against that entry's type and answer list. The order stage rejects references to the entry being
 * checked or to later entries. The tidy stage rewrites less-than and greater-than tests on list
 * answers as explicit ranges. Each stage reads the status the previous one left, so they must run
 * in this order on the same collection, and problems go to the EntryLog rather than being thrown.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;


namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Holds only static methods: callers either use CheckBuildFilter for the whole chain or call
    /// the stages one by one, passing the same log, collection, description and entry position to
    /// each.
    /// </summary>
    public class CheckFilterClass
    {
        // --------------------------
        //	Public methods
        // --------------------------
        public static void CheckBuildFilter(
            EntryLog elLog,
            ProjectDetailsPortable pdpCheck,
            DefTestCollection dtcToCheck)
        {
            // Runs the four stages with an empty description and a position one past the last
            // entry, and passes the checked project again as the main project, so the fallback
            // lookup searches the same entries twice. Any position that indexes the entry list is
            // at most Count, so the order stage's self and later-entry tests cannot trip on an
            // entry from that list. The boolean results are discarded; the outcome is whatever
            // DefinitionStatus the chain leaves on dtcToCheck.
            CheckBuildFilterSyntax(elLog, pdpCheck, "", pdpCheck.Entries.Count + 1, dtcToCheck);
            CheckBuildFilterRefs(elLog, pdpCheck, "", pdpCheck.Entries.Count + 1, dtcToCheck, pdpCheck);
            CheckBuildFilterOrder(elLog, pdpCheck, "", pdpCheck.Entries.Count + 1, false, dtcToCheck);
            CheckBuildFilterTidy(elLog, pdpCheck, "", pdpCheck.Entries.Count + 1, dtcToCheck);
        }

        /// <summary>
        /// Parses dtcToCheck.DefinitionTestSyntax into tests added to dtcToCheck, and sets
        /// DefinitionStatus to SyntaxOK on success or to Faulty on a detected error. strWhatToCheck
        /// and indexEntryBase1 are only passed on to the log, so each fault is tied to the entry
        /// being checked. The work has three steps: the one-letter shortcut forms, tokenising with
        /// test building, and a pass over the built tests that checks their sequence.
        /// </summary>
        public static bool CheckBuildFilterSyntax(
            EntryLog elLog,
            ProjectDetailsPortable pdpCheck,
            String strWhatToCheck,
            int indexEntryBase1,
            DefTestCollection dtcToCheck)
        {
            String strToCheck;
            String strAdd;
            bool bPrevRefersToEntry;
            DefTestTypes dttTemp;

            try
            {
                // Clearing first means a reused collection never keeps tests from an earlier
                // check, and the status stays NotChecked until this stage decides.
                dtcToCheck.Clear();
                dtcToCheck.DefinitionStatus = DefStatus.NotChecked;
                // A blank definition counts as valid syntax with no tests. The reference stage
                // then logs it as ERR_Logic_None because the collection is empty, so a blank
                // filter checked through CheckBuildFilter ends up Faulty.
                if (String.IsNullOrWhiteSpace(dtcToCheck.DefinitionTestSyntax))
                {
                    dtcToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                    return true;
                }
                // The shortcut tests and the tokeniser below both work on the text returned by
                // StripExceptQuoted, not on the raw definition.
                strToCheck = CheckDefinitionsClass.StripExceptQuoted(dtcToCheck.DefinitionTestSyntax);
                // A definition that is only T, F or R, in either case, becomes one special control
                // test and is not tokenised. T gives ControlSpecialTrue, F gives
                // ControlSpecialFalse and R gives ControlSpecialReject.
                if ((String.Compare(strToCheck, "T", true) == 0))
                {
                    DefTest dtTrue = new DefTest(DefTestTypes.ControlSpecialTrue);
                    dtcToCheck.Add(dtTrue);
                    dtcToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                    return true;
                }
                if ((String.Compare(strToCheck, "F", true) == 0))
                {
                    DefTest dtTrue = new DefTest(DefTestTypes.ControlSpecialFalse);
                    dtcToCheck.Add(dtTrue);
                    dtcToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                    return true;
                }
                if ((String.Compare(strToCheck, "R", true) == 0))
                {
                    DefTest dtReject = new DefTest(DefTestTypes.ControlSpecialReject);
                    dtcToCheck.Add(dtReject);
                    dtcToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                    return true;
                }
            }
            catch (Exception e)
            {
                // An exception while clearing or reading the definition is logged as a syntax
                // fault with the exception attached, and the stage ends Faulty.
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Logic_Syntax, e);
                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            try
            {
                // RegexStore.regexLogic defines the tokens through named groups (control, entry,
                // neg, special, compare, low, high, compvar), which are read below with Result. A
                // group that took no part in a match gives an empty string.
                Regex rexAll = RegexStore.regexLogic;
                MatchCollection mChkAll = rexAll.Matches(strToCheck);
                // Removing every match leaves only the characters that no token covered. Any
                // leftover means the definition is not made wholly of tokens, and the leftover
                // text itself is logged as the fault detail: if everything but one stray symbol
                // matched, only that symbol is reported.
                strAdd = rexAll.Replace(strToCheck, "");
                if (strAdd.Length > 0)
                {
                    elLog.AddFault(indexEntryBase1, strWhatToCheck, strAdd, AllTexts.ERR_Logic_Syntax);
                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                    return false;
                }
                // Each match yields at most one test, added in text order, so the collection
                // follows the left-to-right order of the definition. The sequence pass below
                // depends on that order.
                foreach (Match mChk in mChkAll)
                {
                    dttTemp = DefTestTypes.Unknown;
                    // An empty match is logged and marks the status Faulty, but the loop carries
                    // on, so later tokens are still turned into tests.
                    if (!mChk.Success || mChk.Value == "")
                    {
                        // No match means error
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, strToCheck.ToString(), AllTexts.ERR_Logic_Syntax);
                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                        continue;
                    }
                    // Control tokens: "(" and ")" must match exactly, while N(, NOT(, AND and OR
                    // are compared ignoring case. "." is another spelling of AND and "+" is
                    // another spelling of OR.
                    if (mChk.Result("${control}") != "")
                    {
                        // Opening/closing parens or and operators
                        String strCtrl = mChk.Result("${control}");
                        if (strCtrl == "(")
                            dttTemp = DefTestTypes.ControlOpen;
                        else if (String.Compare(strCtrl, "N(", true) == 0 || String.Compare(strCtrl, "NOT(", true) == 0)
                            dttTemp = DefTestTypes.ControlNotOpen;
                        else if (strCtrl == ")")
                            dttTemp = DefTestTypes.ControlClose;
                        else if (strCtrl == "." || (String.Compare(strCtrl, "AND", true) == 0))
                            dttTemp = DefTestTypes.ControlAnd;
                        else if (strCtrl == "+" || (String.Compare(strCtrl, "OR", true) == 0))
                            dttTemp = DefTestTypes.ControlOr;

                        // A control text that maps to none of these ends the stage as Faulty
                        // without writing anything to the log.
                        if (dttTemp != DefTestTypes.Unknown)
                        {
                            DefTest dtTemp4 = new DefTest(dttTemp);
                            dtcToCheck.Add(dtTemp4);
                            continue;
                        }
                        else
                        {
                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                    }
                    // An entry token names the entry under test. Quotes, square brackets and
                    // spaces are trimmed from both ends, so 'Q1' and [Q1] both give Q1, and a
                    // non-empty neg group marks the test as negated.
                    if (mChk.Result("${entry}") != "")
                    {
                        // Should hopefully have found either a sequence number,
                        // or an entry name
                        String strEntry = mChk.Result("${entry}").Trim("'[] ".ToCharArray());
                        Boolean negTest = false;
                        if (mChk.Result("${neg}") != "")
                        {
                            negTest = true;
                        }
                        // The special group asks for a state test instead of a value test,
                        // ignoring case: B maps to Empty, S to SingleCoded, M to MultiCoded and U
                        // to NotValid.
                        if (mChk.Result("${special}") != "")
                        {
                            // Special checks like =3=, =S= etc
                            String strSpec = mChk.Result("${special}");
                            if (String.Compare(strSpec, "B", true) == 0)
                            {
                                dttTemp = DefTestTypes.Empty;
                            }
                            else if (String.Compare(strSpec, "S", true) == 0)
                            {
                                dttTemp = DefTestTypes.SingleCoded;
                            }
                            else if (String.Compare(strSpec, "M", true) == 0)
                            {
                                dttTemp = DefTestTypes.MultiCoded;
                            }
                            else if (String.Compare(strSpec, "U", true) == 0)
                            {
                                dttTemp = DefTestTypes.NotValid;
                            }
                            // A recognised state test becomes a DefTestEntry that carries the
                            // entry name and negation but no value.
                            if (dttTemp != DefTestTypes.Unknown)
                            {
                                // Recognised =b= etc test - apply it
                                DefTest dtTemp5 = new DefTestEntry(strEntry, negTest, dttTemp);
                                dtcToCheck.Add(dtTemp5);
                                continue;
                            }
                            else if (strSpec[0] == '\'')
                            {
                                // Quoted string, check it
                                int z = strSpec.Length;
                                // A quoted special is a text value: the outer quotes are cut and
                                // each doubled quote inside becomes a single one. For example,
                                // 'it''s' has length 7, Substring(1, 5) gives it''s, and the
                                // replace gives it's as the TestString of a DefTestCharacter.
                                strSpec = strSpec.Substring(1, z - 2).Replace("''", "'");
                                DefTestCharacter dtTempC = new DefTestCharacter(strEntry, negTest, strSpec);
                                dtcToCheck.Add(dtTempC);
                                continue;
                            }
                            else
                            {
                                // Any other special text ends the stage as Faulty without writing
                                // anything to the log.
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                        }
                        // The comparison sets the test type before the value is read: > gives
                        // GreaterThan, < gives LessThan and = gives OneValue. With no comparison
                        // at all the test defaults to OneValue.
                        if (mChk.Result("${compare}") != "")
                        {
                            // >, < or =
                            String strCompare = mChk.Result("${compare}");
                            if (String.Compare(strCompare, ">", true) == 0)
                                dttTemp = DefTestTypes.GreaterThan;
                            else if (String.Compare(strCompare, "<", true) == 0)
                                dttTemp = DefTestTypes.LessThan;
                            else if (String.Compare(strCompare, "=", true) == 0)
                                dttTemp = DefTestTypes.OneValue;
                            else
                            {
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                        }
                        else
                            dttTemp = DefTestTypes.OneValue;
                        if (mChk.Result("${low}") != "")
                        {
                            // Numeric value
                            String strValueLow = mChk.Result("${low}");
                            Double dLow;
                            // Numbers are parsed with NumberStyles.Float under the current
                            // culture, so the accepted decimal separator depends on the machine's
                            // settings. A value that does not parse is logged as ERR_Logic_Number
                            // and no test is added for it.
                            if (!Double.TryParse(strValueLow, System.Globalization.NumberStyles.Float, NumberFormatInfo.CurrentInfo, out dLow))
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, strValueLow, AllTexts.ERR_Logic_Number);
                            }
                            else if (mChk.Result("${high}") != "")
                            {
                                // Range in form nn...mm
                                dttTemp = DefTestTypes.Range;
                                // When a high bound is present the test becomes a Range, whatever
                                // comparison was given. For example, low 2 and high 5 build a
                                // DefTestValue from 2 to 5, while low 5 and high 2 are logged as
                                // ERR_Range_Backwards and add nothing.
                                String strValueHigh = mChk.Result("${high}");
                                Double dHigh;
                                if (!Double.TryParse(strValueHigh, System.Globalization.NumberStyles.Float, NumberFormatInfo.CurrentInfo, out dHigh))
                                {
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, strValueHigh, AllTexts.ERR_Logic_Number);
                                }
                                else if (dLow > dHigh)
                                {
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, strValueHigh, AllTexts.ERR_Range_Backwards);
                                }
                                else
                                {
                                    DefTestValue dtTempV = new DefTestValue(strEntry, negTest, dLow, dHigh);
                                    dtcToCheck.Add(dtTempV);
                                }
                            }
                            else
                            {
                                // Single value
                                DefTestValue dtTempV = new DefTestValue(strEntry, negTest, dttTemp, dLow);
                                dtcToCheck.Add(dtTempV);
                            }
                        }
                        else if (mChk.Result("${compvar}") != "")
                        {
                            // Compare with an entry value
                            String strVal = mChk.Result("${compvar}").Trim("'[] ".ToCharArray()); ;
                            // A comparison against another entry keeps its direction but switches
                            // to the matching Compare type: > becomes CompareGreaterThan, <
                            // becomes CompareLessThan and = becomes CompareEqualTo. The compared
                            // name is trimmed the same way as the entry name.
                            switch (dttTemp)
                            {
                                case DefTestTypes.GreaterThan:
                                    dttTemp = DefTestTypes.CompareGreaterThan;
                                    break;
                                case DefTestTypes.LessThan:
                                    dttTemp = DefTestTypes.CompareLessThan;
                                    break;
                                case DefTestTypes.OneValue:
                                    dttTemp = DefTestTypes.CompareEqualTo;
                                    break;
                            }
                            DefTestValueCompare dtVC = new DefTestValueCompare(strEntry, negTest, dttTemp, strVal);
                            dtcToCheck.Add(dtVC);
                        }
                    }
                    else
                    {
                        // A match with neither a control group nor an entry group is logged with
                        // the whole definition text as the detail, and then skipped.
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, strToCheck.ToString(), AllTexts.ERR_Logic_Syntax);
                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                        continue;
                    }
                }
                // The sequence pass walks the built tests in order. dttTemp holds the previous
                // test's type, with Unknown standing for the start, and opens counts open
                // parentheses.
                dttTemp = DefTestTypes.Unknown;
                int opens = 0;
                // Records whether the previous test named an entry, because only such a test (or a
                // close) may come directly before a close or an operator.
                bPrevRefersToEntry = false;
                foreach (DefTest dtCheck in dtcToCheck)
                {
                    switch (dtCheck.TestType)
                    {
                        // T, F and R tests are only accepted as the first test; one that follows
                        // any other test is logged as ERR_Logic_TFR.
                        case DefTestTypes.ControlSpecialFalse:
                        case DefTestTypes.ControlSpecialReject:
                        case DefTestTypes.ControlSpecialTrue:
                            if (dttTemp != DefTestTypes.Unknown)
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_TFR);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            break;
                        case DefTestTypes.ControlNotOpen:
                        case DefTestTypes.ControlOpen:
                            // An opening parenthesis, plain or negated, may come first or follow
                            // AND, OR or another opening. After an entry test or a close it is a
                            // parenthesis fault, so an entry test followed directly by an opening
                            // is rejected.
                            switch (dttTemp)
                            {
                                case DefTestTypes.Unknown:
                                case DefTestTypes.ControlAnd:
                                case DefTestTypes.ControlOr:
                                    break;
                                default:
                                    if (dttTemp != DefTestTypes.ControlNotOpen && dttTemp != DefTestTypes.ControlOpen)
                                    {
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Parens);
                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                        return false;
                                    }
                                    break;
                            }
                            opens++;
                            break;
                        case DefTestTypes.ControlClose:
                        case DefTestTypes.ControlNotClose:
                            // A closing parenthesis must follow an entry test or another close, so
                            // an empty group or an operator just before ")" is rejected. The count
                            // may go below zero here; only its value after the last test is
                            // checked.
                            if (!bPrevRefersToEntry && dttTemp != DefTestTypes.ControlClose && dttTemp != DefTestTypes.ControlNotClose)
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Parens);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            opens--;
                            break;
                        case DefTestTypes.ControlAnd:
                        case DefTestTypes.ControlOr:
                            // AND and OR need an entry test or a close just before them, so a
                            // definition cannot start with an operator or contain two operators in
                            // a row.
                            if (!bPrevRefersToEntry && dttTemp != DefTestTypes.ControlClose && dttTemp != DefTestTypes.ControlNotClose)
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Operator);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            break;
                        default:
                            // Every other test must name an entry and must come first or after
                            // AND, OR or an opening. Two entry tests side by side, or one straight
                            // after a close, are operator faults. A test that names no entry at
                            // this point is a syntax fault.
                            if (dtCheck.TestRefersToEntry || dtCheck.TestRefersToEntryCompare)
                            {
                                switch (dttTemp)
                                {
                                    case DefTestTypes.Unknown:
                                    case DefTestTypes.ControlAnd:
                                    case DefTestTypes.ControlOr:
                                    case DefTestTypes.ControlNotOpen:
                                    case DefTestTypes.ControlOpen:
                                        break;
                                    default:
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Operator);
                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                        return false;
                                }
                            }
                            else
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Syntax);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            break;
                    }
                    // Both trackers are updated only after the test has passed, so each check
                    // above always compares against the test just before it.
                    bPrevRefersToEntry = dtCheck.TestRefersToEntry || dtCheck.TestRefersToEntryCompare;
                    dttTemp = dtCheck.TestType;
                }
                // Opens and closes must balance over the whole definition. For example, an
                // opening, an entry test and no close leave opens at 1, which is a parenthesis
                // fault.
                if (opens != 0)
                {
                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtcToCheck.ToString(), AllTexts.ERR_Logic_Parens);
                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                    return false;
                }
                // The last test may not be an operator or an opening, so a definition that ends in
                // AND, OR or "(" is rejected.
                switch (dttTemp)
                {
                    case DefTestTypes.ControlAnd:
                    case DefTestTypes.ControlOr:
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtcToCheck.ToString(), AllTexts.ERR_Logic_Operator);
                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                        return false;
                    case DefTestTypes.ControlNotOpen:
                    case DefTestTypes.ControlOpen:
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtcToCheck.ToString(), AllTexts.ERR_Logic_Parens);
                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                        return false;
                }
            }
            catch (Exception e)
            {
                // An exception during tokenising or the sequence pass is logged as a syntax fault
                // with the exception, and leaves the collection Faulty.
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Logic_Syntax, e);
                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            // Reaching this point sets SyntaxOK, which the reference stage requires before it
            // checks anything.
            dtcToCheck.DefinitionStatus = DefStatus.SyntaxOK;
            return true;
        }
        /// <summary>
        /// Resolves every entry named by the tests to an Entry in pdpCheck, or in pdpMain when that
        /// is not null and the name is not found in pdpCheck, then checks that each test suits that
        /// entry's type and answer type. DefinitionStatus is set to RefsOK before the loop and to
        /// Faulty by each failing test, and the loop then goes on, so one call logs every bad
        /// reference. After the loop the method returns true even if a test failed, so
        /// DefinitionStatus, not the return value, shows the outcome, and the order stage reads
        /// that status. Resolved names and positions are written back into the tests.
        /// </summary>
        public static bool CheckBuildFilterRefs(
            EntryLog elLog,
            ProjectDetailsPortable pdpCheck,
            String strWhatToCheck,
            int indexEntryBase1,
            DefTestCollection dtcToCheck,
            ProjectDetailsPortable pdpMain)
        {
            // A null or empty collection has nothing to check and is logged as ERR_Logic_None;
            // this is where a blank definition that passed the syntax stage ends.
            if (dtcToCheck == null || dtcToCheck.Count == 0)
            {
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Logic_None);
                if (dtcToCheck != null)
                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            try
            {
                // Warning settings come from the checked project unless a main project is given,
                // in which case the main project's settings are used. NoneHere is treated as
                // NotAsked, and NoShow suppresses the verbatim and supplemental warnings below.
                WarningsToShow wtesSupplementalWarning = pdpCheck.WarningSupplemental;
                WarningsToShow wtesVerbatimWarning = pdpCheck.WarningVerbatim;
                if (pdpMain != null)
                {
                    wtesSupplementalWarning = pdpMain.WarningSupplemental;
                    wtesVerbatimWarning = pdpMain.WarningVerbatim;
                }
                if (wtesSupplementalWarning == WarningsToShow.NoneHere)
                    wtesSupplementalWarning = WarningsToShow.NotAsked;
                if (wtesVerbatimWarning == WarningsToShow.NoneHere)
                    wtesVerbatimWarning = WarningsToShow.NotAsked;
                // Stops, without a new log entry, unless the syntax stage left SyntaxOK or a
                // status ordered after it.
                if (dtcToCheck.DefinitionStatus < DefStatus.SyntaxOK)
                {
                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                    return false;
                }

                // Where a reference refers to part of a single-choice, the system reports 
                // 'ZZ' or whatever that part is, where the user then expects 'entry number' or
                // whatever. Fixup here

                for (int i = 0; i < dtcToCheck.Count; i++)
                {
                    // A value test whose TestValueFloat is 0, on an entry whose answer comes from
                    // a list, is replaced by a NotValid test on the same entry with the same
                    // negation. The entry is looked up by name and LastBase1, first in the checked
                    // project and then in the main project.
                    DefTestValue thisDTV = dtcToCheck[i] as DefTestValue;
                    if (thisDTV != null && thisDTV.TestValueFloat == 0)
                    {
                        Entry e = pdpCheck.Entries.GetEntry(thisDTV.EntryName, thisDTV.LastBase1);
                        if (e == null && pdpMain != null)
                            e = pdpMain.Entries.GetEntry(thisDTV.EntryName, thisDTV.LastBase1);
                        if (e != null)
                        {
                            if (e.HasResponseFromList)
                            {
                                dtcToCheck[i] = new DefTestEntry(thisDTV.EntryName, thisDTV.NegativeTest, DefTestTypes.NotValid);
                            }
                        }
                    }
                }

                // Set before the loop so that any failing test below can overwrite it with Faulty;
                // a run with no failure leaves RefsOK.
                dtcToCheck.DefinitionStatus = DefStatus.RefsOK;
                foreach (DefTest dtCheck in dtcToCheck)
                {
                    // Only tests that name an entry are checked; control tests pass through
                    // untouched. A continue anywhere below skips the remaining checks for that
                    // test, including the check on the compared entry.
                    if (dtCheck.TestRefersToEntry || dtCheck.TestRefersToEntryCompare)
                    {
                        DefTestEntry er1 = (DefTestEntry)dtCheck;         // Entry referred to
                        Entry Entry1 = null;
                        Entry Entry2 = null;
                        // A serial name resolves to an entry built by MakeSerialEntry rather than
                        // one from the list, and an Empty test on it is rejected.
                        if (General.IsSerialName(er1.EntryName))
                        {
                            // Special case for serial id - refer to generated entry instead
                            Entry1 = pdpCheck.MakeSerialEntry();
                            if (dtCheck.TestType == DefTestTypes.Empty)
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                continue;
                            }
                        }
                        else
                        {
                            // EntryFindEntryBase1 takes the name and the last known position and
                            // returns a base-1 position, where zero or less means not found. The
                            // result is stored back in LastBase1, which the later stages pass in
                            // again.
                            er1.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(er1.EntryName, er1.LastBase1);
                            if (er1.LastBase1 <= 0)
                            {
                                // Can't find it in current project, try master project
                                // if we have one
                                if (pdpMain != null)
                                {
                                    er1.LastBase1 = pdpMain.Entries.EntryFindEntryBase1(er1.EntryName, er1.LastBase1);
                                    if (er1.LastBase1 <= 0)
                                    {
                                        // Can't find it here either, nothing else to do
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, er1.EntryName, AllTexts.ERR_Logic_Missing);
                                        // When the entry is missing, a test whose class is named
                                        // exactly DefTestValue (subclasses excluded) still has
                                        // DefToInteger called on it before the status is set to
                                        // Faulty. The result of that call is not used.
                                        if (er1.GetType().Name == "DefTestValue")
                                            ((DefTestValue)er1).DefToInteger();
                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                        continue;
                                    }
                                    else
                                    {
                                        Entry1 = pdpMain.Entries[er1.LastBase1 - 1];
                                    }

                                }
                                else
                                {
                                    // Can't find it and we don't have another place to look
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, er1.EntryName, AllTexts.ERR_Logic_Missing);
                                    if (er1.GetType().Name == "DefTestValue")
                                        ((DefTestValue)er1).DefToInteger();
                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                    continue;
                                }
                            }
                            else
                            {
                                // Entries is indexed from 0, so position 3 means Entries[2].
                                Entry1 = pdpCheck.Entries[er1.LastBase1 - 1];
                            }



                        }
                        // The test takes the name stored on the entry, so the later stages see
                        // that spelling rather than the one written in the definition.
                        er1.EntryName = Entry1.Name;
                        DefTestValueCompare er2;        // Entry compared with
                        if (dtCheck.TestRefersToEntryCompare)
                        {
                            // For an entry-against-entry comparison, the second entry is resolved
                            // the same way: a serial name gives MakeSerialEntry, otherwise the
                            // checked project is searched and then the main project. Its name is
                            // then rewritten the same way.
                            er2 = (DefTestValueCompare)dtCheck;
                            if (General.IsSerialName(er2.CompareEntryName))
                            {
                                // Special case for serial id - refer to generated entry instead
                                Entry2 = pdpCheck.MakeSerialEntry();
                            }
                            else
                            {
                                er2.CompareLastBase1 = pdpCheck.Entries.EntryFindEntryBase1(er2.CompareEntryName, er2.CompareLastBase1);
                                if (er2.CompareLastBase1 <= 0)
                                {
                                    if (pdpMain != null)
                                    {
                                        // Can't find it in current project, try master project
                                        // if we have one
                                        er2.CompareLastBase1 = pdpMain.Entries.EntryFindEntryBase1(er2.CompareEntryName, er2.CompareLastBase1);
                                        if (er2.CompareLastBase1 <= 0)
                                        {
                                            // Can't find it here either, nothing else to do
                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, er2.CompareEntryName, AllTexts.ERR_Logic_Missing);
                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                            continue;
                                        }
                                        else
                                        {
                                            Entry2 = pdpMain.Entries[er2.CompareLastBase1 - 1];
                                        }
                                    }
                                    else
                                    {
                                        // Can't find it here
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, er2.CompareEntryName, AllTexts.ERR_Logic_Missing);
                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                        continue;
                                    }
                                }
                                else
                                {
                                    Entry2 = pdpCheck.Entries[er2.CompareLastBase1 - 1];
                                }

                            }

                            er2.CompareEntryName = Entry2.Name;
                        }

                        // From here the checks depend on what the first entry is: a filter, a
                        // question or a variable. Any other entry type is a reference fault.
                        switch (Entry1.EntryType)
                        {
                            case EntryTypes.Filter:
                                // A filter entry only accepts an equals test whose value converts
                                // to the integer 0 or 1; anything else is a reference fault.
                                if (dtCheck.TestType != DefTestTypes.OneValue || !((DefTestValue)er1).DefToInteger()
                                    || ((DefTestValue)er1).TestValue < 0 || ((DefTestValue)er1).TestValue > 1)
                                {

                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                    continue;
                                }
                                else
                                {
                                    DefTestValue er3 = (DefTestValue)er1;
                                    // Special dispensation for filter referring to 0
                                    // instead of 1. Convert to 'never equals 1'
                                    if (er3.TestValue == 0)
                                    {
                                        // Testing a filter for 0 becomes the opposite test against
                                        // 1: a plain test for 0 turns into a negated test for 1,
                                        // and a negated test for 0 turns into a plain test for 1.
                                        er3.TestValue = 1;
                                        er3.NegativeTest = !er3.NegativeTest;
                                    }
                                }
                                break;

                            case EntryTypes.Question:
                            case EntryTypes.Variable:
                                // For questions and variables, the answer type decides which tests
                                // are allowed.
                                QueVarEntry Entry1X = (QueVarEntry)Entry1;
                                switch (Entry1X.AnswerType)
                                {
                                    case (AnswerType.None):
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                        continue;
                                    case (AnswerType.Verbatim):
                                        // if needed a warning to tell user that we might not
                                        // treat case and spaces in respondent user response in the same way as
                                        // the original filters
                                        if (wtesVerbatimWarning != WarningsToShow.NoShow)
                                        {
                                            // A Verbatim answer adds a warning and passes the
                                            // setting to AddWarningVerbatim, unless warnings are
                                            // NoShow. After that, only an Empty test or an equals
                                            // test with a non-null TestString is accepted.
                                            elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_Verbatim);
                                            elLog.AddWarningVerbatim(wtesVerbatimWarning);
                                        }
                                        // Reference is either not valid (would never be asked) than doesn't work, or
                                        // is string response and works (even if 'exists')
                                        if (dtCheck.TestType != DefTestTypes.Empty
                                            && (dtCheck.TestType != DefTestTypes.OneValue || ((DefTestCharacter)er1).TestString == null)
                                            )
                                        {
                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                            continue;
                                        }
                                        break;
                                    case (AnswerType.Character):
                                        // Reference is either not valid (would never be asked) than doesn't work, or
                                        // is string response and works (even if 'exists')
                                        if (dtCheck.TestType != DefTestTypes.Empty
                                            && (dtCheck.TestType != DefTestTypes.OneValue || dtCheck.GetType() != typeof(DefTestCharacter))
                                            )
                                        {
                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                            continue;
                                        }
                                        // If it's a response from a Character, truncate it to the
                                        // right length
                                        else if (dtCheck.TestType != DefTestTypes.Empty)
                                        {
                                            if (((DefTestCharacter)er1).TestString == null)
                                            {
                                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                continue;
                                            }
                                            ((DefTestCharacter)er1).SetLength(Entry1X.DataWidth);
                                        }
                                        break;
                                    // A null type should literally mean 'this filter never works' or cause
                                    // a blank output. So we don't allow refs to it
                                    case (AnswerType.Integer):
                                    case (AnswerType.Date):
                                    case (AnswerType.Time):
                                        // Integer, Date and Time answers accept Empty and reject
                                        // SingleCoded and MultiCoded. A plain value test that is
                                        // not NotValid must convert to an integer, and with
                                        // ClassicInput set it must also pass IsDefInteger15 for
                                        // Integer answers or IsDefInteger9 for Date and Time.
                                        // Comparisons against another entry skip this integer
                                        // check.
                                        if (dtCheck.TestType != DefTestTypes.Empty)
                                        {
                                            if (dtCheck.TestType == DefTestTypes.SingleCoded
                                                || dtCheck.TestType == DefTestTypes.MultiCoded)
                                            {
                                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                continue;
                                            }
                                            if (dtCheck.TestType != DefTestTypes.NotValid && dtCheck.TestRefersToEntry)
                                            {
                                                if (Entry1X.AnswerType == AnswerType.Integer)
                                                {
                                                    if (((DefTestValue)er1).DefToInteger()
                                                        && (!pdpCheck.ClassicInput || ((DefTestValue)er1).IsDefInteger15()))
                                                    {
                                                        // Enter here only if it's an integer
                                                    }
                                                    else
                                                    {
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                }
                                                else    // Could be a Date that made it to Integer;
                                                {
                                                    if (((DefTestValue)er1).DefToInteger()
                                                        && (!pdpCheck.ClassicInput || ((DefTestValue)er1).IsDefInteger9()))
                                                    {
                                                        // Enter here only if it's an integer
                                                    }
                                                    else
                                                    {
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case (AnswerType.Float):
                                        // Float answers reject only the SingleCoded and MultiCoded
                                        // state tests; any value, range or comparison test passes.
                                        if (dtCheck.TestType != DefTestTypes.Empty)
                                        {
                                            if (dtCheck.TestType == DefTestTypes.SingleCoded
                                                || dtCheck.TestType == DefTestTypes.MultiCoded)
                                            {
                                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                continue;
                                            }
                                        }
                                        break;
                                    case (AnswerType.Single):
                                        if (dtCheck.TestType == DefTestTypes.Empty)
                                        {
                                            // Mainly intended for Grid entries, but will be missed on other entrie
                                            if (Entry1X.HasSupplementalReject && !strWhatToCheck.ToUpper().StartsWith("VGRIDE"))
                                            {
                                                elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_Blank);
                                            }
                                        }
                                        else
                                        {
                                            // A non-empty test on a single-choice answer may not
                                            // use the coded state tests or NotValid.
                                            if (dtCheck.TestType == DefTestTypes.SingleCoded
                                                || dtCheck.TestType == DefTestTypes.MultiCoded)
                                            {
                                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                continue;
                                            }
                                            if (dtCheck.TestType == DefTestTypes.NotValid)
                                            {
                                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                continue;
                                            }
                                            // A plain value test must be a DefTestValue holding an
                                            // integer between 1 and the number of responses; with
                                            // 5 responses, both 0 and 6 are rejected.
                                            if (dtCheck.TestRefersToEntry)
                                            {
                                                if (!(er1 is DefTestValue))
                                                {
                                                    // Testing an entry as a 'value' rather than the
                                                    // entry itself - never allowed
                                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                    continue;
                                                }
                                                if (!((DefTestValue)er1).DefToInteger())
                                                {
                                                    // Refering to something not an integer
                                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                    continue;
                                                }
                                                else
                                                {
                                                    if (((DefTestValue)er1).TestValue < 1
                                                        || ((DefTestValue)er1).TestValue > Entry1X.ResponseList.Count)
                                                    {
                                                        // Never will be a response this big
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                    // In classic input mode, pointing at a supplemental
                                                    // response adds a warning and passes the setting to
                                                    // AddWarningSupplemental, unless warnings are
                                                    // NoShow.
                                                    if (pdpCheck.ClassicInput && wtesSupplementalWarning != WarningsToShow.NoShow && Entry1X.IsResponseSupplemental((int)((DefTestValue)er1).TestValue))
                                                    {
                                                        // Use of supplemental in filters - tell user
                                                        // but only in classic mode
                                                        elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_Supplemental);
                                                        elLog.AddWarningSupplemental(wtesSupplementalWarning);
                                                    }
                                                    // A range's upper end must also lie within the list
                                                    // and must not be below its start. With 5 responses,
                                                    // 2 to 6 is a reference fault and 4 to 2 is a range
                                                    // fault, while an upper end that is a print-only
                                                    // response gives only a warning.
                                                    if (dtCheck.TestType == DefTestTypes.Range)
                                                    {
                                                        // For a range, range must be valid, but
                                                        // don't need to test for supplemental - we'll
                                                        // have warned if the start is supplemental
                                                        // which would already be wrong
                                                        if (((DefTestValue)er1).TestValueHigh > Entry1X.ResponseList.Count)
                                                        {
                                                            // Never will be a response this big
                                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                            continue;
                                                        }
                                                        if (((DefTestValue)er1).TestValueHigh < ((DefTestValue)er1).TestValue)
                                                        {
                                                            // Going backwards
                                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Range);
                                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                            continue;
                                                        }
                                                        if (Entry1X.IsResponsePrintOnly((int)((DefTestValue)er1).TestValueHigh))
                                                        {
                                                            elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_PrintOnly);
                                                        }
                                                    }
                                                    // Responses are numbered from 1, so less than 1 can
                                                    // match nothing. Values below 1 have already failed
                                                    // above, and a value of 1 fails here, so less than 2
                                                    // is the smallest accepted and matches only response
                                                    // 1.
                                                    if (dtCheck.TestType == DefTestTypes.LessThan && ((DefTestValue)er1).TestValue <= 1)
                                                    {
                                                        // To avoid 0 which is reject
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                    // Greater than the last response can match nothing:
                                                    // with 5 responses, greater than 5 is rejected and
                                                    // greater than 4 is the largest accepted. The tidy
                                                    // stage relies on these bounds when it builds
                                                    // ranges.
                                                    if (dtCheck.TestType == DefTestTypes.GreaterThan && ((DefTestValue)er1).TestValue >= Entry1X.ResponseList.Count)
                                                    {
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case (AnswerType.Multi):
                                        // Hopefully the TestType will be of type SingleCoded or MultiCoded,
                                        if (dtCheck.TestRefersToEntryCompare)
                                        {
                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Compare);
                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                            continue;
                                        }

                                        // SingleCoded and MultiCoded tests pass with no further
                                        // checks. Empty only gives a warning, as for
                                        // single-choice, and every other test gets the same
                                        // NotValid, integer, range and bound checks as a
                                        // single-choice answer.
                                        if (dtCheck.TestType != DefTestTypes.SingleCoded
                                            && dtCheck.TestType != DefTestTypes.MultiCoded)
                                        {
                                            // Not either, so should be Integer with a compare test
                                            if (dtCheck.TestType == DefTestTypes.Empty)
                                            {
                                                // Only used for Grid entries, really
                                                if (Entry1X.HasSupplementalReject && !strWhatToCheck.ToUpper().StartsWith("VGRIDE"))
                                                {
                                                    elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_Blank);
                                                }
                                            }
                                            else
                                            {
                                                if (dtCheck.TestType == DefTestTypes.NotValid)
                                                {
                                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                    continue;
                                                }
                                                // Not never-asked, has to be numeric

                                                if (!(er1 is DefTestValue))
                                                {
                                                    // Testing an entry as a 'value' rather than the
                                                    // entry itself - never allowed
                                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                    continue;
                                                }
                                                if (!((DefTestValue)er1).DefToInteger())
                                                {
                                                    // Refering to something not an integer
                                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                    continue;
                                                }
                                                else
                                                {
                                                    if (((DefTestValue)er1).TestValue < 1
                                                        || ((DefTestValue)er1).TestValue > Entry1X.ResponseList.Count)
                                                    {
                                                        // Never will be a response this big
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                    if (pdpCheck.ClassicInput && wtesSupplementalWarning != WarningsToShow.NoShow && Entry1X.IsResponseSupplemental((int)((DefTestValue)er1).TestValue))
                                                    {
                                                        // Use of supplemental in filters - tell user
                                                        // but only in classic mode
                                                        elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_Supplemental);
                                                        elLog.AddWarningSupplemental(wtesSupplementalWarning);
                                                    }
                                                    if (dtCheck.TestType == DefTestTypes.Range)
                                                    {
                                                        // For a range, range must be valid, but
                                                        // don't need to test for supplemental - we'll
                                                        // have warned if the start is supplemental
                                                        // which would already be wrong
                                                        if (((DefTestValue)er1).TestValueHigh > Entry1X.ResponseList.Count)
                                                        {
                                                            // Never will be a response this big
                                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                            continue;
                                                        }
                                                        if (((DefTestValue)er1).TestValueHigh < ((DefTestValue)er1).TestValue)
                                                        {
                                                            // Going backwards
                                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Range);
                                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                            continue;
                                                        }
                                                        if (Entry1X.IsResponsePrintOnly((int)((DefTestValue)er1).TestValueHigh))
                                                        {
                                                            elLog.AddWarning(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.WAR_Reference_PrintOnly);
                                                        }
                                                    }
                                                    if (dtCheck.TestType == DefTestTypes.LessThan && ((DefTestValue)er1).TestValue <= 1)
                                                    {
                                                        // To avoid 0 which is reject
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                    if (dtCheck.TestType == DefTestTypes.GreaterThan && ((DefTestValue)er1).TestValue >= Entry1X.ResponseList.Count)
                                                    {
                                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                                        continue;
                                                    }
                                                }
                                            }

                                        }
                                        break;

                                    default:
                                        // Any answer type not listed above is a reference fault.
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                        dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                        continue;
                                }
                                break;
                            default:
                                // Entries that are neither filters nor questions or variables
                                // cannot be referenced at all.
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Reference);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                continue;
                        }
                        // For a comparison, the second entry must be a question or variable whose
                        // answer is single-choice, integer, float, date or time. Multi-choice,
                        // character and any other answer, and any other entry type, are logged as
                        // compare faults.
                        if (dtCheck.TestRefersToEntryCompare)
                        {
                            // Check compare type makes sense for answer type of Entry2
                            switch (Entry2.EntryType)
                            {
                                case EntryTypes.Question:
                                case EntryTypes.Variable:
                                    switch (((QueVarEntry)Entry2).AnswerType)
                                    {
                                        case AnswerType.Single:
                                        case AnswerType.Integer:
                                        case AnswerType.Float:
                                        case AnswerType.Date:
                                        case AnswerType.Time:
                                            break;
                                        case AnswerType.Multi:
                                        case AnswerType.Character:
                                        default:
                                            // May as well take single/multi. Later versions will support
                                            // a proper multi compare (to be re-coded) with an array of checks
                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Compare);
                                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                            continue;
                                    }
                                    break;
                                default:
                                    // Comparing with a filter!
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Compare);
                                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                    continue;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception anywhere in this stage, such as a failed cast of a test to
                // DefTestValue or DefTestCharacter, is logged as a reference fault with the
                // exception, and the stage ends Faulty with false.
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Logic_Reference, e);
                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks that no test refers to the entry at indexEntryBase1 itself and, unless
        /// AllowForward is true, to any entry after it. Names are looked up in pdpCheck only.
        /// Unlike the reference stage, it stops at the first problem and returns false; if every
        /// test passes, it sets AllOK.
        /// </summary>
        public static bool CheckBuildFilterOrder(
        EntryLog elLog,
        ProjectDetailsPortable pdpCheck,
        String strWhatToCheck,
        int indexEntryBase1,
        Boolean AllowForward,
        DefTestCollection dtcToCheck)
        {
            try
            {
                // Requires the reference stage to have left RefsOK or a later status; a collection
                // that stage marked Faulty stops here without a new log entry.
                if (dtcToCheck.DefinitionStatus < DefStatus.RefsOK)
                {
                    dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                    return false;
                }

                foreach (DefTest dtCheck in dtcToCheck)
                {
                    if (dtCheck.TestRefersToEntry || dtCheck.TestRefersToEntryCompare)
                    {
                        // Entry referred to
                        DefTestEntry er1 = (DefTestEntry)dtCheck;
                        int i1 = 0;
                        // A serial name gets position 0, which comes before every base-1 position,
                        // so it never counts as self or as later.
                        if (General.IsSerialName(er1.EntryName))
                        {
                            // Special case for serial id - refer to generated entry instead
                            i1 = 0;
                        }
                        else
                        {
                            // Only the checked project is searched, so a name that the reference
                            // stage found only in the main project is reported as missing here.
                            er1.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(er1.EntryName, er1.LastBase1);
                            if (er1.LastBase1 <= 0)
                            {
                                // Can't find it here
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Missing);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            else
                            {
                                i1 = er1.LastBase1;
                            }
                        }
                        // Example: when checking entry 4, a reference to entry 4 is a self fault,
                        // a reference to entry 6 is a later-entry fault unless AllowForward is
                        // true, and a reference to entry 2 passes.
                        if (i1 == indexEntryBase1)
                        {
                            // Referring to self !
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Self);
                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        if (i1 > indexEntryBase1 && !AllowForward)
                        {
                            // Referring to something later
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_After);
                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                    }
                    // The compared entry of an entry-against-entry test gets the same lookup, self
                    // check and order check as the first entry.
                    if (dtCheck.TestRefersToEntryCompare)
                    {
                        // Entry referred to
                        DefTestValueCompare er1 = (DefTestValueCompare)dtCheck;
                        int i2 = 0;
                        if (General.IsSerialName(er1.CompareEntryName))
                        {
                            // Special case for serial id - refer to generated entry instead
                            i2 = 0;
                        }
                        else
                        {
                            er1.CompareLastBase1 = pdpCheck.Entries.EntryFindEntryBase1(er1.CompareEntryName, er1.CompareLastBase1);
                            if (er1.CompareLastBase1 <= 0)
                            {
                                // Can't find it here
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Missing);
                                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            else
                            {
                                i2 = er1.CompareLastBase1;
                            }
                        }
                        if (i2 == indexEntryBase1)
                        {
                            // Referring to self !
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_Self);
                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        if (i2 > indexEntryBase1 && !AllowForward)
                        {
                            // Referring to something later
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dtCheck.ToString(), AllTexts.ERR_Logic_After);
                            dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception in this stage is logged as ERR_Logic_Missing with the exception,
                // and the stage ends Faulty with false.
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Logic_Missing, e);
                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            // AllOK is the only status the tidy stage accepts.
            dtcToCheck.DefinitionStatus = DefStatus.AllOK;
            return true;
        }

        /// <summary>
        /// Runs only on a collection that passed every check. It calls TidyUpDefinition, then
        /// rewrites less-than and greater-than tests on list-answer entries as explicit ranges with
        /// integer bounds. Tests are replaced in place by position, and the status stays AllOK
        /// unless an exception is caught.
        /// </summary>
        public static bool CheckBuildFilterTidy(
            EntryLog elLog,
            ProjectDetailsPortable pdpCheck,
            String strWhatToCheck,
            int indexEntryBase1,
            DefTestCollection dtcToCheck)
        {
            try
            {
                // Any status other than AllOK returns false without a log entry and without
                // changing the status.
                if (dtcToCheck.DefinitionStatus != DefStatus.AllOK)
                    return false;
                // TidyUpDefinition runs before the rewriting loop, so the loop works on the
                // collection as that call leaves it.
                dtcToCheck.TidyUpDefinition();

                // Convert 'less than' into 'is in-range for responses list
                // which will always be true'. (Same for 'greater than')
                // this avoids negative test problems (at the least)
                for (int i = 0; i < dtcToCheck.Count; i++)
                {
                    DefTest dtCheck = dtcToCheck[i];
                    if (dtCheck.TestRefersToEntry || dtCheck.TestRefersToEntryCompare)
                    {
                        // Entry referred to
                        DefTestEntry er1 = (DefTestEntry)dtCheck;
                        Entry e = null;
                        // The entry is looked up in the checked project only, and a serial name
                        // uses MakeSerialEntry. A test whose entry is not found is left unchanged.
                        if (General.IsSerialName(er1.EntryName))
                        {
                            // Special case for serial id - refer to generated entry instead
                            e = pdpCheck.MakeSerialEntry();
                        }
                        else
                        {
                            er1.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(er1.EntryName, er1.LastBase1);
                            if (er1.LastBase1 > 0)
                                e = pdpCheck.Entries[er1.LastBase1 - 1];
                        }
                        // Only tests on question or variable entries with list responses are
                        // rewritten. Comparison tests carry Compare types rather than LessThan or
                        // GreaterThan, so they are never rewritten.
                        if (e != null && e.IsQuestionOrVariable)
                        {
                            QueVarEntry thisQuVar = (QueVarEntry)e;
                            if (e.HasResponseFromList)
                            {
                                if (er1.TestType == DefTestTypes.LessThan)
                                {
                                    DefTestValue dtv = (DefTestValue)er1;
                                    // Less than v becomes the range 1 to v-1 with the same
                                    // negation: with 5 responses, less than 3 becomes 1 to 2. For
                                    // single- and multi-choice answers the reference stage
                                    // required v to be at least 2, so the range never starts above
                                    // its end.
                                    DefTestValue dtvNew = new DefTestValue(dtv.EntryName, dtv.TestIsNegative, 1.0, (double)(dtv.TestValue - 1));
                                    dtvNew.DefToInteger();
                                    dtcToCheck[i] = dtvNew;
                                }
                                if (er1.TestType == DefTestTypes.GreaterThan)
                                {
                                    DefTestValue dtv = (DefTestValue)er1;
                                    // Greater than v becomes the range v+1 to the number of
                                    // responses: with 5 responses, greater than 3 becomes 4 to 5.
                                    // The reference stage's limit of v at most 4 here keeps the
                                    // start inside the list.
                                    DefTestValue dtvNew = new DefTestValue(dtv.EntryName, dtv.TestIsNegative, (double)(dtv.TestValue + 1), (double)(thisQuVar.ResponseList.Count));
                                    dtvNew.DefToInteger();
                                    dtcToCheck[i] = dtvNew;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception while tidying is logged as a reference fault with the exception,
                // and the collection ends Faulty.
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Logic_Reference, e);
                dtcToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            dtcToCheck.DefinitionStatus = DefStatus.AllOK;
            return true;
        }
    }
}
