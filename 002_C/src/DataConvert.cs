/*
 * Converts response values between their stored forms and display text. Multi-response answers are
 * stored as integers joined by single spaces: PutMultiToData writes that form and
 * GetMultiIntFromDataQuick reads it back. GetMultiIntFromData and GetMultiFromData parse looser
 * input with several separators. GetMultiFromData keeps a validity flag for each part, which
 * ResponseNumberValidCollection.ConvertForInput then reduces to an array of the valid numbers.
 * ObjValueToString picks display text by the entry's type and answer type, and returns marker
 * strings when a value does not fit. The Used helpers blank or clear positions in record buffers
 * and skip indexes past the end.
 */
namespace VeldaTro.Britenix.Portable.Library {
	using System;
	using System.Collections.ObjectModel;
	using System.Text;

	#region ResponseNumberValidCollection, ResponseNumberValid

	public class ResponseNumberValidCollection : Collection<ResponseNumberValid> {
		/// <summary>
		/// Returns the valid numbers in collection order, or null when none are valid, so callers
		/// test for null rather than an empty array. For example, Valid 3, Faulty 0, Valid 7 gives
		/// {3, 7}.
		/// </summary>
		public int[] ConvertForInput() {
			if (Count == 0) {
				return null;
			}

			if (Count == 1) {
				if (this[0].ResponseValid == ResponseValids.Valid) {
					return new int[] { this[0].Number };
				}
				return null;
			}

			// The first pass counts the valid entries so the result array can be sized exactly
			// before the second pass fills it.
			int alValid = 0;
			foreach (ResponseNumberValid rnvLoop in this) {
				if (rnvLoop.ResponseValid == ResponseValids.Valid) {
					alValid++;
				}
			}
			if (alValid > 0) {
				int[] iiaRet = new int[alValid];
				int validIndex = 0;
				foreach (ResponseNumberValid rnvLoop in this) {
					if (rnvLoop.ResponseValid == ResponseValids.Valid) {
						iiaRet[validIndex++] = rnvLoop.Number;
					}
				}
				return iiaRet;
			}

			return null;
		}
	}

	public class ResponseNumberValid {
		private ResponseValids valid;
		private readonly int number;

		public ResponseNumberValid(ResponseValids validNew, int numberNew) {
			number = numberNew;
			valid = validNew;
		}

		#region Properties

		public int Number {
			get {
				return number;
			}
		}

		public ResponseValids ResponseValid {
			get {
				return valid;
			}
			set {
				valid = value;
			}
		}
		#endregion
	}
	#endregion

	public class DataConvert {
		private static readonly char[] multiSplit = new char[] { ' ', ',', '.', ':', ';' };
		private static readonly char[] multiSplitQuick = new char[] { ' ' };

		/// <summary>
		/// Zeroes Width elements starting at Index, stopping at the array end, so a field that runs
		/// past the record is only partly cleared.
		/// </summary>
		public static void UsedField(short[] binaryRecordRef, int Index, int Width) {
			for (Int32 i = 0; i < Width; i++) {
				if (Index + i >= binaryRecordRef.Length) {
					break;
				}

				binaryRecordRef[Index + i] = 0;
			}
		}

		public static void UsedCode(short[] binaryRecordRef, int Index, char Code) {
			if (Index < binaryRecordRef.Length) {
				// Clears, in the element at Index, every bit set in the mask
				// RawDataConvert.CharToBinaryColumn returns for Code. All other bits stay as they
				// were.
				binaryRecordRef[Index] = (Int16)(binaryRecordRef[Index] & (short)~RawDataConvert.CharToBinaryColumn(Code));
			}
		}

		public static void UsedField(char[] recordRef, int Index, int Width) {
			for (Int32 i = 0; i < Width; i++) {
				if (Index + i >= recordRef.Length) {
					break;
				}

				recordRef[Index + i] = ' ';
			}
		}

		public static void UsedLocation(char[] recordRef, int Index) {
			if (Index < recordRef.Length) {
				recordRef[Index] = ' ';
			}
		}

		/// <summary>For display only. May be even more strict for multi question trailing separator.
		/// </summary>
		public static string DataValueToString(InputEntryValue iev, Entry entry) {
			// Passes MultiAsString false because the input value holds a Multi answer as an Int32
			// array, not as stored text.
			return ObjValueToString(iev.ObjectValue, entry, false, false);
		}

