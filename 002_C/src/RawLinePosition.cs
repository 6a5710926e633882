using System.Collections.Generic;
using System.Linq;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Where one line (card) of a serial stands in a raw data file: the file, the byte position and the length
    /// </summary>
    public class RawLinePosition
    {
        /// <summary>
        /// File indexes come from a short and cards too, so the lines of one serial are limited to
        /// the short range of cards.
        /// </summary>
        public short FileIndex { get; private set; }
        public long Position { get; private set; }
        public int Length { get; private set; }
        public long Serial { get; private set; }
        public short Card { get; private set; }

        public RawLinePosition(short FileIndexNew, long PositionNew, int LengthNew, long SerialNew, short CardNew)
        {
            // A new position and a rewritten one are filled the same way, through LineReplaced.
            LineReplaced(FileIndexNew, PositionNew, LengthNew, SerialNew, CardNew);
        }

        /// <summary>
        /// The line has been written again, elsewhere
        /// </summary>
        public void LineReplaced(short FileIndexNew, long PositionNew, int LengthNew, long SerialNew, short CardNew)
        {
            FileIndex = FileIndexNew;
            Position = PositionNew;
            Length = LengthNew;
            Serial = SerialNew;
            Card = CardNew;
        }
    }

    /// <summary>
    /// The lines of raw data files, kept in the order last asked for: as found in the files,
    /// by serial (lines of a serial as found), or by serial and card
    /// </summary>
    public class RawLinePositionCollection : List<RawLinePosition>
    {
        public RawLinePositionOrders RawLinePositionOrder { get; private set; }

        /// <summary>
        /// The order is kept, so a later SortDo puts the lines back into the same order.
        /// </summary>
        public void SortBy(RawLinePositionOrders rlpoNew)
        {
            RawLinePositionOrder = rlpoNew;
            SortDo();
        }

        public void SortDo()
        {
            // OrderBy keeps lines that compare equal in the order they stand
            IEnumerable<RawLinePosition> rlpSorted;
            if (RawLinePositionOrder == RawLinePositionOrders.Serial)
            {
                rlpSorted = this.OrderBy(rlp => rlp.Serial);
            }
            else if (RawLinePositionOrder == RawLinePositionOrders.SerialAndCard)
            {
                rlpSorted = this.OrderBy(rlp => rlp.Serial).ThenBy(rlp => rlp.Card);
            }
            else
            {
                // Any other order, whatever its value, falls back to file order: file index first,
                // then byte position.
                rlpSorted = this.OrderBy(rlp => rlp.FileIndex).ThenBy(rlp => rlp.Position);
            }
            // The OrderBy query reads this list lazily, so it is turned into a list before Clear;
            // clearing first would leave nothing to add back.
            List<RawLinePosition> rlpList = rlpSorted.ToList();
            Clear();
            AddRange(rlpList);
        }
    }
}
