namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Counts of different categories of simple raw hole contents
    /// </summary>
    public class RawHoleCount
    {
        /// <summary>
        /// Count of unfilled holes (no contents)
        /// </summary>
        public long Blank = 0;

        /// <summary>
        /// Count of holes with any contents
        /// </summary>
        public long AnyContents = 0;

        /// <summary>
        /// Count of holes with letters
        /// </summary>
        public long AnyLetter = 0;

        /// <summary>
        /// Count of holes with digits
        /// </summary>
        public long AnyDigit = 0;

        /// <summary>
        /// Count of holes with punctuation or other characters 
        /// </summary>
        public long AnyOther = 0;

        /// <summary>
        /// Count of raw holes with code V (AIDC exception)
        /// </summary>
        public long CodeV = 0;

        /// <summary>
        /// Count of raw holes with code X (four dot mask)
        /// </summary>
        public long CodeX = 0;

        /// <summary>
        /// Count of raw holes with code 0 (vertical line)
        /// </summary>
        public long Code0 = 0;

        /// <summary>
        /// Count of raw holes with code 1 (default code)
        /// </summary>
        public long Code1 = 0;

        /// <summary>
        /// Count of raw holes with code 2 (first correction code)
        /// </summary>
        public long Code2 = 0;

        /// <summary>
        /// Count of raw holes with code 3 (second correction code)
        /// </summary>
        public long Code3 = 0;

        /// <summary>
        /// Count of raw holes with code 4 (third correction code)
        /// </summary>
        public long Code4 = 0;

        /// <summary>
        /// Count of raw holes with code 5 (fourth correction code)
        /// </summary>
        public long Code5 = 0;

        /// <summary>
        /// Count of raw holes with code 6 (fifth correction code)
        /// </summary>
        public long Code6 = 0;

        /// <summary>
        /// Count of raw holes with code 7 (two dot mask)
        /// </summary>
        public long Code7 = 0;

        /// <summary>
        /// Count of raw holes with code 8 (four dot mask with vertical line)
        /// </summary>
        public long Code8 = 0;

        /// <summary>
        /// Count of raw holes with code 9 (two dot mask with vertical line)
        /// </summary>
        public long Code9 = 0;

        /// <summary>
        /// Count of raw holes with contents that cannot be reconciled
        /// </summary>
        public long Multi = 0;
    }
}
