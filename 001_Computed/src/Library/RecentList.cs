using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Library
{
    /// <summary>
    /// The list of recently opened input files, one full path a line in the file psMain.RecentFileComp.
    /// WpfProjectOpen.ShowRecentList takes a later line as more recent, so the newest is written last.
    /// </summary>
    public static class RecentList
    {
        /// <summary>
        /// Puts an input file at the recent end of the list, without duplicates, and saves the settings
        /// </summary>
        public static void AddToRecentList(ProjectSettings psMain, string strFullPath)
        {
            if (psMain == null || string.IsNullOrWhiteSpace(psMain.RecentFileComp) || string.IsNullOrWhiteSpace(strFullPath))
            {
                return;
            }

            try
            {
                string strAdd = Path.GetFullPath(strFullPath);

                List<string> lsLines = new List<string>();
                if (File.Exists(psMain.RecentFileComp))
                {
                    foreach (string strLine in File.ReadAllLines(psMain.RecentFileComp))
                    {
                        string strPath = strLine.Trim();
                        if (strPath.Length == 0 || string.Compare(strPath, strAdd, true) == 0)
                        {
                            continue;
                        }
                        lsLines.Add(strPath);
                    }
                }
                lsLines.Add(strAdd);

                File.WriteAllLines(psMain.RecentFileComp, lsLines, new UTF8Encoding(true, false));
            }
            catch (Exception ex)
            {
                MessageBox.Show(psMain.RecentFileComp + Environment.NewLine + ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            WpfHandleProjectSettings.SaveSettings(psMain);
        }
    }
}
