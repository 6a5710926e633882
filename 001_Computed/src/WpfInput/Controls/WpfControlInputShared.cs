using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// What the answer controls share: the texts above the answer, the focus handed on to their text boxes, and the keys their text boxes pass on to the window.
    /// </summary>
    internal static class WpfControlInputShared
    {
        /// <summary>
        /// Shows the question and the instruction (in its colour; hidden when there is none). The new value is the one
        /// before keying until the user changes it; returns that value.
        /// </summary>
        internal static object ShowEntry(InputWindowEntry iwe, TextBlock TextBlockQuestion, TextBlock TextBlockInstruct)
        {
            object objOld = (iwe.IevOld != null) ? iwe.IevOld.ObjectValue : null;
            iwe.IevNew = new InputEntryValue(0, InputEntryStatus.Untouched, objOld);

            TextBlockQuestion.Text = iwe.StrQuestion;
            if (String.IsNullOrEmpty(iwe.StrInstruct))
            {
                TextBlockInstruct.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlockInstruct.Text = iwe.StrInstruct;
                if (iwe.SbrInstruct != null && iwe.SbrInstruct.Color.A != 0)
                {
                    TextBlockInstruct.Foreground = iwe.SbrInstruct;
                }
            }
            return objOld;
        }

        /// <summary>
        /// The focus that the control itself gets goes on to its text box (GiveResponseFocus), where the keying is.
        /// </summary>
        internal static void HandFocusOn(UserControl uc, Action GiveResponseFocus)
        {
            uc.GotKeyboardFocus += (sender, kfea) =>
            {
                if (kfea.NewFocus == uc)
                {
                    GiveResponseFocus();
                }
            };
        }

        /// <summary>
        /// Moving and skipping keys go to the window (a text box would keep Up, Down and Page Down).
        /// </summary>
        internal static void PassKeyToWindow(ProjectDetailsPortable Pdp, UserControl uc, KeyEventArgs kea)
        {
            if (kea.Key == Key.Up || kea.Key == Key.Down)
            {
                Pdp.DoInputUpDown(uc, kea);
                kea.Handled = true;
            }
            else if (kea.Key == Key.Next)
            {
                Pdp.DoInputCompletedEntry(uc, new EventArgsComplete(true, true));
                kea.Handled = true;
            }
            else if (kea.Key == Key.F5)
            {
                Pdp.DoInputSkipEntry(uc);
                kea.Handled = true;
            }
            else if (kea.Key == Key.NumLock)
            {
                Pdp.DoInputNumlock(uc, kea);
                kea.Handled = true;
            }
        }
    }
}
