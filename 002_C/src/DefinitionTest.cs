using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VeldaTro.Britenix.Portable.Library
{
	/// <summary>
	/// Lists of Filter-Tests
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	[System.Xml.Serialization.XmlType("DTCOLLECTION")]
	[SerializableAttribute]
	public class DefTestCollection : List<DefTest>
	{
		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Definition Syntax as given (Undecoded)
		/// </summary>
		private string definitionSyntax { get; set; }

		/// <summary>
		/// Decoding status of the definition
		/// </summary>
		private DefStatus definitionStatus { get; set; }

		/// <summary>
		/// Collection of Filter-Tests. Declare Empty
		/// </summary>
		public DefTestCollection()
			: base()
		{
			// An empty collection counts as decoded, with no text.
			DefinitionStatus = DefStatus.AllOK;
			definitionSyntax = null;
		}

		/// <summary>
		/// Collection of Filter-Tests. Declare from Text
		/// </summary>
		/// <param name="definitionNew"></param>
		public DefTestCollection(string definitionNew)
			: base()
		{
			// Text is kept trimmed, with blank or null text stored as null; nothing is decoded
			// here, so the status is NotChecked.
			DefinitionStatus = DefStatus.NotChecked;

			if (!String.IsNullOrWhiteSpace(definitionNew))
			{
				this.definitionSyntax = definitionNew.Trim();
			}
			else
			{
				this.definitionSyntax = null;
			}
		}

		/// <summary>
		/// Collection of Filter-Tests. Declare with one Test
		/// </summary>
		/// <param name="DefTestNew"></param>
		public DefTestCollection(DefTest DefTestNew)
		{
			// DefTestNew must not be null, since its text becomes the syntax.
			DefinitionStatus = DefStatus.AllOK;
			Add(DefTestNew);
			definitionSyntax = DefTestNew.ToString();
		}

		/// <summary>
		/// Clone a Definition-Test Collection
		/// </summary>
		/// <returns></returns>
		public DefTestCollection Clone()
		{
			DefTestCollection newColl = new DefTestCollection(this.definitionSyntax);

			// Set after construction because the text constructor always sets NotChecked; the
			// tests are then cloned item by item.
			newColl.DefinitionStatus = this.DefinitionStatus;

			foreach (DefTest item in this)
			{
				newColl.Add(item.Clone());
			}

			return newColl;
		}

		/// <summary>
		/// Definition-Test Definition Syntax (Undecoded)
		/// </summary>
		public string DefinitionTestSyntax { get { return this.definitionSyntax; } }

		/// <summary>
		/// Is this Decoded, Orered etc.
		/// </summary>
		public DefStatus DefinitionStatus
		{
			get { return definitionStatus; }
			set { definitionStatus = value; }
		}

		/// <summary>
		/// Is this defintion just a single entry reference?
		/// </summary>
		public DefTestValue OnlySingleEntryRef
		{
			get
			{
				// Is there just one test, and it's an integer and positive
				if (Count == 1)
				{
					DefTestValue single = this[0] as DefTestValue;
					// Only a sole, positive, integer single-value DefTestValue counts; anything
					// else gives null.
					if (single != null && single.IntegerTest)
					{
						if (!single.NegativeTest && single.TestType == DefTestTypes.OneValue)
						{
							return single;
						}
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Does this definition represent a valid Global?
		/// </summary>
		public bool ValidForGlobal
		{
			get
			{
				// Is there just one test, and it's a special test (true,false,reject)
				if (Count == 1 && this[0].TestIsSpecial)
				{
					// False only for a definition of one special (true, false, reject); an empty
					// collection counts as valid.
					return false;
				}

				return true;
			}
		} 

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Replace any the Test Definition Text
		/// </summary>
		public void ReplaceSyntax()
		{
			// Relies on the order of DefStatus values: from AllOK upward the tests are decoded, so
			// the text is rebuilt from them; otherwise the given text is kept.
			if (DefinitionStatus >= DefStatus.AllOK)
			{
				definitionSyntax = ToString();
			}
		}

		/// <summary>
		/// Check for invalid combinations in the definition - this refines the earlier guesses of what the operators and brackets refer to. 
		/// Return true if a change made to the collection
		/// </summary>
		/// <returns></returns>
		public bool TidyUpDefinition()
		{
			// None of this matters if there is just one entry, or one test and some others without entries. However we must have one entry in the collection always.
			try
			{
				// An empty definition gets a single True so the collection is never left empty.
				if (Count <= 0)
				{
					// Just add a True to an empty list (just in case)
					DefTest newitem = new DefTest(DefTestTypes.ControlSpecialTrue);
					Add(newitem);
					return true;
				}

				if (Count == 1)
				{
					// A lone entry, compare or special needs no tidying.
					if (this[0].TestRefersToEntry ||
						this[0].TestRefersToEntryCompare ||
						this[0].TestIsSpecial)
					{
						return false;
					}
				}
			}
			catch
			{
				// ignore any erros
			}

			// Each step below has its own try, so an exception in one step leaves the later steps
			// running, and changes made before it stay.
			bool changeMade = false;

			// Now go through, delete stray "Extra" TRUE, FALSE, REJECT if there are any Entry Tests
			// As DEFINITION is From Left once any real Entries are defined, these will never come into play
			try
			{
				bool hasEntries = false;

				for (int i = 0; i < Count; i++)
				{
					if (this[i].TestRefersToEntry || this[i].TestRefersToEntryCompare)
					{
						hasEntries = true;
						break;
					}
				}

				if (hasEntries)
				{
					while (true)
					{
						bool allOK = false;

						for (int i = 0; i < Count; i++)
						{
							if (this[i].TestIsSpecial)
							{
								this.RemoveAt(i);
								allOK = true;
								break;
							}
						}

						if (!allOK)
						{
							break;
						}

						changeMade = true;
					}
				}
				else
				{
					while (true)
					{
						bool allOK = false;
						bool foundSpecial = false;

						for (int i = 0; i < Count; i++)
						{
							// Without entries only the first special is kept: every non-special
							// item and every later special is removed, one per pass. Example: "( t
							// ) f" ends as "t". With no special at all the list empties and the
							// last step adds True.
							if (!this[i].TestIsSpecial || foundSpecial)
							{
								this.RemoveAt(i);
								allOK = true;
								break;
							}
							else if (this[i].TestIsSpecial)
							{
								foundSpecial = true;
							}
						}

						if (!allOK)
						{
							break;
						}

						changeMade = true;
					}
				}
			}
			catch
			{
				// ignore any erros
			}

			// Make Brackets match up
			try
			{
				int balance = 0;
				for (int i = 0; i < Count; i++)
				{
					if (this[i].TestIsOpen)
					{
						balance++;
					}

					if (this[i].TestIsClose)
					{
						balance--;
					}
				}

				// Only the net count is balanced: missing closes are appended at the end and
				// missing opens are inserted at the front. Example: "((A" gets two ")" appended.
				if (balance > 0)
				{
					for (int i = 0; i < balance; i++)
					{
						DefTest newitem = new DefTest(DefTestTypes.ControlClose);
						Add(newitem);
					}
					changeMade = true;
				}

				if (balance < 0)
				{
					for (int i = 0; i < -balance; i++)
					{
						DefTest newitem = new DefTest(DefTestTypes.ControlOpen);
						Insert(0, newitem);
					}
					changeMade = true;
				}
			}
			catch
			{
				// ignore any erros
			}

			// Stop two successive operators or missing sections.
			try
			{
				while (true)
				{
					bool allOK = false;

					for (int i = 0; i < Count; i++)
					{
						if (this[i].TestIsOperator)
						{
							// Of two operators in a row the second is removed; each removal
							// restarts the scan so indices stay valid.
							if (i + 1 < Count && this[i + 1].TestIsOperator)
							{
								this.RemoveAt(i + 1);
								allOK = true;
								break;
							}

							// An operator with nothing usable before it (start, another operator,
							// an open bracket or a special) is dropped, and the same for nothing
							// usable after it below. Example: "(+A" becomes "(A".
							if (i == 0 || this[i - 1].TestIsOperator || this[i - 1].TestIsOpen || this[i - 1].TestIsSpecial)
							{
								this.RemoveAt(i);
								allOK = true;
								break;
							}

							if (i + 1 >= Count || this[i + 1].TestIsClose || this[i + 1].TestIsSpecial)
							{
								this.RemoveAt(i);
								allOK = true;
								break;
							}
						}
					}

					if (!allOK)
					{
						break;
					}
					changeMade = true;
				}
			}
			catch
			{
				// ignore any erros
			}

			// Add in AND operator where there previously wasn't one
			try
			{
				while (true)
				{
					bool allOK = false;

					for (int i = 0; i < Count; i++)
					{
						// An entry or close followed directly by an entry or open gets an AND
						// between them, e.g. "A(B)" becomes "A.(B)".
						if (this[i].TestRefersToEntry || this[i].TestRefersToEntryCompare || this[i].TestIsClose)
						{
							if (i + 1 < Count)
							{
								if (this[i + 1].TestRefersToEntry || this[i + 1].TestRefersToEntryCompare || this[i + 1].TestIsOpen)
								{
									DefTest newitem = new DefTest(DefTestTypes.ControlAnd);
									this.Insert(i + 1, newitem);
									allOK = true;
									break;
								}
							}
						}
					}

					if (!allOK)
					{
						break;
					}
					changeMade = true;
				}
			}
			catch
			{
				// ignore any erros
			}

			// Remove brackets without an entry inside
			try
			{
				while (true)
				{
					bool allOK = false;

					for (int i = 0; i < Count; i++)
					{
						if (this[i].TestIsOpen)
						{
							bool isEntry = false;
							bool haveOR = false;
							int level = 1;
							int j = i;
							// Walks to the matching close; j ends on it, or on the last item if
							// none is found. level counts nesting inside this bracket, so level 1
							// means directly inside it.
							for (int k = i + 1; k < Count; k++)
							{
								j = k;

								if (this[k].TestIsOpen)
								{
									level++;
								}

								if (this[k].TestIsClose)
								{
									level--;

									if (level <= 0)
									{
										break;
									}
								}

								if (this[k].TestRefersToEntry || this[k].TestRefersToEntryCompare)
								{
									isEntry = true;
								}

								if (level == 1 && this[k].TestIsOperator)
								{
									// Either AND or OR counts here, not only OR.
									haveOR = true;
								}
							}

							// A bracket holding no entry is removed with all it contains, from j
							// back to i.
							if (!isEntry)
							{
								for (int k = j; k >= i; k--)
								{
									this.RemoveAt(k);
								}
								allOK = true;
								break;
							}

							// A plain bracket with no operator directly inside is redundant, so
							// only the pair is removed; the close goes first so index j is still
							// correct. "n(" brackets are kept.
							if (isEntry && !haveOR && this[i].TestType == DefTestTypes.ControlOpen)
							{
								this.RemoveAt(j);
								this.RemoveAt(i);

								allOK = true;
								break;
							}
						}
					}

					if (!allOK)
					{
						break;
					}
					changeMade = true;
				}
			}
			catch
			{
				// ignore any erros
			}

			// Check we have one entry in collection - but only do if one entry now missing.
			try
			{
				// Earlier steps can remove everything, e.g. a definition of only operators; put
				// back a True in that case.
				if (Count <= 0)
				{
					DefTest newitem = new DefTest(DefTestTypes.ControlSpecialTrue);
					Add(newitem);
					changeMade = true;
				}
			}
			catch
			{
				// ignore any erros
			}

			return changeMade;
		}

		/// <summary>
		/// Tidy Up a Definition to Merge OR'd Selects (not applicable for Characters)
		/// </summary>
		/// <returns></returns>
		public bool TidyMergeRanges()
		{
			bool changeMade = false;
			try
			{
				// Merge multiple selects on the same entry, eg 5+1+2+3+9-10
				int runFirst = 0;

				bool allOK;
				do
				{
					allOK = false;

					int defFirst = -1;
					int defLast = -1;

					for (int def1Pos = runFirst; def1Pos < Count; def1Pos++)
					{
						var tst = this[def1Pos];

						// A run is a chain of plain, non-negative single values or ranges joined
						// by OR; any other test or operator ends the run and triggers the merge
						// check for what was collected so far.
						if (!tst.TestIsOperator || tst.TestType != DefTestTypes.ControlOr)
						{
							if (tst.TestRefersToEntry &&
								(tst.TestType == DefTestTypes.OneValue || tst.TestType == DefTestTypes.Range) &&
								!((DefTestEntry)tst).TestIsNegative &&
								tst.GetType().Name != "DefTestCharacter")
							{
								if (defFirst < 0)
								{
									defFirst = def1Pos;
								}

								defLast = def1Pos;

								// The last element of the collection falls through here so that a
								// run reaching the end is still merged.
								if (def1Pos < Count - 1)
								{
									//not yet at end of Definition, continue to look
									continue;
								}
							}

							// not OR or not boring Test
							if (defFirst >= 0 && defLast > defFirst)
							{
								// have a candidate list to tidy Range-Ups
								List<DefTestValue> defs = new List<DefTestValue>();
								for (int getValues = defFirst; getValues <= defLast; getValues++)
								{
									if (this[getValues].TestRefersToEntry)
									{
										// The cast requires every plain entry test in the run to
										// be a DefTestValue.
										defs.Add((DefTestValue)this[getValues]);
									}
								}

								// Sorting (see DoCompare) groups tests on the same entry and
								// orders them by low bound, so each test only needs checking
								// against the last one kept in newdefs.
								defs.Sort();

								List<DefTestValue> newdefs = new List<DefTestValue>();
								// newdefs holds the same objects as defs, so widening a range
								// below changes the very test object that is written back into the
								// collection.
								newdefs.Add(defs[0]);

								int newdefpos = 0;
								for (int ckdef = 1; ckdef < defs.Count; ckdef++)
								{
									if (defs[ckdef].EntryName == newdefs[newdefpos].EntryName &&
										defs[ckdef].TestIsInteger &&
										newdefs[newdefpos].TestIsInteger)
									{
										// Single values
										if (newdefs[newdefpos].TestType == DefTestTypes.OneValue &&
										defs[ckdef].TestType == DefTestTypes.OneValue)
										{
											if (defs[ckdef].TestValue == newdefs[newdefpos].TestValue)
											{
												// Merge "Select Num(1)+Num(1)"
												allOK = true;
												continue;
											}

											if (newdefs[newdefpos].TestValue + 1 == defs[ckdef].TestValue)
											{
												// Merge "Select Num(1)+Num(2)"
												newdefs[newdefpos].TestType = DefTestTypes.Range;
												newdefs[newdefpos].TestValueHigh = defs[ckdef].TestValue;
												allOK = true;
												continue;
											}
										}

										// range-up and single values
										if (newdefs[newdefpos].TestType == DefTestTypes.Range &&
											defs[ckdef].TestType == DefTestTypes.OneValue)
										{
											if (newdefs[newdefpos].TestValue <= defs[ckdef].TestValue && newdefs[newdefpos].TestValueHigh >= defs[ckdef].TestValue)
											{
												// Merge "Select Num(1-3)+Num(1)"
												allOK = true;
												continue;
											}

											if (newdefs[newdefpos].TestValueHigh + 1 == defs[ckdef].TestValue)
											{
												// Merge "Select Num(1-3)+Num(4)"
												newdefs[newdefpos].TestValueHigh = defs[ckdef].TestValue;
												allOK = true;
												continue;
											}
										}

										// single and range-up values
										if (newdefs[newdefpos].TestType == DefTestTypes.OneValue &&
											defs[ckdef].TestType == DefTestTypes.Range)
										{
											if (newdefs[newdefpos].TestValue >= defs[ckdef].TestValue && newdefs[newdefpos].TestValueHigh <= defs[ckdef].TestValueHigh)
											{
												// Merge "Select Num(1)+Num(1-3)"
												newdefs[newdefpos].TestType = DefTestTypes.Range;
												newdefs[newdefpos].TestValue = defs[ckdef].TestValue;
												newdefs[newdefpos].TestValueHigh = defs[ckdef].TestValueHigh;
												allOK = true;
												continue;
											}

											if (newdefs[newdefpos].TestValue + 1 == defs[ckdef].TestValue)
											{
												// Merge "Select Num(1)+Num(2-3)"
												newdefs[newdefpos].TestType = DefTestTypes.Range;
												newdefs[newdefpos].TestValueHigh = defs[ckdef].TestValueHigh;
												allOK = true;
												continue;
											}
										}

										// range-up and range-up
										if (newdefs[newdefpos].TestType == DefTestTypes.Range &&
											defs[ckdef].TestType == DefTestTypes.Range)
										{

											// Ranges that overlap or touch are joined: "1-3" +
											// "4-6" gives "1-6", since 3 + 1 >= 4.
											if (newdefs[newdefpos].TestValue <= defs[ckdef].TestValue && newdefs[newdefpos].TestValueHigh + 1 >= defs[ckdef].TestValue)
											{
												if (defs[ckdef].TestValueHigh > newdefs[newdefpos].TestValueHigh)
												{
													// Merge "Select Num(1-3)+Num(3-5)"
													newdefs[newdefpos].TestValueHigh = defs[ckdef].TestValueHigh;
													allOK = true;
													continue;
												}
											}
										}
									}

									newdefs.Add(defs[ckdef]);
									newdefpos++;
								}

								if (allOK)
								{
									changeMade = true;
									int newDefPos = 0;
									int endOfDef = defLast;
									// Operators between the tests keep their places; only entry
									// slots are overwritten, in sorted order, until newdefs runs
									// out.
									for (int from = defFirst; from <= defLast; from++)
									{
										if (newDefPos >= newdefs.Count)
										{
											break;
										}

										if (this[from].TestRefersToEntry)
										{
											this[from] = newdefs[newDefPos++];
										}

										endOfDef = from;
									}

									if (endOfDef > defLast)
									{
										// Should not get here
										break;
									}

									// Drops the tail left over after the merged tests were written
									// into the first slots of the run. Example: the run
									// "5+1+2+3+9-10" at 0..8 becomes "1-3+5+9-10"; slots 0..4 are
									// rewritten and RemoveRange(5, 4) removes the rest.
									this.RemoveRange(endOfDef + 1, defLast - endOfDef);
									// Restart from runFirst after a merge because later indices
									// have shifted; the do-while ends once a pass merges nothing.
									break;
								}
							}

							defFirst = -1;
							defLast = -1;
							runFirst = def1Pos + 1;
						}
					}
				}
				while (allOK);
			}
			catch
			{
				// ignore any errors
			}

			return changeMade;
		}

		/// <summary>
		/// Set Up Levels within Test Number
		/// </summary>
		public int GetLevels()
		{
			int maxlevels = 0;

			// Set Up Levels
			int level = 0;
			for (int num = 0; num < Count; num++)
			{
				DefTest tst = this[num];

				// Every test takes the current depth; an open is then raised to the depth inside
				// it and a close keeps the inner depth, so a bracket pair shares the level of its
				// contents. Example: "n(A+B)" gives level 1 for all five items.
				tst.OrderLevel = level;

				switch (tst.TestType)
				{
					// A close is retyped to match the nearest earlier open at its own level, so
					// "n(" always ends with NotClose and "(" with Close, whichever close type was
					// stored.
					case DefTestTypes.ControlClose:
					case DefTestTypes.ControlNotClose:
						// Closes go down first
						level--;

						// Check this against Opens - Use Explicit rather than calculated Control Codes

						// Go backwards from this point to find corresponding Open
						for (int prevLevel = num - 1; prevLevel >= 0; prevLevel--)
						{
							DefTest prevtst = this[prevLevel];
							if (prevtst.OrderLevel == tst.OrderLevel)
							{
								if (prevtst.TestType == DefTestTypes.ControlNotOpen)
								{
									tst.TestType = DefTestTypes.ControlNotClose;
									// move on to next. Skip the "maxlevels++;"
									break;
								}

								if (prevtst.TestType == DefTestTypes.ControlOpen)
								{
									tst.TestType = DefTestTypes.ControlClose;
									// move on to next. Skip the "maxlevels++;"
									break;
								}
							}
						}
						continue;

					case DefTestTypes.ControlNotOpen:
					case DefTestTypes.ControlOpen:
						level++;
						tst.OrderLevel++;
						if (level > maxlevels)
						{
							maxlevels = level;
						}
						break;

					default:
						// all other states OK
						break;
				}
			}

			// Merge definitions in Brackets
			int[] firstAndOrLevel = new int[maxlevels + 1];
			// Per level: the index where the current group of that level began, and the type of
			// the last AND/OR seen in it. Sized from the first pass; only earlier items are lifted
			// below, so every level read later is still in range.
			int[] prevAndOrLevel = new int[maxlevels + 1];

			firstAndOrLevel[0] = 0;
			prevAndOrLevel[0] = 0;

			int lastLevel = 0;

			for (int num = 0; num < Count; num++)
			{
				DefTest tst = this[num];

				int thislevel = tst.OrderLevel;

				// Entering a deeper group starts a fresh record for that level; returning to a
				// shallower level keeps its earlier record.
				if (thislevel > lastLevel)
				{
					firstAndOrLevel[thislevel] = num;
					prevAndOrLevel[thislevel] = 0;
				}

				lastLevel = thislevel;

				switch (tst.TestType)
				{
					case DefTestTypes.ControlAnd:
					case DefTestTypes.ControlOr:
						// Have Same Levels mixing And + Or - ie A  && #2 A+B  v #1 (A+B)&C Make first a lower Level and increment the rest

						// Earlier Test?
						if (prevAndOrLevel[thislevel] != 0 && prevAndOrLevel[thislevel] != ((int)(tst.TestType)))
						{
							// This level mixes AND and OR: everything from the start of the level
							// up to this operator moves one level deeper, so the earlier part
							// binds first. Example: "A.B+C" at level 0 lifts "A.B" to level 1 at
							// the "+", reading as (A.B)+C.
							for (int backLevel = firstAndOrLevel[thislevel]; backLevel < num; backLevel++)
							{
								DefTest tstBack = this[backLevel];
								tstBack.OrderLevel++;
								if (tstBack.OrderLevel > maxlevels)
								{
									maxlevels = tstBack.OrderLevel;
								}
							}
						}

						prevAndOrLevel[thislevel] = (int)(tst.TestType);
						break;

					default:
						// Don't care about other Controls
						break;
				}
			}

			// The deepest level used, including levels added by AND/OR lifting.
			return maxlevels;
		}

		/// <summary>
		/// Get First Entry reference in Definition
		/// </summary>
		/// <returns></returns>
		public DefTestEntry GetFirstWithEntry()
		{
			if (this.Count > 0)
			{
				for (int i = 0; i < Count; i++)
				{
					if (this[i].TestRefersToEntry || this[i].TestRefersToEntryCompare)
					{
						return (DefTestEntry)this[i];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Get Last Entry Reference in Definition
		/// </summary>
		/// <returns></returns>
		public DefTestEntry GetLastWithEntry()
		{
			if (this.Count > 0)
			{
				for (int i = this.Count - 1; i >= 0; i--)
				{
					if (this[i].TestRefersToEntry || this[i].TestRefersToEntryCompare)
					{
						return (DefTestEntry)this[i];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Override to convert to a default QDD syntax
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Below AllOK the given trimmed text, possibly null, is returned unchanged.
			if (DefinitionStatus >= DefStatus.AllOK)
			{
				StringBuilder texts = new StringBuilder();

				foreach (DefTest tst in this)
				{
					texts.Append(tst.ToString());
				}

				return texts.ToString();
			}
			else
			{
				return definitionSyntax;
			}
		}


		/// <summary>
		/// Convert to a default QDF syntax
		/// </summary>
		/// <returns></returns>
		public string ToStringQDF()
		{
			if (DefinitionStatus >= DefStatus.AllOK)
			{
				StringBuilder texts = new StringBuilder();

				foreach (DefTest tst in this)
				{
					texts.Append(tst.ToStringQDF());
				}

				return texts.ToString();
			}
			else
			{
				return definitionSyntax;
			}
		}

		/// <summary>
		/// Convert to a default QDD syntax with the tests separated by spaces
		/// </summary>
		/// <returns></returns>
		public string ToStringSpaced()
		{
			if (DefinitionStatus >= DefStatus.AllOK)
			{
				StringBuilder texts = new StringBuilder();

				foreach (DefTest tst in this)
				{
					texts.Append(tst.ToString());

					texts.Append(" ");
				}

				// TrimEnd drops the trailing separator; an empty collection gives an empty string.
				return texts.ToString().TrimEnd();
			}
			else
			{
				return definitionSyntax;
			}
		}

	}

	/// <summary>
	/// A single component of a three-part expanded formula to test an entry (in a survey)
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	[System.ServiceModel.XmlSerializerFormat]
	[System.Xml.Serialization.XmlType("DT")]
	[SerializableAttribute]
	public class DefTest : IComparable
	{

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// What type of test
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public DefTestTypes TestType { get; set; }

		/// <summary>
		/// Level Back - for size of increment overall
		/// </summary>
		protected int testOrderLevel { get; set; }

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Definition for Testing An Entry
		/// </summary>
		public DefTest()
		{
			// constructor deliberately left empty
		}

		/// <summary>
		/// Definition for Testing An Entry
		/// </summary>
		/// <param name="TypeNew"></param>
		public DefTest(DefTestTypes TypeNew)
		{
			// Only control and special types can be built here; entry types throw
			// ArgumentException and need an entry subclass.
			switch (TypeNew)
			{
				case DefTestTypes.ControlAnd:
				case DefTestTypes.ControlClose:
				case DefTestTypes.ControlNotClose:
				case DefTestTypes.ControlNotOpen:
				case DefTestTypes.ControlOpen:
				case DefTestTypes.ControlOr:
				case DefTestTypes.ControlSpecialFalse:
				case DefTestTypes.ControlSpecialReject:
				case DefTestTypes.ControlSpecialTrue:
					TestType = TypeNew;
					break;

				default:
					throw new System.ArgumentException(AllTexts.ERR_Program_Arg + " - DefTest 1");
			}
		}

		/// <summary>
		/// Clone ourselves 
		/// </summary>
		/// <returns></returns>
		public DefTest Clone()
		{
			// Compares the exact type name, so subclasses of DefTestEntry take the MemberwiseClone
			// path, a shallow copy.
			if (this.GetType().Name == "DefTestEntry")
			{
				return ((DefTestEntry)this).Clone();
			}
			else
			{
				return (DefTest)(this.MemberwiseClone());
			}
		}

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// Is this a "special" test - true,false,reject
		/// </summary>
		public bool TestIsSpecial
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.ControlSpecialFalse:
					case DefTestTypes.ControlSpecialReject:
					case DefTestTypes.ControlSpecialTrue:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is this an operator - &&,||
		/// </summary>
		public bool TestIsOperator
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.ControlAnd:
					case DefTestTypes.ControlOr:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is this an open bracket - (, n(
		/// </summary>
		public bool TestIsOpen
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.ControlNotOpen:
					case DefTestTypes.ControlOpen:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is this a close bracket - ), n)
		/// </summary>
		public bool TestIsClose
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.ControlNotClose:
					case DefTestTypes.ControlClose:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is this a reference to an entry (TestVR, TestVR_S, TestRsp, TestBof, etc.)
		/// </summary>
		public bool TestRefersToEntry
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.OneValue:
					case DefTestTypes.Range:
					case DefTestTypes.GreaterThan:
					case DefTestTypes.LessThan:
					case DefTestTypes.MultiCoded:
					case DefTestTypes.SingleCoded:
					case DefTestTypes.Empty:
					case DefTestTypes.NotValid:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is this a specific kind of entry reference (characters, blank, response count, all figures)
		/// </summary>
		public bool TestRefersToEntrySpecific
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.OneValue:
					case DefTestTypes.Range:
					case DefTestTypes.GreaterThan:
					case DefTestTypes.LessThan:
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Is this a reference to an entry to be compared to another entry (TestVR_S_VR)
		/// </summary>
		public bool TestRefersToEntryCompare
		{
			get
			{
				switch (TestType)
				{
					case DefTestTypes.CompareGreaterThan:
					case DefTestTypes.CompareEqualTo:
					case DefTestTypes.CompareLessThan:
						return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Get and Set Level Back
		/// </summary>
		public int OrderLevel
		{
			get { return testOrderLevel; }
			set { testOrderLevel = value; }
		}

		/*---------------------------------------------------------------------------------------------------*/

		/// <summary>
		/// How does this convert to descriptive Text
		/// </summary>
		/// <returns></returns>
		public virtual string ToText()
		{
			switch (TestType)
			{
				case DefTestTypes.ControlAnd:
					return AllTexts.CON_Filter_And;
				case DefTestTypes.ControlClose:
				case DefTestTypes.ControlNotClose:
					return AllTexts.CON_Filter_Close;
				case DefTestTypes.ControlNotOpen:
					return AllTexts.CON_Filter_Not + AllTexts.CON_Filter_Open;
				case DefTestTypes.ControlOpen:
					return AllTexts.CON_Filter_Open;
				case DefTestTypes.ControlOr:
					return AllTexts.CON_Filter_Or;
				case DefTestTypes.ControlSpecialFalse:
					return AllTexts.CON_Filter_False;
				case DefTestTypes.ControlSpecialReject:
					return AllTexts.CON_Filter_Reject;
				case DefTestTypes.ControlSpecialTrue:
					return AllTexts.CON_Filter_True;
				default:
					return AllTexts.CON_Definition_Faulty;
			}
		}

		/// <summary>
		/// Override to convert to a default QDD syntax
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			switch (TestType)
			{
				case DefTestTypes.ControlAnd:
					return ".";
				case DefTestTypes.ControlClose:
				case DefTestTypes.ControlNotClose:
					return ")";
				case DefTestTypes.ControlNotOpen:
					return "n(";
				case DefTestTypes.ControlOpen:
					return "(";
				case DefTestTypes.ControlOr:
					return "+";
				case DefTestTypes.ControlSpecialFalse:
					return "f";
				case DefTestTypes.ControlSpecialReject:
					return "r";
				case DefTestTypes.ControlSpecialTrue:
					return "t";
				default:
					// Entry tests supply their own text; any other unhandled type gives "???".
					DefTestEntry entry = this as DefTestEntry;
					if (entry != null)
					{
						return entry.ToString();
					}
					break;
			}

			return "???";
		}


		/// <summary>
		/// Convert to a default QDF syntax
		/// </summary>
		/// <returns></returns>
		public virtual string ToStringQDF()
		{
			switch (TestType)
			{
				case DefTestTypes.ControlAnd:
					return ".";
				case DefTestTypes.ControlClose:
				case DefTestTypes.ControlNotClose:
					return ")";
				case DefTestTypes.ControlNotOpen:
					return "n(";
				case DefTestTypes.ControlOpen:
					return "(";
				case DefTestTypes.ControlOr:
					return "+";
				case DefTestTypes.ControlSpecialFalse:
					return "f";
				case DefTestTypes.ControlSpecialReject:
					return "r";
				case DefTestTypes.ControlSpecialTrue:
					return "t";
				default:
					break;
			}

			// Any type not handled above must be a DefTestEntry, otherwise this cast throws.
			return ((DefTestEntry)this).ToStringQDF();
		}

		/// <summary>
		/// Compare - nessecary to sort 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public Int32 CompareTo(Object obj)
		{
			// obj must be a DefTest; List.Sort in TidyMergeRanges relies on this ordering.
			return DoCompare(this, (DefTest)obj);
		}

		/// <summary>
		/// Perform the Definition Test comparison
		/// </summary>
		/// <param name="thisTest"></param>
		/// <param name="thatTest"></param>
		/// <returns></returns>
		public static int DoCompare(DefTest thisTest, DefTest thatTest)
		{
			int result;

			// Entry and compare tests sort before controls and specials, because false orders
			// before true; controls then order among themselves by type.
			result = (!thisTest.TestRefersToEntry && ! thisTest.TestRefersToEntryCompare).CompareTo(!thatTest.TestRefersToEntry && ! thatTest.TestRefersToEntryCompare);
			if (result != 0)
			{
				return result;
			}

			if (! thisTest.TestRefersToEntry && ! thisTest.TestRefersToEntryCompare)
			{
				return thisTest.TestType.CompareTo(thatTest.TestType);
			}

			// From here both tests must be DefTestEntry; they order by LastBase1, then compare
			// tests before plain ones, then specific before non-specific.
			result = ((DefTestEntry)thisTest).LastBase1.CompareTo(((DefTestEntry)thatTest).LastBase1);
			if (result != 0)
			{
				return result;
			}

			result = (!thisTest.TestRefersToEntryCompare).CompareTo(!thatTest.TestRefersToEntryCompare);
			if (result != 0)
			{
				return result;
			}

			result = (!thisTest.TestRefersToEntrySpecific).CompareTo(!thatTest.TestRefersToEntrySpecific);
			if (result != 0)
			{
				return result;
			}

			// If they are both "Entry Compare" Classes then check the comparison 
			if (thisTest.TestRefersToEntryCompare && thatTest.TestRefersToEntryCompare)
			{
				result = ((DefTestValueCompare)thisTest).CompareLastBase1.CompareTo(((DefTestValueCompare)thatTest).CompareLastBase1);
				if (result != 0)
				{
					return result;
				}
			}

			if (!thisTest.TestRefersToEntrySpecific)
			{
				result = ((DefTestEntry)thisTest).TestIsNegative.CompareTo(((DefTestEntry)thatTest).TestIsNegative);
				if (result != 0)
				{
					return result;
				}

				return thisTest.TestType.CompareTo(thatTest.TestType);
			}

			// Specific tests of different classes order by class name, so only same-class tests
			// reach the value checks below.
			result = thisTest.GetType().Name.CompareTo(thatTest.GetType().Name);
			if (result != 0)
			{
				return result;
			}

			if (thisTest.GetType().Name == "DefTestValue")
			{
				// Integer tests come before non-integer ones, then order by low and then high
				// bound.
				result = (!((DefTestValue)thisTest).IntegerTest).CompareTo(!((DefTestValue)thatTest).IntegerTest);
				if (result != 0)
				{
					return result;
				}

				if (((DefTestValue)thisTest).IntegerTest)
				{
					result = ((DefTestValue)thisTest).TestValue.CompareTo(((DefTestValue)thatTest).TestValue);
					if (result != 0)
					{
						return result;
					}

					result = ((DefTestValue)thisTest).TestValueHigh.CompareTo(((DefTestValue)thatTest).TestValueHigh);
					if (result != 0)
					{
						return result;
					}
				}
				else
				{
					result = ((DefTestValue)thisTest).TestValueFloat.CompareTo(((DefTestValue)thatTest).TestValueFloat);
					if (result != 0)
					{
						return result;
					}

					result = ((DefTestValue)thisTest).TestValueHighFloat.CompareTo(((DefTestValue)thatTest).TestValueHighFloat);
					if (result != 0)
					{
						return result;
					}
				}
			}

			if (thisTest.GetType().Name == "DefTestCharacter")
			{
				result = ((DefTestCharacter)thisTest).TestString.CompareTo(((DefTestCharacter)thatTest).TestString);
				if (result != 0)
				{
					return result;
				}
			}

			// Negative tests order after positive ones, then by type.
			result = ((DefTestEntry)thisTest).TestIsNegative.CompareTo(((DefTestEntry)thatTest).TestIsNegative);
			if (result != 0)
			{
				return result;
			}

			return thisTest.TestType.CompareTo(thatTest.TestType);
		}

	}
}
