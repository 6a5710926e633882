using System;
using System.Data;
using System.Linq;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    // The rules a record is keyed by: InputRecordBlock on the record model, as WpfInputMain runs them.
    public class InputRecordTests
    {
        readonly ProjectDetailsPortable Pdp = TestProject.Survey();
        readonly InputRecordInfo iri;
        readonly InputRecordBlock irb;

        public InputRecordTests()
        {
            iri = TestProject.NewRecord(TestProject.RecordBlock(Pdp));
            irb = TestProject.InputBlock(Pdp);
        }

        InputEntryInfo Value(string strEntry)
        {
            // EntryFindEntryBase1 counts from 1 and ColumnsInData from 0.
            return iri.IeiDataValues[irb.ColumnsInData[Pdp.EntryFindEntryBase1(strEntry) - 1]];
        }

        [Fact]
        public void CheckQuestionInputAcceptsInRangeAndMarksOutOfRange()
        {
            TestProject.Key(irb, iri, "Q1", 1);
            // The record's checks run here, so F1 takes its value from Q1 = 1 before Q2, which F1
            // filters, is checked.
            irb.InputCheckSerial(0, iri, DataEditChecks.Clean, new DataLog("test", "test", 100L));

            TestProject.Key(irb, iri, "Q2", 42L);
            InputRecordCheck irc = TestProject.Check(irb, iri, "Q2", DataEditChecks.ValueOutOfRange);
            irb.CheckQuestionInput(irc, Value("Q2").ievCurrent);
            Assert.Equal(DataLogItemTypes.None, Value("Q2").dlit);
            Assert.False(irc.dlLog.HasContents);

            // 420 lies above Q2's range of 1..100. The fault is logged against serial 1, the
            // serial of NewRecord.
            TestProject.Key(irb, iri, "Q2", 420L);
            irc = TestProject.Check(irb, iri, "Q2", DataEditChecks.ValueOutOfRange);
            irb.CheckQuestionInput(irc, Value("Q2").ievCurrent);
            Assert.Equal(DataLogItemTypes.ErrorValueOutOfRange, Value("Q2").dlit);
            Assert.Equal("Q2", irc.dlLog.DataLogItems.Single().EntryAsString);
            Assert.Equal("1", irc.dlLog.DataLogItems.Single().SerialAsString);
        }

        [Fact]
        public void CheckQuestionInputAddsTheRejectToAnEmptyQuestion()
        {
            QuestionEntry q1 = (QuestionEntry)Pdp.Entries[0];
            // The reject is added as a third response, so after renumbering it is 3, after Yes = 1
            // and No = 2. GetSpecialResponseNumbers must run again for the reject to be known.
            q1.ResponseList.Add(new QuestionResponse() { Text = "No answer", RejectEmbedded = true });
            q1.AllocateResponseNumbers();
            q1.GetSpecialResponseNumbers();

            // Q1 has not been keyed: the check fills it with the reject.
            irb.CheckQuestionInput(TestProject.Check(irb, iri, "Q1", DataEditChecks.Clean), Value("Q1").ievCurrent);

            Assert.Equal(3, Value("Q1").ievCurrent.ObjectValue);
            Assert.Equal(InputEntryStatus.RejectAdded, Value("Q1").ievCurrent.Ies);
        }

        [Fact]
        public void QuestionIsFilteredWhenItsFilterIsFalse()
        {
            // Q1 = 2 is No, so F1 (Q1/1) is false and Q2 is filtered out. Keying 1 turns it back
            // on.
            TestProject.Key(irb, iri, "Q1", 2);
            irb.InputCheckSerial(0, iri, DataEditChecks.Clean, new DataLog("test", "test", 100L));
            Assert.Equal(false, Value("F1").ievCurrent.ObjectValue);
            Assert.True(irb.IsFiltered(TestProject.Check(irb, iri, "Q2", DataEditChecks.Clean)));

            TestProject.Key(irb, iri, "Q1", 1);
            irb.InputCheckSerial(0, iri, DataEditChecks.Clean, new DataLog("test", "test", 100L));
            Assert.Equal(true, Value("F1").ievCurrent.ObjectValue);
            Assert.False(irb.IsFiltered(TestProject.Check(irb, iri, "Q2", DataEditChecks.Clean)));
        }

        [Fact]
        public void VariableIsComputedFromTwoAnswers()
        {
            TestProject.Key(irb, iri, "Q2", 30L);
            TestProject.Key(irb, iri, "Q3", 12L);

            // Entries run Q1, F1, Q2, Q3, V1, Q4, so Entries[4] is V1. 30 + 12 = 42.
            MRdouble mrd = irb.GetDefinitionArith(TestProject.Check(irb, iri, "V1", DataEditChecks.Clean), ((VariableEntry)Pdp.Entries[4]).dac);

            Assert.Equal(GeneralTypes.ValidValue, mrd.GeneralType);
            Assert.Equal(42d, mrd.DoubleValue);
        }

        [Fact]
        public void CarryForwardPutsEarlierAnswersIntoText()
        {
            TestProject.Key(irb, iri, "Q1", 2);
            TestProject.Key(irb, iri, "Q2", 7L);

            // 6 is Q4's index from 1. Response 2 of Q1 shows as its text "No" and Q2 as 7. A
            // reference to Q4 itself is left as written.
            Assert.Equal("You said No and 7", irb.CarryForwardText(iri, 6, Pdp.Entries[5].Text));
            Assert.Equal("You said [Q4]", irb.CarryForwardText(iri, 6, "You said [Q4]"));
        }

        [Fact]
        public void InputRecordToInfoDataRowWritesTheKeyedAnswers()
        {
            TestProject.Key(irb, iri, "Q1", 1);
            TestProject.Key(irb, iri, "Q2", 42L);
            TestProject.Key(irb, iri, "Q4", "free text");
            irb.InputCheckSerial(0, iri, DataEditChecks.Clean, new DataLog("test", "test", 100L));

            InputToData.InputRecordToInfoDataRow(Pdp, irb.ColumnsInData, iri, new DataLog("test", "test", 100L));

            DataRow dr = iri.DrSource;
            Assert.Equal(1, dr["Q1"]);
            Assert.Equal(true, dr["F1"]);
            Assert.Equal(42L, dr["Q2"]);
            // Q3 was never keyed, so its cell is DBNull.
            Assert.Equal(DBNull.Value, dr["Q3"]);
            Assert.Equal("free text", dr["Q4"]);
            Assert.False(dr.HasErrors);
        }
    }
}
