using System.Windows.Controls;
using System.Windows.Media;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Shows a filter entry: its texts, its definition and whether it is true for the record now.
    /// </summary>
    public partial class WpfControlInputLogic : UserControl
    {
        #region Constructor
        public WpfControlInputLogic(ProjectSettings psMain, InputWindowEntry iwe, FilterEntry fe, InputRecordBlock irb)
        {
            InitializeComponent();

            // the filter is calculated, never keyed: nothing is passed to the record
            object objOld = (iwe.IevOld != null) ? iwe.IevOld.ObjectValue : null;
            iwe.IevNew = new InputEntryValue(0, InputEntryStatus.Untouched, objOld);

            TextBlockQuestion.Text = iwe.StrQuestion;
            TextBlockDefinition.Text = fe.DefinitionTestSyntaxSpaced;

            bool isTrue = (objOld is bool) && (bool)objOld;
            if (iwe.Irc != null && fe.dtc != null)
            {
                bool isRejectNeeded = true;
                isTrue = irb.IsDefinitionTrue(iwe.Irc, fe.dtc, ref isRejectNeeded);
            }
            TextBlockResult.Text = isTrue ? AllTexts.INF_Logic_True : AllTexts.INF_Logic_False;
        }
        #endregion

        #region Called by the window
        public void GiveResponseFocus()
        {
            Focus();
        }

        public void SetBorder(Brush brush)
        {
            BorderEntry.BorderBrush = brush;
        }

        public void SetBackground(Brush brush)
        {
            BorderEntry.Background = brush;
        }
        #endregion
    }
}
