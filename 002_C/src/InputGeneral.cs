using System;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// General input package values
    /// </summary>
    public class InputGeneral
    {
        /// <summary>
        /// Copies of the input file key and initial vector set by SetTempValues
        /// </summary>
        public static void GetInputInfo(ProjectDetailsPortable Pdp, out byte[] bInitialVector1, out byte[] bInitialVector2)
        {
            // Clones, so a caller can change or clear its arrays without touching the ones kept in
            // Pdp.
            bInitialVector1 = (byte[])Pdp.InputFileKey.Clone();
            bInitialVector2 = (byte[])Pdp.InputFileIV.Clone();
        }

        /// <summary>
        /// Hash of a text that stays the same from one run to the next
        /// </summary>
        public static Int32 SimpleHash(string strToHash)
        {
            Int32 hash = 17;
            foreach (char c in strToHash)
            {
                // unchecked wraps on overflow. Empty text gives 17; "AB" gives (17*31+65)*31+66 =
                // 18418.
                hash = unchecked(hash * 31 + c);
            }
            return hash;
        }
    }
}
