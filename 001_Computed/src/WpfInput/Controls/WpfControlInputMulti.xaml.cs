/*
 * Keys a multi response entry. There is one check box for each response shown, and its Tag holds
 * the Response. Characters passed on by the window build up in strKeyed and are matched, ignoring
 * case, against the responses' InputKeyDisplay; a match toggles that box. Every change ends in
 * SetValueFromLines, which sets the entry's new value to the sorted response numbers and raises
 * Pdp's text and value events. settingValue stops the check box events from running while code
 * changes boxes, so SetValueFromLines runs once per change.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Keys a multi response entry: one line per response shown, with its key and text.
    /// Keying a response key (passed on by the window) or clicking a line turns it on or off.
    /// </summary>
    public partial class WpfControlInputMulti : UserControl
    {
        #region Members
        public bool NotWanted { get; set; }

        private readonly ProjectDetailsPortable Pdp;
        private readonly InputWindowEntry iwe;
        /// <summary>
        /// The part of a key keyed so far while a longer key can still follow. It is empty when no
        /// key is pending.
        /// </summary>
        private string strKeyed = "";
        /// <summary>
        /// True while code changes check boxes, so that CheckBoxResponse_Changed does nothing.
        /// </summary>
        private bool settingValue;
        #endregion

        #region Constructor
        public WpfControlInputMulti(ProjectSettings psMain, ProjectDetailsPortable PdpIn, InputWindowEntry iweIn)
        {
            InitializeComponent();

            Pdp = PdpIn;
            iwe = iweIn;

            object objOld = WpfControlInputShared.ShowEntry(iwe, TextBlockQuestion, TextBlockInstruct);

            if (iwe.RcToShow != null)
            {
                foreach (Response r in iwe.RcToShow)
                {
                    // The boxes are not focusable, so the focus stays on the control, which the
                    // window sends the keys to. Text containing "[" goes through CarryForwardText
                    // before it is shown.
                    CheckBox cbResponse = new CheckBox
                    {
                        Content = new TextBlock { Text = r.InputKeyDisplay + "  " + (r.Text != null && r.Text.Contains("[") ? iwe.Irb.CarryForwardText(iwe.Irc.iri, iwe.IndexEntry + 1, r.Text) : r.Text), TextWrapping = TextWrapping.Wrap },
                        Tag = r,
                        Focusable = false,
                        IsChecked = (iwe.SelectedResps != null) && iwe.SelectedResps.Contains(r.ResponseNumber)
                    };
                    // Checking and unchecking both lead to the same recalculation of the value.
                    cbResponse.Checked += CheckBoxResponse_Changed;
                    cbResponse.Unchecked += CheckBoxResponse_Changed;
                    PanelResponses.Children.Add(cbResponse);
                }
            }

            if (iwe.IevOld != null && iwe.IevOld.Ies == InputEntryStatus.AnswerLock)
            {
                // The whole panel is disabled, so the boxes can't be clicked.
                PanelResponses.IsEnabled = false;
            }
        }
        #endregion

        #region Called by the window
        /// <summary>
        /// False when the entry does not fit in the height left on screen.
        /// </summary>
        public bool PrepareLayout()
        {
            // A width of zero or less is taken as no limit. The height is measured freely and then
            // compared with the height left.
            double dWidth = (iwe.WidthAvailable > 0) ? iwe.WidthAvailable : double.PositiveInfinity;
            Measure(new Size(dWidth, double.PositiveInfinity));
            return DesiredSize.Height <= iwe.HeightAvailable;
        }

        public void GiveResponseFocus()
        {
            Focus();
        }

        /// <summary>
        /// Prepare: the entry becomes the current one and takes the focus.
        /// False (with the error shown) while a response key is only partly keyed.
        /// </summary>
        public bool IsValueOK(InputWhenChecking iwc)
        {
            if (iwc == InputWhenChecking.Prepare)
            {
                GiveResponseFocus();
            }

            // A pending prefix that is not itself a key fails. For example, with keys "10" and
            // "11", a lone "1" gives the error.
            if (strKeyed.Length > 0 && FindResponse(strKeyed) == null)
            {
                Pdp.DoInputShowError(this, new EventArgsString("Incomplete response key: " + strKeyed));
                return false;
            }
            return true;
        }

        public void MakeEmpty()
        {
            strKeyed = "";
            settingValue = true;
            foreach (CheckBox cbResponse in PanelResponses.Children)
            {
                cbResponse.IsChecked = false;
            }
            settingValue = false;

            iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            Pdp.DoInputShowText(this, new EventArgsString(""));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));
        }

        /// <summary>
        /// Ctrl+A: every response that may go with others is turned on.
        /// </summary>
        public void SetAll()
        {
            strKeyed = "";
            settingValue = true;
            foreach (CheckBox cbResponse in PanelResponses.Children)
            {
                // A SingleOnly response is turned off here, even if it was on.
                cbResponse.IsChecked = !((Response)cbResponse.Tag).SingleOnly;
            }
            settingValue = false;

            SetValueFromLines();
        }

        /// <summary>
        /// A character keyed while this entry is current: it is added to the key being keyed.
        /// </summary>
        public InputKeyUsed AddedCharacter(char charTyped)
        {
            // Example with keys "1", "2" and "10": "1" toggles response 1 and stays pending. Then
            // "0" toggles "10" on and toggles "1" back off. If "2" follows "1" instead, "12" is
            // faulty, so "2" alone is tried; it toggles 2 and leaves 1 on.
            InputKeyUsed ikr = UseKeyed(strKeyed + charTyped);
            if (ikr == InputKeyUsed.Faulty && strKeyed.Length > 0)
            {
                // start a new key with this character
                ikr = UseKeyed(charTyped.ToString());
            }
            return ikr;
        }

        public InputKeyUsed RemovedCharacter()
        {
            // Ignored tells the window that there was no pending key to shorten. Removing a
            // character does not undo a toggle already made.
            if (strKeyed.Length == 0)
            {
                return InputKeyUsed.Ignored;
            }

            strKeyed = strKeyed.Substring(0, strKeyed.Length - 1);
            Pdp.DoInputShowText(this, new EventArgsString(strKeyed));
            return InputKeyUsed.Used;
        }

        /// <summary>
        /// Whether one of the responses now chosen closes the interview.
        /// </summary>
        public InputWhyZZZEND IsRoutingToEnd()
        {
            // No value, or an empty one, gives no routing.
            if (iwe.IevNew == null || iwe.IevNew.ObjectValue == null)
            {
                return InputWhyZZZEND.Unknown;
            }

            // The value is taken as the int[] that SetValueFromLines makes. The first response in
            // number order with Close or Ineligible routing decides the result.
            foreach (int iResponse in (int[])iwe.IevNew.ObjectValue)
            {
                // Responses that are not QuestionResponse, or have no routing after them, are
                // passed over.
                QuestionResponse qr = iwe.Qve.ResponseList.GetResponseNumber(iResponse) as QuestionResponse;
                if (qr != null && qr.RoutingAfter != null)
                {
                    if (qr.RoutingAfter.RoutingType == RoutingTypes.Close)
                    {
                        return InputWhyZZZEND.OutOfQuota;
                    }
                    if (qr.RoutingAfter.RoutingType == RoutingTypes.Ineligible)
                    {
                        return InputWhyZZZEND.Ineligible;
                    }
                }
            }
            return InputWhyZZZEND.Unknown;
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

        #region Keying
        private InputKeyUsed UseKeyed(string strTry)
        {
            // With no responses shown, every key is faulty.
            if (iwe.RcToShow == null)
            {
                return InputKeyUsed.Faulty;
            }

            Response rFound = FindResponse(strTry);
            bool hasLongerKey = false;
            foreach (Response r in iwe.RcToShow)
            {
                string strKey = r.InputKeyDisplay;
                // A longer key beginning with the keyed text, ignoring case, means more characters
                // may follow.
                if (strKey.Length > strTry.Length && strKey.StartsWith(strTry, StringComparison.OrdinalIgnoreCase))
                {
                    hasLongerKey = true;
                    break;
                }
            }

            // Neither a key nor the start of one: strKeyed is left as it was, so AddedCharacter
            // can retry with the character alone.
            if (rFound == null && !hasLongerKey)
            {
                return InputKeyUsed.Faulty;
            }

            // keep what is keyed while a longer key can still follow; a shorter key keyed so far gives way to it
            Response rShorter = (strKeyed.Length > 0 && strTry.Length > strKeyed.Length) ? FindResponse(strKeyed) : null;
            // Keeps the keyed text pending while a longer key can follow, else clears it.
            strKeyed = hasLongerKey ? strTry : "";
            // Only a prefix so far: the pending text is shown, and nothing is toggled.
            if (rFound == null && rShorter == null)
            {
                Pdp.DoInputShowText(this, new EventArgsString(strKeyed));
                return InputKeyUsed.Used;
            }

            settingValue = true;
            foreach (CheckBox cbResponse in PanelResponses.Children)
            {
                if (cbResponse.Tag == rFound || cbResponse.Tag == rShorter)
                {
                    // Toggles the matched response. A shorter one keyed before is toggled too,
                    // which turns it back off when the longer key takes its place.
                    cbResponse.IsChecked = (cbResponse.IsChecked != true);
                }
            }
            settingValue = false;

            SetValueFromLines();
            return InputKeyUsed.Used;
        }

        private Response FindResponse(string strKey)
        {
            if (iwe.RcToShow != null)
            {
                foreach (Response r in iwe.RcToShow)
                {
                    // Keys match whole and ignoring case, so "a" finds "A".
                    if (String.Equals(r.InputKeyDisplay, strKey, StringComparison.OrdinalIgnoreCase))
                    {
                        return r;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The value is the numbers of the responses turned on, in increasing order; empty when none is on.
        /// </summary>
        private void SetValueFromLines()
        {
            List<int> liResponses = new List<int>();
            string strKeys = "";
            foreach (CheckBox cbResponse in PanelResponses.Children)
            {
                if (cbResponse.IsChecked == true)
                {
                    Response r = (Response)cbResponse.Tag;
                    liResponses.Add(r.ResponseNumber);
                    // The keys of the boxes that are on, in panel order and joined by single
                    // spaces, e.g. "1 3".
                    strKeys = (strKeys + " " + r.InputKeyDisplay).Trim();
                }
            }
            // The value is ordered by response number, not by the order of the panel.
            liResponses.Sort();

            if (liResponses.Count == 0)
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualEmpty, null);
            }
            else
            {
                iwe.IevNew = new InputEntryValue(0, InputEntryStatus.ManualValue, liResponses.ToArray());
            }
            Pdp.DoInputShowText(this, new EventArgsString(strKeys));
            Pdp.DoInputNewValue(this, new EventArgsInt(iwe.PositionOnScreen));
        }

        private void CheckBoxResponse_Changed(object sender, RoutedEventArgs e)
        {
            if (settingValue)
            {
                return;
            }

            // A click ends any pending key.
            strKeyed = "";
            SetValueFromLines();
        }
        #endregion
    }
}
