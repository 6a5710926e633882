/*
 * Works out the order of randomised blocks of program entries for one input record.
 * GetNamedRandomSeeds reads seed values from ZZZRAN questions in the current record and stores
 * them on the program entries that name them. GetRandomGroups then pairs RandomBegin and RandomEnd
 * program entries into named groups of entry index ranges, picking up those stored seeds.
 * SortRandomGroup shuffles one group's ranges and interleaves them with the unshuffled ranges
 * between and around them, using RandomList to produce the shuffled order.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Windows;

namespace VeldaTro.Britenix.Portable.Library {

    /// <summary>
    /// Identify groups of entries that needs common randomising.
    /// </summary>
    public class RandomGroups {

        /// <summary>
        /// Get values for named randoms
        /// </summary>
        /// <param name="Pdp">Project details.</param>
        /// <param name="iriCurrent">Current record.</param>
        /// <param name="irb">Current record map.</param>
        /// <returns>A sorted list of names and values.</returns>
        static public SortedList<string, int> GetNamedRandomSeeds(ProjectDetailsPortable Pdp, InputRecordInfo iriCurrent, InputRecordBlock irb) {

            // Keys are upper-cased question names, so a second ZZZRAN question with the same
            // upper-cased name makes Add throw.
            SortedList<string, int> slNames = new SortedList<string, int>();
            // Indices of program entries that name a random seed; their seeds are assigned only
            // after the whole scan, so a question placed after its program entry is still found.
            List<int> liEvents = new List<int>();

            for (int i1 = 0; i1 < Pdp.Entries.Count; i1++) {
                Entry eCurrent = Pdp.Entries[i1];

                ProgramEntry prg = eCurrent as ProgramEntry;
                if (prg != null) {

                    if (!string.IsNullOrWhiteSpace(prg.RandomName)) {
                        liEvents.Add(i1);
                    }

                } else {

                    QuestionEntry que = eCurrent as QuestionEntry;
                    if (que != null) {

                        // The name must start with ZZZRAN in any letter case; names shorter than
                        // six characters are skipped before Substring can throw.
                        string strQueName = que.Name.ToUpper();
                        if (strQueName.Length >= 6) {
                            if (strQueName.Substring(0, 6) == "ZZZRAN") {

                                int iColumn = irb.ColumnsInData[i1];

                                // Only a column index above zero is read; otherwise the question
                                // adds no name at all.
                                if (iColumn > 0) {

                                    InputEntryValue iev = iriCurrent.IeiDataValues[iColumn].ievCurrent;
                                    int iTemp = 0;

                                    // An empty value still registers the name, with a seed of 0.
                                    if (iev.ObjectValue != null) {
                                        iTemp = HandleRandom.GetValueFrom8Hex((string)iev.ObjectValue);
                                    }

                                    slNames.Add(strQueName, iTemp);
                                }
                            }
                        }
                    }
                }
            }

            foreach (int i1 in liEvents) {
                ProgramEntry pe = Pdp.Entries[i1] as ProgramEntry;

                if (pe != null) {
                    int iTemp = 0;
                    // A RandomName with no matching question leaves iTemp at 0, so that program
                    // entry's seed is reset to 0.
                    slNames.TryGetValue(pe.RandomName.ToUpper(), out iTemp);
                    pe.RandomSeed = iTemp;
                }
            }

            return slNames;
        }

        /// <summary>
        /// Find all the random sections in the program.
        /// </summary>
        /// <param name="Pdp">Project details with parentreferences assigned.</param>
        /// <returns>List of RandomProgram objects.</returns>
        static public List<RandomProgram> GetRandomGroups(ProjectDetailsPortable Pdp) {

            List<RandomProgram> rpAll = new List<RandomProgram>();

            for (int iEntry = 0; iEntry < Pdp.Entries.Count; iEntry++) {

                Entry current = Pdp.Entries[iEntry];

                if (current.EntryType == EntryTypes.Program) {

                    ProgramEntry peCurrent = (ProgramEntry)current;

                    if (peCurrent.ProgramEntryType == ProgramEntryTypes.RandomBegin) {

                        // Each RandomBegin opens a range starting at its own entry index;
                        // RandomEnd fills in ToWhich later.
                        RandomEntryRange rerCurrent = new RandomEntryRange(true) { FromWhich = iEntry };

                        bool found = false;
                        foreach (RandomProgram rp in rpAll) {
                            // Groups match by case-insensitive name, so several begin/end pairs
                            // with one name form one group; for example begin/end pairs at 3..5
                            // and 8..10 give one group with two ranges.
                            if (String.Compare(rp.strName, peCurrent.Name, true) == 0) {
                                found = true;
                                rp.rerRandomOnly.Add(rerCurrent);
                                break;
                            }
                        }

                        if (!found) {

                            RandomProgram rpNew = new RandomProgram {
                                strName = peCurrent.Name
                            };

                            // The seed is taken only from the first RandomBegin of a group, and
                            // only when it names a random; this is the RandomSeed that
                            // GetNamedRandomSeeds assigns.
                            if (!string.IsNullOrWhiteSpace(peCurrent.RandomName)) {
                                rpNew.RandomSeed = peCurrent.RandomSeed;
                            }

                            rpNew.rerRandomOnly.Add(rerCurrent);

                            rpAll.Add(rpNew);
                        }

                    } else if (peCurrent.ProgramEntryType == ProgramEntryTypes.RandomEnd) {

                        bool found = false;
                        foreach (RandomProgram rp in rpAll) {
                            if (string.Compare(rp.strName, peCurrent.Name, true) == 0) {

                                found = true;
                                int iLast = rp.rerRandomOnly.Count - 1;

                                // The end must close the group's latest range, which still has a
                                // negative ToWhich; with no range or an already closed one, the
                                // error is shown and nothing changes.
                                if (iLast < 0 || (rp.rerRandomOnly[iLast].ToWhich >= 0)) {
                                    MessageBox.Show(AllTexts.ERR_RandomEntry_Faulty + current.Name, AllTexts.INF_Banner_Unable, MessageBoxButton.OK, MessageBoxImage.Hand);
                                    break;
                                }

                                rp.rerRandomOnly[iLast].ToWhich = iEntry;
                                break;
                            }
                        }

                        // A RandomEnd whose name matches no earlier RandomBegin is reported the
                        // same way.
                        if (!found) {
                            MessageBox.Show(AllTexts.ERR_RandomEntry_Faulty + current.Name, AllTexts.INF_Banner_Unable, MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                }
            }

            return rpAll;
        }

        /// <summary>
        /// Resort the randomised locations to fill in the blank entries.
        /// </summary>
        /// <param name="iriCurrent">Input data record.</param>
        /// <param name="rp">Structure containing the full list of randomelements, including those we wish to identify.</param>
        /// <param name="First">First location in set.</param>
        /// <param name="Last">Last location in set.</param>
        static public void SortRandomGroup(InputRecordInfo iriCurrent, RandomProgram rp, int First, int Last) {

            try {

                // Generate the randomised array.
                if (rp.RandomSeed != 0) {
                    // A non-zero group seed gives the same order for every record; otherwise the
                    // record's seed is combined with the group name, so groups sharing a record
                    // seed still get different orders.
                    rp.OrderList = RandomList.RandomListGet(rp.RandomSeed, rp.rerRandomOnly.Count);
                } else {
                    rp.OrderList = RandomList.RandomListGet(iriCurrent.SeedToUse, rp.strName, rp.rerRandomOnly.Count);
                }

                // previous tracks the last entry index already covered in document order, starting
                // just before First.
                int previous = First - 1, iArray = 0;

                foreach (RandomEntryRange rer in rp.rerRandomOnly) {

                    // Any entries between the end of the prior range and this range's start are
                    // added as a fixed, unshuffled range.
                    if (rer.FromWhich > (previous + 1)) {
                        RandomEntryRange rerPrev = new RandomEntryRange(false) {
                            FromWhich = previous + 1,
                            ToWhich = rer.FromWhich - 1
                        };

                        rp.rerAll.Add(rerPrev);
                    }

                    // The slot keeps its place but is filled by the range OrderList chooses. With
                    // First 0, Last 12, ranges 3..5 and 8..10 and order {1,0}, rerAll gets 0..2,
                    // 8..10, 6..7, 3..5, 11..12.
                    rp.rerAll.Add(rp.rerRandomOnly[rp.OrderList[iArray++]]);
                    // previous follows the range in document order, not the one placed, so the
                    // gaps stay where they are.
                    previous = rer.ToWhich;
                }

                // Entries after the last random range up to Last form a closing fixed range; with
                // no random ranges at all this is the whole span First..Last.
                if (previous < Last) {
                    RandomEntryRange rerLast = new RandomEntryRange(false) {
                        FromWhich = previous + 1,
                        ToWhich = Last
                    };

                    rp.rerAll.Add(rerLast);
                }


            } catch (Exception ex) {
                // Any failure, including one from building the order, is shown to the user rather
                // than thrown to the caller.
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }

    /// <summary>
    /// Static class to get a randomised order of a given length.
    /// </summary>
    public class RandomList {

        /// <summary>
        /// Return a random order list for a named block of random stuff.
        /// </summary>
        /// <param name="Seed">Random seed.</param>
        /// <param name="strName">Name for randomisation.</param>
        /// <param name="HowMany">Number of items to be randomised.</param>
        static public int[] RandomListGet(int Seed, string strName, int HowMany) {
            // The first four bytes of the name's MD5 hash form the name component; Math.Abs throws
            // OverflowException if that value or the seed is int.MinValue.
            int NameHash = Math.Abs(BitConverter.ToInt32(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strName)), 0));
            return RandomListGet(Math.Abs(Seed) ^ NameHash, HowMany);
        }

        /// <summary>
        /// Generate a randomised order for a set of items.
        /// </summary>
        /// <param name="Seed">Random seed.</param>
        /// <param name="HowMany">Number of items.</param>
        /// <returns>Reordered indices.</returns>
        static public int[] RandomListGet(int Seed, int HowMany) {

            // Zero or negative counts return null instead of an empty array.
            if (HowMany <= 0) {
                return null;
            }

            int[] ai = new int[HowMany];
            int iArray = 0;

            List<int> li = new List<int>(HowMany);
            for (int i = 0; i < HowMany; i++) {
                li.Add(i);
            }

            Random r = new Random(Seed);
            // Two values are drawn and discarded before shuffling; removing them would change the
            // order produced for every seed.
            r.Next();
            r.Next();

            // Draws a remaining index at random and removes it, so each index appears exactly
            // once. For HowMany 3, picking positions 2, 0, 0 gives {2,0,1}.
            while (li.Count > 0) {
                int index = r.Next(li.Count);
                ai[iArray++] = li[index];
                li.RemoveAt(index);
            }

            return ai;
        }
    }
}
