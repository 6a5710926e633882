/*
 * Lays out one input record's columns and runs the per-entry edit checks that set each entry's
 * status and value and log its errors. The constructor places five fixed columns, then one column
 * per project entry that can carry data, keeping each entry's column in ColumnsInData, or -1 when
 * it has none. InputCheckSerial walks Pdp.Entries by position, storing filter results and variable
 * values and passing questions to CheckQuestionInput, which adds or removes reject responses,
 * cleans values and logs errors under the DataEditChecks flags. The filter, test and arithmetic
 * evaluators read iri.IeiDataValues through those columns and cache the positions they resolve on
 * the definition objects. CarryForwardText and CarryForwardValue render stored answers as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace VeldaTro.Britenix.Portable.Library
    {
    // Used by both (Verification and the Data Entry).
    public class InputRecordBlock
        {
        /// <summary>
        /// Project whose Entries list fixes the column layout. ColumnsInData is indexed by position
        /// in Pdp.Entries, and the layout is built only during construction, so it reflects the
        /// entries as they stood then.
        /// </summary>
        public ProjectDetailsPortable Pdp;
        /// <summary>
        /// Column headers in column order: index n here describes the same column as index n of
        /// iri.IeiDataValues. The first five are the fixed columns; the rest are the project
        /// entries that carry data, in project order. IsTestTrue and GetDefinitionArith read the
        /// entry for a resolved column from here.
        /// </summary>
        public EntryCollection ecInColumns;
        /// <summary>
        /// Example: with entries at positions 0, 1 and 2 where only position 1 carries no data, the
        /// array holds [5, -1, 6]. Any value of 5 or more is a data column; -1 means none.
        /// </summary>
        public int[] ColumnsInData; // If there is data for an entry, then it has the column to use for this entry.
        /// <summary>
        /// Number of data columns added after the fixed five; while the layout is built it also
        /// supplies the next free offset, so data columns are numbered 5, 6, 7 and so on without
        /// gaps.
        /// </summary>
        public int EntriesWithData;
        /// <summary>
        /// Taken from iwo.ShowVerbatim. When false, CheckQuestionInput does not report an empty
        /// Verbatim question, even when blanks are not allowed.
        /// </summary>
        public bool UsingVerbatimFile;

        /// <summary>
        /// Pdp must be assigned before InputRecordGetColumns runs, because the layout is read from
        /// Pdp.Entries and ColumnsInData is sized by its count.
        /// </summary>
        public InputRecordBlock(ProjectDetailsPortable pdpIn, DataLog dlLog, InputWindowOptions iwo)
            {
            Pdp = pdpIn;
            UsingVerbatimFile = iwo.ShowVerbatim;
            InputRecordGetColumns(dlLog);
            }

        /// <summary>
        /// Rebuilds the layout from scratch: the count, the header collection and ColumnsInData are
        /// all replaced, so a second call yields a fresh layout for the current Pdp.Entries rather
        /// than adding to the old one.
        /// </summary>
        private void InputRecordGetColumns(DataLog dlLog)
            {
            EntriesWithData = 0;
            ecInColumns = new EntryCollection();
            // One slot per project entry, including entries without data, so it can be indexed
            // directly by entry position.
            ColumnsInData = new int[Pdp.Entries.Count];
            // Other columns of data.
            VariableEntry fileEntry = new VariableEntry();
            // The fixed columns go in this order: file number, serial, duplicate number, selected
            // row, input. Their indexes 0 to 4 are relied on by the rest of the class.
            fileEntry.Text = AllTexts.CON_DataView_FileNumber;
            ecInColumns.Add(fileEntry);
            // The serial column sits at index 1, which is why the test and arithmetic evaluators
            // map any serial name straight to DataColumnBase1 2 without a name lookup.
            VariableEntry serialEntry = Pdp.MakeSerialEntry();
            ecInColumns.Add(serialEntry);
            VariableEntry dupEntry = new VariableEntry();
            dupEntry.Text = AllTexts.CON_DataView_DuplicateNumber;
            ecInColumns.Add(dupEntry);
            VariableEntry valEntry = new VariableEntry();
            valEntry.Text = AllTexts.CON_DataView_SelectedRow;
            ecInColumns.Add(valEntry);
            valEntry = new VariableEntry();
            valEntry.Text = AllTexts.CON_DataView_Input;
            ecInColumns.Add(valEntry);
            // The data loop below numbers its columns from a hard-coded 5, and InputCheckSerial
            // treats any index of 5 or more as data, so a different header count is logged as an
            // error; construction still carries on.
            if (ecInColumns.Count != 5)
                {
                dlLog.AddItem(DataLogItemTypes.ErrorRawException, null, null, "MakeDataSet");
                }

            // Decides per entry whether it gets a data column. Filters and Variables always do;
            // Questions only for the eight answer types listed; any other entry type or answer
            // type gets -1 and is passed over by the checks.
            for (int b1 = 0; b1 < Pdp.Entries.Count; b1++)
                {
                bool hasData = false;
                Entry entry = Pdp.Entries[b1];
                switch (entry.EntryType)
                    {
                    case EntryTypes.Filter:
                        hasData = true;
                        break;
                    case EntryTypes.Question:
                        switch (entry.AnswerType)
                            {
                            case AnswerType.Single:
                            case AnswerType.Multi:
                            case AnswerType.Integer:
                            case AnswerType.Date:
                            case AnswerType.Time:
                            case AnswerType.Float:
                            case AnswerType.Character:
                            case AnswerType.Verbatim:
                                hasData = true;
                                break;
                            }
                        break;
                    case EntryTypes.Variable:
                        hasData = true;   // problem for text, more than one step.
                        break;
                    }
                if (hasData)
                    {
                    // The column is 5 plus the number of data entries seen so far. Example: if
                    // entries 0, 2 and 3 carry data and entry 1 does not, they get 5, 6 and 7, and
                    // ecInColumns receives each entry at exactly that index.
                    ColumnsInData[b1] = 5 + EntriesWithData;
                    EntriesWithData += 1;
                    ecInColumns.Add(entry);
                    }
                else
                    {
                    // -1 marks no column; InputCheckSerial skips the entry through its test for 5
                    // or more.
                    ColumnsInData[b1] = -1;
                    }
                }
            }

        // If changing a response and four pass.
        public void InputCheckSerial(int UpdateSequence, InputRecordInfo iri, DataEditChecks dec, DataLog dlLog)
            {
            // Runs one pass of checks over every data entry in project order. A single
            // InputRecordCheck carries UpdateSequence, dec, iri and dlLog for the whole pass; only
            // irc.irct changes per entry. Filters and variables store their results as they are
            // reached, so a test on a later entry sees values computed earlier in the same pass,
            // while a reference to an entry not yet reached reads whatever its column held before.
            InputRecordCheck irc = new InputRecordCheck(UpdateSequence, dec, iri, dlLog);
            for (int b1 = 0; b1 < Pdp.Entries.Count; b1++)
                {
                // Column for this entry, or -1; only data columns of 5 or more are checked.
                int CurrIndex = ColumnsInData[b1];
                if (CurrIndex >= 5)
                    {
                    Entry entry = Pdp.Entries[b1];
                    // The per-entry state lives in iri.IeiDataValues at the entry's column, so
                    // changes made through iei land in the record itself.
                    InputEntryInfo iei = iri.IeiDataValues[CurrIndex];
                    // Every helper method takes the current entry and its iei from irc.irct, so it
                    // has to be replaced before any of them run for this entry.
                    irc.irct = new InputRecordCheck.InputRecordCheckThis(entry, iei);
                    // Clears the error mark left by any earlier pass. CheckQuestionInput only runs
                    // its checks while dlit is None, so without this reset a stale error would
                    // silence every check on the entry.
                    iei.dlit = DataLogItemTypes.None;
                    bool bFiltered, tempBool;
                    switch (entry.EntryType)
                        {
                        // Filters need to test the filter.
                        case EntryTypes.Filter:
                            // bFiltered only serves as the reject flag for IsDefinitionTrue here;
                            // starting it at true means a reject-special test inside the filter
                            // evaluates true. Its value afterwards is not used.
                            bFiltered = true;
                            tempBool = IsDefinitionTrue(irc, ((FilterEntry)entry).dtc, ref bFiltered);
                            // A filter's value is stored as a boxed bool; IsFilterTrue, IsTestTrue
                            // and CarryForwardValue cast it back with (bool).
                            iei.ievCurrent.Ies = InputEntryStatus.Calculated;
                            iei.ievCurrent.ObjectValue = tempBool;

                            // A hold error is raised only when the filter is true, it is a Hold
                            // filter, the Hold check is enabled in dec, and iri.ReachedEntry is
                            // set for the filter's column; a true hold filter that has not been
                            // reached logs nothing.
                            if (tempBool && ((FilterEntry)entry).FilterEntryType == FilterEntryTypes.Hold &&
                                ((dec & DataEditChecks.Hold) != 0) &&
                                (iri.ReachedEntry[CurrIndex]))
                                {
                                iei.dlit = DataLogItemTypes.ErrorHold;
                                dlLog.AddItem(iei.dlit, irc.rsd, entry);
                                }
                            break;
                        // Questions involve checking the routing on the Filters and Responses.
                        case EntryTypes.Question:
                            // irc.irct.iei is the same iei, so the value passed is this entry's
                            // current value.
                            CheckQuestionInput(irc, irc.irct.iei.ievCurrent);
                            break;
                        // Variables - test filter, then get definition, check for out of range.
                        case EntryTypes.Variable:
                            // Variables are recomputed on every pass: the value is reset first,
                            // the entry's whole-entry filters are tested, and only an unfiltered
                            // variable gets a value from its definitions.
                            VariableEntry ve = (VariableEntry)entry;

                            // Resetting to Calculated and null means a variable whose definitions
                            // yield nothing ends the pass empty rather than keeping the previous
                            // pass's value.
                            iei.ievCurrent.Ies = InputEntryStatus.Calculated;
                            iei.ievCurrent.ObjectValue = null;

                            // strExtra is attached to any error logged while the filters are
                            // evaluated, and cleared afterwards so later errors for this entry do
                            // not carry it.
                            irc.irct.strExtra = AllTexts.INF_Entry_Filters;
                            bFiltered = IsFiltered(irc);
                            irc.irct.strExtra = null;
                            // A filtered variable is marked Skipped and keeps the null value set
                            // above.
                            if (bFiltered)
                                {
                                iei.ievCurrent.Ies = InputEntryStatus.Skipped;
                                }
                            else
                                {
                                // Inside this switch, continue moves straight to the next entry of
                                // the for loop, and break leaves the switch and then the outer
                                // case; both end work on this entry. Answer types without a case
                                // leave the value null.
                                switch (ve.AnswerType)
                                    {
                                    case AnswerType.Single:
                                        // The first response whose definition is true supplies the
                                        // value. tempRejNeeded starts true and is shared by all
                                        // responses; since the loop stops at the first true
                                        // definition, a reject-special test reached here always
                                        // evaluates true. Example: definitions false, false, true
                                        // for responses 1, 2 and 3 give the value 3.
                                        int TempInt = 0;
                                        if (ve.HasOnePlusResponses)
                                            {
                                            bool tempRejNeeded = true;
                                            foreach (VariableResponse vrIn in ve.ResponseList)
                                                {
                                                if (IsDefinitionTrue(irc, vrIn.dtc, ref tempRejNeeded))
                                                    {
                                                    TempInt = vrIn.ResponseNumber;
                                                    break;
                                                    }
                                                }
                                            }
                                        // No matching response, or a matched response number of
                                        // zero or less, leaves the value null.
                                        if (TempInt <= 0)
                                            {
                                            continue;
                                            }
                                        iei.ievCurrent.ObjectValue = TempInt; 
                                        continue;
                                    case AnswerType.Multi:

                                        // Unlike Single, every response whose definition is true
                                        // is collected. tempRejNeeded turns false once a
                                        // definition without a reject test is true, so a response
                                        // defined only by the reject-special test is added only if
                                        // no earlier response matched. Example with responses 1
                                        // and 2 and the reject as response 3: 1 true gives [1]; 1
                                        // and 2 both false give [3].
                                        ResponseNumberValidCollection respNumValid = new ResponseNumberValidCollection();
                                        if (ve.HasOnePlusResponses)
                                            {
                                            bool tempRejNeeded = true;
                                            foreach (VariableResponse vrIn in ve.ResponseList)
                                                {
                                                if (IsDefinitionTrue(irc, vrIn.dtc, ref tempRejNeeded))
                                                        {
                                                        ResponseNumberValid responseNumberValid = new ResponseNumberValid(ResponseValids.Valid, vrIn.ResponseNumber);
                                                        respNumValid.Add(responseNumberValid);
                                                        }
                                                }
                                            }

                                        // An empty collection leaves the value null.
                                        if (respNumValid.Count <= 0)
                                            continue;
                                        // ConvertForInput gives the int[] form that
                                        // CheckQuestionInput, IsTestTrue and the evaluators read
                                        // for Multi values.
                                        iei.ievCurrent.ObjectValue = respNumValid.ConvertForInput(); // save.
                                        continue;
                                    case AnswerType.Integer:
                                        // The arithmetic definition is evaluated to an MRdouble;
                                        // any result that is not a ValidValue leaves the value
                                        // null, and nothing is logged at this point.
                                        MRdouble tempArith = GetDefinitionArith(irc, ve.dac);
                                        if (tempArith.GeneralType != GeneralTypes.ValidValue)
                                            {
                                            break;
                                            }
                                        // The MRdouble is converted to MRlong; when that
                                        // conversion does not give a valid value the entry stays
                                        // null and ErrorValueOutOfRange is logged with the
                                        // MRdouble's text, without any check on dec.
                                        MRlong tempLong = (MRlong)tempArith;
                                        if (tempLong.GeneralType == GeneralTypes.ValidValue)
                                            {
                                            iei.ievCurrent.ObjectValue = tempLong.LongValue;
                                            continue;
                                            }
                                        iei.dlit = DataLogItemTypes.ErrorValueOutOfRange;
                                        dlLog.AddItem(iei.dlit, irc.rsd, ve, tempArith.ToString());
                                        continue;
                                    case AnswerType.Float:
                                        // Float variables store the MRdouble's DoubleValue as a
                                        // double when it is valid and stay null otherwise; no
                                        // range check is made here.
                                        MRdouble tempFloat = GetDefinitionArith(irc, ve.dac);
                                        if (tempFloat.GeneralType != GeneralTypes.ValidValue)
                                            {
                                            break;
                                            }
                                        iei.ievCurrent.ObjectValue = tempFloat.DoubleValue;
                                        continue;
                                    }
                                }
                            break;
                        default:
                            break;
                        }
                    }
                }
            }

        /// <summary>
        /// Checks one question's current value against its routing and response rules, changing
        /// status or value through ReplaceQuestionValue and logging errors as the flags in irc.dec
        /// allow. Filtering is tested first: a filtered question has its reject removed and any
        /// leftover value reported or cleaned, while an unfiltered one has its status normalised,
        /// its reject applied when empty and its emptiness checked. A present value that is not the
        /// reject is then validated by answer type. An exception is logged as ErrorRawException and
        /// the method returns with whatever changes were already made.
        /// </summary>
        public void CheckQuestionInput(InputRecordCheck irc, InputEntryValue ievToCheck)
            {
            try
                {
                QuestionEntry qe = (QuestionEntry)irc.irct.entry;
                int rejectType = -1;  // Reject Type Base 0 (index in the response list).
                int rejectNum = -1;   // Reject Number from Entry.
                bool rejectSuppOnly = false;   // Reject Type can be ignored for some tests.
                // RejectResponseBase1 is a one-based position in ResponseList. With it set to 3,
                // rejectType becomes 2 and rejectNum is the ResponseNumber stored at
                // ResponseList[2], which need not be 3. rejectType of -1 means the question has no
                // reject response, and RejectSupplemental on the reject response feeds the
                // empty-with-reject error below.
                if (qe.HasOnePlusResponses && qe.RejectResponseBase1 > 0)
                    {
                    rejectType = qe.RejectResponseBase1 - 1;
                    rejectNum = qe.ResponseList[qe.RejectResponseBase1 - 1].ResponseNumber;
                    rejectSuppOnly = qe.ResponseList[qe.RejectResponseBase1 - 1].RejectSupplemental;
                    }
                bool answerIsReject = false;

                // IsFiltered may itself set dlit, when a filter's entry name no longer resolves or
                // evaluation throws; the test below then skips every other check on this question.
                bool filtered = IsFiltered(irc);

                // The remaining checks only run while nothing has been logged for this entry yet.
                if (irc.irct.iei.dlit == DataLogItemTypes.None)
                    {
                    if (filtered)
                        {
                        // On a filtered question, a value that is exactly the reject response is
                        // replaced with status RejectRemoved by RemoveReject.
                        if (qe.RejectResponseBase1 > 0)
                            {
                            RemoveReject(irc, ievToCheck, qe, rejectNum);
                            }
                        // A value still present on a filtered question is logged under NotEmpty
                        // and, when Clean is enabled, replaced with status Cleaned.
                        if (ievToCheck.ObjectValue != null)
                            {
                            if ((irc.dec & DataEditChecks.NotEmpty) != 0)
                                {
                                irc.irct.iei.dlit = DataLogItemTypes.ErrorNotEmpty;
                                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe);
                                }
                            if ((irc.dec & DataEditChecks.Clean) != 0)
                                {
                                // use Cleaned because during INPUT we could be filtering a filled-in value and
                                // the value might pop in and pop out a lot. (we didn't have this problem with verify)
                                irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned); // respond immediately to changed value
                                }
                            }
                        // A filtered question ends as Skipped unless it has the Cleaned status, so
                        // the cleaned mark is kept.
                        if (ievToCheck.Ies != InputEntryStatus.Cleaned)
                            {
                            ievToCheck.Ies = InputEntryStatus.Skipped;
                            }
                        }
                    else // not filtered
                        {
                        // Status normalisation for a question in route: an Existing entry with no
                        // value becomes ExistingEmpty, and one that was Skipped becomes Existing
                        // if it holds a value or Untouched if it does not, so a question that
                        // comes back into route drops its Skipped mark.
                        if (ievToCheck.Ies == InputEntryStatus.Existing)
                            {
                            if (ievToCheck.ObjectValue == null)
                                {
                                ievToCheck.Ies = InputEntryStatus.ExistingEmpty;
                                }
                            }
                        else if (ievToCheck.Ies == InputEntryStatus.Skipped)
                            {
                            if (ievToCheck.ObjectValue != null)
                                {
                                ievToCheck.Ies = InputEntryStatus.Existing;
                                }
                            else
                                {
                                ievToCheck.Ies = InputEntryStatus.Untouched;
                                }
                            }
                        // if there is an entry reject, check the data
                        if (rejectType >= 0)
                            {
                            // when not one of the Special values, then check for answer being the reject.
                            if (ievToCheck.ObjectValue != null)
                                {
                                // A present value counts as the reject only when it equals
                                // rejectNum: for Single the number itself, for Multi a one-element
                                // array. Example with rejectNum 9: [9] is the reject, while [9, 4]
                                // is not and goes on to the response checks.
                                if (qe.AnswerType == AnswerType.Single)
                                    {
                                    answerIsReject = ((int)ievToCheck.ObjectValue == rejectNum);
                                    }
                                if (qe.AnswerType == AnswerType.Multi)
                                    {
                                    int[] multiAnswers = (int[])ievToCheck.ObjectValue;
                                    if (multiAnswers.Length == 1)
                                        {
                                        answerIsReject = (multiAnswers[0] == rejectNum);
                                        }
                                    }
                                }
                            // when the question is skipped because of a condition, Add the Reject Response to the entry.
                            if (ievToCheck.ObjectValue == null)
                                {
                                // if a NOT DK question, turn it into a DK when the answer is skipped due to a negative test.
                                if (qe.AnswerType == AnswerType.Single)
                                    {
                                    // An empty question with a reject gets rejectNum as its value.
                                    // A ManualEmpty status is kept; any other status becomes
                                    // RejectAdded.
                                    if (ievToCheck.Ies == InputEntryStatus.ManualEmpty)
                                        {
                                        irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.ManualEmpty, rejectNum); // respond immediately to changed value
                                        }
                                    else
                                        {
                                        irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.RejectAdded, rejectNum); // respond immediately to changed value
                                        }
                                    }
                                if (qe.AnswerType == AnswerType.Multi)
                                    {
                                    // Multi questions store the reject as a one-element array, the
                                    // same form the reject comparison above looks for.
                                    int[] tempMulti = new int[1];
                                    tempMulti[0] = rejectNum;
                                    if (ievToCheck.Ies == InputEntryStatus.ManualEmpty)
                                        {
                                        irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.ManualEmpty, tempMulti); // respond immediately to changed value
                                        }
                                    else
                                        {
                                        irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.RejectAdded, tempMulti); // respond immediately to changed value
                                        }
                                    }
                                // Marking the answer as the reject stops the per-type validation
                                // further down from checking the value that was just added.
                                answerIsReject = true;
                                }
                            // if it's a non-KD non-Filtered entry with the reject setup, the blank test triggers on this entry because the IeiDataValues has the reject.
                            if (!qe.BlankAllowed && answerIsReject && rejectSuppOnly && ((irc.dec & DataEditChecks.Empty) != 0) && ((irc.dec & DataEditChecks.EmptyWithReject) != 0))
                                {
                                // This empty error needs all of: blanks not allowed, the answer
                                // being the reject (given or just added), the reject response
                                // marked RejectSupplemental, and both the Empty and
                                // EmptyWithReject checks enabled.
                                irc.irct.iei.dlit = DataLogItemTypes.ErrorEmpty;
                                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe);
                                }
                            }
                        // Empty check for a question still without a value: it is reported only
                        // when blanks are not allowed, the question is not a Verbatim question
                        // while UsingVerbatimFile is false, HasAnswerInData is set, and the Empty
                        // check is enabled.
                        if (ievToCheck.ObjectValue == null)
                            {
                            if (!qe.BlankAllowed)
                                {
                                // Ignore BlankAllowed for a Verbatim question when not using a separate Verbatim Input File
                                if (!(qe.AnswerType == AnswerType.Verbatim && !UsingVerbatimFile))
                                    {
                                    // Only report empties where the question has Answer In Data set.
                                    if (qe.HasAnswerInData)
                                        {
                                        if ((irc.dec & DataEditChecks.Empty) != 0)
                                            {
                                            irc.irct.iei.dlit = DataLogItemTypes.ErrorEmpty;
                                            irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    // Per-type validation runs for a value that is present and not the reject. It
                    // sits outside the filtered branch, so a value left on a filtered question is
                    // validated as well.
                    if (ievToCheck.ObjectValue != null && !answerIsReject)
                        {
                        switch (qe.AnswerType)
                            {
                            case AnswerType.Single:
                                // CheckResponse logs its own errors. A non-Valid single answer is
                                // replaced by the reject number with status Cleaned whenever a
                                // reject exists, whatever the Clean flag; without a reject it is
                                // cleared only under Clean.
                                ResponseValids rvs = CheckResponse(irc, (int)ievToCheck.ObjectValue);
                                if (rvs != ResponseValids.Valid)
                                    {
                                    if (rejectType >= 0)
                                        {
                                        // if the response being input is invalid and the question has a reject number
                                        // then use it.
                                        irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned, rejectNum);
                                        }
                                    else
                                        {
                                        if ((irc.dec & DataEditChecks.Clean) != 0)
                                            {
                                            irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned); // respond immediately to changed value
                                            }
                                        }
                                    }
                                break;

                            case AnswerType.Multi:
                                // Only responses CheckResponse returns as Valid are kept.
                                // OutOfRange and Invalid responses are always dropped; Refused and
                                // Unallocated ones are dropped only under Clean with their
                                // AsInvalid flag, and Filtered ones only under Clean.
                                int[] answerSet = (int[])ievToCheck.ObjectValue;
                                int[] newAnswers = new int[0];
                                ResponseNumberValidCollection respNumValid = new ResponseNumberValidCollection();
                                if (answerSet.Length != 0)
                                    {
                                    foreach (int respNum in answerSet)
                                        {
                                        ResponseValids rvs2 = CheckResponse(irc, respNum);
                                        if (rvs2 == ResponseValids.Valid)
                                            {
                                            ResponseNumberValid responseNumberValid = new ResponseNumberValid(rvs2, respNum);
                                            respNumValid.Add(responseNumberValid);
                                            }
                                        }
                                    }
                                int resp_cnt = respNumValid.Count;
                                // Removes SingleOnly responses while more than one answer remains.
                                // With Clean on, each pass logs and removes the first SingleOnly
                                // response found and starts again; with Clean off, one pass logs
                                // every SingleOnly response and the loop ends. Example with Clean
                                // on and SingleOnly responses 2 and 5 in [2, 5, 7]: 2 goes, then 5
                                // goes, leaving [7]; from [2, 5] only 2 goes, leaving [5].
                                while (resp_cnt > 1)
                                    {
                                    bool foundSingleOnly = false;
                                    ResponseNumberValid removeThis = null;
                                    foreach (ResponseNumberValid item in respNumValid)
                                        {
                                        int findresp = qe.ResponseList.FindIndexOfNumber(item.Number);
                                        if (findresp >= 0)
                                            {
                                            if (qe.ResponseList[findresp].SingleOnly)
                                                {
                                                if ((irc.dec & DataEditChecks.ResponseSingleOnly) != 0)
                                                    {
                                                    string extraIn = "/" + item.Number.ToString();
                                                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseSingleOnly;
                                                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, extraIn);
                                                    }
                                                if ((irc.dec & DataEditChecks.Clean) != 0)
                                                    {
                                                    // see if the answer can be cleaned.
                                                    removeThis = item;
                                                    foundSingleOnly = true;
                                                    break;
                                                    }
                                                }
                                            }
                                        }
                                    if (!foundSingleOnly)
                                        {
                                        break;
                                        }
                                    respNumValid.Remove(removeThis);
                                    resp_cnt--;
                                    }

                                resp_cnt = respNumValid.Count;
                                // DataRepeats greater than zero caps the number of answers; going
                                // over it is logged with the cap in the text, such as " (>3)",
                                // without any check on dec, and no answer is removed.
                                if (qe.DataRepeats > 0)
                                    {
                                    if (resp_cnt > qe.DataRepeats)
                                        {
                                        string extraIn = " (>" + qe.DataRepeats + ")";
                                        irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseTooMany;
                                        irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, extraIn);
                                        }
                                    }
                                // When the only surviving answer sits at the reject's position in
                                // ResponseList, blanks are not allowed, and both EmptyWithReject
                                // and Empty are enabled, the question is reported as empty.
                                if ((irc.dec & DataEditChecks.EmptyWithReject) != 0)
                                    {
                                    if (resp_cnt == 1 && !qe.BlankAllowed && rejectType >= 0)
                                        {
                                        ResponseNumberValid ResponseNumberValid = respNumValid[0];
                                        if (qe.ResponseList.FindIndexOfNumber(ResponseNumberValid.Number) == rejectType)
                                            {
                                            // when we cleaned a question to become a reject
                                            if ((irc.dec & DataEditChecks.Empty) != 0)
                                                {
                                                irc.irct.iei.dlit = DataLogItemTypes.ErrorEmpty;
                                                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe);
                                                }
                                            }
                                        }
                                    }
                                // With nothing left, a question with a reject gets [rejectNum];
                                // without a reject, newAnswers stays the empty array it was
                                // declared as.
                                if (resp_cnt == 0)
                                    {
                                    if (rejectType >= 0)
                                        {
                                        // if the response(s) being input are invalid, or removed for other reasons and the question has a reject number, then use it.
                                        newAnswers = new int[1];
                                        newAnswers[0] = rejectNum;
                                        }
                                    }
                                else
                                    {
                                    newAnswers = respNumValid.ConvertForInput();
                                    }

                                // The stored value is rewritten only when the new answers differ
                                // in length or in any position from the original; a change of
                                // order alone counts as a difference. Example: [3, 1] against [3,
                                // 1] is left alone, while [3] against [3, 1] is rewritten.
                                bool bUpdate = false;
                                if (newAnswers == null || newAnswers.Length != answerSet.Length)
                                    {
                                    bUpdate = true;
                                    }
                                else
                                    {
                                    for (int b1 = 0; b1 < answerSet.Length; b1++)
                                        {
                                        if (newAnswers[b1] != answerSet[b1])
                                            {
                                            bUpdate = true;
                                            break;
                                            }
                                        }
                                    }
                                if (!bUpdate) // no change
                                    break;
                                // A null result from ConvertForInput clears the value with status
                                // Cleaned.
                                if (newAnswers == null)
                                    {
                                    irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned); // respond immediately to changed value
                                    break;
                                    }
                                // The rewrite carries status Cleaned even when the Clean flag is
                                // off, for example when an out-of-range answer was dropped or all
                                // answers were replaced by the reject.
                                irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned, newAnswers); // respond immediately to changed value
                                break;
                            case AnswerType.Integer:
                            case AnswerType.Date:
                            case AnswerType.Time:
                                // Integer, Date and Time values are all checked as a long. Dates
                                // become a YYYYMMDD number and times an HHMMSS number through
                                // GetCell; for instance a time of 14:07:09 becomes 140709.
                                long valDTInt = 0L;
                                {
                                if (qe.AnswerType == AnswerType.Date)
                                    {
                                    valDTInt = GetCell.DateTimeToYYYYMMDD((DateTime)ievToCheck.ObjectValue);
                                    }
                                else if (qe.AnswerType == AnswerType.Time)
                                    {
                                    valDTInt = GetCell.DateTimeToHHMMSS((DateTime)ievToCheck.ObjectValue);
                                    }
                                else
                                    {
                                    valDTInt = (long)ievToCheck.ObjectValue;
                                    }
                                bool valueOutOfRange = false;
                                // The bounds are stored as strings and parsed on every check; a
                                // null bound is not tested. A bound that long.Parse cannot read
                                // throws and ends in the ErrorRawException handler.
                                if (qe.ValidRangeLow != null)
                                    {
                                    if (valDTInt < long.Parse(qe.ValidRangeLow))
                                        {
                                        valueOutOfRange = true;
                                        }
                                    }
                                if (qe.ValidRangeHigh != null)
                                    {
                                    if (valDTInt > long.Parse(qe.ValidRangeHigh))
                                        {
                                        valueOutOfRange = true;
                                        }
                                    }
                                // An out-of-range value is still accepted when it equals the
                                // InputKey of any response. Example: with a range of 1 to 10 and a
                                // response whose InputKey is "99", an input of 99 passes the range
                                // test.
                                if (valueOutOfRange)     // If out of range, compare against possibly out-of-range response numbers
                                    {
                                    if (qe.HasOnePlusResponses)
                                        {
                                        foreach (QuestionResponse qrresponse in qe.ResponseList)
                                            {
                                            if (qrresponse.InputKey != null)
                                                {
                                                if (valDTInt == int.Parse(qrresponse.InputKey))
                                                    {
                                                    valueOutOfRange = false;
                                                    break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                // don't do the range test where a value matching out-of-range response is found.
                                if (!valueOutOfRange)
                                    {
                                    // Any value that is not out of range at this point, including
                                    // one accepted through a response key, must also convert back
                                    // into a date or time; one that does not convert counts as out
                                    // of range.
                                    if (qe.AnswerType == AnswerType.Date)
                                        {
                                        DateTime temp;
                                        if (!GetCell.YYYYMMDDToDateTime(valDTInt, out temp))
                                            {
                                            valueOutOfRange = true;
                                            }
                                        }
                                    else if (qe.AnswerType == AnswerType.Time)
                                        {
                                        DateTime temp;
                                        if (!GetCell.HHMMSSToDateTime(valDTInt, out temp))
                                            {
                                            valueOutOfRange = true;
                                            }
                                        }
                                    }
                                if (!valueOutOfRange)     // If not out of range, do character count check.
                                    {
                                    // The digit count is compared with DataWidth, sign included.
                                    // Example: -123 has four characters, so with a DataWidth of 3
                                    // it is out of range.
                                    if (valDTInt.ToString().Length > qe.DataWidth)
                                        {
                                        valueOutOfRange = true;
                                        }
                                    }
                                if (!valueOutOfRange)
                                    break;

                                // An out-of-range value is logged under ValueOutOfRange and
                                // cleared under Clean; with Clean off the value stays as entered.
                                if ((irc.dec & DataEditChecks.ValueOutOfRange) != 0)
                                    {
                                    irc.irct.iei.dlit = DataLogItemTypes.ErrorValueOutOfRange;
                                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, valDTInt.ToString());
                                    }
                                if ((irc.dec & DataEditChecks.Clean) == 0)
                                    {
                                    break;
                                    }
                                irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned); // respond immediately to changed value
                                break;
                                }
                            case AnswerType.Float:
                                // Float values follow the Integer pattern, with double parsing of
                                // the bounds and response keys, but have no date check, and the
                                // width is measured on the text produced by FormatForDisplay.
                                // Example: 1234.5 with a format of "0.00" gives seven characters,
                                // which exceeds a DataWidth of 6.
                                double valDouble = (double)ievToCheck.ObjectValue;
                                bool valueOutOfRange2 = false;
                                if (qe.ValidRangeLow != null)
                                    {
                                    if (valDouble < double.Parse(qe.ValidRangeLow))
                                        {
                                        valueOutOfRange2 = true;
                                        }
                                    }
                                if (qe.ValidRangeHigh != null)
                                    {
                                    if (valDouble > double.Parse(qe.ValidRangeHigh))
                                        {
                                        valueOutOfRange2 = true;
                                        }
                                    }
                                if (valueOutOfRange2)
                                    {
                                    if (qe.HasOnePlusResponses)
                                        {
                                        foreach (QuestionResponse qrresponse in qe.ResponseList)
                                            {
                                            if (qrresponse.InputKey != null)
                                                {
                                                if (valDouble == double.Parse(qrresponse.InputKey))
                                                    {
                                                    valueOutOfRange2 = false;
                                                    break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                if (!valueOutOfRange2)     // If not out of range, do character count check.
                                    {
                                    if (valDouble.ToString(qe.FormatForDisplay).Length > qe.DataWidth)
                                        {
                                        valueOutOfRange2 = true;
                                        }
                                    }
                                // Logging and clearing follow the same flags as for Integer
                                // values.
                                if (valueOutOfRange2)
                                    {
                                    if ((irc.dec & DataEditChecks.ValueOutOfRange) != 0)
                                        {
                                        irc.irct.iei.dlit = DataLogItemTypes.ErrorValueOutOfRange;
                                        irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, valDouble.ToString());
                                        }
                                    if ((irc.dec & DataEditChecks.Clean) != 0)
                                        {
                                        irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.Cleaned); // respond immediately to changed value
                                        }
                                    }
                                break;
                            default:
                                break;
                            }
                        }
                    }
                }
            catch (Exception EX)
                {
                // This replaces any dlit set earlier in the method, so the raw exception is the
                // error left on the entry.
                irc.irct.iei.dlit = DataLogItemTypes.ErrorRawException;
                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra, EX);
                return;
                }
            }

        /// <summary>
        /// Replaces a value that is exactly the reject response, passing status RejectRemoved and
        /// no new value: for Single when it equals RejectNumber, for Multi when it is a one-element
        /// array holding it. It repeats the reject checks the caller makes, so it does nothing for
        /// a question without a reject.
        /// </summary>
        public void RemoveReject(InputRecordCheck irc, InputEntryValue ievToCheck, QuestionEntry qe, int RejectNumber)
            {
            if (ievToCheck.ObjectValue != null)
                {
                if (qe.HasOnePlusResponses)
                    {
                    if (qe.RejectResponseBase1 > 0)
                        {
                        if (qe.AnswerType == AnswerType.Single)
                            {
                            if ((int)ievToCheck.ObjectValue == RejectNumber)
                                {
                                irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.RejectRemoved);
                                }
                            }
                        if (qe.AnswerType == AnswerType.Multi)
                            {
                            int[] multiAnswers = (int[])ievToCheck.ObjectValue;
                            // A Multi answer with two or more responses, even if one of them is
                            // the reject, is left untouched.
                            if (multiAnswers.Length == 1)
                                {
                                if (multiAnswers[0] == RejectNumber)
                                    {
                                    irc.irct.iei.ReplaceQuestionValue(irc.UpdateSequence, InputEntryStatus.RejectRemoved);
                                    }
                                    }
                                }
                            }
                        }
                    }
                }

        /// <summary>
        /// Classifies one response number for the current question, checking in order: a usable
        /// response list, presence in it, PrintOnly, RefuseInput, blank text, the response's own
        /// base filter, and the question's response filters. Each failure is logged when its dec
        /// flag is on. OutOfRange and Invalid return at once; Refused and Unallocated return only
        /// under Clean and their AsInvalid flag, and Filtered only under Clean; otherwise the
        /// checks carry on and can still end in Valid.
        /// </summary>
        public ResponseValids CheckResponse(InputRecordCheck irc, int ResponseNumber)
            {
            QuestionEntry qe = (QuestionEntry)irc.irct.entry;
            // The number is logged as text such as "/7", so each error names the response it
            // concerns.
            string strTemp = @"/" + ResponseNumber.ToString();
            // A question without response-list answers, or with an empty list, treats every number
            // as out of range.
            if (qe.HasResponseFromList == false || qe.HasOnePlusResponses == false)
                {
                if ((irc.dec & DataEditChecks.ResponseOutOfRange) != 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseOutOfRange;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, strTemp);
                    }
                return ResponseValids.OutOfRange;
                }
            // The number must appear in the list; a negative index means it does not.
            int indexOfResponse = qe.ResponseList.FindIndexOfNumber(ResponseNumber);
            if (indexOfResponse < 0)
                {
                if ((irc.dec & DataEditChecks.ResponseOutOfRange) != 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseOutOfRange;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, strTemp);
                    }
                return ResponseValids.OutOfRange;
                }
            QuestionResponse qr = (QuestionResponse)qe.ResponseList[indexOfResponse];
            // PrintOnly responses are always Invalid as input, whatever the Clean flag.
            if (qr.PrintOnly)
                {
                if ((irc.dec & DataEditChecks.ResponseInvalid) != 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseInvalid;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, strTemp);
                    }
                return ResponseValids.Invalid;
                }
            // A refused response without both Clean and ResponseRefusedAsInvalid is only logged,
            // and the checks continue.
            if (qr.RefuseInput)
                {
                if ((irc.dec & DataEditChecks.ResponseRefused) != 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseRefused;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, strTemp);
                    }
                if ((irc.dec & DataEditChecks.Clean) != 0)
                    {
                    if ((irc.dec & DataEditChecks.ResponseRefusedAsInvalid) != 0)
                        {
                        return ResponseValids.Refused;
                        }
                    }
                }
            // A response whose text is null or whitespace counts as unallocated and is handled
            // like a refusal, with its own flags.
            if (String.IsNullOrWhiteSpace(qr.Text))
                {
                if ((irc.dec & DataEditChecks.ResponseUnallocated) != 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseUnallocated;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, strTemp);
                    }
                if ((irc.dec & DataEditChecks.Clean) != 0)
                    {
                    if ((irc.dec & DataEditChecks.ResponseUnallocatedAsInvalid) != 0)
                        {
                        return ResponseValids.Unallocated;
                        }
                    }
                }

            // The response's own base filter is tested first; when it is false the response is
            // filtered and the question-level response filters are skipped.
            bool bFiltered = false;
            if (qr.BaseFilter != null)
                {
                irc.irct.strExtra = AllTexts.INF_Entry_Filters;
                // if the filter is false, this response is no longer valid.
                if (!IsFilterTrue(irc, qr.BaseFilter))
                    {
                    bFiltered = true;
                    }
                irc.irct.strExtra = null;
                }

            // Question-level response filters apply unless the response sets IgnoreFilter. A
            // Responses filter passes when the referenced entry's answer contains this number; a
            // NotResponses filter fails when it does. Example: the referenced Multi answer is [2,
            // 4]; checking 4, a Responses filter passes and a NotResponses filter marks it
            // filtered. Every filter in the list is checked, with no early exit.
            if (!bFiltered && qe.HasFiltersApplied)
                {
                if (!qr.IgnoreFilter)
                    {
                    foreach (BaseFilter bf in qe.FiltersApplied.BaseList)
                        {
                        if (bf.FilterType == FilterTypes.Responses || bf.FilterType == FilterTypes.NotResponses)
                            {
                            // try to update the LastBase1 to make the filtering more efficient
                            bf.LastBase1 = Pdp.Entries.EntryFindEntryBase1(bf.BaseName, bf.LastBase1);
                            // A filter whose entry name no longer resolves is logged as
                            // AbortProjectChanged and makes the response filtered.
                            if (bf.LastBase1 <= 0)
                                {
                                irc.irct.iei.dlit = DataLogItemTypes.AbortProjectChanged;
                                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, @"/" + ResponseNumber.ToString());
                                bFiltered = true;
                                }
                            else
                                {
                                // The referenced entry's position maps to its data column through
                                // ColumnsInData; LastBase1 is one-based, hence the minus one.
                                int CurrIndex2 = ColumnsInData[bf.LastBase1 - 1];
                                object iei2 = irc.iri.IeiDataValues[CurrIndex2].ievCurrent.ObjectValue;
                                Entry entry2 = Pdp.Entries[bf.LastBase1 - 1];
                                bool tempBool = false;
                                // Only Single and Multi referenced entries can contain the number;
                                // for any other answer type tempBool stays false, so a Responses
                                // filter always filters and a NotResponses filter never does.
                                if (entry2.AnswerType == AnswerType.Single)
                                    {
                                    if (iei2 != null)
                                        {
                                        tempBool = ((int)iei2 == ResponseNumber);
                                        }
                                    }
                                else if (entry2.AnswerType == AnswerType.Multi)
                                    {
                                    int count2 = 0;
                                    int[] multiAnswers = (int[])iei2;
                                    if (multiAnswers != null)
                                        {
                                        count2 = multiAnswers.Length;
                                        }
                                    if (count2 > 0)
                                        {
                                        foreach (int multi2 in multiAnswers)
                                            {
                                            if (multi2 == ResponseNumber)
                                                {
                                                tempBool = true;
                                                break;
                                                }
                                            }
                                        }
                                    }
                                if (bf.FilterType == FilterTypes.Responses && !tempBool)
                                    {
                                    bFiltered = true;
                                    }
                                if (bf.FilterType == FilterTypes.NotResponses)
                                    {
                                    if (tempBool)
                                        {
                                        bFiltered = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            // if it fails the filter test then it is not possible to select this response.
            if (bFiltered)
                {
                // A filtered response is logged under ResponseFiltered but returned as Filtered
                // only under Clean; otherwise it comes back Valid.
                if ((irc.dec & DataEditChecks.ResponseFiltered) != 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.ErrorResponseFiltered;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, strTemp);
                    }
                if ((irc.dec & DataEditChecks.Clean) != 0)
                    {
                    return ResponseValids.Filtered;
                    }
                }

            return ResponseValids.Valid;
            }

        /// <summary>
        /// A question or variable is filtered out by the first WholeEntry filter that is false or
        /// the first NotWholeEntry filter that is true, checked in list order; other filter types
        /// are ignored here. Example: WholeEntry F1 true and NotWholeEntry F2 true give filtered,
        /// through F2. Any other entry type is never filtered.
        /// </summary>
        public bool IsFiltered(InputRecordCheck irc)
            {
            // Verify an entry with filters is filtered (or not), using the filter definitions
            if (irc.irct.entry.IsQuestionOrVariable)
                {
                QueVarEntry qvent = (QueVarEntry)irc.irct.entry;
                if (qvent.HasFiltersApplied)
                    {
                    foreach (BaseFilter bfrec in qvent.FiltersApplied.BaseList)
                        {
                        if (bfrec.FilterType == FilterTypes.WholeEntry)
                            {
                            if (IsFilterTrue(irc, bfrec))
                                continue;
                            return true;
                            }
                        if (bfrec.FilterType == FilterTypes.NotWholeEntry)
                            {
                            if (IsFilterTrue(irc, bfrec))
                                return true;
                            }
                        }
                    }
                }
            return false;
            }

        /// <summary>
        /// Reads a filter entry's stored value: true only when it is a non-null boolean true; null,
        /// false, an unresolved filter name and an exception all give false. The resolved one-based
        /// position is written back to bf.LastBase1, and the previous value is handed to
        /// EntryFindEntryBase1 for the search.
        /// </summary>
        public bool IsFilterTrue(InputRecordCheck irc, BaseFilter bf)
            {
            try
                {
                // try to update the LastBase1 to make the filtering more efficient
                bf.LastBase1 = Pdp.Entries.EntryFindEntryBase1(bf.BaseName, bf.LastBase1);
                // An unresolved name is logged as AbortProjectChanged with the current strExtra.
                if (bf.LastBase1 <= 0)
                    {
                    irc.irct.iei.dlit = DataLogItemTypes.AbortProjectChanged;
                    irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra);
                    return false;
                    }
                // The filter entry's column is read from the current record.
                int CurrIndex = ColumnsInData[bf.LastBase1 - 1];
                object objValue = irc.iri.IeiDataValues[CurrIndex].ievCurrent.ObjectValue;
                if (objValue != null)
                    {
                    if ((bool)objValue)
                        {
                        return true;
                        }
                    }
                }
            catch (Exception EX)
                {
                irc.irct.iei.dlit = DataLogItemTypes.ErrorRawException;
                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra, EX);
                return false;
                }
            return false;
            }

        /// <summary>
        /// Evaluates a list of tests joined by And, Or and brackets, strictly left to right with no
        /// precedence and no short-circuit, so every test is evaluated. An empty list is false.
        /// rejectNeeded is both input and output: a reject-special test takes its current value,
        /// the flag is set true again when such a test was present, and otherwise set false when
        /// the result is true. Sharing one flag across several definitions makes a reject response
        /// match only when no earlier definition was true without it.
        /// </summary>
        public bool IsDefinitionTrue(InputRecordCheck irc, DefTestCollection dtc, ref bool rejectNeeded)
            {
            // Verify the Activation Conditions (defined in the dt entry) and the rejectNeeded answer.
            // If there are no tests, the set of tests is by definition false
            bool isTrueInner = false;
            bool foundReject = false;
            try
                {
                if (dtc.Count == 0)
                    {
                    return false;
                    }
                // Since there is only one test, don't do the processing.
                if (dtc.Count == 1)
                    {
                    // A lone test that refers to an entry is evaluated directly; a lone special,
                    // bracket or operator goes through the stack path below.
                    if (dtc[0].TestRefersToEntry || dtc[0].TestRefersToEntryCompare)
                        {
                        isTrueInner = IsTestTrue(irc, dtc[0]);
                        if (isTrueInner)
                            {
                            rejectNeeded = false;
                            }
                        return isTrueInner;
                        }
                    }
                // This is how the "logic" is handled.
                Stack<object> logicStack = new Stack<object>();
                // The stack alternates values and pending operators, seeded with false and
                // Nothing. Operators and open brackets push an operator; each test, or a closing
                // bracket, pops one operator and combines its value with the value beneath.
                // Example for A And (B Or C) with A true, B false, C true: A gives true; And and
                // Open push; B gives false; Or pushes; C gives false Or true, which is true; the
                // close pops that true and applies And with the first true, leaving true.
                logicStack.Push(false);
                logicStack.Push(LogicOps.Nothing);
                foreach (DefTest dt in dtc)
                    {
                    // handle operators
                    if (dt.TestIsOperator)
                        {
                        // An operator just waits on the stack for the next value; other operator
                        // types are skipped.
                        switch (dt.TestType)
                            {
                            case DefTestTypes.ControlAnd:
                                logicStack.Push(LogicOps.And);
                                break;
                            case DefTestTypes.ControlOr:
                                logicStack.Push(LogicOps.Or);
                                break;
                            default:
                                break;
                            }
                        continue;
                        }

                    // handle open brackets
                    if (dt.TestIsOpen)
                        {
                        // An open bracket pushes the operator its first inner test will pop: Not
                        // for a negated bracket, Nothing for a plain one.
                        switch (dt.TestType)
                            {
                            case DefTestTypes.ControlNotOpen:
                                logicStack.Push(LogicOps.Not);
                                break;
                            case DefTestTypes.ControlOpen:
                                logicStack.Push(LogicOps.Nothing);
                                break;
                            default:
                                break;
                            }
                        continue;
                        }

                    // handle test conditions, specials, and other test conditions
                    {
                    bool bTest = false;
                    // Special tests give a fixed value, except the reject special, which takes
                    // rejectNeeded and records that one was seen.
                    if (dt.TestIsSpecial)
                        {
                        switch (dt.TestType)
                            {
                            case DefTestTypes.ControlSpecialFalse:
                                bTest = false;
                                break;
                            case DefTestTypes.ControlSpecialReject:
                                bTest = rejectNeeded;
                                foundReject = true;
                                break;
                            case DefTestTypes.ControlSpecialTrue:
                                bTest = true;
                                break;
                            default:
                                break;
                            }
                        }
                    // A test that refers to an entry takes its value from IsTestTrue.
                    if (dt.TestRefersToEntry || dt.TestRefersToEntryCompare)
                        {
                        bTest = IsTestTrue(irc, dt);
                        }
                    // after the test comes the ")" char that "un-nests" things
                    bool bTestStop;
                    // A closing bracket takes its value from the bracket's result on the stack
                    // instead of from its own test.
                    if (dt.TestIsClose)
                        {
                        bTestStop = (bool)logicStack.Pop();
                        }
                    else
                        {
                        bTestStop = bTest;
                        }
                    // Applies the pending operator: And and Or combine with the value beneath
                    // using the non-short-circuit & and |, Not inverts, and Nothing keeps the
                    // value as it is.
                    LogicOps lo = (LogicOps)logicStack.Pop();
                    if (lo == LogicOps.Nothing)
                        {
                        logicStack.Push(bTestStop);
                        }
                    else if (lo == LogicOps.Not)
                        {
                        logicStack.Push(!bTestStop);
                        }
                    else if (lo == LogicOps.And)
                        {
                        bool bFirst = (bool)logicStack.Pop();
                        logicStack.Push(bTestStop & bFirst);
                        }
                    else if (lo == LogicOps.Or)
                        {
                        bool bFirst = (bool)logicStack.Pop();
                        logicStack.Push(bTestStop | bFirst);
                        }
                    }
                    }
                // The top of the stack is the result; the seeded false beneath it is not read.
                isTrueInner = (bool)logicStack.Pop();
                }
            catch (Exception EX)
                {
                irc.irct.iei.dlit = DataLogItemTypes.ErrorRawException;
                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra, EX);
                isTrueInner = false;
                }
            // The reject flag is updated after evaluation, exceptions included: a reject test
            // restores it to true, otherwise a true result clears it.
            if (foundReject)
                {
                rejectNeeded = true;
                }
            else if (isTrueInner)
                {
                rejectNeeded = false;
                }
            return isTrueInner;
            }

        /// <summary>
        /// Evaluates one test against the record's stored values and returns TestIsPositive when
        /// its condition holds and the opposite otherwise, so a negative test inverts the outcome.
        /// Example: a positive OneValue 3 test on a Single answer of 3 gives true; the same test
        /// marked negative gives false there and true for an answer of 5. Column positions are
        /// resolved once and cached on the test objects. A test not referring to an entry, an
        /// unresolved name or an exception gives false.
        /// </summary>
        public bool IsTestTrue(InputRecordCheck irc, DefTest dt)
            {
            // Verify the Activation Conditions (defined in the dt entry) and the rejectNeeded answer.
            // Test for Reject Conditions: Entry = Response
            // Numeric: = >= <= > < <> Value . range is x <= ans <= y,  IE, Entry = classification 1 or 2.
            // Character: containing the characters.
            // Legal sequencing conditions are based on these dynamic tests.
            // Scalars: count

            try
                {
                if (!(dt.TestRefersToEntry || dt.TestRefersToEntryCompare))
                    {
                    return false;
                    }
                int CurrIndex1 = -1;
                int CurrIndex2 = -1;
                Entry entry1 = null;
                Entry entry2 = null;

                // if the definition refers to an entry check the condition on the entry.
                DefTestEntry dte = (DefTestEntry)dt;
                // DataColumnBase1 caches the resolved column, one-based, so zero or less means not
                // yet resolved; once set it is used without another lookup.
                if (dte.DataColumnBase1 <= 0)
                    {
                    if (General.IsSerialName(dte.EntryName))
                        {
                        // Serial names map to the serial column, index 1 of ecInColumns.
                        dte.DataColumnBase1 = 2;
                        }
                    else
                        {
                        // Find/Update the LastBase1 to make searching easier.
                        dte.LastBase1 = Pdp.Entries.EntryFindEntryBase1(dte.EntryName, dte.LastBase1);
                        if (dte.LastBase1 <= 0)
                            {
                            irc.irct.iei.dlit = DataLogItemTypes.AbortProjectChanged;
                            irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra);
                            return false;
                            }
                        // The entry's column plus one gives the one-based column. Example: an
                        // entry at LastBase1 4 with ColumnsInData[3] equal to 6 gives
                        // DataColumnBase1 7 and CurrIndex1 6.
                        dte.DataColumnBase1 = this.ColumnsInData[dte.LastBase1 - 1] + 1;
                        }
                    }
                // CurrIndex1 indexes both ecInColumns and iri.IeiDataValues, which share the
                // column layout.
                CurrIndex1 = dte.DataColumnBase1 - 1;
                entry1 = this.ecInColumns[CurrIndex1];

                // Comparison tests resolve a second column the same way, cached in
                // CompareDataColumnBase1.
                if (dt.TestRefersToEntryCompare)
                    {
                    DefTestValueCompare dtvc = (DefTestValueCompare)dt;
                    if (dtvc.CompareDataColumnBase1 <= 0)
                        {
                        if (General.IsSerialName(dtvc.CompareEntryName))
                            {
                            dtvc.CompareDataColumnBase1 = 2;
                            }
                        else
                            {
                            // Find/Update the CompareLastBase1 to make searching easier.
                            dtvc.CompareLastBase1 = Pdp.Entries.EntryFindEntryBase1(dtvc.CompareEntryName, dtvc.CompareLastBase1);
                            if (dtvc.CompareLastBase1 <= 0)
                                {
                                irc.irct.iei.dlit = DataLogItemTypes.AbortProjectChanged;
                                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra);
                                return false;
                                }
                            dtvc.CompareDataColumnBase1 = this.ColumnsInData[dtvc.CompareLastBase1 - 1] + 1;
                            }
                        }
                    CurrIndex2 = dtvc.CompareDataColumnBase1 - 1;
                    entry2 = this.ecInColumns[CurrIndex2];
                    }

                // The boxed value's type follows the entry's answer type: int for Single, int[]
                // for Multi, long for Integer, DateTime for Date and Time, double for Float,
                // string for text, bool for filters.
                object iei1 = irc.iri.IeiDataValues[CurrIndex1].ievCurrent.ObjectValue;

                if (dt.TestRefersToEntry)
                    {
                    // On a filter entry, Empty holds when the value is null or false. OneValue
                    // with a test value of 0 behaves the same, and any other test value holds only
                    // when the value is true.
                    if (entry1.EntryType == EntryTypes.Filter)
                        {
                        switch (dt.TestType)
                            {
                            case DefTestTypes.Empty:
                                if (iei1 == null)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                if ((bool)iei1 == false)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.OneValue:
                                if (((DefTestValue)dt).TestValue == 0)
                                    {
                                    if (iei1 == null)
                                        {
                                        return dte.TestIsPositive;
                                        }
                                    if ((bool)iei1 == false)
                                        {
                                        return dte.TestIsPositive;
                                        }
                                    }
                                else
                                    {
                                    if (iei1 != null)
                                        {
                                        if ((bool)iei1 == true)
                                            {
                                            return dte.TestIsPositive;
                                            }
                                        }
                                    }
                                break;
                            default:
                                break;
                            }
                        }
                    else if (entry1.AnswerType == AnswerType.Single)
                        {
                        // A Single answer with no value counts as 0, so Empty holds exactly when
                        // there is no answer, and OneValue 0 holds then too.
                        int tempResp = 0;
                        if (iei1 != null)
                            {
                            tempResp = (int)iei1;
                            }
                        switch (dt.TestType)
                            {
                            case DefTestTypes.Empty:
                                if (tempResp == 0)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.OneValue:
                                if (tempResp == ((DefTestValue)dt).TestValue)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.GreaterThan:
                                if (tempResp > ((DefTestValue)dt).TestValue)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.LessThan:
                                if (tempResp < ((DefTestValue)dt).TestValue)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.Range:
                                // Range is inclusive at both ends: TestValue 2 and TestValueHigh 4
                                // accept 2, 3 and 4.
                                if (tempResp >= ((DefTestValue)dt).TestValue)
                                    {
                                    if (tempResp <= ((DefTestValue)dt).TestValueHigh)
                                        {
                                        return dte.TestIsPositive;
                                        }
                                    }
                                break;
                            default:
                                break;
                            }
                        return !dte.TestIsPositive;
                        }
                    else if (entry1.AnswerType == AnswerType.Multi)
                        {
                        // For Multi, tempResp holds the answer count, 0 when absent. Value tests
                        // hold when any single answer meets them. Example: [1, 6] passes
                        // GreaterThan 5 through 6 and LessThan 2 through 1.
                        int tempResp = 0;
                        int[] multiAnswers = (int[])iei1;
                        if (multiAnswers != null)
                            {
                            tempResp = multiAnswers.Length;
                            }
                        switch (dt.TestType)
                            {
                            case DefTestTypes.Empty:
                                if (tempResp == 0)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.OneValue:
                                if (multiAnswers != null)
                                    {
                                    foreach (int MultiResponse in multiAnswers)
                                        {
                                        if (MultiResponse == ((DefTestValue)dt).TestValue)
                                            {
                                            return dte.TestIsPositive;
                                            }
                                        }
                                    }
                                break;
                            case DefTestTypes.GreaterThan:
                                if (multiAnswers != null)
                                    {
                                    foreach (int MultiResponse in multiAnswers)
                                        {
                                        if (MultiResponse > ((DefTestValue)dt).TestValue)
                                            {
                                            return dte.TestIsPositive;
                                            }
                                        }
                                    }
                                break;
                            case DefTestTypes.LessThan:
                                if (multiAnswers != null)
                                    {
                                    foreach (int MultiResponse in multiAnswers)
                                        {
                                        if (MultiResponse < ((DefTestValue)dt).TestValue)
                                            {
                                            return dte.TestIsPositive;
                                            }
                                        }
                                    }
                                break;
                            case DefTestTypes.Range:
                                if (multiAnswers != null)
                                    {
                                    foreach (int MultiResponse in multiAnswers)
                                        {
                                        if (MultiResponse >= ((DefTestValue)dt).TestValue)
                                            {
                                            if (MultiResponse <= ((DefTestValue)dt).TestValueHigh)
                                                {
                                                return dte.TestIsPositive;
                                                }
                                            }
                                        }
                                    }
                                break;
                            // SingleCoded holds for exactly one answer and MultiCoded for two or
                            // more.
                            case DefTestTypes.SingleCoded:
                                if (tempResp == 1)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.MultiCoded:
                                if (tempResp > 1)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            default:
                                break;
                            }
                        return !dte.TestIsPositive;
                        }
                    else if (entry1.AnswerType == AnswerType.Integer || entry1.AnswerType == AnswerType.Date || entry1.AnswerType == AnswerType.Time)
                        {
                        // A missing value leaves the MRlong at its invalid default, which the
                        // NotValid test detects. Dates become YYYYMMDD and times HHMMSS numbers;
                        // for instance 14:07:09 gives 140709.
                        MRlong tempLong = new MRlong(); // Invalid
                        if (iei1 != null)
                            {
                            if (entry1.AnswerType == AnswerType.Integer)
                                {
                                tempLong = (MRlong)((long)iei1);
                                }
                            else if (entry1.AnswerType == AnswerType.Date)
                                {
                                DateTime tempDateTime = (DateTime)iei1;
                                tempLong = (MRlong)(((long)tempDateTime.Year * 10000L) + ((long)tempDateTime.Month * 100L) + (long)tempDateTime.Day);
                                }
                            else if (entry1.AnswerType == AnswerType.Time)
                                {
                                DateTime tempDateTime = (DateTime)iei1;
                                tempLong = (MRlong)(((long)tempDateTime.Hour * 10000L) + ((long)tempDateTime.Minute * 100L) + (long)tempDateTime.Second);
                                }
                            }
                        switch (dt.TestType)
                            {
                            case DefTestTypes.OneValue:
                                if (tempLong == (MRlong)((DefTestValue)dt).TestValue)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.GreaterThan:
                                if (tempLong > (MRlong)((DefTestValue)dt).TestValue)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.LessThan:
                                if (tempLong < (MRlong)((DefTestValue)dt).TestValue)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.Range:
                                if (tempLong >= (MRlong)((DefTestValue)dt).TestValue)
                                    {
                                    if (tempLong <= (MRlong)((DefTestValue)dt).TestValueHigh)
                                        {
                                        return dte.TestIsPositive;
                                        }
                                    }
                                break;
                            case DefTestTypes.Empty:
                                // Empty compares against zero, so a stored value of 0 satisfies
                                // it.
                                if (tempLong == (MRlong)0L)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.NotValid:
                                if (!tempLong.IsValid)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            default:
                                break;
                            }
                        return !dte.TestIsPositive;
                        }
                    else if (entry1.AnswerType == AnswerType.Float)
                        {
                        // Float values mirror the integer tests using MRdouble and the floating
                        // test values; a missing value stays at the invalid MRdouble default.
                        MRdouble tempDouble = new MRdouble(); // Invalid
                        if (iei1 != null)
                            {
                            tempDouble = (MRdouble)((double)iei1);
                            }
                        switch (dt.TestType)
                            {
                            case DefTestTypes.OneValue:
                                if (tempDouble == (MRdouble)((DefTestValue)dt).TestValueFloat)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.GreaterThan:
                                if (tempDouble > (MRdouble)((DefTestValue)dt).TestValueFloat)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.LessThan:
                                if (tempDouble < (MRdouble)((DefTestValue)dt).TestValueFloat)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.Range:
                                if (tempDouble >= (MRdouble)((DefTestValue)dt).TestValueFloat)
                                    {
                                    if (tempDouble <= (MRdouble)((DefTestValue)dt).TestValueHighFloat)
                                        {
                                        return dte.TestIsPositive;
                                        }
                                    }
                                break;
                            case DefTestTypes.Empty:
                                if (tempDouble == (MRdouble)0L)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.NotValid:
                                if (!tempDouble.IsValid)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            default:
                                break;
                            }
                        return !dte.TestIsPositive;
                        }
                    else if (entry1.AnswerType == AnswerType.Character || entry1.AnswerType == AnswerType.Verbatim)
                        {
                        // Character and Verbatim values are compared as strings, with a missing
                        // value treated as empty text.
                        string tempString = "";
                        if (iei1 != null)
                            {
                            tempString = (string)iei1;
                            }
                        switch (dt.TestType)
                            {
                            case DefTestTypes.Empty:
                                if (tempString.Length == 0)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            case DefTestTypes.OneValue:
                                StringComparison sComp = StringComparison.CurrentCulture;
                                // Case is ignored when the entry being checked, irc.irct.entry,
                                // has IgnoreCase set; the setting on the entry whose value is read
                                // does not matter.
                                if (irc.irct.entry.IsQuestionOrVariable && ((QueVarEntry)irc.irct.entry).IgnoreCase)
                                    {
                                    sComp = StringComparison.CurrentCultureIgnoreCase;
                                    }
                                if (String.Compare(tempString, ((DefTestCharacter)dt).TestString, sComp) == 0)
                                    {
                                    return dte.TestIsPositive;
                                    }
                                break;
                            default:
                                break;
                            }
                        return !dte.TestIsPositive;
                        }
                    // Any combination not decided above, including filter tests whose condition
                    // fails, gives the opposite of TestIsPositive.
                    return !dte.TestIsPositive;
                    }
                if (dt.TestRefersToEntryCompare)
                    {
                    // Comparison tests turn both values into numbers. A Single answer gives its
                    // response number, 0 when absent; Integer, Date, Time and Float convert as in
                    // the single-entry tests; any other type, or a missing value, leaves the
                    // default MRlong.
                    bool isInt1 = true;
                    MRlong tempLong1 = new MRlong();
                    MRdouble tempDouble1 = new MRdouble();
                    if (entry1.AnswerType == AnswerType.Single)
                        {
                        int tempResp = 0;
                        if (iei1 != null)
                            {
                            tempResp = (int)iei1;
                            }
                        tempLong1 = new MRlong(tempResp);
                        }
                    else
                        {
                        if (iei1 != null)
                            {
                            if (entry1.AnswerType == AnswerType.Integer)
                                {
                                tempLong1 = (MRlong)((long)iei1);
                                }
                            else if (entry1.AnswerType == AnswerType.Date)
                                {
                                DateTime tempDateTime = (DateTime)iei1;
                                tempLong1 = (MRlong)(((long)tempDateTime.Year * 10000L) + ((long)tempDateTime.Month * 100L) + (long)tempDateTime.Day);
                                }
                            else if (entry1.AnswerType == AnswerType.Time)
                                {
                                DateTime tempDateTime = (DateTime)iei1;
                                tempLong1 = (MRlong)(((long)tempDateTime.Hour * 10000L) + ((long)tempDateTime.Minute * 100L) + (long)tempDateTime.Second);
                                }
                            else if (entry1.AnswerType == AnswerType.Float)
                                {
                                tempDouble1 = (MRdouble)((double)iei1);
                                isInt1 = false;
                                }
                            }
                        }
                    // The second value is read from its own column and converted the same way.
                    object iei2 = irc.iri.IeiDataValues[CurrIndex2].ievCurrent.ObjectValue;
                    bool isInt2 = true;
                    MRlong tempLong2 = new MRlong();
                    MRdouble tempDouble2 = new MRdouble();
                    if (entry2.AnswerType == AnswerType.Single)
                        {
                        int tempResp = 0;
                        if (iei2 != null)
                            {
                            tempResp = (int)iei2;
                            }
                        tempLong2 = new MRlong(tempResp);
                        }
                    if (iei2 != null)
                        {
                        if (entry2.AnswerType == AnswerType.Integer)
                            {
                            tempLong2 = (MRlong)((long)iei2);
                            }
                        else if (entry2.AnswerType == AnswerType.Date)
                            {
                            DateTime tempDateTime = (DateTime)iei2;
                            tempLong2 = (MRlong)(((long)tempDateTime.Year * 10000L) + ((long)tempDateTime.Month * 100L) + (long)tempDateTime.Day);
                            }
                        else if (entry2.AnswerType == AnswerType.Time)
                            {
                            DateTime tempDateTime = (DateTime)iei2;
                            tempLong2 = (MRlong)(((long)tempDateTime.Hour * 10000L) + ((long)tempDateTime.Minute * 100L) + (long)tempDateTime.Second);
                            }
                        else if (entry2.AnswerType == AnswerType.Float)
                            {
                            tempDouble2 = (MRdouble)((double)iei2);
                            isInt2 = false;
                            }
                        }
                    // Two whole-number values compare as MRlong; if either side is a Float, the
                    // other is converted to MRdouble first. Example: an Integer of 3 against a
                    // Float of 2.5 with CompareGreaterThan compares 3.0 with 2.5 and holds. Any
                    // other test type leaves bCompare false.
                    if (isInt1 && isInt2)
                        {
                        bool bCompare = false;
                        if (dt.TestType == DefTestTypes.CompareGreaterThan)
                            {
                            bCompare = (tempLong1 > tempLong2);
                            }
                        else if (dt.TestType == DefTestTypes.CompareLessThan)
                            {
                            bCompare = (tempLong1 < tempLong2);
                            }
                        else if (dt.TestType == DefTestTypes.CompareEqualTo)
                            {
                            bCompare = (tempLong1 == tempLong2);
                            }
                        if (bCompare)
                            {
                            return dte.TestIsPositive;
                            }
                        }
                    else
                        {
                        if (isInt1)
                            {
                            tempDouble1 = (MRdouble)tempLong1;
                            }
                        if (isInt2)
                            {
                            tempDouble2 = (MRdouble)tempLong2;
                            }
                        bool bCompare = false;
                        if (dt.TestType == DefTestTypes.CompareGreaterThan)
                            {
                            bCompare = (tempDouble1 > tempDouble2);
                            }
                        else if (dt.TestType == DefTestTypes.CompareLessThan)
                            {
                            bCompare = (tempDouble1 < tempDouble2);
                            }
                        else if (dt.TestType == DefTestTypes.CompareEqualTo)
                            {
                            bCompare = (tempDouble1 == tempDouble2);
                            }
                        if (bCompare)
                            {
                            return dte.TestIsPositive;
                            }
                        }
                    }
                // Reached when a comparison does not hold.
                return !dte.TestIsPositive;
                }
            catch (Exception EX)
                {
                irc.irct.iei.dlit = DataLogItemTypes.ErrorRawException;
                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, irc.irct.entry, irc.irct.strExtra, EX);
                // An exception gives false whatever TestIsPositive is.
                return false;
                }
            }

        /// <summary>
        /// Evaluates an arithmetic definition strictly left to right, with brackets but no operator
        /// precedence, so A + B * C means (A + B) * C: with 2, 3 and 4 that gives 20, not 14.
        /// Operands are constants, entry values, counts, scores, and minimum or maximum over
        /// entries. When the entry being computed has UndefinedAsZero, invalid operands become 0.
        /// An unresolved entry name or an exception returns an Unset MRdouble.
        /// </summary>
        public MRdouble GetDefinitionArith(InputRecordCheck irc, DefArithCollection dac)
            {
            QueVarEntry qe = (QueVarEntry)irc.irct.entry;
            MRdouble answer = new MRdouble();
            try
                {
                // This is how the "functions" are handled.
                Stack<object> logicStack = new Stack<object>();
                // zeroPlaceholder is both the seed at the bottom of the stack and the value
                // substituted for undefined operands.
                MRdouble zeroPlaceholder = new MRdouble(0.0);
                logicStack.Push(zeroPlaceholder);
                logicStack.Push(ArithOps.Nothing);
                foreach (DefArith da in dac)
                    {
                    // handle operators
                    if (da.ArithIsOperator)
                        {
                        // Operators wait on the stack until the next operand pops them.
                        switch (da.ArithType)
                            {
                            case DefArithTypes.ControlPlus:
                                logicStack.Push(ArithOps.Plus);
                                break;
                            case DefArithTypes.ControlMinus:
                                logicStack.Push(ArithOps.Minus);
                                break;
                            case DefArithTypes.ControlTimes:
                                logicStack.Push(ArithOps.Times);
                                break;
                            case DefArithTypes.ControlDivide:
                                logicStack.Push(ArithOps.Divide);
                                break;
                            default:
                                break;
                            }
                        continue;
                        }

                    // handle open brackets
                    if (da.ArithType == DefArithTypes.ControlOpen)
                        {
                        // An open bracket pushes Nothing so its first operand starts a fresh
                        // value. Example for 2 * (3 + 4): 2 is pushed, Times waits, the bracket
                        // pushes Nothing, 3 is pushed, Plus waits, 4 gives 7, and the close pops
                        // 7, then Times and 2, leaving 14.
                        logicStack.Push(ArithOps.Nothing);
                        continue;
                        }

                    // handle values, constants and other numeric items
                        {
                        MRdouble valueAtNode;
                        // A closing bracket's operand is the bracket's own result, popped from the
                        // stack.
                        if (da.ArithType == DefArithTypes.ControlClose)
                            {
                            valueAtNode = (MRdouble)logicStack.Pop();
                            }
                        else
                            {
                            valueAtNode = new MRdouble(); // Invalid
                            if (da.ArithType == DefArithTypes.ValueConstant)
                                {
                                // A constant is used as stored.
                                DefArithValueConstant dvc = (DefArithValueConstant)da;
                                valueAtNode = dvc.ArithConstant;
                                }
                            else if (da.ArithType == DefArithTypes.ValueEntry || da.ArithIsSimpleFunction)
                                {
                                DefArithEntry dae = (DefArithEntry)da;
                                // Entry operands resolve and cache their one-based column the same
                                // way as in IsTestTrue, with serial names going to column 2.
                                if (dae.DataColumnBase1 <= 0)
                                    {
                                    if (General.IsSerialName(dae.EntryName))
                                        {
                                        dae.DataColumnBase1 = 2;
                                        }
                                    else
                                        {
                                        // Find/Update the LastBase1 to make searching easier.
                                        dae.LastBase1 = Pdp.Entries.EntryFindEntryBase1(dae.EntryName, dae.LastBase1);
                                        if (dae.LastBase1 <= 0)
                                            {
                                            irc.irct.iei.dlit = DataLogItemTypes.AbortProjectChanged;
                                            irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, irc.irct.strExtra);
                                            return new MRdouble(GeneralTypes.Unset);
                                            }
                                        dae.DataColumnBase1 = this.ColumnsInData[dae.LastBase1 - 1] + 1;
                                        }
                                    }
                                int CurrIndex = dae.DataColumnBase1 - 1;
                                object iei = irc.iri.IeiDataValues[CurrIndex].ievCurrent.ObjectValue;
                                Entry el = this.ecInColumns[CurrIndex];
                                // A plain entry value converts by answer type: Single gives its
                                // response number or 0 when absent, Integer its value, Date a
                                // YYYYMMDD number, Time an HHMMSS number, Float its value. Other
                                // types, and absent Integer, Date, Time or Float values, stay
                                // invalid.
                                if (da.ArithType == DefArithTypes.ValueEntry)
                                    {
                                    if (el.AnswerType == AnswerType.Single)
                                        {
                                        int tempResp = 0;
                                        if (iei != null)
                                            {
                                            tempResp = (int)iei;
                                            }
                                        valueAtNode = (MRdouble)(long)tempResp;
                                        }
                                    else if (el.AnswerType == AnswerType.Integer)
                                        {
                                        if (iei != null)
                                            {
                                            valueAtNode = (MRdouble)(MRlong)(long)iei;
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Date)
                                        {
                                        if (iei != null)
                                            {
                                            DateTime tempDateTime = (DateTime)iei;
                                            valueAtNode = (MRdouble)(((long)tempDateTime.Year * 10000L) + ((long)tempDateTime.Month * 100L) + (long)tempDateTime.Day);
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Time)
                                        {
                                        if (iei != null)
                                            {
                                            DateTime tempDateTime = (DateTime)iei;
                                            valueAtNode = (MRdouble)(((long)tempDateTime.Hour * 10000L) + ((long)tempDateTime.Minute * 100L) + (long)tempDateTime.Second);
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Float)
                                        {
                                        if (iei != null)
                                            {
                                            valueAtNode = (MRdouble)((double)iei);
                                            }
                                        }
                                    }
                                else if (da.ArithType == DefArithTypes.FunctionCount)
                                    {
                                    // Count gives the number of Multi answers, 0 when absent; on
                                    // any other answer type it stays invalid.
                                    if (el.AnswerType == AnswerType.Multi)
                                        {
                                        int count = 0;
                                        int[] multiAnswers = (int[])iei;
                                        if (multiAnswers != null)
                                            {
                                            count = multiAnswers.Length;
                                            }
                                        valueAtNode = new MRdouble(count);
                                        }
                                    }
                                else if (da.ArithType == DefArithTypes.FunctionScore)
                                    {
                                    // Score looks up the answered response's Score in the response
                                    // list and skips NaN scores. For Multi it takes the first
                                    // answer, in stored order, that has a score; scores are not
                                    // summed. Example: answers [4, 2] where response 4 scores NaN
                                    // and response 2 scores 1.5 give 1.5.
                                    QueVarEntry elv = (QueVarEntry)el;
                                    if (el.AnswerType == AnswerType.Single)
                                        {
                                        int tempResp = 0;
                                        if (iei != null)
                                            {
                                            tempResp = (int)iei;
                                            }
                                        if (tempResp > 0)
                                            {
                                            if (elv.HasOnePlusResponses)
                                                {
                                                foreach (Response vrIn in elv.ResponseList)
                                                    {
                                                    if (vrIn.ResponseNumber == tempResp)
                                                        {
                                                        if (!double.IsNaN(vrIn.Score))
                                                            {
                                                            valueAtNode = new MRdouble(vrIn.Score);
                                                            break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Multi)
                                        {
                                        int count = 0;
                                        int[] multiAnswers = (int[])iei;
                                        if (multiAnswers != null)
                                            {
                                            count = multiAnswers.Length;
                                            }
                                        if (multiAnswers != null && count > 0)
                                            {
                                            if (elv.HasOnePlusResponses)
                                                {
                                                bool foundScore = false;
                                                foreach (int id in multiAnswers)
                                                    {
                                                    foreach (Response vrIn in elv.ResponseList)
                                                        {
                                                        if (vrIn.ResponseNumber == id)
                                                            {
                                                            if (!double.IsNaN(vrIn.Score))
                                                                {
                                                                valueAtNode = new MRdouble(vrIn.Score);
                                                                foundScore = true;
                                                                break;
                                                                }
                                                            }
                                                        }
                                                    if (foundScore)
                                                        {
                                                        break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            else if (da.ArithIsMinMax)
                                {
                                // Min and Max start invalid and take each valid entry value in
                                // turn, skipping invalid ones. Example: values 7, an absent
                                // Integer and 3 give 3 for Min and 7 for Max; if none is valid the
                                // result stays invalid.
                                valueAtNode = new MRdouble();
                                foreach (DefArithMMEntry dml in ((DefArithMinMax)da).EntryNames)
                                    {
                                    if (dml.DataColumnBase1 <= 0)
                                        {
                                        if (General.IsSerialName(dml.EntryName))
                                            {
                                            dml.DataColumnBase1 = 2;
                                            }
                                        else
                                            {
                                            // Find/Update the LastBase1 to make searching easier.
                                            dml.LastBase1 = Pdp.Entries.EntryFindEntryBase1(dml.EntryName, dml.LastBase1);
                                            if (dml.LastBase1 <= 0)
                                                {
                                                irc.irct.iei.dlit = DataLogItemTypes.AbortProjectChanged;
                                                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, irc.irct.strExtra);
                                                return new MRdouble(GeneralTypes.Unset);
                                                }
                                            dml.DataColumnBase1 = this.ColumnsInData[dml.LastBase1 - 1] + 1;
                                            }
                                        }
                                    int CurrIndex = dml.DataColumnBase1 - 1;
                                    object iei = irc.iri.IeiDataValues[CurrIndex].ievCurrent.ObjectValue;
                                    Entry el = this.ecInColumns[CurrIndex];
                                    MRdouble tempValueAtNode = new MRdouble();  // invalid
                                    if (el.AnswerType == AnswerType.Single)
                                        {
                                        int tempResp = 0;
                                        if (iei != null)
                                            {
                                            tempResp = (int)iei;
                                            }
                                        tempValueAtNode = (MRdouble)(long)tempResp;
                                        }
                                    else if (el.AnswerType == AnswerType.Integer)
                                        {
                                        if (iei != null)
                                            {
                                            tempValueAtNode = (MRdouble)(MRlong)(long)iei;
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Date)
                                        {
                                        if (iei != null)
                                            {
                                            DateTime tempDateTime = (DateTime)iei;
                                            tempValueAtNode = (MRdouble)(((long)tempDateTime.Year * 10000L) + ((long)tempDateTime.Month * 100L) + (long)tempDateTime.Day);
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Time)
                                        {
                                        if (iei != null)
                                            {
                                            DateTime tempDateTime = (DateTime)iei;
                                            tempValueAtNode = (MRdouble)(((long)tempDateTime.Hour * 10000L) + ((long)tempDateTime.Minute * 100L) + (long)tempDateTime.Second);
                                            }
                                        }
                                    else if (el.AnswerType == AnswerType.Float)
                                        {
                                        if (iei != null)
                                            {
                                            tempValueAtNode = (MRdouble)((double)iei);
                                            }
                                        }
                                    if (tempValueAtNode.IsValid)
                                        {
                                        if (valueAtNode.IsValid)
                                            {
                                            if (da.ArithType == DefArithTypes.FunctionMin)
                                                {
                                                if (tempValueAtNode < valueAtNode)
                                                    {
                                                    valueAtNode = tempValueAtNode;
                                                    }
                                                }
                                            else if (da.ArithType == DefArithTypes.FunctionMax)
                                                {
                                                if (tempValueAtNode > valueAtNode)
                                                    {
                                                    valueAtNode = tempValueAtNode;
                                                    }
                                                }
                                            }
                                        else
                                            {
                                            valueAtNode = tempValueAtNode;
                                            }
                                        }
                                    }
                                }
                            }
                        // UndefinedAsZero belongs to the entry being computed and applies both to
                        // the new operand and to the value it is combined with.
                        if (!valueAtNode.IsValid && qe.UndefinedAsZero)
                            {
                            valueAtNode = zeroPlaceholder;
                            }

                        // The pending operator decides how the operand joins the running value;
                        // Nothing simply pushes it.
                        ArithOps myop = (ArithOps)logicStack.Pop();
                        if (myop == ArithOps.Nothing)
                            {
                            logicStack.Push(valueAtNode);
                            }
                        else if (myop == ArithOps.Plus)
                            {
                            // The left value is the one beneath the operator on the stack.
                            MRdouble valueAtLeft = (MRdouble)logicStack.Pop();
                            if (!valueAtLeft.IsValid && qe.UndefinedAsZero)
                                {
                                valueAtLeft = zeroPlaceholder;
                                }
                            logicStack.Push(valueAtLeft + valueAtNode);
                            }
                        else if (myop == ArithOps.Minus)
                            {
                            MRdouble valueAtLeft = (MRdouble)logicStack.Pop();
                            if (!valueAtLeft.IsValid && qe.UndefinedAsZero)
                                {
                                valueAtLeft = zeroPlaceholder;
                                }
                            logicStack.Push(valueAtLeft - valueAtNode);
                            }
                        else if (myop == ArithOps.Times)
                            {
                            MRdouble valueAtLeft = (MRdouble)logicStack.Pop();
                            if (!valueAtLeft.IsValid && qe.UndefinedAsZero)
                                {
                                valueAtLeft = zeroPlaceholder;
                                }
                            logicStack.Push(valueAtLeft * valueAtNode);
                            }
                        else if (myop == ArithOps.Divide)
                            {
                            MRdouble valueAtLeft = (MRdouble)logicStack.Pop();
                            if (!valueAtLeft.IsValid && qe.UndefinedAsZero)
                                {
                                valueAtLeft = zeroPlaceholder;
                                }
                            logicStack.Push(valueAtLeft / valueAtNode);
                            }
                        }
                    }
                // After the last item the top of the stack is the result.
                answer = (MRdouble)logicStack.Pop();
                }
            catch (Exception EX)
                {
                irc.irct.iei.dlit = DataLogItemTypes.ErrorRawException;
                irc.dlLog.AddItem(irc.irct.iei.dlit, irc.rsd, qe, irc.irct.strExtra, EX);
                answer = new MRdouble(GeneralTypes.Unset);
                }
            return answer;
            }

        /// <summary>
        /// Builds display text from strOld by walking the regex matches in order. A match with a
        /// carry part names an entry: the carry text loses its first and last characters and
        /// anything from the first space on. Example: [Q5 note] becomes Q5 note, then Q5. Matches
        /// without a carry part contribute their rest part. On any exception the error text is
        /// appended to what was built so far.
        /// </summary>
        public string CarryForwardText(InputRecordInfo iri, int indexEntryBase1, string strOld)
            {
            string strResult = "";
            try
                {
                // various types of answer text
                // if the answer text contains an entry, then get the holding answer and stick it into the text.  If the basename is before this question then carry its value.
                foreach (Match m in RegexStore.regexCarryForwardAll.Matches(strOld))
                    {
                    // The carry group is empty for matches that are plain text.
                    if (m.Result("${carry}") != "")
                        {
                        string strCarry = m.Result("${carry}");
                        // now strip the first and last characters.
                        string strEntryValue = strCarry.Substring(1, (strCarry.Length - 2));
                        int iSpace = strEntryValue.IndexOf(' ');
                        if (iSpace >= 0)
                            {
                            strEntryValue = strEntryValue.Substring(0, iSpace);
                            }
                        // Only entries strictly before indexEntryBase1 are substituted; the entry
                        // itself and later ones stay as written.
                        int iTemp = Pdp.EntryFindEntryBase1(strEntryValue);
                        if (iTemp > 0 && iTemp < indexEntryBase1)
                            {
                            strResult += CarryForwardValue(iri, iTemp);
                            }
                        else
                            {
                            // A name that does not resolve, or resolves too late, keeps the whole
                            // carry text, first and last characters included.
                            strResult += strCarry;
                            }
                        }
                    else
                        {
                        // Plain text between references is copied from the rest group.
                        strResult += m.Result("${rest}");
                        }
                    }
                }
            catch
                {
                // Any exception ends the walk; the text built so far is kept and the error text
                // added.
                strResult += AllTexts.INF_Error_Text;
                }
            return strResult;
            }

        /// <summary>
        /// Renders the stored value of the entry at one-based position indexBase1 as text. An
        /// absent value gives the none text and a filter its true or false text. Single and Multi
        /// answers show response texts, Integer, Date, Time and Float their formatted values,
        /// Character and Verbatim the raw string. Any other answer type, or any exception, returns
        /// the error text.
        /// </summary>
        private string CarryForwardValue(InputRecordInfo iri, int indexBase1)
            {
            try
                {
                // indexBase1 is one-based; both the entry and its column are looked up at
                // indexBase1 - 1.
                Entry st = Pdp.Entries[indexBase1 - 1];
                int CurrIndex = this.ColumnsInData[indexBase1 - 1];
                object iei = iri.IeiDataValues[CurrIndex].ievCurrent.ObjectValue;
                // A missing value gives the none text for every answer type.
                if (iei == null)
                    {
                    return AllTexts.INF_Responses_None;
                    }
                if (st.EntryType == EntryTypes.Filter)
                    {
                    if ((bool)iei)
                        {
                        return AllTexts.INF_Logic_True;
                        }
                    return AllTexts.INF_Logic_False;
                    }
                // A Single answer shows its response text, or the none text when the number is not
                // in the response list.
                if (st.AnswerType == AnswerType.Single)
                    {
                    QueVarEntry qe = (QueVarEntry)st;
                    int TempRespNum = (int)iei;
                    Response myResponse = qe.ResponseList.GetResponseNumber(TempRespNum);
                    if (myResponse == null)
                        {
                        return AllTexts.INF_Responses_None;
                        }
                    // When the response routes to a Character or Verbatim question, that
                    // question's stored value is shown instead, found by a recursive call.
                    if (myResponse.EntryType == EntryTypes.Question)
                        {
                        QuestionResponse tempQR = (QuestionResponse)myResponse;
                        if (tempQR.RoutingAfter != null)
                            {
                            if (tempQR.RoutingAfter.RoutingType == RoutingTypes.Question)
                                {
                                string strRoutes = tempQR.RoutingAfter.RoutingText;
                                int tempIndex = Pdp.EntryFindEntryBase1(strRoutes);
                                if (tempIndex > 0)
                                    {
                                    Entry Question = Pdp.Entries[tempIndex - 1];
                                    if (Question.AnswerType == AnswerType.Character || Question.AnswerType == AnswerType.Verbatim)
                                        {
                                        return CarryForwardValue(iri, tempIndex);
                                        }
                                    }
                                }
                            }
                        }
                    // Response text holding a bracket is expanded by CarryForwardText with
                    // indexBase1 as the limit, so only entries before the carried entry are
                    // substituted.
                    if (myResponse.Text.Contains("["))
                        {
                        return CarryForwardText(iri, indexBase1, myResponse.Text);
                        }
                    return myResponse.Text;
                    }
                // Multi answers are joined with the multi separator in stored order; an answer
                // number missing from the response list adds the error text in its place and the
                // rest are still rendered.
                if (st.AnswerType == AnswerType.Multi)
                    {
                    // the responses are stored in an array of integers of length count and the responses are stored from the 0th to count-1. 
                    QueVarEntry qe = (QueVarEntry)st;
                    int count = 0;
                    int[] multiAnswers = (int[])iei;
                    if (multiAnswers == null)
                        {
                        return AllTexts.INF_Responses_None;
                        }
                    else
                        {
                        count = multiAnswers.Length;
                        }
                    if (count == 0)
                        {
                        return AllTexts.INF_Responses_None;
                        }
                    string tempString = "";
                    foreach (int TempRespNum in multiAnswers)
                        {
                        if (tempString.Length > 0)
                            {
                            tempString += AllTexts.INF_Separator_Multi;
                            }
                        Response myResponse = qe.ResponseList.GetResponseNumber(TempRespNum);
                        if (myResponse == null)
                            {
                            tempString += AllTexts.INF_Error_Text;
                            continue;
                            }
                        // bagtext marks that the routed question's value was used instead of the
                        // response text.
                        bool bagtext = false;
                        if (myResponse.EntryType == EntryTypes.Question)
                            {
                            QuestionResponse tempQR = (QuestionResponse)myResponse;
                            if (tempQR.RoutingAfter != null)
                                {
                                if (tempQR.RoutingAfter.RoutingType == RoutingTypes.Question)
                                    {
                                    string strRoutes = tempQR.RoutingAfter.RoutingText;
                                    int tempIndex = Pdp.EntryFindEntryBase1(strRoutes);
                                    if (tempIndex > 0)
                                        {
                                        Entry Question = Pdp.Entries[tempIndex - 1];
                                        if (Question.AnswerType == AnswerType.Character || Question.AnswerType == AnswerType.Verbatim)
                                            {
                                            tempString += CarryForwardValue(iri, tempIndex);
                                            bagtext = true;
                                            }
                                        }
                                    }
                                }
                            }
                        if (!bagtext)
                            {
                            if (myResponse.Text.Contains("["))
                                {
                                tempString += CarryForwardText(iri, indexBase1, myResponse.Text);
                                }
                            else
                                {
                                tempString += myResponse.Text;
                                }
                            }
                        }
                    return tempString;
                    }
                // Character and Verbatim values are returned as stored.
                if (st.AnswerType == AnswerType.Character)
                    {
                    return (string)iei;
                    }
                if (st.AnswerType == AnswerType.Verbatim)
                    {
                    return (string)iei;
                    }
                if (st.AnswerType == AnswerType.Integer)
                    {
                    return ((long)iei).ToString();
                    }
                // Date and Time use the standard short date and short time formats of the current
                // culture.
                if (st.AnswerType == AnswerType.Date)
                    {
                    DateTime tempTime = (DateTime)iei;
                    return tempTime.ToString("d");
                    }
                if (st.AnswerType == AnswerType.Time)
                    {
                    return ((DateTime)iei).ToString("t");
                    }
                // A NaN float shows the undefined text; other values use the entry's
                // FormatForDisplay.
                if (st.AnswerType == AnswerType.Float)
                    {
                    double valDouble = (double)iei;
                    if (double.IsNaN(valDouble))
                        {
                        return AllTexts.INF_Value_Undefined;
                        }
                    QueVarEntry qe = (QueVarEntry)st;
                    return valDouble.ToString(qe.FormatForDisplay);
                    }
                }
            catch
                {
                }
            // Reached for answer types without a branch above and after any exception.
            return AllTexts.INF_Error_Text;
            }
        }
    }
