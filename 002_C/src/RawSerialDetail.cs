using System;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// One serial (record) of a data file: its number, its sequence among records of the same serial
    /// (0 when it is the only one), and the raw lines (cards) it is made of
    /// </summary>
    public class RawSerialDetail : IComparable<RawSerialDetail>
    {
        public Int64 Serial { get; private set; }
        public int Sequence { get; set; }
        public bool HasFaultyCards { get; set; }
        public RawLinePositionCollection RawLinePositionCollection { get; private set; }

        public RawSerialDetail(Int64 SerialNew, int SequenceNew = 0)
        {
            Serial = SerialNew;
            Sequence = SequenceNew;
            RawLinePositionCollection = new RawLinePositionCollection();
        }

        public void AddLine(RawLinePosition rlp)
        {
            RawLinePositionCollection.Add(rlp);
        }

        /// <summary>
        /// This is a linear scan of the lines. It is false for a serial with no lines.
        /// </summary>
        public bool ContainsCard(short Card)
        {
            foreach (RawLinePosition rlp in RawLinePositionCollection)
            {
                if (rlp.Card == Card)
                {
                    return true;
                }
            }
            return false;
        }

        public void SerialChanged(Int64 SerialNew)
        {
            Serial = SerialNew;
        }

        /// <summary>
        /// Only the serial is compared, so records of the same serial with different Sequence
        /// compare equal. A sort that does not keep equal items in place may swap them. A null
        /// rsdOther throws.
        /// </summary>
        public int CompareTo(RawSerialDetail rsdOther)
        {
            return Serial.CompareTo(rsdOther.Serial);
        }
    }
}
