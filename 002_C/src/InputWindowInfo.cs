using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// The options an input window runs with.
    /// </summary>
    public class InputWindowOptions
    {
        public InputFileOptions Ifo { get; set; }
        public InputStartupDetails Isd { get; set; }
        public EntryCollection EcToTest { get; set; }
        public bool UsingDataInput { get; set; }
        public bool SelectedOnly { get; set; }
        public bool ShowVerbatim { get; set; }
        public bool WarnedOldZZZ { get; set; }

        /// <param name="ifoNew">Input options of the input file</param>
        /// <param name="CopyOptions">Work on a copy of the input options, not on those of the file</param>
        public InputWindowOptions(InputFileOptions ifoNew, bool CopyOptions)
        {
            Ifo = CopyOptions ? ifoNew.Clone() : ifoNew;
        }

        public InputWindowOptions Clone()
        {
            return (InputWindowOptions)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// The record being keyed in the input window, the entries in the order they are asked, and those on screen.
    /// </summary>
    public class InputWindowInfo
    {
        public ProjectDetailsPortable Pdp { get; set; }
        public InputRecordInfo IriCurrent { get; set; }
        public long SerialCurrent { get; set; }
        public List<InputWindowEntryInfo> IweiListRandomDo { get; set; }
        public Collection<InputWindowEntry> IweAll { get; set; }
    }

    /// <summary>
    /// One entry in the order the entries are asked.
    /// </summary>
    public class InputWindowEntryInfo
    {
        public int IndexEntry { get; set; }
        public bool ShowEntry { get; set; }
        public bool FirstOnScreen { get; set; }
        public bool NeedsImage { get; set; }
        public InputEntryShowingStatus Iess { get; set; }

        public InputWindowEntryInfo(int IndexEntryNew, bool ShowEntryNew)
        {
            IndexEntry = IndexEntryNew;
            ShowEntry = ShowEntryNew;
        }
    }

    /// <summary>
    /// One entry on screen: its texts, its value before and after keying, and the control that keys it (Uc).
    /// </summary>
    public class InputWindowEntry
    {
        public InputWindowOptions Iwo { get; set; }
        public InputRecordBlock Irb { get; set; }
        public InputRecordCheck Irc { get; set; }
        public InputModeInUse Imiu { get; set; }
        public int IndexEntry { get; set; }
        public int IndexRandomEntry { get; set; }
        public int PositionOnScreen { get; set; }
        public double HeightAvailable { get; set; }
        public double WidthAvailable { get; set; }
        public Entry Entry { get; set; }
        public QueVarEntry Qve { get; set; }
        public string StrQuestion { get; set; }
        public string StrInstruct { get; set; }
        public SolidColorBrush SbrInstruct { get; set; }
        public ResponseCollection RcToShow { get; set; }
        public List<int> SelectedResps { get; set; }
        public InputEntryValue IevOld { get; set; }
        public InputEntryValue IevNew { get; set; }
        public DataLogItemTypes Dlit { get; set; }
        public UserControl Uc { get; set; }
    }
}
