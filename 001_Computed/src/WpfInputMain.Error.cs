/*
 * Reports input errors on the main input window and records whether the user has changed any data.
 * ShowInputError writes the message into textBlockError and colours it by whether the message is
 * empty. When the focused index lies within iwi.IweAll, it also marks the focused entry's border
 * as having focus or as faulty. NoteDataChanged sets suid.ChangedData once the focused entry's new
 * value has left the Untouched status, and nothing here clears that flag again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    public partial class WpfInputMain : Window
    {
        private void ShowInputError(string strError)
        {
            textBlockError.Text = strError;

            if (string.IsNullOrEmpty(strError))
            {
                textBlockError.Background = SystemColors.ControlBrush;
                textBlockError.Foreground = SystemColors.ControlTextBrush;
            }
            else
            {
                this.textBlockError.Background = Brushes.Tomato;
                this.textBlockError.Foreground = Brushes.White;
            }

            // The range check guards the list lookup. If the focus index is -1 or past the end,
            // only the text and colours change and no entry border is updated.
            if (iwi.IweAll != null && iwi.IweAll.Count > indexWhichHasFocusOnScreen && indexWhichHasFocusOnScreen >=0)
            {
                InputWindowEntry iWE = iwi.IweAll[indexWhichHasFocusOnScreen];

                if (string.IsNullOrEmpty(strError))
                {
                    SetInputBorder(iWE.Uc, InputStatusColour.HasFocusNow);
                }
                else
                {
                    SetInputBorder(iWE.Uc, InputStatusColour.Faulty);
                }
            }

        }
        private void NoteDataChanged()
        {
            // Once the flag is set it stays set, so later calls return before doing any lookup.
            if (suid.ChangedData)
            {
                return;
            }

            if (iwi.IweAll == null)
            {
                return;
            }

            // The focused index is used here without a range check, so callers must make sure it
            // lies within IweAll.
            if (iwi.IweAll[indexWhichHasFocusOnScreen].IevNew != null)
            {
                if (iwi.IweAll[indexWhichHasFocusOnScreen].IevNew.Ies != InputEntryStatus.Untouched)
                {
                    suid.ChangedData = true;
                }
            }
        }

        internal delegate void InvokeDelegate();
    }
}
