using System.IO;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Names taken from data files
    /// </summary>
    public class GetDataName
    {
        /// <summary>
        /// The file name minus its folder and extension
        /// </summary>
        public static string FromFileName(string strFullFileName)
        {
            // For example, a path ending in wave1.csv gives "wave1"; a null path gives null.
            return Path.GetFileNameWithoutExtension(strFullFileName);
        }
    }
}
