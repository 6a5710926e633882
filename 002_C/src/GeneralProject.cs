/*
 * Keeps a project's full path, directory and name in step and converts the data, table and quota
 * file paths between full form and a form relative to the project directory. The Get helpers strip
 * the project directory from a stored full path, and the Set helpers combine a relative path with
 * it before storing, so ProjectDirectory must be set through SetProjectFullPath first for either
 * direction to work.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VeldaTro.Britenix.Portable.Library
{
    public class GeneralProject
    {
        // Project properties.

        public static void SetProjectFullPath(ProjectDetailsPortable Pdp, string strFull)
        {
            Pdp.FullPath = strFull;

            // If Path throws on a malformed path, the directory and the name each fall back to
            // null on their own, and the Get and Set helpers then return their input unchanged.
            try
            {
                Pdp.ProjectDirectory = System.IO.Path.GetDirectoryName(strFull);
            }
            catch { Pdp.ProjectDirectory = null; }

            try
            {
                Pdp.ProjectName = System.IO.Path.GetFileNameWithoutExtension(strFull);
            }
            catch { Pdp.ProjectName = null; }
        }


        // Data file properties.
        public static String GetDataRelativePath(ProjectDetailsPortable Pdp)
        {
            return GetRelativeToProject(Pdp, Pdp.DataFullPath);
        }
        public static void SetDataRelativePath(ProjectDetailsPortable Pdp, String strRelative)
        {
            Pdp.DataFullPath = SetRelativeToProject(Pdp, strRelative);
        }

        // Table file properties.
        public static String GetTableRelativePath(ProjectDetailsPortable Pdp)
        {
            return GetRelativeToProject(Pdp, Pdp.TablesFullPath);
        }
        public static void SetTableRelativePath(ProjectDetailsPortable Pdp, String strRelative)
        {
            Pdp.TablesFullPath = SetRelativeToProject(Pdp, strRelative);
        }


        // Quota file properties.
        public static String GetQuotaRelativePath(ProjectDetailsPortable Pdp)
        {
            return GetRelativeToProject(Pdp, Pdp.QuotaFullPath);
        }
        public static void SetQuotaRelativePath(ProjectDetailsPortable Pdp, String strRelative)
        {
            Pdp.QuotaFullPath = SetRelativeToProject(Pdp, strRelative);
        }


        // Path helper functions.

        public static String GetRelativeToProject(ProjectDetailsPortable Pdp, String strFullFileName)
        {
            if (strFullFileName != null && Pdp.ProjectDirectory != null)
            {
                // Adding the separator stops a sibling folder that shares the prefix, such as
                // C:\Proj2 against C:\Proj, from matching, and StartsWith here compares
                // case-sensitively.
                if (strFullFileName.StartsWith(Pdp.ProjectDirectory + Path.DirectorySeparatorChar))
                {
                    // For directory C:\P and file C:\P\data\a.dat, this removes 5 characters and
                    // returns data\a.dat.
                    return strFullFileName.Remove(0, Pdp.ProjectDirectory.Length + 1);
                }
            }


            return strFullFileName;
        }

        public static String SetRelativeToProject(ProjectDetailsPortable Pdp, String strFileName)
        {
            // Do nothing if missing or already rooted.
            if (strFileName == null || Pdp.ProjectDirectory == null || Path.IsPathRooted(strFileName))
            {
                // A rooted path comes back unchanged, so a file outside the project keeps its full
                // path both ways.
                return strFileName;
            }

            // Make it a full path.
            return Path.Combine(Pdp.ProjectDirectory, strFileName);
        }
    }
}
