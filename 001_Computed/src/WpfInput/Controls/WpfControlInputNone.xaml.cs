using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Shows an entry that takes no answer: its texts, and below them mediaGrid,
    /// where the window puts a picture or a video.
    /// </summary>
    public partial class WpfControlInputNone : UserControl
    {
        #region Constructor
        public WpfControlInputNone(ProjectSettings psMain, ProjectDetailsPortable Pdp, InputWindowEntry iwe)
        {
            InitializeComponent();

            // there is no value: nothing is passed to the record; the window reads
            // the status of the value before keying on each key, so that must exist too
            if (iwe.IevOld == null)
            {
                iwe.IevOld = new InputEntryValue(0, InputEntryStatus.Untouched);
            }
            WpfControlInputShared.ShowEntry(iwe, TextBlockQuestion, TextBlockInstruct);
        }
        #endregion

        #region Called by the window
        public void GiveResponseFocus()
        {
            Focus();
        }

        /// <summary>
        /// Prepare: the entry becomes the current one and takes the focus, unless it shows
        /// a picture or video (the window then gives the focus to its Next button).
        /// Nothing is keyed, so nothing can be wrong.
        /// </summary>
        public bool IsValueOK(InputWhenChecking iwc)
        {
            if (iwc == InputWhenChecking.Prepare && mediaGrid.Children.Count == 0)
            {
                GiveResponseFocus();
            }
            return true;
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
