/*
 * Writes rows of a DataTable out as raw position-based records through a RawDataDetails object,
 * either as text built in a StringBuilder or as a short array when the layout is binary.
 * OutputRawData picks rows by the flag in column 3, hands each one to OutputRawSerial, and notes
 * in ArrayPositions where each row's first line landed. OutputRawSerial walks rddOut.Pdp.Entries
 * alongside ColumnsInData and sends each filter, question and variable cell to the matching
 * OutputRawFilter, OutputRawQuestion or OutputRawVariable overload, which writes the value at the
 * entry's 1-based location. It then stamps the identifier from column 1 and writes the record as
 * one line, or as one line per card. Exceptions are logged to rddOut.DataLogCurrent, which
 * OutputRawData sets before any row is written; DataRowToManagedLine builds the same text record
 * for a single row and returns it instead of writing it.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Only static methods and no fields; the only shared state is what the RawDataDetails argument
    /// carries: its layout in Pdp, its output files and its current log.
    /// </summary>
    public class OutputRaw
    {
        /// <summary>
        /// Returns how many rows passed the selection test and were handed to OutputRawSerial; the
        /// result of OutputRawSerial is ignored, so a row whose write failed is still counted.
        /// ArrayPositions is optional, and slots past its end are skipped without error. Example: 3
        /// selected rows and an array of length 5 fill slots 0 to 2 with first-line positions, slot
        /// 3 with the end of the stream, and leave slot 4 untouched.
        /// </summary>
        public static long OutputRawData(DataTable dt, int[] ColumnsInData, DataSelected dsSelected,
                                         RawDataDetails rddOut, DataLog dlLog, long[] ArrayPositions)
        {
            long iret = 0;
            // Must come before the loop, because every writer below reports its exceptions through
            // rddOut.DataLogCurrent.
            rddOut.DataLogCurrent = dlLog;
            foreach (DataRow datarow in dt.Rows)
            {
                // Column 3 is read as an int flag: ColumnSelectedOnly keeps rows where it is
                // nonzero, NotColumnSelectedOnly keeps rows where it is zero, and any other
                // DataSelected value keeps every row.
                if (dsSelected == DataSelected.ColumnSelectedOnly)
                {
                    if (GetCell.GetIntFromDR(datarow[3]) == 0)
                        continue;
                }
                else if (dsSelected == DataSelected.NotColumnSelectedOnly)
                {
                    if (GetCell.GetIntFromDR(datarow[3]) != 0)
                        continue;
                }
                // Stays -1 when the row produced no line, for example when every card is optional
                // and empty, or when an exception stopped the row before its first line; that -1
                // is then stored in the slot.
                long iPositionRecordPut;
                OutputRawSerial(rddOut, datarow, ColumnsInData, out iPositionRecordPut);
                // iret is both the running count and the index of the next free slot, so slot i
                // always belongs to the i-th selected row.
                if (ArrayPositions != null && (ArrayPositions.Length > iret)) 
                {
                    ArrayPositions[iret] = iPositionRecordPut;
                }
                iret++;
            }
            // put the value at the end for multiple platform purposes
            if (ArrayPositions != null && (ArrayPositions.Length > iret))
            {
                // Only the first raw file's stream is used. Seeking to its end leaves the stream
                // positioned there, and the extra slot after the last row receives the offset
                // where a following record would start.
                RawFileDetails rfdOut = rddOut.FirstRawFile();
                rfdOut.StreamRawData.Seek(0, System.IO.SeekOrigin.End);
                ArrayPositions[iret] = rfdOut.StreamRawData.Position;
            }
            return iret;
        }

        /// <summary>
        /// Builds one record from datarow and writes it through rddOut.RawDataPutLine.
        /// PositionRecordPut receives the position of the first line written, or -1 if none was
        /// written. Returns false only when RawDataPutLine reports failure. An exception is logged
        /// and still returns true, leaving any lines already written in place.
        /// </summary>
        static bool OutputRawSerial(RawDataDetails rddOut, DataRow datarow,
                                      int[] ColumnsInData, out long PositionRecordPut)
        {
            PositionRecordPut = -1;
            try
            {
                if (rddOut.IsBinary)
                {
                    short[] BinaryRecord;
                    // MakeRawRecord provides the short buffer that the entry writers fill in
                    // place; this buffer must reach every location and card offset used below.
                    rddOut.MakeRawRecord(out BinaryRecord);
                    // ColumnsInData runs parallel to Pdp.Entries: element iLoop gives the
                    // DataTable column for entry iLoop, and a negative value means the entry has
                    // no column. The array must be at least as long as Entries.
                    for (int iLoop = 0; iLoop < rddOut.Pdp.Entries.Count; iLoop++)
                    {
                        int iColumnOnly = ColumnsInData[iLoop];
                        if (iColumnOnly < 0)
                            continue;
                        Entry ed = rddOut.Pdp.Entries[iLoop];
                        switch (ed.EntryType)
                        {
                            // A filter is written even when its cell is DBNull, as 0, provided
                            // StoreInData is set. A question with a DBNull cell is skipped, so its
                            // positions keep whatever MakeRawRecord put there.
                            case EntryTypes.Filter:
                                FilterEntry fe = (FilterEntry)ed;
                                if (!fe.StoreInData)
                                    continue;
                                OutputRawFilter(rddOut, fe, datarow[iColumnOnly], BinaryRecord);
                                break;
                            case EntryTypes.Question:
                                QuestionEntry qe = (QuestionEntry)ed;
                                if (datarow[iColumnOnly] == System.DBNull.Value)
                                    continue;
                                OutputRawQuestion(rddOut, qe, datarow[iColumnOnly], BinaryRecord);
                                break;
                            case EntryTypes.Variable:
                                VariableEntry ve = (VariableEntry)ed;
                                if (!ve.StoreInData || datarow[iColumnOnly] == System.DBNull.Value)
                                    continue;
                                OutputRawVariable(rddOut, ve, datarow[iColumnOnly], BinaryRecord);
                                break;
                        }
                    }
                    // Identifiers are stamped after all entries, so they overwrite any entry
                    // positions they overlap. Column 1 must hold a boxed long; any other type
                    // throws here, and the row is logged with no line written.
                    rddOut.IdentifiersToRawRecord((long)datarow[1], rddOut.Pdp, BinaryRecord);
                    // In card format the buffer holds several cards. Each card is a slice of
                    // RecordLength starting at CardNumberValue * DigitsForCardDivisor; for
                    // example, card 2 with a divisor of 80 and a length of 80 covers indices 160
                    // to 239.
                    if (rddOut.Pdp.CardDataFormat)
                    {
                        int miLength = rddOut.Pdp.RecordLength;
                        foreach (CardNumber cnOut in rddOut.Pdp.CardNumberCollection)
                        {
                            int miOffset = cnOut.CardNumberValue * rddOut.Pdp.DigitsForCardDivisor;
                            int miRealLength = 0;
                            if (rddOut.FixedLength)
                                miRealLength = miLength;
                            else
                            {
                                // Variable-length output drops trailing zero shorts by scanning
                                // back from the card's end to the last nonzero value. A card that
                                // is all zeros gets a length of 0.
                                for (int iLoop = (miLength-1); iLoop >= 0; iLoop--)
                                {
                                    if (BinaryRecord[miOffset + iLoop] != 0)
                                    {
                                        miRealLength = iLoop + 1;
                                        break;
                                    }
                                }
                            }
                            short[] shortRecord = new short[miRealLength];
                            if (miRealLength > 0)
                                Array.Copy(BinaryRecord, miOffset, shortRecord, 0, miRealLength);
                            // An optional card that trims to nothing is not written; any other
                            // card is written even when empty. Only the first line written sets
                            // PositionRecordPut, so the row's position is where its first card
                            // began.
                            if ((cnOut.CardType != CardTypes.Optional) || (miRealLength > 0))
                            {
                                long PositionRet;
                                if (!rddOut.RawDataPutLine(shortRecord, out PositionRet))
                                    return false;
                                if (PositionRecordPut < 0)
                                    PositionRecordPut = PositionRet;
                            }
                        }
                    }
                    else
                    {
                        // Without cards the whole buffer is one record, trimmed the same way. For
                        // example, [5,3,0,0] gives length 2, and an all-zero buffer is still
                        // written as a zero-length record.
                        int miLength = 0;
                        if (rddOut.FixedLength)
                            miLength = BinaryRecord.Length;
                        else
                        {
                            for (int iLoop = (BinaryRecord.Length - 1); iLoop >= 0; iLoop--)
                            {
                                if (BinaryRecord[iLoop] != 0)
                                {
                                    miLength = iLoop + 1;
                                    break;
                                }
                            }
                        }
                        short[] shortRecord = new short[miLength];
                        if (miLength > 0)
                            Array.Copy(BinaryRecord, shortRecord, miLength);
                        long PositionRet;
                        if (!rddOut.RawDataPutLine(shortRecord, out PositionRet))
                            return false;
                        if (PositionRecordPut < 0)
                            PositionRecordPut = PositionRet;
                    }
                }
                else
                {
                    StringBuilder sbRecord;
                    // The text branch follows the same steps as the binary one, with a
                    // StringBuilder buffer and whitespace trimming instead of zero trimming.
                    rddOut.MakeRawRecord(out sbRecord);
                    for (int iLoop = 0; iLoop < rddOut.Pdp.Entries.Count; iLoop++)
                    {
                        int iColumnOnly = ColumnsInData[iLoop];
                        if (iColumnOnly < 0)
                            continue;
                        Entry ed = rddOut.Pdp.Entries[iLoop];
                        switch (ed.EntryType)
                        {
                            case EntryTypes.Filter:
                                FilterEntry fe = (FilterEntry)ed;
                                if (!fe.StoreInData)
                                    continue;
                                OutputRawFilter(rddOut, fe, datarow[iColumnOnly], sbRecord);
                                break;
                            case EntryTypes.Question:
                                // Unlike the binary branch, an entry that is not actually a
                                // QuestionEntry is skipped here instead of being cast directly.
                                QuestionEntry qe = ed as QuestionEntry;
                                if (qe == null)
                                    continue;
                                if (datarow[iColumnOnly] != DBNull.Value)
                                    OutputRawQuestion(rddOut, qe, datarow[iColumnOnly], sbRecord);
                                else
                                {
                                    // For a DBNull question, a 0 is written across its field only
                                    // when FromMultiSingle is positive, the answer type is Single,
                                    // and the response list holds exactly one response. Otherwise
                                    // the field keeps what MakeRawRecord put there.
                                    if (qe.FromMultiSingle <= 0 || qe.AnswerType != AnswerType.Single || !qe.HasOnePlusResponses || qe.ResponseList.Count != 1)
                                        continue;
                                    /* This needs to be specific to this question */
                                    RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, 0);
                                }
                                break;
                            case EntryTypes.Variable:
                                VariableEntry ve = ed as VariableEntry;
                                if (ve == null)
                                    continue;
                                if (!ve.StoreInData)
                                    continue;
                                if (datarow[iColumnOnly] != System.DBNull.Value)
                                    OutputRawVariable(rddOut, ve, datarow[iColumnOnly], sbRecord);
                                else
                                {
                                    // Same zero rule as questions, except that the response count
                                    // is not limited to one.
                                    if (ve.FromMultiSingle <= 0 || ve.AnswerType != AnswerType.Single || !ve.HasOnePlusResponses)
                                        continue;
                                    /* This needs to be specific to this variable */
                                    RawDataConvert.PutValueToSB(sbRecord, ve.DataLocation - 1, ve.DataWidth, 0);
                                }
                                break;
                        }
                    }
                    rddOut.IdentifiersToRawRecord((long)datarow[1], rddOut.Pdp, sbRecord);
                    if (rddOut.Pdp.CardDataFormat)
                    {
                        // ToString(offset, length) throws when the slice runs past the buffer;
                        // that exception is caught below and stops the row. TrimEnd removes
                        // trailing whitespace, so a card made only of spaces counts as empty, and
                        // if it is optional it is skipped.
                        int miLength = rddOut.Pdp.RecordLength;
                        foreach (CardNumber cnOut in rddOut.Pdp.CardNumberCollection)
                        {
                            int miOffset = cnOut.CardNumberValue * rddOut.Pdp.DigitsForCardDivisor;
                            string strRecord = sbRecord.ToString(miOffset, miLength);
                            if (!rddOut.FixedLength)
                                strRecord = strRecord.TrimEnd();
                            if ((cnOut.CardType != CardTypes.Optional) || (strRecord.Length > 0))
                            {
                                long PositionRet;
                                if (!rddOut.RawDataPutLine(strRecord, out PositionRet))
                                    return false;
                                if (PositionRecordPut < 0)
                                    PositionRecordPut = PositionRet;
                            }
                        }
                    }
                    else
                    {
                        // The whole buffer becomes one line; when not fixed length, trailing
                        // whitespace is trimmed, and an all-blank record is still written as an
                        // empty line.
                        string strRecord = sbRecord.ToString();
                        if (!rddOut.FixedLength)
                            strRecord = strRecord.TrimEnd();
                        long PositionRet;
                        if (!rddOut.RawDataPutLine(strRecord, out PositionRet))
                            return false;
                        if (PositionRecordPut < 0)
                            PositionRecordPut = PositionRet;
                    }
                }
            }
            catch(Exception e)
            {
                // The serial and entry arguments are null, so the log entry carries only the
                // exception; the method then falls through to return true.
                rddOut.DataLogCurrent.AddItem(DataLogItemTypes.ErrorRawWrite, (RawSerialDetail)null, (Entry)null, e);
            }
            return true;
        }
        /// <summary>
        /// Writes 1 when the cell is a true bool, and 0 when it is DBNull or false, into a
        /// one-character field. DataLocation is 1-based, hence the -1. This method has no try
        /// block, so a non-bool cell throws up to OutputRawSerial and abandons the whole record.
        /// </summary>
        static void OutputRawFilter(RawDataDetails rddOut, FilterEntry fe, object filterValue, StringBuilder sbRecord)
        {
            int iValue = 0;
            if((filterValue != System.DBNull.Value) && ((bool)filterValue))
                iValue = 1;
            RawDataConvert.PutValueToSB(sbRecord, fe.DataLocation-1, 1, (long)iValue);
        }
        /// <summary>
        /// Writes one question's cell into the text record according to AnswerType; answer types
        /// not handled below write nothing. Its own catch logs an exception, so a bad cell loses
        /// only this entry and the record is still written.
        /// </summary>
        static void OutputRawQuestion(RawDataDetails rddOut, QuestionEntry qe, object questionValue, StringBuilder sbRecord)
        {
            try
            {
                switch (qe.AnswerType)
                {
                    case AnswerType.Single:
                        {
                            // The cell is converted with GetCell.GetIntFromDR here; the binary
                            // overload casts directly to int. Only responses that need a data
                            // location and whose number equals the value are written, and if none
                            // match, nothing is written.
                            int isingle = GetCell.GetIntFromDR(questionValue);
                            if (qe.HasOnePlusResponses)
                            {
                                foreach (QuestionResponse qr in qe.ResponseList.Cast<QuestionResponse>())
                                {
                                    if (!qr.NeedsDataLocation)
                                        continue;
                                    if (qr.ResponseNumber != isingle)
                                        continue;
                                    // With IndividualLocations, the matching response's own code
                                    // character goes at that response's location. Otherwise the
                                    // response number is written as a number in the question's
                                    // shared field.
                                    if (qe.IndividualLocations)
                                        RawDataConvert.PutCodeToSB(sbRecord, qr.DataLocationGet(qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                    else
                                        RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, isingle);
                                }
                            }
                        }
                        break;
                    case AnswerType.Multi:
                        {
                            // A multi cell is a string that DataConvert.GetMultiFromData turns
                            // into the collection of chosen response numbers.
                            ResponseNumberValidCollection rnvc = DataConvert.GetMultiFromData((string)questionValue);
                            if (qe.HasOnePlusResponses)
                            {
                                int iDataLocation = qe.DataLocation - 1;
                                // Zero-fill is done only in this text overload; the binary one has
                                // no such step. With IndividualLocations, '0' goes at each
                                // response's location. Otherwise zeros fill DataRepeats slots of
                                // DataWidth; for example, location 10, width 2 and 3 repeats zero
                                // indices 9, 11 and 13.
                                if (rddOut.Pdp.ZeroFillResponses)
                                {
                                    if (qe.IndividualLocations)
                                    {
                                        foreach (QuestionResponse qr in qe.ResponseList.Cast<QuestionResponse>())
                                        {
                                            if (qr.NeedsDataLocation)
                                                RawDataConvert.PutCodeToSB(sbRecord, qr.DataLocationGet(qe.DataLocation) - 1, '0');
                                        }
                                    }
                                    else
                                    {
                                        for (int iLoop = 0; iLoop < qe.DataRepeats; iLoop++)
                                        {
                                            RawDataConvert.PutValueToSB(sbRecord, iDataLocation, qe.DataWidth, 0);
                                            iDataLocation += qe.DataWidth;
                                        }
                                    }
                                }
                                // Reset, because the fill loop above moved the pointer past the
                                // last slot.
                                iDataLocation = qe.DataLocation - 1;
                                int iCount = 0;
                                // Responses are walked in ResponseList order, not in the order the
                                // cell lists them, so packed slots follow the layout order.
                                // Example: responses 1, 2 and 3, a cell holding 3 and 1, width 2,
                                // location 10: 1 goes to index 9 and 3 to index 11. With
                                // MultiFixedResponses on, unfound response 2 still takes a slot,
                                // so 3 goes to index 13.
                                foreach (QuestionResponse qr in qe.ResponseList.Cast<QuestionResponse>())
                                {
                                    if (!qr.NeedsDataLocation)
                                        continue;
                                    bool fFound = false; ;
                                    foreach(ResponseNumberValid multiValue in rnvc)
                                    {
                                        if (qr.ResponseNumber == multiValue.Number)
                                        {
                                            if (qe.IndividualLocations)
                                                RawDataConvert.PutCodeToSB(sbRecord, qr.DataLocationGet(qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                            else
                                            {
                                                // Once DataRepeats packed slots are used, later
                                                // matches are dropped. The break leaves fFound
                                                // false, so in fixed mode the pointer still moves,
                                                // but nothing more is written because iCount stays
                                                // at the limit.
                                                if (iCount >= qe.DataRepeats)
                                                    break;
                                                RawDataConvert.PutValueToSB(sbRecord, iDataLocation, qe.DataWidth, multiValue.Number);
                                                iCount++;
                                                iDataLocation += qe.DataWidth;
                                            }
                                            fFound = true;
                                            // don't break, there may be multiple locations for this response
                                        }
                                    }
                                    // In fixed mode every unfound response keeps its slot, except
                                    // one marked RefuseInput, which has no slot. Individual
                                    // locations never use the shared pointer.
                                    if (!fFound && (rddOut.Pdp.MultiFixedResponses) && (!qe.IndividualLocations) && 
                                        (!qr.RefuseInput))
                                    {
                                        // move the pointer by the repeat
                                        iDataLocation += qe.DataWidth;
                                    }
                                }
                            }
                        }
                        break;
                    case AnswerType.Integer:
                        {
                            // The cell must be a boxed long; any other type throws and is logged
                            // by the catch below.
                            long ilong = (long)questionValue;
                            RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, ilong);
                        }
                        break;
                    case AnswerType.Date:
                        {
                            // long.MinValue marks that no usable value was found. A DateTime goes
                            // through GetCell.DateTimeToYYYYMMDD, a long is written as it is, and
                            // any other type writes nothing.
                            long ifinal = long.MinValue;
                            if (questionValue is DateTime)
                            {
                                DateTime dtDate = (DateTime)questionValue;
                                ifinal = Library.GetCell.DateTimeToYYYYMMDD(dtDate);
                            }
                            else if (questionValue is long)
                            {
                                ifinal = (long)questionValue;
                            }
                            if (ifinal != long.MinValue)
                                RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, ifinal);
                        }
                        break;
                    case AnswerType.Time:
                        {
                            // Same pattern as Date, with the DateTime converted by
                            // GetCell.DateTimeToHHMMSS.
                            long ifinal = long.MinValue;
                            if (questionValue is DateTime)
                            {
                                DateTime dtDate = (DateTime)questionValue;
                                ifinal = Library.GetCell.DateTimeToHHMMSS(dtDate);
                            }
                            else if (questionValue is long)
                            {
                                ifinal = (long)questionValue;
                            }
                            if (ifinal != long.MinValue)
                                RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, ifinal);
                        }
                        break;
                    case AnswerType.Float:
                        {
                            // The cell must be a boxed double; a positive DecimalPlaces selects
                            // the PutValueToSB overload that takes the number of decimals.
                            double ddouble = (double)questionValue;
                            if (qe.DecimalPlaces > 0)
                                RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, qe.DecimalPlaces, ddouble);
                            else
                                RawDataConvert.PutValueToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, ddouble);
                        }
						break;
                    case AnswerType.Character:
                        {
                            // Multi-line text is flattened into one line. CRLF must be replaced
                            // before lone LF, or a stray CR would be left behind: "a\r\nb\nc"
                            // becomes "a, b,c". A lone CR is left as it is.
                            string strStringToPut = (string)questionValue;
                            // replace the \n with a comma
                            strStringToPut = strStringToPut.Replace("\r\n", ", ");
                            strStringToPut = strStringToPut.Replace('\n', ',');
                            RawDataConvert.PutStringToSB(sbRecord, qe.DataLocation - 1, qe.DataWidth, strStringToPut);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                rddOut.DataLogCurrent.AddItem(DataLogItemTypes.ErrorRawWrite, (RawSerialDetail)null, (Entry)null, e);
            }
        }
        /// <summary>
        /// Like OutputRawQuestion but for variables, and only Single, Multi, Integer and Float are
        /// handled. There are no individual locations and no zero-fill. The Single cell is cast
        /// directly to int, so it must be a boxed int. Exceptions are logged here, so the record is
        /// still written.
        /// </summary>
        static void OutputRawVariable(RawDataDetails rddOut, VariableEntry ve, object variableValue, StringBuilder sbRecord)
        {
            try
            {
                switch (ve.AnswerType)
                {
                    case AnswerType.Single:
                        {
                            int isingle = (int)variableValue;
                            if (ve.HasOnePlusResponses)
                            {
                                foreach (VariableResponse vr in ve.ResponseList.Cast<VariableResponse>())
                                {
                                    if (!vr.NeedsDataLocation)
                                        continue;
                                    if (vr.ResponseNumber != isingle)
                                        continue;
                                    RawDataConvert.PutValueToSB(sbRecord, ve.DataLocation - 1, ve.DataWidth, isingle);
                                }
                            }
                        }
                        break;
                    case AnswerType.Multi:
                        {
                            // The collection's order does not set the slot order; the walk below
                            // follows ResponseList, the same as for questions.
                            ResponseNumberValidCollection rnvc = DataConvert.GetMultiFromData((string)variableValue);
                            if (ve.HasOnePlusResponses)
                            {
                                int iDataLocation = ve.DataLocation - 1;
                                int iCount = 0;
                                foreach (VariableResponse vr in ve.ResponseList.Cast<VariableResponse>())
                                {
                                    if (!vr.NeedsDataLocation)
                                        continue;
                                    bool fFound = false; ;
                                    foreach(ResponseNumberValid multiValue in rnvc)
                                    {
                                        if (vr.ResponseNumber == multiValue.Number)
                                        {
                                            // The DataRepeats limit applies to every match,
                                            // because variables always pack into the shared run of
                                            // slots.
                                            if (iCount >= ve.DataRepeats)
                                                break;
                                            RawDataConvert.PutValueToSB(sbRecord, iDataLocation, ve.DataWidth, multiValue.Number);
                                            iCount++;
                                            iDataLocation += ve.DataWidth;
                                            fFound = true;
                                            // don't break, there may be multiple locations for this response
                                        }
                                    }
                                    // Unlike questions, there is no RefuseInput exception here, so
                                    // in fixed mode every response that needs a location takes a
                                    // slot.
                                    if (!fFound && (rddOut.Pdp.MultiFixedResponses))
                                    {
                                        // move the pointer by the repeat
                                        iDataLocation += ve.DataWidth;
                                    }
                                }
                            }
                        }
                        break;
                    case AnswerType.Integer:
                        {
                            long ilong = (long)variableValue;
                            RawDataConvert.PutValueToSB(sbRecord, ve.DataLocation - 1, ve.DataWidth, ilong);
                        }
                        break;
                    case AnswerType.Float:
                        {
                            double ddouble = (double)variableValue;
                            if (ve.DecimalPlaces > 0)
                                RawDataConvert.PutValueToSB(sbRecord, ve.DataLocation - 1, ve.DataWidth, ve.DecimalPlaces, ddouble);
                            else
                                RawDataConvert.PutValueToSB(sbRecord, ve.DataLocation - 1, ve.DataWidth, ddouble);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                rddOut.DataLogCurrent.AddItem(DataLogItemTypes.ErrorRawWrite, (RawSerialDetail)null, (Entry)null, e);
            }
        }

        /// <summary>
        /// Binary twin of the text filter writer: 1 for a true bool, 0 otherwise, in a one-unit
        /// field at DataLocation - 1. It has no catch, so a non-bool cell ends the whole record.
        /// </summary>
        static void OutputRawFilter(RawDataDetails rddOut, FilterEntry fe, object filterValue, short[] BinaryRecord)
        {
            int iValue = 0;
            if((filterValue != System.DBNull.Value) && ((bool)filterValue))
                iValue = 1;
            RawDataConvert.PutValueToBinary(BinaryRecord, fe.DataLocation-1, 1, (long)iValue);
        }
        /// <summary>
        /// Binary counterpart of the text question writer, using the PutCodeToBinary,
        /// PutValueToBinary and PutStringToBinary helpers. It has no ZeroFillResponses pre-fill, so
        /// unchosen response positions keep whatever MakeRawRecord put there.
        /// </summary>
        static void OutputRawQuestion(RawDataDetails rddOut, QuestionEntry qe, object questionValue, short[] BinaryRecord)
        {
            try
            {
                switch (qe.AnswerType)
                {
                    case AnswerType.Single:
                        {
                            // Direct cast, so the cell must be a boxed int; the text overload
                            // accepts anything that GetCell.GetIntFromDR converts.
                            int isingle = (int)questionValue;
                            if (qe.HasOnePlusResponses)
                            {
                                foreach (QuestionResponse qr in qe.ResponseList.Cast<QuestionResponse>())
                                {
                                    if (!qr.NeedsDataLocation)
                                        continue;
                                    if (qr.ResponseNumber != isingle)
                                        continue;
                                    if (qe.IndividualLocations)
                                        RawDataConvert.PutCodeToBinary(BinaryRecord, qr.DataLocationGet(qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                    else
                                        RawDataConvert.PutValueToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, isingle);
                                }
                            }
                        }
                        break;
                    case AnswerType.Multi:
                        {
                            ResponseNumberValidCollection rnvc = DataConvert.GetMultiFromData((string)questionValue);
                            if (qe.HasOnePlusResponses)
                            {
                                // The pointer starts at the question's first slot and moves by
                                // DataWidth for each packed value, and in fixed mode for each
                                // unfound response too.
                                int iDataLocation = qe.DataLocation - 1;
                                int iCount = 0;
                                foreach (QuestionResponse qr in qe.ResponseList.Cast<QuestionResponse>())
                                {
                                    if (!qr.NeedsDataLocation)
                                        continue;
                                    bool fFound = false; ;
                                    foreach(ResponseNumberValid multiValue in rnvc)
                                    {
                                        if (qr.ResponseNumber == multiValue.Number)
                                        {
                                            if (qe.IndividualLocations)
                                                RawDataConvert.PutCodeToBinary(BinaryRecord, qr.DataLocationGet(qe.DataLocation) - 1, qr.DataCodeAsCharReal);
                                            else
                                            {
                                                // The same DataRepeats limit as the text version:
                                                // once the packed slots are used, further matches
                                                // are not written.
                                                if (iCount >= qe.DataRepeats)
                                                    break;
                                                RawDataConvert.PutValueToBinary(BinaryRecord, iDataLocation, qe.DataWidth, multiValue.Number);
                                                iCount++;
                                                iDataLocation += qe.DataWidth;
                                            }
                                            fFound = true;
                                            // don't break, there may be multiple locations for this response
                                        }
                                    }
                                    // Fixed mode reserves a slot for each unfound response, except
                                    // those marked RefuseInput, and only when the question packs
                                    // values into shared slots.
                                    if (!fFound && (rddOut.Pdp.MultiFixedResponses) && (!qe.IndividualLocations) && 
                                        (!qr.RefuseInput))
                                    {
                                        // move the pointer by the repeat
                                        iDataLocation += qe.DataWidth;
                                    }
                                }
                            }
                        }
                        break;
                    case AnswerType.Integer:
                        {
                            long ilong = (long)questionValue;
                            RawDataConvert.PutValueToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, ilong);
                        }
                        break;
                    case AnswerType.Date:
                        {
                            long ifinal = long.MinValue;
                            if (questionValue is DateTime)
                            {
                                DateTime dtDate = (DateTime)questionValue;
                                ifinal = Library.GetCell.DateTimeToYYYYMMDD(dtDate);
                            }
                            else if (questionValue is long)
                            {
                                // A long is taken as an already encoded date and written
                                // unchanged.
                                ifinal = (long)questionValue;
                            }
                            if (ifinal != long.MinValue)
                                RawDataConvert.PutValueToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, ifinal);
                        }
                        break;
                    case AnswerType.Time:
                        {
                            long ifinal = long.MinValue;
                            if (questionValue is DateTime)
                            {
                                DateTime dtDate = (DateTime)questionValue;
                                ifinal = Library.GetCell.DateTimeToHHMMSS(dtDate);
                            }
                            else if (questionValue is long)
                            {
                                // A long is taken as an already encoded time and written
                                // unchanged.
                                ifinal = (long)questionValue;
                            }
                            if (ifinal != long.MinValue)
                                RawDataConvert.PutValueToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, ifinal);
                        }
                        break;
                    case AnswerType.Float:
						{
                            double ddouble = (double)questionValue;
                            if (qe.DecimalPlaces > 0)
                                RawDataConvert.PutValueToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, qe.DecimalPlaces, ddouble);
                            else
                                RawDataConvert.PutValueToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, ddouble);
                        }
						break;
                    case AnswerType.Character:
                        {
                            // The same CRLF-then-LF flattening as the text version, so "a\r\nb"
                            // becomes "a, b".
                            string strStringToPut = (string)questionValue;
                            // replace the \n with a comma
                            strStringToPut = strStringToPut.Replace("\r\n", ", ");
                            strStringToPut = strStringToPut.Replace('\n', ',');
                            RawDataConvert.PutStringToBinary(BinaryRecord, qe.DataLocation - 1, qe.DataWidth, strStringToPut);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                rddOut.DataLogCurrent.AddItem(DataLogItemTypes.ErrorRawWrite, (RawSerialDetail)null, (Entry)null, e);
            }
        }
        /// <summary>
        /// Binary counterpart of the text variable writer, with the same four answer types, the
        /// same packing and fixed-slot rules, and its own catch that logs the exception.
        /// </summary>
        static void OutputRawVariable(RawDataDetails rddOut, VariableEntry ve, object variableValue, short[] BinaryRecord)
        {
            try
            {
                switch (ve.AnswerType)
                {
                    case AnswerType.Single:
                        {
                            int isingle = (int)variableValue;
                            if (ve.HasOnePlusResponses)
                            {
                                foreach (VariableResponse vr in ve.ResponseList.Cast<VariableResponse>())
                                {
                                    if (!vr.NeedsDataLocation)
                                        continue;
                                    if (vr.ResponseNumber != isingle)
                                        continue;
                                    RawDataConvert.PutValueToBinary(BinaryRecord, ve.DataLocation - 1, ve.DataWidth, isingle);
                                }
                            }
                        }
                        break;
                    case AnswerType.Multi:
                        {
                            // A non-string cell throws at this cast and is logged, leaving this
                            // variable's positions as they were.
                            ResponseNumberValidCollection rnvc = DataConvert.GetMultiFromData((string)variableValue);
                            if (ve.HasOnePlusResponses)
                            {
                                int iDataLocation = ve.DataLocation - 1;
                                int iCount = 0;
                                foreach (VariableResponse vr in ve.ResponseList.Cast<VariableResponse>())
                                {
                                    if (!vr.NeedsDataLocation)
                                        continue;
                                    bool fFound = false; ;
                                    foreach(ResponseNumberValid multiValue in rnvc)
                                    {
                                        if (vr.ResponseNumber == multiValue.Number)
                                        {
                                            // Every match counts toward DataRepeats; past the
                                            // limit, nothing more is written for this variable.
                                            if (iCount >= ve.DataRepeats)
                                                break;
                                            RawDataConvert.PutValueToBinary(BinaryRecord, iDataLocation, ve.DataWidth, multiValue.Number);
                                            iCount++;
                                            iDataLocation += ve.DataWidth;
                                            fFound = true;
                                            // don't break, there may be multiple locations for this response
                                        }
                                    }
                                    // In fixed mode every unfound response takes a slot; there is
                                    // no RefuseInput check for variables.
                                    if (!fFound && (rddOut.Pdp.MultiFixedResponses))
                                    {
                                        // move the pointer by the repeat
                                        iDataLocation += ve.DataWidth;
                                    }
                                }
                            }
                        }
                        break;
                    case AnswerType.Integer:
                        {
                            long ilong = (long)variableValue;
                            RawDataConvert.PutValueToBinary(BinaryRecord, ve.DataLocation - 1, ve.DataWidth, ilong);
                        }
                        break;
                    case AnswerType.Float:
                        {
                            double ddouble = (double)variableValue;
                            if (ve.DecimalPlaces > 0)
                                RawDataConvert.PutValueToBinary(BinaryRecord, ve.DataLocation - 1, ve.DataWidth, ve.DecimalPlaces, ddouble);
                            else
                                RawDataConvert.PutValueToBinary(BinaryRecord, ve.DataLocation - 1, ve.DataWidth, ddouble);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                rddOut.DataLogCurrent.AddItem(DataLogItemTypes.ErrorRawWrite, (RawSerialDetail)null, (Entry)null, e);
            }
        }

        /// <summary>
        /// Builds the text record for one row the same way OutputRawSerial's text branch does, but
        /// writes nothing, does not split it into cards and does not trim it. A DBNull question is
        /// simply skipped, with no zero rule. Always returns true. The catch logs through
        /// rddOut.DataLogCurrent, which this method does not set.
        /// </summary>
        public static bool DataRowToManagedLine(RawDataDetails rddOut, DataRow datarow, 
                                                int[] ColumnsInData, out string strLineOut)
        {
            // Assigned only after the whole record is built, so an exception leaves the output
            // empty.
            strLineOut = "";
            try
            {
                StringBuilder sbRecord;
                rddOut.MakeRawRecord(out sbRecord);
                for (int iLoop = 0; iLoop < rddOut.Pdp.Entries.Count; iLoop++)
                {
                    // The same mapping as in OutputRawSerial: a negative column index means the
                    // entry has no data, and the array must cover every entry.
                    int iColumnOnly = ColumnsInData[iLoop];
                    if (iColumnOnly < 0)
                        continue;
                    Entry ed = rddOut.Pdp.Entries[iLoop];
                    switch (ed.EntryType)
                    {
                        case EntryTypes.Filter:
                            FilterEntry fe = (FilterEntry)ed;
                            if (!fe.StoreInData)
                                continue;
                            OutputRawFilter(rddOut, fe, datarow[iColumnOnly], sbRecord);
                            break;
                        case EntryTypes.Question:
                            QuestionEntry qe = (QuestionEntry)ed;
                            if (datarow[iColumnOnly] == System.DBNull.Value)
                                continue;
                            OutputRawQuestion(rddOut, qe, datarow[iColumnOnly], sbRecord);
                            break;
                        case EntryTypes.Variable:
                            VariableEntry ve = (VariableEntry)ed;
                            if (!ve.StoreInData || datarow[iColumnOnly] == System.DBNull.Value)
                                continue;
                            OutputRawVariable(rddOut, ve, datarow[iColumnOnly], sbRecord);
                            break;
                    }
                }
                // The identifier from column 1 must be a boxed long; it is stamped last, so it
                // overwrites any overlapping entry positions before the buffer is returned in
                // full.
                rddOut.IdentifiersToRawRecord((long)datarow[1], rddOut.Pdp, sbRecord);
                strLineOut = sbRecord.ToString();
            }
            catch(Exception e)
            {
                rddOut.DataLogCurrent.AddItem(DataLogItemTypes.ErrorRawWrite, (RawSerialDetail)null, (Entry)null, e);
            }
            return true;
        }
    }
}
