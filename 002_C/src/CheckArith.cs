/*
 * Checks an arithmetic definition in three passes that must run in order, each one raising the
 * collection's DefinitionStatus a step. CheckBuildArithSyntax removes spaces, splits the text into
 * tokens with a shared regex, rebuilds the DefArithCollection as typed items and then checks their
 * sequence. CheckBuildArithRefs looks up each named entry in the checked project, and in a main
 * project if one is given, and checks the entry type and answer type. CheckBuildArithOrder checks
 * that no referenced entry is the entry itself and, unless allowed, that none comes after it. A
 * pass whose predecessor did not reach its level marks the collection Faulty and returns false,
 * and every problem goes to the EntryLog under the entry's base-1 index and a label.
 */
using System;
using System.Text.RegularExpressions;
//=================================================
namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Keeps no state of its own: every method is static, and what carries from one pass to the
    /// next lives in the DefArithCollection, namely its DefinitionStatus and the LastBase1
    /// positions stored on its items.
    /// </summary>
    public class CheckArithmeticClass
    {
        /// <summary>
        /// Rebuilds dacToCheck from its DefinitionArithSyntax text and returns true only if every
        /// token parses and the token sequence is well formed, leaving DefinitionStatus at SyntaxOK
        /// or Faulty. Token faults are logged and the loop goes on, so one run can report several
        /// of them; sequence faults stop the method at the first one.
        /// </summary>
        public static bool CheckBuildArithSyntax(EntryLog elLog, ProjectDetailsPortable pdpCheck,
                string strWhatToCheck, Int32 indexEntryBase1, DefArithCollection dacToCheck)
        {
            // Clearing first keeps items from an earlier run out of this one, so an empty
            // definition ends with an empty collection that still counts as valid.
            dacToCheck.Clear();
            if (dacToCheck.DefinitionArithSyntax == null
                    || dacToCheck.DefinitionArithSyntax.Trim().Length == 0)
            {
                dacToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                return true; // Empty
            }
            // Spaces outside single quotes are removed before matching, so "2 + 3" becomes "2+3"
            // while a quoted name keeps its spaces; "2 3" becomes the single constant 23.
            String strArithDef = CheckDefinitionsClass.StripExceptQuoted(dacToCheck.DefinitionArithSyntax);

            // A lone U, in either case, marks the value as unused: it becomes one constant built
            // from a default MRdouble, and the sequence checks below are skipped.
            if (string.Compare(strArithDef, "U", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                DefArith daUnused = new DefArithValueConstant(new MRdouble());
                dacToCheck.Add(daUnused);
                dacToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                return true; // U for unused
            }

            try {
                Regex rxArith = RegexStore.regexArith;

                MatchCollection mcWhole = rxArith.Matches(strArithDef);     // This parses the string
                String strRejoinder = rxArith.Replace(strArithDef, "");   // This re-assembles it
                if (strRejoinder.Length > 0)
                {         // This checks there is no rejoinder, which would mean the processing was incomplete
                    // The logged text is the leftover itself, so the message shows exactly the
                    // characters that no token pattern took.
                    elLog.AddFault(indexEntryBase1, strWhatToCheck, strRejoinder, AllTexts.ERR_Arith_Syntax);
                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                    return false;
                }

                // Status is set here and only lowered to Faulty later; the check after the try
                // block depends on this to catch faults that were logged and skipped.
                dacToCheck.DefinitionStatus = DefStatus.SyntaxOK;
                // Each Match in this MatchCollection is a descriptor of a single arithmetic item
                foreach (Match m in mcWhole) {
                    DefArithTypes eType = DefArithTypes.Unknown; // Not valid
                    // A failed or zero-length match carries no token, so it is logged against the
                    // whole definition and skipped, which leaves the status Faulty.
                    if (!m.Success || m.Value == "")  {
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, strArithDef, AllTexts.ERR_Arith_Syntax);
                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                        continue;
                    }

                    // The named groups are tested in a fixed order (function, minmax, control,
                    // entry, constant), and the first one holding text decides the item type, so
                    // no match becomes two items.
                    if (m.Result("${function}") != "") {
                        // Function with entry: 'count[$sport] 'score['gold']
                        String strFunction = m.Result("${function}");
                        // Only the prefix is tested: function text starting with CT becomes a
                        // count and text starting with SCORE a score. Anything else stays Unknown,
                        // and the method then returns false at once.
                        if (strFunction.ToUpper().StartsWith("CT")) eType = DefArithTypes.FunctionCount;
                        else if (strFunction.ToUpper().StartsWith("SCORE")) eType = DefArithTypes.FunctionScore;
                        String strFnEntryName = "";
                        if (m.Result("${fentry}") != "") {
                            strFnEntryName = m.Result("${fentry}");
                            // Trimming $, quotes, brackets and spaces from both ends leaves the
                            // bare entry name; when there is no fentry text the name stays empty.
                            strFnEntryName = strFnEntryName.Trim(new char[] { '$', '\'', '[', ']', ' ' });
                        }
                        if (eType != DefArithTypes.Unknown)
                        {
                            DefArith da = new DefArithEntry(eType, strFnEntryName);
                            dacToCheck.Add(da);
                        }
                        else
                        {
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        continue;
                    } else if (m.Result("${minmax}") != "") {
                       // Other function: min and max
                       String strMinMax = m.Result("${minmax}");
                       if (strMinMax.ToUpper().StartsWith("MIN")) eType = DefArithTypes.FunctionMin;
                       else if (strMinMax.ToUpper().StartsWith("MAX")) eType = DefArithTypes.FunctionMax;

                        // Substring(4) drops the first four characters of the min/max text, so the
                        // entry-list regex sees only what follows them. A text shorter than four
                        // characters throws and ends in the catch below as a syntax fault.
                        MatchCollection mcEList = RegexStore.regexEntryList.Matches(strMinMax.Substring(4));
                        DefArithMinMax da = new DefArithMinMax(eType);
                        foreach (Match mm in mcEList)
                        {
                            String strMMEntryName = "";
                            // Entries whose lentry group is empty are skipped, so a list with no
                            // usable names gives a min/max item with an empty EntryNames list.
                            if (mm.Result("${lentry}") != "")
                            {
                                strMMEntryName = mm.Result("${lentry}");
                                strMMEntryName = strMMEntryName.Trim(new char[] { '$', '\'', '[', ']', ' ' });
                                da.EntryNames.Add(new DefArithMMEntry(strMMEntryName));
                            }
                        }
                        if (eType != DefArithTypes.Unknown)
                        {
                            dacToCheck.Add(da);
                        }
                        else
                        {
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        // Because this is break rather than continue, the token loop ends after a
                        // min/max item: tokens matched after it are never added, and the sequence
                        // check sees only the items before it.
                        break;      // Only one of these
                    } else if (m.Result("${control}") != "") {
                        // Separator or control character: * / + - ( )
                        String strControl = m.Result("${control}");
                        // These are exact one-character comparisons; any other control text stays
                        // Unknown and makes the method return false.
                        if (strControl == "(") eType = DefArithTypes.ControlOpen;
                        else if (strControl == ")") eType = DefArithTypes.ControlClose;
                        else if (strControl == "+") eType = DefArithTypes.ControlPlus;
                        else if (strControl == "-") eType = DefArithTypes.ControlMinus;
                        else if (strControl == "*") eType = DefArithTypes.ControlTimes;
                        else if (strControl == "/") eType = DefArithTypes.ControlDivide;
                        if (eType != DefArithTypes.Unknown)
                        {
                            DefArith da = new DefArith(eType);
                            dacToCheck.Add(da);
                        }
                        else
                        {
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        continue;
                    } else if (m.Result("${entry}") != "") {
                        // Entry
                        DefArithEntry da = new DefArithEntry(m.Result("${entry}").Trim(new char[] { '\'', '[', ']', ' ' }));
                        // Only quotes, brackets and spaces are trimmed here, not $, so the
                        // reference pass looks the name up with any $ still in it.
                        dacToCheck.Add(da);
                    } else if (m.Result("${constant}") != "") {
                        // Constant
                        String strNumber = m.Result("${constant}");
                        double dConstant;
                        // The number is parsed with the current culture's format, so the decimal
                        // separator it accepts depends on the machine. A failed parse logs the
                        // number text, marks Faulty and goes on so later tokens are still
                        // reported.
                        if (!double.TryParse(strNumber, System.Globalization.NumberStyles.Float,
                            System.Globalization.NumberFormatInfo.CurrentInfo, out dConstant)) {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, strNumber, AllTexts.ERR_Arith_Number);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            continue;
                        }
                        DefArithValueConstant da = new DefArithValueConstant(new MRdouble(dConstant));
                        dacToCheck.Add(da);
                    } else {
                        // Otherwise: Whole string is invalid
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, strArithDef, AllTexts.ERR_Arith_Syntax);
                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                        continue;
                    }
                }

                // The sequence check scans left to right. eLast holds the type of the previous
                // item (Unknown before the first), and iParenCheck counts opening brackets not yet
                // closed. Example: Open, ValueEntry, Plus, ValueConstant, Close, Times,
                // ValueConstant takes the depth to 1 and back to 0 and ends on a value, so it
                // passes.
                DefArithTypes eLast = DefArithTypes.Unknown;
                Int32 iParenCheck = 0;
                foreach (DefArith da in dacToCheck)
                {
                    switch (da.ArithType)
                    {
                        case DefArithTypes.ControlOpen:
                            // An opening bracket may start the expression or follow an operator or
                            // another opening bracket; after a value, a function or a closing
                            // bracket it is a bracket fault.
                            if (eLast == DefArithTypes.Unknown
                                    || eLast == DefArithTypes.ControlPlus
                                    || eLast == DefArithTypes.ControlMinus
                                    || eLast == DefArithTypes.ControlTimes
                                    || eLast == DefArithTypes.ControlDivide
                                    || eLast == DefArithTypes.ControlOpen)
                            {
                                iParenCheck += 1;
                            }
                            else {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(), AllTexts.ERR_Arith_Parens);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            break;
                        case DefArithTypes.ControlClose:
                            // A closing bracket needs an unmatched opening bracket before it and
                            // must follow a finished operand, so "()" and "(2+)" are both
                            // rejected.
                            if (iParenCheck <= 0
                                    || eLast == DefArithTypes.ControlOpen
                                    || eLast == DefArithTypes.ControlPlus
                                    || eLast == DefArithTypes.ControlMinus
                                    || eLast == DefArithTypes.ControlTimes
                                    || eLast == DefArithTypes.ControlDivide)
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                    AllTexts.ERR_Arith_Parens);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            iParenCheck -= 1;
                            break;
                        case DefArithTypes.ControlDivide:
                        case DefArithTypes.ControlMinus:
                        case DefArithTypes.ControlPlus:
                        case DefArithTypes.ControlTimes:
                            // Operators are binary only: each must follow a closing bracket, a
                            // value or a function, so a leading minus as in "-2" gives an operator
                            // fault.
                            if (eLast != DefArithTypes.ControlClose
                                    && eLast != DefArithTypes.ValueEntry
                                    && eLast != DefArithTypes.ValueConstant
                                    && !IsArithFunction(eLast))
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                    AllTexts.ERR_Arith_Operator);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            break;
                        case DefArithTypes.ValueConstant:
                        case DefArithTypes.ValueEntry:
                            // Values need the same predecessor as an opening bracket, so two
                            // operands in a row, or an operand straight after a closing bracket,
                            // are rejected.
                            if (eLast == DefArithTypes.Unknown
                                    || eLast == DefArithTypes.ControlPlus
                                    || eLast == DefArithTypes.ControlMinus
                                    || eLast == DefArithTypes.ControlTimes
                                    || eLast == DefArithTypes.ControlDivide
                                    || eLast == DefArithTypes.ControlOpen)
                            {
                                break;
                            }
                            else {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                    AllTexts.ERR_Arith_Operator);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                        case DefArithTypes.FunctionCount:
                        case DefArithTypes.FunctionScore:
                        case DefArithTypes.FunctionMin:
                        case DefArithTypes.FunctionMax:
                            // Functions follow the same placement rule as values but are reported
                            // with the function message.
                            if (eLast == DefArithTypes.Unknown
                                    || eLast == DefArithTypes.ControlPlus
                                    || eLast == DefArithTypes.ControlMinus
                                    || eLast == DefArithTypes.ControlTimes
                                    || eLast == DefArithTypes.ControlDivide
                                    || eLast == DefArithTypes.ControlOpen)
                            {
                                break;
                            }
                            else {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                    AllTexts.ERR_Arith_Function);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                        // Any other type, Unknown included, cannot stand in a valid sequence.
                        default:
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                AllTexts.ERR_Arith_Syntax);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                    }
                    // eLast only changes after a case has accepted the item, because every
                    // rejection returns.
                    eLast = da.ArithType;
                }
                // Unclosed brackets, as in "(2+3", leave the depth at 1 and fail here.
                if (iParenCheck != 0)
                {
                    elLog.AddFault(indexEntryBase1, strWhatToCheck, dacToCheck.ToString(),
                        AllTexts.ERR_Arith_Parens);
                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                    return false;
                }
                // The expression may not end on an operator or an opening bracket; an operand or a
                // closing bracket matches no case and passes.
                switch (eLast)
                {
                    case DefArithTypes.ControlDivide:
                    case DefArithTypes.ControlMinus:
                    case DefArithTypes.ControlPlus:
                    case DefArithTypes.ControlTimes:
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dacToCheck.ToString(),
                            AllTexts.ERR_Arith_Operator);
                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                        return false;
                    case DefArithTypes.ControlOpen:
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dacToCheck.ToString(),
                            AllTexts.ERR_Arith_Parens);
                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                        return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from Substring on a short min/max text, is logged
                // with its details and becomes a syntax fault instead of being thrown on.
                elLog.AddFault(indexEntryBase1, strWhatToCheck, null, AllTexts.ERR_Arith_Syntax, ex);
                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            // This is reached when the sequence check passed but an earlier token step logged a
            // fault and carried on; that fault still makes the result false.
            if (dacToCheck.DefinitionStatus == DefStatus.Faulty)
                return false;
            dacToCheck.DefinitionStatus = DefStatus.SyntaxOK;
            return true;
        }
        //-------------------------------------------------
        private static Boolean IsArithFunction(DefArithTypes dat)
        {
            // True only for the four function types; this lets an operator follow a function item
            // in the sequence check.
            if (dat == DefArithTypes.FunctionCount
                    || dat == DefArithTypes.FunctionScore
                    || dat == DefArithTypes.FunctionMin
                    || dat == DefArithTypes.FunctionMax)
            {
                return true;
            }
            return false;
        }
        //-------------------------------------------------
        public static Boolean CheckBuildArithRefs(EntryLog elLog, ProjectDetailsPortable pdpCheck,
            string strWhatToCheck, Int32 indexEntryBase1, DefArithCollection dacToCheck, ProjectDetailsPortable pdpMain)
        {
            // Second pass. The syntax pass must have reached at least SyntaxOK, judged by the
            // order of the DefStatus values. The status is then set to RefsOK and lowered to
            // Faulty on reference problems, and the method returns true unless it is Faulty.
            if (dacToCheck.DefinitionStatus < DefStatus.SyntaxOK)
            {
                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }

            // The status is raised before the loop so that items can only lower it, and the loop
            // checks every item even after a fault, so one run logs all problems.
            dacToCheck.DefinitionStatus = DefStatus.RefsOK;
            foreach (DefArith da in dacToCheck)
            {
                DefArithTypes datype = da.ArithType;
                switch (datype)
                {
                    case DefArithTypes.ValueEntry:
                        Entry ecEntry = null;
                        // A serial name matches no project entry; the entry returned by
                        // pdpCheck.MakeSerialEntry is checked in its place.
                        if (General.IsSerialName(((DefArithEntry)da).EntryName))
                        {
                            ecEntry = pdpCheck.MakeSerialEntry();
                        }
                        else
                        {
                            DefArithEntry dae = ((DefArithEntry)da);
                            // The name is looked up in pdpCheck first, with the previous LastBase1
                            // passed along and the result stored back. A result of 0 or less means
                            // not found, and because the stored value is base-1 it is reduced by 1
                            // when indexing.
                            dae.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(dae.EntryName, dae.LastBase1);
                            if (dae.LastBase1 <= 0)
                            {
                                // When pdpMain is given, a name missing from pdpCheck may be found
                                // there; if it is in neither, the fault is logged and the item
                                // skipped. Without pdpMain a missing name also marks the
                                // collection Faulty.
                                if (pdpMain != null)
                                {
                                    dae.LastBase1 = pdpMain.Entries.EntryFindEntryBase1(dae.EntryName, dae.LastBase1);
                                    if (dae.LastBase1 <= 0)
                                    {
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(), AllTexts.ERR_Arith_Missing);
                                        continue;
                                    }
                                    ecEntry = pdpMain.Entries[dae.LastBase1 - 1];
                                }
                                else
                                {
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(), AllTexts.ERR_Arith_Missing);
                                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                    continue;
                                }
                            }
                            else
                            {
                                ecEntry = pdpCheck.Entries[dae.LastBase1 - 1];
                            }
                        }
                        ((DefArithEntry)da).EntryName = ecEntry.Name;
                        // The stored name has just been replaced by the found entry's own Name.
                        // Only Question and Variable entries whose answer type is Single, Integer,
                        // Float, Date or Time are accepted; Multi, Character and any other type
                        // give a reference fault.
                        EntryTypes et = ecEntry.EntryType;
                        if (et == EntryTypes.Question || et == EntryTypes.Variable)
                        {
                            switch (ecEntry.AnswerType)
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
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                        AllTexts.ERR_Arith_Reference);
                                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                    break;
                            }
                        }
                        else
                        {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                AllTexts.ERR_Arith_Reference);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            break;
                        }
                        break;
                    case DefArithTypes.FunctionCount:
                    case DefArithTypes.FunctionScore:
                        // Count and score items find their entry in the same order as plain
                        // entries: serial name, then pdpCheck, then pdpMain.
                        ecEntry = null;
                        if (General.IsSerialName(((DefArithEntry)da).EntryName))
                        {
                            ecEntry = pdpCheck.MakeSerialEntry();
                        }
                        else
                        {
                            DefArithEntry dae = ((DefArithEntry)da);
                            dae.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(dae.EntryName, dae.LastBase1);
                            if (dae.LastBase1 <= 0)
                            {
                                if (pdpMain != null)
                                {
                                    dae.LastBase1 = pdpMain.Entries.EntryFindEntryBase1(dae.EntryName, dae.LastBase1);
                                    if (dae.LastBase1 <= 0)
                                    {
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(), AllTexts.ERR_Arith_Missing);
                                        continue;
                                    }
                                    ecEntry = pdpMain.Entries[dae.LastBase1 - 1];
                                }
                                else
                                {
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(), AllTexts.ERR_Arith_Missing);
                                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                    continue;
                                }
                            }
                            else
                            {
                                ecEntry = pdpCheck.Entries[dae.LastBase1 - 1];
                            }
                        }
                        ((DefArithEntry)da).EntryName = ecEntry.Name;
                        et = ecEntry.EntryType;
                        if (et == EntryTypes.Question || et == EntryTypes.Variable)
                        {
                            // Multi answers are accepted for both count and score. Single is
                            // accepted for score only, because the Single case breaks early unless
                            // the item is a count. Every other answer type, and any entry that is
                            // not a Question or Variable, gives a reference fault.
                            switch (ecEntry.AnswerType)
                            {
                                case AnswerType.Multi:
                                    break;
                                case AnswerType.Single:
                                    if (da.ArithType != DefArithTypes.FunctionCount)
                                        break;
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                        AllTexts.ERR_Arith_Reference);
                                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                    break;
                                default:
                                    elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                        AllTexts.ERR_Arith_Reference);
                                    dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                    break;
                            }
                        }
                        else
                        {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(), 
                                AllTexts.ERR_Arith_Reference);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            break;
                        }
                        break;
                    case DefArithTypes.FunctionMin:
                    case DefArithTypes.FunctionMax:
                        // Each listed entry is found and checked on its own under the rules for a
                        // plain entry, so one bad name does not stop the others from being
                        // checked.
                        foreach (DefArithMMEntry dame in ((DefArithMinMax)da).EntryNames)
                        {
                            ecEntry = null;
                            if (General.IsSerialName(dame.EntryName))
                            {
                                ecEntry = pdpCheck.MakeSerialEntry();
                            }
                            else
                            {
                                dame.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(dame.EntryName, dame.LastBase1);
                                if (dame.LastBase1 <= 0)
                                {
                                    if (pdpMain != null)
                                    {
                                        dame.LastBase1 = pdpMain.Entries.EntryFindEntryBase1(dame.EntryName, dame.LastBase1);
                                        if (dame.LastBase1 <= 0)
                                        {
                                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(), AllTexts.ERR_Arith_Missing);
                                            continue;
                                        }
                                        ecEntry = pdpMain.Entries[dame.LastBase1 - 1];
                                    }
                                    else
                                    {
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(), AllTexts.ERR_Arith_Missing);
                                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                        continue;
                                    }
                                }
                                else
                                {
                                    ecEntry = pdpCheck.Entries[dame.LastBase1 - 1];
                                }
                            }
                            dame.EntryName = ecEntry.Name;
                            et = ecEntry.EntryType;
                            if (et == EntryTypes.Question || et == EntryTypes.Variable)
                            {
                                switch (ecEntry.AnswerType)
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
                                        elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(),
                                            AllTexts.ERR_Arith_Reference);
                                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                        break;
                                }
                            }
                            else
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(),
                                    AllTexts.ERR_Arith_Reference);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                continue;
                            }
                        }
                        break;
                }
            }
            // True unless some item marked the collection Faulty.
            return dacToCheck.DefinitionStatus != DefStatus.Faulty;
        }
        //-------------------------------------------------
        public static Boolean CheckBuildArithOrder(EntryLog elLog, ProjectDetailsPortable pdpCheck,
            string strWhatToCheck, Int32 indexEntryBase1, Boolean AllowAfter, DefArithCollection dacToCheck)
        {
            // Third pass. It needs RefsOK or higher and checks position only. Names are looked up
            // again in pdpCheck alone, so a name not found there gives a missing fault and ends
            // the method.
            if (dacToCheck.DefinitionStatus < DefStatus.RefsOK)
            {
                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                return false;
            }
            // Only items that name an entry are checked; operators, brackets and constants pass
            // through the loop unchanged.
            foreach (DefArith da in dacToCheck) {
                if (da.ArithType == DefArithTypes.ValueEntry
                        || da.ArithType == DefArithTypes.FunctionCount
                        || da.ArithType == DefArithTypes.FunctionScore) {
                    Int32 order=0;
                    if (General.IsSerialName(((DefArithEntry)da).EntryName))
                    {
                        // Serial names get order 0, which is below every base-1 position, so they
                        // pass both position checks.
                        order = 0;
                    }
                    else
                    {
                        DefArithEntry dae = ((DefArithEntry)da);
                        dae.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(dae.EntryName, dae.LastBase1);
                        if (dae.LastBase1 <= 0)
                        {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                                AllTexts.ERR_Arith_Missing);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        order = dae.LastBase1;
                    }
                    // order is the base-1 position of the referenced entry, compared with
                    // indexEntryBase1 of the entry being checked. For entry 5, a reference at 5 is
                    // a self fault, one at 7 is an after fault unless AllowAfter is set, and one
                    // at 3 is accepted.
                    if (order == indexEntryBase1) {
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                            AllTexts.ERR_Arith_Self);
                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                        return false;
                    }
                    if (order > indexEntryBase1 && !AllowAfter) {
                        elLog.AddFault(indexEntryBase1, strWhatToCheck, da.ToString(),
                            AllTexts.ERR_Arith_After);
                        dacToCheck.DefinitionStatus = DefStatus.Faulty;
                        return false;
                    }
                    continue;
                }
                if (da.ArithType == DefArithTypes.FunctionMin
                        || da.ArithType == DefArithTypes.FunctionMax) {
                    // Each name in a min/max list gets the same lookup, self check and after
                    // check, and the first failure returns.
                    foreach (DefArithMMEntry dame in ((DefArithMinMax)da).EntryNames) {
                        int order = 0;
                        if (General.IsSerialName(dame.EntryName))
                        {
                            order = 0;
                        }
                        else
                        {
                            dame.LastBase1 = pdpCheck.Entries.EntryFindEntryBase1(dame.EntryName, dame.LastBase1);
                            if (dame.LastBase1 <= 0)
                            {
                                elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(),
                                    AllTexts.ERR_Arith_Missing);
                                dacToCheck.DefinitionStatus = DefStatus.Faulty;
                                return false;
                            }
                            order = dame.LastBase1;
                        }
                        if (order == indexEntryBase1) {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(),
                                AllTexts.ERR_Arith_Self);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                        if (order > indexEntryBase1 && !AllowAfter) {
                            elLog.AddFault(indexEntryBase1, strWhatToCheck, dame.ToString(),
                                AllTexts.ERR_Arith_After);
                            dacToCheck.DefinitionStatus = DefStatus.Faulty;
                            return false;
                        }
                    }
                    continue;
                }
            }
            // Reached only when every referenced entry passed, so the collection is marked AllOK.
            dacToCheck.DefinitionStatus = DefStatus.AllOK;
            return true;
        }
        //-------------------------------------------------
    }
}
