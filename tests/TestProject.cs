using VeldaTro.Britenix.Portable.Library;

namespace Tests
{
    // Builds the small projects the tests run on, as the project editor would.
    public static class TestProject
    {
        public static QuestionEntry Question(string strName, AnswerType at, int iWidth, params string[] strResponses)
        {
            QuestionEntry qe = new QuestionEntry() { Name = strName, Text = strName + " text", AnswerType = at };
            qe.EntrySizes = new EntrySizesBlock() { DataWidth = iWidth, DataRepeats = 1 };
            if (strResponses.Length > 0)
            {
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

        public static ProjectDetailsPortable Project(params Entry[] entries)
        {
            ProjectDetailsPortable Pdp = new ProjectDetailsPortable("tester");
            Pdp.Entries.AddRange(entries);
            Pdp.Entries.AddAllToDict();
            return Pdp;
        }
    }
}
