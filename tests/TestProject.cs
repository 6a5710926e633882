using System.Data;
using VeldaTro.Britenix.Portable.Library;

namespace Tests
{
    // Builds the small projects the tests run on, as the project editor would, and a record of one,
    // as the input window does (DataNewRecordInputMain, WpfInputMain.Window_Loaded).
    public static class TestProject
    {
        public static QuestionEntry Question(string strName, AnswerType at, int iWidth, params string[] strResponses)
        {
            QuestionEntry qe = new QuestionEntry() { Name = strName, Text = strName + " text", AnswerType = at };
            qe.EntrySizes = new EntrySizesBlock() { DataWidth = iWidth, DataRepeats = 1 };
            if (strResponses.Length > 0)
            {
                // The list is made before responses are added and numbered after. Yes is 1 and No
                // is 2, which filters such as "Q1/1" and the tests rely on.
                qe.ResponseListMake();
                foreach (string strText in strResponses)
                {
                    qe.ResponseList.Add(new QuestionResponse() { Text = strText });
                }
                qe.AllocateResponseNumbers();
            }
            return qe;
        }

        public static FilterEntry Filter(string strName, string strSyntax)
        {
            return new FilterEntry() { Name = strName, Text = strName + " text", DefinitionTestSyntaxSpaced = strSyntax };
        }

        public static VariableEntry Variable(string strName, AnswerType at, string strArith)
        {
            return new VariableEntry() { Name = strName, Text = strName + " text", AnswerType = at, dac = new DefArithCollection(strArith) };
        }

        public static ProjectDetailsPortable Project(params Entry[] entries)
        {
            ProjectDetailsPortable Pdp = new ProjectDetailsPortable("tester");
            Pdp.Entries.AddRange(entries);
            // Entries go into the dictionary once they all stand in the list.
            Pdp.Entries.AddAllToDict();
            return Pdp;
        }

        // Q1 single (Yes, No); F1 is Q1 = Yes; Q2 integer 1..100, asked only when F1; Q3 integer;
        // V1 = Q2 + Q3; Q4 character whose text carries Q1 and Q2 forward.
        public static ProjectDetailsPortable Survey()
        {
            QuestionEntry q2 = Question("Q2", AnswerType.Integer, 3);
            q2.ValidRangeLow = "1";
            q2.ValidRangeHigh = "100";
            q2.FiltersApplied = new FiltersAppliedBlock() { BaseList = new BaseFilterCollection() };
            q2.FiltersApplied.BaseList.Add(new BaseFilter(FilterTypes.WholeEntry, "F1"));
            QuestionEntry q4 = Question("Q4", AnswerType.Character, 20);
            q4.Text = "You said [Q1] and [Q2]";
            ProjectDetailsPortable Pdp = Project(
                Question("Q1", AnswerType.Single, 1, "Yes", "No"),
                Filter("F1", "Q1/1"),
                q2,
                Question("Q3", AnswerType.Integer, 3),
                Variable("V1", AnswerType.Integer, "Q2+Q3"),
                q4);
            // Filter and variable definitions are checked and built here, before any record uses
            // F1 or V1.
            CheckDefinitionsClass.CheckBuildDefsAll(new EntryLog("test", "check"), Pdp);
            return Pdp;
        }

        // Fixed columns of Survey(): serial 1-3, Q1 at 4, Q2 at 5-7, Q3 at 8-10, Q4 at 11-30.
        public static void FixedColumns(ProjectDetailsPortable Pdp)
        {
            Pdp.LocationSerial = 1;
            Pdp.WidthSerial = 3;
            // There is one location for each entry in order: Q1, F1, Q2, Q3, V1, Q4. F1 and V1 get
            // 0 and hold no columns of the line.
            int[] aiLocation = { 4, 0, 5, 8, 0, 11 };
            for (int i = 0; i < aiLocation.Length; i++)
            {
                Pdp.Entries[i].DataLocation = aiLocation[i];
            }
            // This runs after every location has been set.
            Pdp.EntryLocsReplaceAll();
        }

        public static DataRecordBlock RecordBlock(ProjectDetailsPortable Pdp)
        {
            DataRecordBlock drb = new DataRecordBlock(Pdp);
            drb.dlLog = new DataLog("test", "test", 100L);
            drb.MakeDataSet();
            return drb;
        }

        // A new record of serial 1 in the record block's table, ready for keying.
        public static InputRecordInfo NewRecord(DataRecordBlock drb)
        {
            // The serial 1 goes in the second value. The row is in the table before the record is
            // made from it.
            DataRow drNew = drb.MakeDataRow(new object[] { 0, 1L, 0, null, null }, drb.dlLog);
            drb.DataTable.Rows.Add(drNew);
            return drb.DataRowToInputRecordInfo(drNew, 0, drb.dlLog, true);
        }

        public static InputRecordBlock InputBlock(ProjectDetailsPortable Pdp)
        {
            return new InputRecordBlock(Pdp, new DataLog("test", "test", 100L), new InputWindowOptions(new InputFileOptions(DataInputType.Paper), true));
        }

        // The check of one entry of a record, as WpfInputMain.MakeInputRecordCheck makes it.
        public static InputRecordCheck Check(InputRecordBlock irb, InputRecordInfo iri, string strEntry, DataEditChecks dec)
        {
            int indexBase1 = irb.Pdp.EntryFindEntryBase1(strEntry);
            InputRecordCheck irc = new InputRecordCheck(0, dec, iri, new DataLog("test", strEntry, 100L));
            // The check pairs the entry with its value in the record, found through ColumnsInData
            // as in Key.
            irc.irct = new InputRecordCheck.InputRecordCheckThis(irb.Pdp.Entries[indexBase1 - 1], iri.IeiDataValues[irb.ColumnsInData[indexBase1 - 1]]);
            return irc;
        }

        // Key a value into an entry of a record, as the input window stores a keyed value.
        public static void Key(InputRecordBlock irb, InputRecordInfo iri, string strEntry, object objValue)
        {
            int indexBase1 = irb.Pdp.EntryFindEntryBase1(strEntry);
            // The value goes in at repeat 0 with the status of a hand-keyed value.
            iri.IeiDataValues[irb.ColumnsInData[indexBase1 - 1]].ReplaceQuestionValue(0, InputEntryStatus.ManualValue, objValue);
        }
    }
}
