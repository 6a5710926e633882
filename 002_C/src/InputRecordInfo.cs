using System;
using System.Data;
using System.Device.Location;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// One record being keyed: a value for each column of the data row, and how far the input has got.
    /// </summary>
    public class InputRecordInfo
    {
        /// <summary>
        /// The row the record is read from and written back to; InputToData writes into its
        /// columns.
        /// </summary>
        public DataRow DrSource { get; set; }
        /// <summary>
        /// Indexed by data column, not by entry position; InputToData reads it with the column
        /// number.
        /// </summary>
        public InputEntryInfo[] IeiDataValues { get; set; }
        public bool[] ReachedEntry { get; set; }
        public bool HasBeenUpdated { get; set; }
        public int SeedToUse { get; set; }
        public int VerifyChangesMade { get; set; }

        // positions in the order the entries are asked; -1 where there is none (yet)
        public int IndexFirstToShow { get; set; } = -1;
        public int IndexRandomNow { get; set; }
        public int IndexRandomFirstShowing { get; set; } = -1;
        public int IndexRandomReached { get; set; }
        public int IndexRandomReachedLQN { get; set; }
        public int IndexRandomEndReached { get; set; }
        public int IndexRandomZZZEND { get; set; } = -1;
        public int IndexRandomClosedQFE { get; set; } = -1;
        public InputWhyZZZEND IwZZZEND { get; set; }

        public DateTime DtStartSerial { get; set; }
        /// <summary>
        /// Starts at the time the record object is created.
        /// </summary>
        public DateTime DtLastZZZSEC { get; set; } = DateTime.Now;
        public GeoCoordinate GcAtStart
        {
            // The field holds object, so a position that was never set reads back as null.
            get { return (GeoCoordinate)gcAtStart; }
            set { gcAtStart = value; }
        }
        private object gcAtStart;   // System.Device is loaded only when the position is used
    }

    /// <summary>
    /// The value of one column of a record being keyed, and the fault found in it.
    /// </summary>
    public class InputEntryInfo
    {
        public InputEntryValue ievCurrent;
        public DataLogItemTypes dlit;

        public InputEntryInfo(int UpdateSequence, InputEntryStatus ies, object objValue = null)
        {
            ievCurrent = new InputEntryValue(UpdateSequence, ies, objValue);
            dlit = DataLogItemTypes.None;
        }

        /// <summary>
        /// Replace the current value in place, so that whoever holds it sees the change at once
        /// </summary>
        public void ReplaceQuestionValue(int UpdateSequence, InputEntryStatus ies, object objValue = null)
        {
            ievCurrent.UpdateSequence = UpdateSequence;
            ievCurrent.Ies = ies;
            ievCurrent.ObjectValue = objValue;
        }

        /// <summary>
        /// MemberwiseClone copies dlit and the ievCurrent reference; ievCurrent is then copied so
        /// that ReplaceQuestionValue on the clone leaves the original alone. ObjectValue itself
        /// stays shared, so an Int32[] is the same array in both.
        /// </summary>
        public InputEntryInfo Clone()
        {
            InputEntryInfo ieiClone = (InputEntryInfo)this.MemberwiseClone();
            ieiClone.ievCurrent = ievCurrent.Clone();
            return ieiClone;
        }
    }

    /// <summary>
    /// A value with its status: Int32 (single), Int32[] (multi), Int64 (integer), Double (float),
    /// DateTime (date, time), String (character, verbatim), Boolean (filter), or null when empty.
    /// </summary>
    public class InputEntryValue
    {
        public int UpdateSequence { get; set; }
        public InputEntryStatus Ies { get; set; }
        public object ObjectValue { get; set; }

        public InputEntryValue(int UpdateSequenceNew, InputEntryStatus iesNew, object objValueNew = null)
        {
            UpdateSequence = UpdateSequenceNew;
            Ies = iesNew;
            ObjectValue = objValueNew;
        }

        /// <summary>
        /// Shallow copy: ObjectValue is shared, so an Int32[] must not be changed in place through
        /// either copy.
        /// </summary>
        public InputEntryValue Clone()
        {
            return (InputEntryValue)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// What a check of a record runs with: the record, the checks wanted and the log for the faults.
    /// </summary>
    public class InputRecordCheck
    {
        public int UpdateSequence;
        public DataEditChecks dec;
        public InputRecordInfo iri;
        public DataLog dlLog;
        public RawSerialDetail rsd;
        public InputRecordCheckThis irct;

        public InputRecordCheck(int UpdateSequenceNew, DataEditChecks decNew, InputRecordInfo iriNew, DataLog dlLogNew)
        {
            UpdateSequence = UpdateSequenceNew;
            dec = decNew;
            iri = iriNew;
            dlLog = dlLogNew;
            // rsd is built from columns 1 and 2 of the row and stays null when there is no record
            // or no row. irct is never set here.
            if (iri != null && iri.DrSource != null)
            {
                rsd = new RawSerialDetail(GetCell.GetLongFromDR(iri.DrSource[1]), GetCell.GetIntFromDR(iri.DrSource[2]));
            }
        }

        /// <summary>
        /// The entry being checked and its value
        /// </summary>
        public class InputRecordCheckThis
        {
            public Entry entry;
            public InputEntryInfo iei;
            public string strExtra;

            public InputRecordCheckThis(Entry entryNew, InputEntryInfo ieiNew)
            {
                entry = entryNew;
                iei = ieiNew;
            }
        }
    }
}