		/// <summary>This is the main routine, which accepts a value from inputDataRaw, and converts it
		/// to what is to be displayed.
		/// </summary>
		public static string DataValueToString(Object CellValue, Entry entry) {
			if (CellValue == null) {
				return ObjValueToString(null, entry, true, false);
			} else {
				return ObjValueToString(CellValue, entry, true, false);
			}
		}

		/// <summary>
		/// Any failed cast in the branches below, such as a Single value that is not a boxed Int32,
		/// lands in the catch and yields "???". A question or variable with an unhandled answer
		/// type yields "". A non-question entry that is not a Filter yields "??".
		/// </summary>
		public static string ObjValueToString(Object ObjectValue, Entry entry, bool MultiAsString, bool MultiAsNewlines) {
			try {
				if (ObjectValue == null) {
					return EmptyObjToString(entry);
				} else {

					if (entry.IsQuestionOrVariable) {

						QueVarEntry QueVar = (QueVarEntry)entry;

						if (entry.AnswerType == AnswerType.Single) { // Int32
							return QueVar.GetResponseText((Int32)ObjectValue);

						} else
							if (entry.AnswerType == AnswerType.Multi) {
								Int32[] iaRes = null;
								if (MultiAsString) {
									// Stored text is parsed with the quick parser, so text that is
									// not cleanly space-separated shows as an empty cell.
									iaRes = GetMultiIntFromDataQuick((String)ObjectValue);
								} else {
									iaRes = (Int32[])ObjectValue;
								}

								StringBuilder CellText = new StringBuilder();
								if (iaRes != null) {
									foreach (Int32 iLoop in iaRes) {
										if (CellText.Length > 0) {
											if (MultiAsNewlines) {
												CellText.Append(Environment.NewLine);
											} else {
												CellText.Append(" + ");
											}
										}
										CellText.Append(QueVar.GetResponseText(iLoop));
									}
								}
								return CellText.ToString();

							} else
								if (entry.AnswerType == AnswerType.Integer) {
									// Integer values must be boxed Int64, not Int32, or the
									// unboxing cast throws.
									return ((Int64)ObjectValue).ToString();

								} else
									if (entry.AnswerType == AnswerType.Float) {
										return ((Double)ObjectValue).ToString(QueVar.FormatForDisplay);

									} else
										if ((entry.AnswerType == AnswerType.Character) || (entry.AnswerType == AnswerType.Verbatim)) {
											return (String)ObjectValue;

										} else
											if (entry.AnswerType == AnswerType.Date) {
												// "D" and "T" are the long-date and long-time
												// patterns of the current culture.
												return ((DateTime)ObjectValue).ToString("D");

											} else
												if (entry.AnswerType == AnswerType.Time) {
													return ((DateTime)ObjectValue).ToString("T");

												}
						return "";
					} else {
						if (entry.EntryType == EntryTypes.Filter) {
							if ((Boolean)ObjectValue) {
								return AllTexts.INF_Logic_True;
							} else {
								return AllTexts.INF_Logic_False;
							}
						}
					}



					// Fallthrough erroneous

					return "??";
				}
			} catch {
				return "???";
			}
		}

		/// <summary>Returns appropriate symbolic name of empty value for the entry.
		/// </summary>
		public static string EmptyObjToString(Entry entry) {
			if (entry.EntryType == EntryTypes.Filter) {
				return AllTexts.INF_Logic_False;
			}

			if (entry.HasResponseAsValue) {
				return AllTexts.INF_Value_Undefined;
			}

			if (entry.HasResponseFromList) {
				return AllTexts.INF_Value_Empty;
			}

			return "";
		}

		/// <summary>
		/// Splits only on single spaces and parses every part. Any part that fails, including the
		/// empty part between two adjacent spaces, makes the whole result an empty array. For
		/// example, "3 5" gives {3, 5}, but "3  5" gives an empty array.
		/// </summary>
		public static Int32[] GetMultiIntFromDataQuick(String MultiAsString) {
			try {
				if (MultiAsString == null || MultiAsString == "") {
					return new Int32[0];
				}

				String[] saRow = MultiAsString.Split(multiSplitQuick);
				Int32[] iaRet = new Int32[saRow.Length];
				int i = 0;
				foreach (string sLoop in saRow) {
					iaRet[i++] = Int32.Parse(sLoop);
				}
				return iaRet;

			} catch {
				return new Int32[0];
			}
		}

