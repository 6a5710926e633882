using System;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// One row of the entry list beside the questions in WpfInputMain.
    /// Background and Foreground hold the name of the state the row shows
    /// ("Current", "Answered", "Skipped" ...), as set by SetEntryListColour.
    /// </summary>
    public class ListViewContent
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public int IndexRandom { get; set; }
        public string Background { get; set; }
        public string Foreground { get; set; }

        /// <summary>
        /// The list view of the window has no columns: it shows each row through this.
        /// </summary>
        public override string ToString()
        {
            // Each row shows as three lines: Name, Text, then Value. A null part shows as an empty
            // line, because string concatenation treats null as empty.
            return Name + Environment.NewLine + Text + Environment.NewLine + Value;
        }
    }
}
