using System.Collections.Generic;

namespace VeldaTro.Britenix.Portable.Library {

    /// <summary>
    /// A named random section of the program: its random ranges, and all its ranges in the order they are asked.
    /// </summary>
    public class RandomProgram {
        public string strName;
        /// <summary>
        /// Zero means no fixed seed; SortRandomGroup then derives one from the record seed and the
        /// name.
        /// </summary>
        public int RandomSeed;
        public int[] OrderList;
        /// <summary>
        /// rerRandomOnly is in program order; rerAll is filled by SortRandomGroup in asking order.
        /// </summary>
        public List<RandomEntryRange> rerRandomOnly = new List<RandomEntryRange>();
        public List<RandomEntryRange> rerAll = new List<RandomEntryRange>();
    }

    /// <summary>
    /// A range of entries, from a random begin to its random end, or the entries between two such ranges.
    /// </summary>
    public class RandomEntryRange {
        public bool IsRandom;
        /// <summary>
        /// -1 means not yet set.
        /// </summary>
        public int FromWhich = -1;
        public int ToWhich = -1;

        public RandomEntryRange(bool IsRandomNew) {
            IsRandom = IsRandomNew;
        }
    }
}
