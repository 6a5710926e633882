using System;
using System.IO;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Library
{
    /// <summary>
    /// Backups of managed data files: an Archive folder in the project's folder, a dated copy in it
    /// </summary>
    public static class Archive
    {
        private const string StrArchiveFolderName = "Archive";

        /// <summary>
        /// The folder the backups of the project go to; made when it is not there yet
        /// </summary>
        public static string GetArchiveFolder(ProjectDetailsPortable Pdp)
        {
            string strFolder = Path.Combine(Pdp.ProjectDirectory, StrArchiveFolderName);
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        /// <summary>
        /// A name in the archive folder for a copy of the data file, dated to the second, e.g. data_20240131_142500.csv;
        /// a counter is added when that name is taken
        /// </summary>
        public static string GetArchiveFileName(string strArchiveFolder, string strDataFile)
        {
            string strName = Path.GetFileNameWithoutExtension(strDataFile) + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string strExtension = Path.GetExtension(strDataFile);

            string strFullName = Path.Combine(strArchiveFolder, strName + strExtension);
            int iCount = 1;
            while (File.Exists(strFullName))
            {
                strFullName = Path.Combine(strArchiveFolder, strName + "_" + iCount.ToString() + strExtension);
                iCount++;
            }
            return strFullName;
        }
    }
}
