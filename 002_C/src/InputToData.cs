/*
 * Copies the current input values of one record into its data row, one column per project entry.
 * ColumnsInData maps each entry index to a column, and a negative value skips that entry. Multi
 * answers are turned into space-separated text through DataConvert.PutMultiToData, and a null
 * question or variable value becomes DBNull. Logged item types become column errors, and any
 * column error marks the whole row as faulty. Exceptions are written to dlLogConvert rather than
 * thrown.
 */
namespace VeldaTro.Britenix.Portable.Library {
	using System;

	public class InputToData {
		#region InputRecordToInfoDataRow

		public static void InputRecordToInfoDataRow(ProjectDetailsPortable Pdp, Int32[] ColumnsInData, InputRecordInfo iri, DataLog dlLogConvert) {

			try {
				// Errors are cleared first so that the error state checked after EndEdit reflects
				// only this conversion.
				iri.DrSource.ClearErrors();
				iri.DrSource.BeginEdit();
				// ColumnsInData must have at least Pdp.Entries.Count elements. IeiDataValues is
				// indexed by the mapped column, not by the entry index.
				for (int iLoop = 0; iLoop < Pdp.Entries.Count; iLoop++) {
					if (ColumnsInData[iLoop] < 0) {
						continue;
					}

					Int32 iCol = ColumnsInData[iLoop];
					Entry entryColumn = Pdp.Entries[iLoop];
					try {

						switch (entryColumn.EntryType) {
							case EntryTypes.Filter:
								// Filter values are written unchanged, with no null-to-DBNull
								// conversion.
								iri.DrSource[iCol] = iri.IeiDataValues[iCol].ievCurrent.ObjectValue;
								break;

							case EntryTypes.Question:
								if (iri.IeiDataValues[iCol].ievCurrent.ObjectValue == null) {
									iri.DrSource[iCol] = DBNull.Value;

								} else {
									switch (entryColumn.AnswerType) {
										case AnswerType.Single:
											iri.DrSource[iCol] = iri.IeiDataValues[iCol].ievCurrent.ObjectValue; // Int32
											break;
										case AnswerType.Multi:
											iri.DrSource[iCol] = DataConvert.PutMultiToData((Int32[])iri.IeiDataValues[iCol].ievCurrent.ObjectValue); // String
											break;
										case AnswerType.Integer:
										case AnswerType.Float:
										case AnswerType.Character:
										case AnswerType.Date:
										case AnswerType.Time:
										case AnswerType.Verbatim:
											iri.DrSource[iCol] = iri.IeiDataValues[iCol].ievCurrent.ObjectValue; // Int64; Double; String; DateTime; DateTime
											break;
									}
								}
								break;

							case EntryTypes.Variable:
								if (iri.IeiDataValues[iCol].ievCurrent.ObjectValue == null) {
									iri.DrSource[iCol] = DBNull.Value;

								} else {
									switch (entryColumn.AnswerType) {
										case AnswerType.Single:
											iri.DrSource[iCol] = iri.IeiDataValues[iCol].ievCurrent.ObjectValue; // Int32
											break;
										case AnswerType.Multi:
											iri.DrSource[iCol] = DataConvert.PutMultiToData((Int32[])iri.IeiDataValues[iCol].ievCurrent.ObjectValue); // String
											break;
										case AnswerType.Integer:
										case AnswerType.Float:
										case AnswerType.Character:
										case AnswerType.Date:
										case AnswerType.Time:
										case AnswerType.Verbatim:
											iri.DrSource[iCol] = iri.IeiDataValues[iCol].ievCurrent.ObjectValue; // Int64; Double; String; DateTime; DateTime
											break;
									}
								}
								break;
						}

						// The column error is set even when the value itself was written without
						// trouble.
						if (iri.IeiDataValues[iCol].dlit != DataLogItemTypes.None) {
							iri.DrSource.SetColumnError(iCol, DataLogItem.GetRealError(iri.IeiDataValues[iCol].dlit));
						}

					} catch (Exception e) {
						// A failure on one column is logged with its entry, and the loop moves on
						// to the remaining columns.
						dlLogConvert.AddItem(DataLogItemTypes.ErrorRawException, (RawSerialDetail)null, entryColumn, "InputRecordToInfoDataRow", e);
					}
				}
				iri.DrSource.EndEdit();
				// HasErrors is true when any column error was set, including errors left from the
				// per-column handling above.
				if (iri.DrSource.HasErrors) {
					iri.DrSource.RowError = AllTexts.ERR_Data_RowFaulty;
				}

			} catch (Exception e) {
				dlLogConvert.AddItem(DataLogItemTypes.ErrorRawException, (RawSerialDetail)null, (Entry)null, "InputRecordToInfoDataRow", e);
			}
		}
		#endregion
	}
}
