using System;
using System.Data;
using System.IO;
using System.Linq;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    // Records of a data file turned into data rows and back into records being keyed (DataRecordBlock).
    // ConvertColumnsToDataRow and ConvertFixedLayoutToDataRow name MessageBox, which Mono cannot load:
    // their rules run here through the methods they call, CSVGetData's column loaders and LoadSerialRaw.
    public class DataRecordTests
    {
        readonly ProjectDetailsPortable Pdp = TestProject.Survey();
        readonly DataRecordBlock drb;

        public DataRecordTests()
        {
            TestProject.FixedColumns(Pdp);
            drb = TestProject.RecordBlock(Pdp);
        }

        [Fact]
        public void FixedLayoutRecordBecomesDataRowAndRecord()
        {
            // The serial 7 goes in the second column, where the CSV test reads it as dr[1].
            DataRow dr = drb.MakeDataRow(new object[] { 0, 7L, 0, null, null }, drb.dlLog);

            // With FixedColumns, "007" in columns 1-3 is serial 7 and "1" in column 4 is Q1. " 42"
            // in columns 5-7 is Q2, " 13" in columns 8-10 is Q3, and "hello" from column 11 on is
            // Q4.
            drb.LoadSerialRaw(new RawSerialDetail(7L, 0), DataNotReferenced.DoNotCheck, "0071 42 13hello", null, null, null, drb.dlLog, dr);

            // Boxed values are compared with their types: Q1 must come back as int and Q2 and Q3
            // as long, so 1L or 42 would fail.
            Assert.Equal(new object[] { 1, 42L, 13L, "hello" }, new[] { dr["Q1"], dr["Q2"], dr["Q3"], dr["Q4"] });
            InputRecordInfo iri = drb.DataRowToInputRecordInfo(dr, 0, drb.dlLog, false);
            Assert.Equal(7L, iri.IeiDataValues[1].ievCurrent.ObjectValue);
            // IeiDataValues[1] holds the serial. ColumnsInData maps an entry's index from 0 to its
            // place in the record, and index 2 is Q2.
            Assert.Equal(42L, iri.IeiDataValues[drb.ColumnsInData[2]].ievCurrent.ObjectValue);
            Assert.Equal(InputEntryStatus.Existing, iri.IeiDataValues[drb.ColumnsInData[0]].ievCurrent.Ies);
            Assert.False(drb.dlLog.HasContents);
        }

        [Fact]
        public void CsvRecordBecomesDataRowAndRecord()
        {
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // Q3's field is empty, and "a, b" is quoted, so its comma stays inside the field.
            File.WriteAllText(strFile, "Serial,Q1,Q2,Q3,Q4\r\n12,2,99,,\"a, b\"\r\n");
            Pdp.SerialCSVHeader = "Serial";
            foreach (Entry entry in Pdp.Entries)
            {
                entry.CSVHeader = entry.Name;
            }
            drb.PrepareForReload(Pdp);
            try
            {
                drb.sfd = new SpreadFileDetails(false) { StrFullFileName = strFile, FsSpread = File.OpenRead(strFile), ElLogSpread = new EntryLog("test", strFile) };
                HandleSpread.LoadCSVToDataSet(drb.sfd);
                // The file is loaded into a DataSet first, then its columns are matched to the
                // entries, then the rows are read.
                drb.CSVCheckColumns(false);
                drb.CSVGetData(false);
            }
            finally
            {
                File.Delete(strFile);
            }

            DataRow dr = drb.DataTable.Rows.Cast<DataRow>().Single();
            Assert.Equal(12L, dr[1]);
            Assert.Equal(new object[] { 2, 99L, DBNull.Value, "a, b" }, new[] { dr["Q1"], dr["Q2"], dr["Q3"], dr["Q4"] });
            InputRecordInfo iri = drb.DataRowToInputRecordInfo(dr, 0, drb.dlLog, false);
            Assert.Equal("a, b", iri.IeiDataValues[drb.ColumnsInData[5]].ievCurrent.ObjectValue);
            // ColumnsInData[3] is Q3: its empty field is DBNull in the row and null in the record.
            Assert.Null(iri.IeiDataValues[drb.ColumnsInData[3]].ievCurrent.ObjectValue);
        }

        [Fact]
        public void CheckSerialRawLogsAnswerOutOfRange()
        {
            // the checks log into the record block's own log (DataRecordQuestionCheck's log is not read)
            DataRow dr = drb.MakeDataRow(new object[] { 0, 7L, 0, null, null }, drb.dlLog);
            drb.LoadSerialRaw(new RawSerialDetail(7L, 0), DataNotReferenced.DoNotCheck, "0071 42 13", null, null, null, drb.dlLog, dr);
            // The first check runs on Q2 = 42, inside 1..100, and logs nothing. F1 is true because
            // Q1 is 1.
            drb.CheckSerialRaw(new DataRecordQuestionCheck(DataEditChecks.ValueOutOfRange, null, new RawSerialDetail(7L, 0), dr, drb.dlLog));
            Assert.False(drb.dlLog.HasContents);
            Assert.Equal(true, dr["F1"]);

            // 420 lies above Q2's high bound of 100.
            dr["Q2"] = 420L;
            drb.CheckSerialRaw(new DataRecordQuestionCheck(DataEditChecks.ValueOutOfRange, null, new RawSerialDetail(7L, 0), dr, drb.dlLog));
            DataLogItem dli = drb.dlLog.DataLogItems.Single();
            Assert.Equal(DataLogItemTypes.ErrorValueOutOfRange, dli.DataLogItemType);
            Assert.Equal("Q2", dli.EntryAsString);
            // The serial is logged as its text.
            Assert.Equal("7", dli.SerialAsString);
        }
    }
}
