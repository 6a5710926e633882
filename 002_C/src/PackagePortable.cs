using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VeldaTro.Britenix.Portable.Library
{
    /// <summary>
    /// General package handler in the management environment
    /// </summary>
    public class PackagePortable
    {
        /// <summary>
        /// Get an item from the list
        /// </summary>
        /// <param name="ppiList">the list</param>
        /// <param name="pft">the item</param>
        /// <returns>The index, -1 for error</returns>
        public static int WhichPackagePartIs(List<PackagePartInfo> ppiList, PackageFileType pft)
        {
            // Returns the index of the first part with this type and ignores any later duplicates.
            int iwhich;
            for (iwhich = 0; iwhich < ppiList.Count; iwhich++)
            {
                if (ppiList[iwhich].PftType == pft)
                    return iwhich;
            }
            return -1;
        }
        /// <summary>
        /// Scan the entries to isolate project, client and interviewer names
        /// </summary>
        /// <param name="Pdp">Project details</param>
        /// <param name="Name1">Project</param>
        /// <param name="Name2">Client</param>
        /// <param name="Name3">Interviewer</param>
        public static void GetProjectNames(ProjectDetailsPortable Pdp, out string Name1, out string Name2, out string Name3)
        {
            // All three names stay null when there are no entries.
            Name1 = null;
            Name2 = null;
            Name3 = null;
            int Val = 0;
            int Val1;
            int Val2;
            int Val3;

            // get total length of Entry names and split into piecess for analysis
            foreach (Entry ent in Pdp.Entries)
            {
                Val += ent.Name.Length;
            }
            // Integer division sets the thresholds. With lengths 10, 20 and 30 the total is 60,
            // giving 10, 30 and 50.
            Val1 = Val / 6;      // 1/6
            Val2 = Val / 2;      // middle = half
            Val3 = Val * 5 / 6;  // 5 / 6
            // The running sum starts at 1, so with the lengths above it reaches 11, 31 and 61 and
            // picks the first, second and third names.
            Val = 1;    // using position not where in the data the pieces start
            foreach (Entry ent in Pdp.Entries)
            {
                Val += ent.Name.Length;
                // Each name takes the first entry whose running sum passes its threshold, so one
                // long entry can fill more than one name. If every name is empty, all thresholds
                // are 0 and the first entry fills all three.
                if (Name1 == null && Val > Val1)
                {
                    Name1 = ent.Name;
                }
                if (Name2 == null && Val > Val2)
                {
                    Name2 = ent.Name;
                }
                if (Name3 == null && Val > Val3)
                {
                    Name3 = ent.Name;
                }
            }
        }

    }
}
