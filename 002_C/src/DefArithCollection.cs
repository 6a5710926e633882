/*
 * Holds an ordered list of DefArith items that make up one arithmetic definition, together with
 * the raw text it came from and a status. TidyUpDefinition repairs the sequence in place:
 * brackets, stray and absent operators, empty brackets and an empty list. GetLevels then stamps an
 * OrderLevel on every item and returns the deepest level. The string methods render the items only
 * when the status is at least AllOK; below that they echo the stored raw text, and ReplaceSyntax
 * follows the same rule when refreshing that text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;

namespace VeldaTro.Britenix.Portable.Library
{
    [DataContract]
    [XmlSerializerFormat]
    [XmlType("ATCOLLECTION")]
    public class DefArithCollection : List<DefArith>
    {
        /// <summary>
        /// Raw definition text: the trimmed input of the string constructor or the symbol of the
        /// single item, and null when the input was blank.
        /// </summary>
        private string definitionSyntax { get; set; }
        private DefStatus definitionStatus { get; set; }


        public DefArithCollection()
        {
        }
        /// <summary>
        /// Leaves the list empty and the status at its default enum value; the caller adds the
        /// items.
        /// </summary>
        public DefArithCollection(string definitionNew)
        {
            if (!string.IsNullOrWhiteSpace(definitionNew))
            {
                definitionSyntax = definitionNew.Trim();
            }
            else
            {
                definitionSyntax = null;
            }
        }

        /// <summary>
        /// Marks the one-item definition AllOK at once, so the string methods render the item, and
        /// copies its symbol into the raw text.
        /// </summary>
        public DefArithCollection(DefArith daNew)
        {
            definitionStatus = DefStatus.AllOK;
            Add(daNew);
            definitionSyntax = daNew.ToString();
        }


        /// <summary>
        /// Deep copy. The string constructor re-trims the stored text (null stays null), the status
        /// is copied, and each item is cloned through DefArith.Clone. GetLevels can then rewrite
        /// the copies' OrderLevel values without touching the original items.
        /// </summary>
        public DefArithCollection Clone()
        {
            DefArithCollection daC;

            daC = new DefArithCollection(definitionSyntax);
            daC.definitionStatus = definitionStatus;
            foreach (DefArith daO in this)
            {
                daC.Add(daO.Clone());
            }
            return daC;
        }

        public string DefinitionArithSyntax
        {
            get
            {
                return definitionSyntax;
            }
        }
        public DefStatus DefinitionStatus
        {
            get
            {
                return definitionStatus;
            }
            set
            {
                definitionStatus = value;
            }
        }


        /// <summary>
        /// Refreshes the raw text from the items, but only once the status is at least AllOK. For
        /// lower statuses ToString returns the raw text itself, so nothing would change.
        /// </summary>
        public void ReplaceSyntax()
        {
            if (definitionStatus >= DefStatus.AllOK)
                definitionSyntax = ToString();
        }


        /// <summary>
        /// Repairs the sequence in five passes, each wrapped so that an exception is discarded and
        /// the next pass still runs. Items are inserted, removed or added but never reordered.
        /// Returns true if any pass changed the list.
        /// </summary>
        public bool TidyUpDefinition()
        {
            bool res;
            int i;
            int ii;
            int iBracket;
            int iTest;
            bool wasVE;
            bool wasEnd;
            bool wasOp;
            bool hasVal;
            bool hasOp;
            DefArith d;

            res = false;

            #region Bracket balance
            // Counts opens minus closes without regard to their order, then adds partners to
            // balance them. "((a+b" nets 2, so two ")" are appended; "a+b))" nets -2, so two "("
            // are inserted at the front. ")a(" nets 0 and is left alone here.
            try
            {
                iBracket = 0;
                for (i = 0; i < Count; i++)
                {
                    if (this[i].ArithIsOpen)
                        iBracket++;
                    if (this[i].ArithIsClose)
                        iBracket--;
                }
                if (iBracket > 0)
                {
                    for (i = 0; i < iBracket; i++)
                    {
                        d = new DefArith(DefArithTypes.ControlClose);
                        Add(d);
                    }
                    res = true;
                }
                if (iBracket < 0)
                {
                    for (i = 0; i < -iBracket; i++)
                    {
                        d = new DefArith(DefArithTypes.ControlOpen);
                        Insert(0, d);
                    }
                    res = true;
                }
            }
            catch
            {
            }
            #endregion

            #region Operators
            try
            {
                // Removes one surplus operator per scan and then restarts, because RemoveAt shifts
                // the later indices. Of two adjacent operators the second goes; a lone operator
                // goes if it is first, last, or sits after "(" or before ")". Trace: "+a*-b" loses
                // "+" on the first scan and "-" on the second, leaving "a*b". The loop ends on a
                // scan with no removal.
                while(true)
                {
                    wasOp = false;
                    for (i = 0; i < Count; i++)
                    {
                        if (this[i].ArithIsOperator)
                        {
                            if (i + 1 < Count)
                            {
                                if (this[i + 1].ArithIsOperator)
                                {
                                    RemoveAt(i + 1);
                                    wasOp = true;
                                    break;
                                }
                            }
                            if (i == 0)
                            {
                                RemoveAt(i);
                                wasOp = true;
                                break;
                            }
                            if(this[i - 1].ArithIsOperator || this[i - 1].ArithIsOpen)
                            {
                                RemoveAt(i);
                                wasOp = true;
                                break;
                            }
                            if(i + 1 >= Count)
                            {
                                RemoveAt(i);
                                wasOp = true;
                                break;
                            }
                            if(this[i + 1].ArithIsClose)
                            {
                                RemoveAt(i);
                                wasOp = true;
                                break;
                            }
                        }
                    }
                    if (!wasOp)
                        break;
                    res = true;
                }
            }
            catch
            {
            }
            #endregion

            #region Missing operators
            try
            {
                // Inserts "*" wherever a value or ")" is directly followed by a value or "(", one
                // insertion per scan, so "2(a+b)" becomes "2*(a+b)" and "(a)(b)" becomes
                // "(a)*(b)".
                while(true)
                {
                    wasVE = false;
                    for (i = 0; i < Count; i++)
                    {
                        if (this[i].ArithIsValue || this[i].ArithIsClose)
                        {
                            if (i + 1 < Count)
                            {
                                if (this[i + 1].ArithIsValue || this[i + 1].ArithIsOpen)
                                {
                                    d = new DefArith(DefArithTypes.ControlTimes);
                                    Insert(i + 1, d);
                                    wasVE = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!wasVE)
                        break;
                    res = true;
                }
            }
            catch
            {
            }
            #endregion

            #region No values
            try
            {
                // For each "(", scans forward to its matching ")" at ii, noting any value at any
                // depth and any operator directly inside it (depth 1). With no value, the whole
                // span i..ii is removed, high index first so the lower indices stay valid. With a
                // value but no direct operator, only the pair goes, ii before i for the same
                // reason. Trace: "((a))" drops its outer pair, and the next scan drops the inner
                // one, leaving "a". If nothing follows the "(", ii stays at i and only that item
                // is removed.
                while(true)
                {
                    wasEnd = false;
                    for (i = 0; i < Count; i++)
                    {
                        if (this[i].ArithIsOpen)
                        {
                            hasVal = false;
                            hasOp = false;
                            iBracket = 1;
                            ii = i;
                            for (iTest = i + 1; iTest < Count; iTest++)
                            {
                                ii = iTest;
                                if (this[iTest].ArithIsOpen)
                                {
                                    iBracket++;
                                }
                                if (this[iTest].ArithIsClose)
                                {
                                    iBracket--;
                                    if (iBracket <= 0)
                                        break;
                                }
                                if (this[iTest].ArithIsValue)
                                {
                                    hasVal = true;
                                }
                                if ((iBracket == 1) && (this[iTest].ArithIsOperator))
                                {
                                    hasOp = true;
                                }
                            }
                            if(!hasVal)
                            {
                                for (iTest = ii; iTest >= i; iTest--)
                                {
                                    RemoveAt(iTest);
                                }
                                wasEnd = true;
                                break;
                            }
                            if (hasVal && !hasOp)
                            {
                                RemoveAt(ii);
                                RemoveAt(i);
                                wasEnd = true;
                                break;
                            }
                        }
                    }
                    if (!wasEnd)
                        break;
                    res = true;
                }
            }
            catch
            {
            }
            #endregion

            #region No definition
            try
            {
                // An empty list, whether it came in empty or ended empty after the removals, is
                // given the single constant 0.
                if (Count <= 0)
                {
                    DefArithValueConstant da = new DefArithValueConstant(new MRdouble(0.0));
                    Add(da);
                    res = true;
                }
            }
            catch
            {
            }
            #endregion

            return res;
        }


        /// <summary>
        /// Assigns every item an OrderLevel in three passes and returns the highest level in use;
        /// the levels stay on the items for callers to read.
        /// </summary>
        public int GetLevels()
        {
            bool hasChanges;
            int maxLevel;
            int levelNow;
            DefArith d;
            DefArith dShift;
            int[] opAt;
            int[] opType;
            int opPrev;
            int opLevel;
            int iStart;
            int iEnd;
            int iT;
            int iTs;
            int iTe;
            bool forShift;
            int opMax;

            maxLevel = 0;
            levelNow = 0;
            // Pass 1 records plain bracket depth. Each item gets the depth before it; "(" is
            // raised to the depth inside it, and ")" decrements only afterwards, so both brackets
            // share their contents' level. "a+(b*c)" gives 0,0,1,1,1,1,1 and maxLevel 1.
            for (int i = 0; i < Count; i++)
            {
                d = this[i];
                d.OrderLevel = levelNow;
                switch (d.ArithType)
                {
                    case DefArithTypes.ControlOpen:
                        levelNow++;
                        d.OrderLevel++;
                        if (levelNow > maxLevel)
                            maxLevel = levelNow;
                        break;
                    case DefArithTypes.ControlClose:
                        levelNow--;
                        break;
                }
            }

            // Sized from the pass 1 depth. opAt[L] is where the current stretch at level L began,
            // and opType[L] is the merged class of the last operator met there, with 0 meaning
            // none yet.
            opAt = new int[maxLevel + 1];
            opType = new int[maxLevel + 1];
            opAt[0] = 0;
            opType[0] = 0;
            opPrev = 0;

            for (int i = 0; i < Count; i++)
            {
                d = this[i];
                opLevel = d.OrderLevel;
                // Entering a deeper level starts a new stretch there with no operator recorded.
                if (opLevel > opPrev)
                {
                    opAt[opLevel] = i;
                    opType[opLevel] = 0;
                }
                opPrev = opLevel;
                if (d.ArithIsOperator)
                {
                    // A second precedence class at the same level pushes everything from the
                    // stretch start up to this operator one level deeper. Trace "a*b+c": all items
                    // start at 0; at "+" the class differs from the recorded Times, so a, * and b
                    // move to 1, giving 1,1,1,0,0 and maxLevel 1.
                    if ((opType[opLevel] != 0) && (opType[opLevel] != (int)d.ArithTypeMerged))
                    {
                        for (int ii = opAt[opLevel]; ii < i; ii++)
                        {
                            dShift = this[ii];
                            dShift.OrderLevel++;
                            if (dShift.OrderLevel > maxLevel)
                            {
                                maxLevel = dShift.OrderLevel;
                            }
                        }
                    }
                    opType[opLevel] = (int)d.ArithTypeMerged;
                }
            }

            // Pass 3 works from the second-deepest level downwards and lowers levels that add
            // nothing. For each stretch at or above the level, it looks at the operators exactly
            // at that level. Mixed classes leave the stretch alone, no operator at all lowers the
            // whole stretch by one, and a single class lets deeper sub-stretches drop a level.
            // Trace "(a+b)": pass 1 gives all 1, and pass 3 at level 0 finds no operator there and
            // lowers all five items to 0, returning 0.
            hasChanges = false;
            for (int level = maxLevel - 1; level >= 0; level--)
            {
                iStart = -1;
                while (true)
                {
                    iStart++;
                    if (iStart < Count && this[iStart].OrderLevel < level)
                        continue;
                    if (iStart >= Count)
                        break;
                    iEnd = iStart;
                    do
                    {
                        iEnd++;
                    } while (iEnd < Count && this[iEnd].OrderLevel >= level);
                    iEnd--;

                    opMax = 0;
                    forShift = false;
                    for (iT = iStart; iT <= iEnd; iT++)
                    {
                        d = this[iT];
                        if (d.OrderLevel == level && d.ArithIsOperator)
                        {
                            if ((opMax != 0) && ((int)d.ArithTypeMerged != opMax))
                            {
                                forShift = true;
                                break;
                            }
                            opMax = (int)d.ArithTypeMerged;
                        }
                    }
                    if (forShift)
                    {
                        iStart = iEnd;
                        continue;
                    }
                    if(opMax == 0)
                    {
                        for (iT = iStart; iT <= iEnd; iT++)
                        {
                            this[iT].OrderLevel--;
                            hasChanges = true;
                        }
                        iStart = iEnd;
                        continue;
                    }
                    iTs = iStart - 1;
                    // Scans from iStart for stretches deeper than level and lowers each one that
                    // holds no operator at level+1 of a class other than opMax. Trace "(a+b)-c":
                    // "-" sets opMax to Plus, "(a+b)" holds only "+", so its five items drop to 0
                    // and the method returns 0. "a*b+c" keeps 1,1,1,0,0 because "*" differs from
                    // "+".
                    while(true)
                    {
                        iTs++;
                        if (iTs < Count && this[iTs].OrderLevel <= level)
                            continue;
                        if (iTs >= Count)
                            break;
                        iTe = iTs;
                        do
                        {
                            iTe++;
                        } while (iTe < Count && this[iTe].OrderLevel > level);
                        iTe--;
                        forShift = false;
                        for (iT = iTs; iT <= iTe; iT++)
                        {
                            d = this[iT];
                            if ((d.OrderLevel == level + 1) && (d.ArithIsOperator) && ((int)d.ArithTypeMerged != opMax))
                            {
                                forShift = true;
                                break;
                            }
                        }
                        if(!forShift)
                        {
                            for (iT = iTs; iT <= iTe; iT++)
                            {
                                this[iT].OrderLevel--;
                                hasChanges = true;
                            }
                        }
                        iTs = iTe;
                    }
                    iStart = iEnd;
                }
            }
            // The maximum is recomputed from the items only when pass 3 lowered something;
            // otherwise the value from passes 1 and 2 stands.
            if (hasChanges)
            {
                maxLevel = 0;
                for (int i = 0; i < Count; i++)
                {
                    d = this[i];
                    if (d.OrderLevel > maxLevel)
                        maxLevel = d.OrderLevel;
                }
            }
            return maxLevel;
        }


        /// <summary>
        /// Returns the first item tagged ValueEntry, or null if there is none; the cast assumes
        /// such items are DefArithEntry instances.
        /// </summary>
        public DefArithEntry GetFirstWithEntry()
        {
            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].ArithRefersToEntry)
                        return (DefArithEntry)this[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Same as GetFirstWithEntry, scanning from the end.
        /// </summary>
        public DefArithEntry GetLastWithEntry()
        {
            if (Count > 0)
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].ArithRefersToEntry)
                        return (DefArithEntry)this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the first item tagged ValueConstant, or null if there is none; the cast assumes
        /// such items are DefArithValueConstant instances.
        /// </summary>
        public DefArithValueConstant GetFirstWithConstant()
        {
            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].ArithIsConstant)
                        return (DefArithValueConstant)this[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Same as GetFirstWithConstant, scanning from the end.
        /// </summary>
        public DefArithValueConstant GetLastWithConstant()
        {
            if (Count > 0)
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].ArithIsConstant)
                        return (DefArithValueConstant)this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the first entry or constant in list order, typed as the base class, or null when
        /// the list holds only brackets, operators or functions.
        /// </summary>
        public DefArith GetFirstWithValue()
        {
            if (Count > 0)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].ArithRefersToEntry || this[i].ArithIsConstant)
                        return this[i];
                }
            }
            return null;
        }
        public DefArith GetLastWithValue()
        {
            if (Count > 0)
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (this[i].ArithRefersToEntry || this[i].ArithIsConstant)
                        return this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// Once the status is at least AllOK, joins each item's display wording with no separator;
        /// below that it returns the stored raw text, which may be null.
        /// </summary>
        public string ToText()
        {
            StringBuilder sb;

            if (definitionStatus >= DefStatus.AllOK)
            {
                sb = new StringBuilder();
                foreach(DefArith d in this)
                {
                    sb.Append(d.ToText());
                }
                return sb.ToString();
            }
            else
            {
                return definitionSyntax;
            }
        }
        /// <summary>
        /// Follows the same status rule as ToText but joins the compact symbols, so items without a
        /// symbol show "?".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb;

            if (definitionStatus >= DefStatus.AllOK)
            {
                sb = new StringBuilder();
                foreach (DefArith d in this)
                {
                    sb.Append(d.ToString());
                }
                return sb.ToString();
            }
            else
            {
                return definitionSyntax;
            }
        }
        /// <summary>
        /// Joins each item's QDF form, so each subclass's own QDF rendering is used.
        /// </summary>
        public string ToStringQDF()
        {
            StringBuilder sb;

            if (definitionStatus >= DefStatus.AllOK)
            {
                sb = new StringBuilder();
                foreach (DefArith d in this)
                {
                    sb.Append(d.ToStringQDF());
                }
                return sb.ToString();
            }
            else
            {
                return definitionSyntax;
            }
        }
        /// <summary>
        /// Separates the symbols with single spaces and trims the trailing one: "a", "+", "b" gives
        /// "a + b".
        /// </summary>
        public string ToStringSpaced()
        {
            StringBuilder sb;

            if (definitionStatus >= DefStatus.AllOK)
            {
                sb = new StringBuilder();
                foreach (DefArith d in this)
                {
                    sb.Append(d.ToString());
                    sb.Append(" ");
                }
                return sb.ToString().Trim();
            }
            else
            {
                return definitionSyntax;
            }
        }
    }
}