		public static Int32[] GetMultiIntFromData(String MultiAsString, out bool FaultyMulti) {
			FaultyMulti = false;
			try {
				if (String.IsNullOrWhiteSpace(MultiAsString)) {
					return new Int32[0];
				}

				// Empty or whitespace parts are skipped without flagging a fault. Parts that do
				// not parse set FaultyMulti, and the valid values are compacted. For example, "1,
				// x,4" splits into "1", "", "x", "4" and returns {1, 4} with FaultyMulti true.
				String[] saRow = MultiAsString.Trim().Split(multiSplit);
				int partCount = saRow.Length;
				if (partCount == 0) {
					return new Int32[0];
				}
				Int32[] iaRet = new Int32[partCount];
				int i = 0;
				foreach (string sLoop in saRow) {
					if (!String.IsNullOrWhiteSpace(sLoop)) {
						if (Int32.TryParse(sLoop, out int iVal) && iVal >= Int32.MinValue && iVal <= Int32.MaxValue) {
							iaRet[i++] = iVal;

						} else {
							FaultyMulti = true;
						}

					}
				}
				if (i == partCount) {
					return iaRet;
				}

				if (i == 0) {
					return new Int32[0];
				}

				Int32[] iaRet2 = new Int32[i];
				Array.Copy(iaRet, iaRet2, i);
				return iaRet2;

			} catch {
				FaultyMulti = true;
				return new Int32[0];
			}
		}

		public static ResponseNumberValidCollection GetMultiFromData(String MultiAsString) {
			ResponseNumberValidCollection rnvcRet = new ResponseNumberValidCollection();
			try {
				// The input is not trimmed, and empty parts are not skipped, so "1, 2" produces
				// Valid 1, Faulty 0, Valid 2. A null input throws inside the try and gives one
				// Faulty entry.
				String[] saRow = MultiAsString.Split(multiSplit);
				foreach (string sLoop in saRow) {
					if (Int32.TryParse(sLoop, out int iVal) && iVal >= Int32.MinValue && iVal <= Int32.MaxValue) {
						ResponseNumberValid rnv = new ResponseNumberValid(ResponseValids.Valid, iVal);
						rnvcRet.Add(rnv);
					} else {
						ResponseNumberValid rnv = new ResponseNumberValid(ResponseValids.Faulty, 0);
						rnvcRet.Add(rnv);
					}
				}

			} catch {
				ResponseNumberValid rnv = new ResponseNumberValid(ResponseValids.Faulty, 0);
				rnvcRet.Add(rnv);
			}
			return rnvcRet;
		}

		/// <summary>
		/// Writes only the valid numbers, joined by single spaces, which is the form
		/// GetMultiIntFromDataQuick reads back. A lone faulty entry gives "".
		/// </summary>
		public static string PutMultiToData(ResponseNumberValidCollection rnvc) {
			if (rnvc == null || rnvc.Count == 0) {
				return "";
			}

			if (rnvc.Count == 1) {
				if (rnvc[0].ResponseValid == ResponseValids.Valid) {
					return rnvc[0].Number.ToString();
				} else {
					return "";
				}
			}

			StringBuilder sbRet = new StringBuilder();

			foreach (ResponseNumberValid rnvLoop in rnvc) {
				if (rnvLoop.ResponseValid == ResponseValids.Valid) {
					if (sbRet.Length > 0) {
						sbRet.Append(" ");
					}

					sbRet.Append(rnvLoop.Number.ToString());
				}
			}
			return sbRet.ToString();
		}

		/// <summary>
		/// Produces the same space-joined form as the collection overload. For example, {2, 9, 4}
		/// gives "2 9 4".
		/// </summary>
		public static string PutMultiToData(Int32[] responseArray) {
			if (responseArray == null || responseArray.Length == 0) {
				return "";
			}

			if (responseArray.Length == 1) {
				return responseArray[0].ToString();
			}

			if (responseArray.Length == 2) {
				return responseArray[0].ToString() + " " + responseArray[1].ToString();
			}

			StringBuilder sbRet = new StringBuilder();

			foreach (Int32 iLoop in responseArray) {
				if (sbRet.Length > 0) {
					sbRet.Append(" ");
				}

				sbRet.Append(iLoop.ToString());
			}
			return sbRet.ToString();
		}
	}
}
