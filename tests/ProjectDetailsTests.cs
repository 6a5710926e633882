/*
 * xUnit tests that check a project's entries across XML serialization, definition checking,
 * data-location allocation and a grid question's type. Each test builds its own project through
 * the TestProject helpers or by hand, so no state carries between tests. The checking tests run
 * CheckBuildDefsAll on the whole project, then read each entry's definition status and the faults
 * gathered in the EntryLog passed in.
 */
using System.IO;
using System.Xml.Serialization;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    public class ProjectDetailsTests
    {
        [Fact]
        public void ProjectMainXmlRoundTripKeepsEntries()
        {
            ProjectDetailsPortable Pdp = TestProject.Project(
                TestProject.Question("Q1", AnswerType.Single, 1, "Yes", "No"),
                TestProject.Filter("F1", "Q1/1"),
                TestProject.Question("Q2", AnswerType.Integer, 3));

            // The extra types let the serializer write and read the derived entry classes held in
            // Entries; the asserts below check that each entry comes back as its own class and in
            // its original order.
            XmlSerializer xs = new XmlSerializer(typeof(ProjectDetailsPortable), General.GetExtraTypes());
            StringWriter sw = new StringWriter();
            xs.Serialize(sw, Pdp);
            ProjectDetailsPortable PdpBack = (ProjectDetailsPortable)xs.Deserialize(new StringReader(sw.ToString()));

            Assert.Equal(3, PdpBack.Entries.Count);
            QuestionEntry q1 = Assert.IsType<QuestionEntry>(PdpBack.Entries[0]);
            Assert.Equal("Q1", q1.Name);
            Assert.Equal(AnswerType.Single, q1.AnswerType);
            Assert.Equal(new[] { "Yes", "No" }, new[] { q1.ResponseList[0].Text, q1.ResponseList[1].Text });
            FilterEntry f1 = Assert.IsType<FilterEntry>(PdpBack.Entries[1]);
            // Spaces are stripped so the comparison holds however the round-tripped definition
            // text is spaced.
            Assert.Equal("Q1/1", f1.DefinitionTestSyntaxSpaced.Replace(" ", ""));
            Assert.Equal(AnswerType.Integer, PdpBack.Entries[2].AnswerType);
        }

        [Fact]
        public void CheckBuildDefsAllLogsFilterOfMissingEntry()
        {
            // F1 points at Q1, which exists, while F2 points at QX, which no entry in the project
            // defines.
            ProjectDetailsPortable Pdp = TestProject.Project(
                TestProject.Question("Q1", AnswerType.Single, 1, "Yes", "No"),
                TestProject.Filter("F1", "Q1/1"),
                TestProject.Filter("F2", "QX/1"));
            EntryLog elLog = new EntryLog("test", "check");

            CheckDefinitionsClass.CheckBuildDefsAll(elLog, Pdp);

            Assert.Equal(DefStatus.AllOK, ((FilterEntry)Pdp.Entries[1]).dtc.DefinitionStatus);
            Assert.NotEqual(DefStatus.AllOK, ((FilterEntry)Pdp.Entries[2]).dtc.DefinitionStatus);
            // Exactly one fault is expected: an error naming F2, and none for F1.
            EntryLog.EntryLogFault elf = Assert.Single(elLog.EntryLogFaults);
            Assert.Equal(EntryLogFaultTypes.Error, elf.EntryLogFaultType);
            Assert.Equal("F2", elf.Item);
        }

        [Fact]
        public void CheckBuildDefsAllRefusesCloseBeforeOpen()
        {
            ProjectDetailsPortable Pdp = TestProject.Project(
                TestProject.Question("Q2", AnswerType.Integer, 3),
                TestProject.Question("Q3", AnswerType.Integer, 3),
                TestProject.Variable("V1", AnswerType.Integer, "Q2)+(Q3"));

            CheckDefinitionsClass.CheckBuildDefsAll(new EntryLog("test", "check"), Pdp);

            Assert.Equal(DefStatus.Faulty, ((VariableEntry)Pdp.Entries[2]).dac.DefinitionStatus);
        }

        [Fact]
        public void CheckBuildDefsAllLogsSecondRejectResponse()
        {
            VariableEntry ve = new VariableEntry() { Name = "V1", Text = "V1 text", AnswerType = AnswerType.Single };
            ve.ResponseListMake();
            // Both responses carry the same definition "R"; the test expects a single
            // ERR_Reject_Surplus fault, not one per response.
            ve.ResponseList.Add(new VariableResponse() { Text = "Else", DefinitionTestSyntaxSpaced = "R" });
            ve.ResponseList.Add(new VariableResponse() { Text = "Other", DefinitionTestSyntaxSpaced = "R" });
            ve.AllocateResponseNumbers();
            EntryLog elLog = new EntryLog("test", "check");

            CheckDefinitionsClass.CheckBuildDefsAll(elLog, TestProject.Project(ve));

            Assert.Equal(AllTexts.ERR_Reject_Surplus, Assert.Single(elLog.EntryLogFaults).Problem);
        }

        [Fact]
        public void DataLocationsAllocateFitsFixedMultiResponsesAroundTheSerial()
        {
            VariableEntry ve = new VariableEntry() { Name = "V1", Text = "V1 text", AnswerType = AnswerType.Multi, StoreInData = true };
            ve.EntrySizes = new EntrySizesBlock() { DataWidth = 1, DataRepeats = 1 };
            ve.ResponseListMake();
            foreach (string strText in new[] { "A", "B", "C" })
            {
                ve.ResponseList.Add(new VariableResponse() { Text = strText });
            }
            ve.AllocateResponseNumbers();
            ProjectDetailsPortable Pdp = TestProject.Project(ve);
            // With fixed multi responses each of the three responses is expected to take its own
            // repeat of width 1.
            Pdp.MultiFixedResponses = true;
            // The serial sits at location 3 with width 3, covering locations 3, 4 and 5.
            Pdp.LocationSerial = 3;
            Pdp.WidthSerial = 3;

            Pdp.DataLocationsAllocate(0);

            // The expected results are three repeats and a start at 6, the first location after
            // the serial's span.
            Assert.Equal(3, ve.DataRepeats);
            Assert.Equal(6, ve.DataLocation);
        }

        [Fact]
        public void GridQuestionXmlRoundTripKeepsItsType()
        {
            // The serializer is built for GridQuestionEntry alone, with no extra types.
            XmlSerializer xs = new XmlSerializer(typeof(GridQuestionEntry));
            StringWriter sw = new StringWriter();
            xs.Serialize(sw, new GridQuestionEntry() { Name = "G1", Text = "G1 text", AnswerType = AnswerType.Single });

            GridQuestionEntry gqeBack = (GridQuestionEntry)xs.Deserialize(new StringReader(sw.ToString()));

            // EntryType is never set before serializing, yet the read-back object is expected to
            // report GridIn.
            Assert.Equal(EntryTypes.GridIn, gqeBack.EntryType);
        }
    }
}
