using System;
using System.Data;
using System.IO;
using System.Linq;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    // Saving a keyed record (WpfInputMain.InputSaveCurrentRecord): as a CSV line of the session data file,
    // or as a fixed-column line. HandleSpread.ConvertDataRowToCSV (the managed CSV line) names MessageBox,
    // which Mono cannot load; the session file's line is written by OutputCSVRow and AddRecordToCSV.
    public class SaveRecordTests
    {
        readonly ProjectDetailsPortable Pdp = TestProject.Survey();
        readonly DataRecordBlock drb;
        readonly InputRecordBlock irb;
        InputRecordInfo iri;

        public SaveRecordTests()
        {
            TestProject.FixedColumns(Pdp);
            drb = TestProject.RecordBlock(Pdp);
            irb = TestProject.InputBlock(Pdp);
        }

        // A record keyed and put into its data row, as InputSaveCurrentRecord starts.
        void KeyRecord()
        {
            iri = TestProject.NewRecord(drb);
            TestProject.Key(irb, iri, "Q1", 1);
            TestProject.Key(irb, iri, "Q2", 42L);
            // The comma and the quotes make the CSV writer quote the field and double its inner
            // quotes. The read back must give the text whole.
            TestProject.Key(irb, iri, "Q4", "one, \"two\"");
            irb.InputCheckSerial(0, iri, DataEditChecks.Clean, new DataLog("test", "test", 100L));
            InputToData.InputRecordToInfoDataRow(Pdp, irb.ColumnsInData, iri, new DataLog("test", "test", 100L));
        }

        [Fact]
        public void RecordIsAppendedToSessionCsvAndReadBackWhole()
        {
            string strFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                // the session file as InputTools.CreateNewDataFile starts it, then the record as InputSaveCurrentRecord adds it
                drb.sfd = new SpreadFileDetails(false) { CftSpread = CSVFileType.CSV, StrFullFileName = strFile };
                drb.sfd.DlLogSpread = new DataLog("test", strFile, 100L);
                drb.sfd.ElLogSpread = new EntryLog("test", strFile);
                drb.OutputCSVData(DataSelected.All, false, drb.sfd);
                // The file starts with its header only, and the save reports 0.
                Assert.Equal(0L, HandleSpread.SaveDataToCSV(drb.sfd, CSVSaveType.InputStart));
                KeyRecord();
                // The record's CSV row is made from its data row before it is added. FinishOffCSV
                // comes before the file is opened for reading.
                DataRow dr = drb.OutputCSVRow(drb.sfd, iri.DrSource);
                HandleSpread.AddRecordToCSV(drb.sfd, dr, true);
                HandleSpread.FinishOffCSV(drb.sfd);

                SpreadFileDetails sfdRead = new SpreadFileDetails(false) { StrFullFileName = strFile, FsSpread = File.OpenRead(strFile), ElLogSpread = new EntryLog("test", strFile) };
                HandleSpread.LoadCSVToDataSet(sfdRead);

                Assert.False(sfdRead.ElLogSpread.HasContents);
                DataRow drRead = sfdRead.DtInUse.Rows.Cast<DataRow>().Single();
                // Every cell is read back as text. Q3 is empty, and a null cell is taken as "".
                Assert.Equal(new[] { "1", "1", "42", "", "one, \"two\"" }, new[] { "Serial", "Q1", "Q2", "Q3", "Q4" }.Select(strColumn => GetCell.GetStringFromDR(drRead[strColumn]) ?? ""));
            }
            finally
            {
                File.Delete(strFile);
            }
        }

        [Fact]
        public void RecordBecomesFixedColumnLine()
        {
            KeyRecord();
            RawDataDetails rdd = new RawDataDetails(Pdp);
            rdd.DataLogCurrent = new DataLog("test", "1", 10L);
            // The serial's width is set before any line is written.
            rdd.SetMaxSerialLength();

            Assert.True(OutputRaw.DataRowToManagedLine(rdd, iri.DrSource, irb.ColumnsInData, out string strLine));

            // "001" is the serial in width 3, "1" is Q1, and "042" is Q2 padded to width 3. Three
            // spaces stand for Q3, then comes Q4's text. TrimEnd drops the rest of Q4's 20
            // columns.
            Assert.Equal("0011042   one, \"two\"", strLine.TrimEnd());
            Assert.False(rdd.DataLogCurrent.HasContents);
        }
    }
}
