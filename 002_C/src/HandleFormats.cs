using System;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// Builds the format information held by a project
    /// </summary>
    public class HandleFormats
    {
        /// <summary>
        /// Set the default format information of a project, one entry for each FormatID
        /// </summary>
        /// <param name="Pdp">Project to receive the defaults</param>
        public static void MakeFormatInfoArray(ProjectDetailsPortable Pdp)
        {
            // One entry per FormatID name, in the order Enum.GetNames returns them.
            string[] strNames = Enum.GetNames(typeof(FormatID));
            Pdp.FiDefaults = new FormatInfo[strNames.Length];
            Pdp.FiDefaultsForTables = new FormatInfo[strNames.Length];
            for (int i = 0; i < strNames.Length; i++)
            {
                foreach (FormatInfo[] fiArray in new[] { Pdp.FiDefaults, Pdp.FiDefaultsForTables })
                {
                    // Each array gets its own FormatInfo objects, so changing a table default
                    // leaves the general default unchanged.
                    fiArray[i] = new FormatInfo() { StrName = strNames[i] };
                }
            }
        }
    }
}
