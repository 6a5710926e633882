/*
 * Loads and saves the program's ProjectSettings as XML in a folder under the user's roaming
 * application data. After each load it fills in defaults for the recent-list file, the project
 * folder and the scale, so callers always get a usable object even when the file is missing or
 * cannot be read. SaveSettings writes to the SettingsFolder and SettingsFullName that LoadSettings
 * sets, so settings normally come from LoadSettings before they are saved. The font helpers split
 * the "family;size" strings held in the settings and fall back to the system message font. The
 * size getters multiply the size by DpiScale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Library
{
    /// <summary>
    /// The program's settings: kept XML-serialised in the user's application data folder,
    /// and the WPF fonts taken from them
    /// </summary>
    public static class WpfHandleProjectSettings
    {
        #region Constants..................................................
        private const string StrSettingsFolderName = "Companion Input";
        private const string StrSettingsFileName = "ProjectSettings.xml";
        /// <summary>
        /// Default recent-list file, placed beside the settings file; it is used only when the
        /// loaded settings name none.
        /// </summary>
        private const string StrRecentFileName = "RecentInput.txt";
        #endregion
        #region Load and save..............................................
        /// <summary>
        /// Reads the settings file of the user; defaults when there is none or it cannot be read
        /// </summary>
        public static ProjectSettings LoadSettings()
        {
            // The path is worked out again on each load rather than read from the file, so it
            // always follows the current user's profile.
            string strFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StrSettingsFolderName);
            string strFullName = Path.Combine(strFolder, StrSettingsFileName);

            ProjectSettings ps = null;
            // Any failure here, such as a locked file or XML that does not fit ProjectSettings, is
            // shown and then handled like a missing file: ps becomes null and the defaults below
            // apply.
            try
            {
                if (File.Exists(strFullName))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(ProjectSettings));
                    using (StreamReader sr = new StreamReader(strFullName))
                    {
                        ps = (ProjectSettings)xs.Deserialize(sr);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(strFullName + Environment.NewLine + AllTexts.ERR_Load_Fail + Environment.NewLine + ex.Message,
                    AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
                ps = null;
            }

            if (ps == null)
            {
                ps = new ProjectSettings();
            }

            // These are set after each load and overwrite whatever the file held; SaveSettings
            // writes to exactly these two.
            ps.SettingsFolder = strFolder;
            ps.SettingsFullName = strFullName;
            // The defaults apply only to blank values, so a recent-list path or project folder
            // kept in the file is used as it stands.
            if (string.IsNullOrWhiteSpace(ps.RecentFileComp))
            {
                ps.RecentFileComp = Path.Combine(strFolder, StrRecentFileName);
            }
            if (string.IsNullOrWhiteSpace(ps.ProjectFolder))
            {
                ps.ProjectFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            // A stored 0 or a negative scale becomes 1, so scaled font sizes stay positive; for
            // example, 12 × 1 = 12 instead of 0.
            if (ps.DpiScale <= 0.0d)
            {
                ps.DpiScale = 1.0d;
            }

            // A failure to create the folder is only reported; the settings are still returned,
            // and later writes into the folder may then fail on their own.
            try
            {
                Directory.CreateDirectory(strFolder);
            }
            catch (Exception ex)
            {
                MessageBox.Show(strFolder + Environment.NewLine + ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return ps;
        }

        /// <summary>
        /// Writes the settings to the settings file of the user
        /// </summary>
        /// <returns>true when saved</returns>
        public static bool SaveSettings(ProjectSettings ps)
        {
            try
            {
                // The folder is made again so a save still works if the folder was removed after
                // loading; the StreamWriter with append false replaces the whole file.
                Directory.CreateDirectory(ps.SettingsFolder);
                XmlSerializer xs = new XmlSerializer(typeof(ProjectSettings));
                using (StreamWriter sw = new StreamWriter(ps.SettingsFullName, false))
                {
                    xs.Serialize(sw, ps);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ps.SettingsFullName + Environment.NewLine + AllTexts.ERR_Save_Fail + Environment.NewLine + ex.Message,
                    AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return false;
        }
        #endregion
        #region Fonts......................................................
        // A font is kept in the settings as "family;size", the size in WPF units, e.g. "Segoe UI;12".

        public static FontFamily GetFontFamilyGeneralWpf(this ProjectSettings ps)
        {
            FontFromString(ps?.FontGeneralAsStringWpf, out FontFamily ff, out double dSize);
            return ff;
        }

        public static double GetFontSizeGeneralScaledWpf(this ProjectSettings ps)
        {
            // Example: "Segoe UI;12" with DpiScale 1.25 gives 15; null settings give the system
            // message font size × 1.
            FontFromString(ps?.FontGeneralAsStringWpf, out FontFamily ff, out double dSize);
            return dSize * GetScale(ps);
        }

        public static FontFamily GetFontFamilyListViewWpf(this ProjectSettings ps)
        {
            FontFromString(ps?.FontListViewAsStringWpf, out FontFamily ff, out double dSize);
            return ff;
        }

        public static double GetFontSizeListViewScaledWpf(this ProjectSettings ps)
        {
            FontFromString(ps?.FontListViewAsStringWpf, out FontFamily ff, out double dSize);
            return dSize * GetScale(ps);
        }

        /// <summary>
        /// The settings' string for a font
        /// </summary>
        internal static string FontToString(string strFamily, double dSize)
        {
            // InvariantCulture always writes a dot, so FontFromString, which also parses with
            // InvariantCulture, reads the same number back on any culture: 10.5 gives
            // "Arial;10.5", never "Arial;10,5".
            return strFamily + ";" + dSize.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits a settings' font string; the system's message font for what is missing or faulty
        /// </summary>
        internal static void FontFromString(string strFont, out FontFamily ff, out double dSize)
        {
            // The system values are set first, so each part that is missing or does not parse
            // keeps its system value on its own.
            ff = SystemFonts.MessageFontFamily;
            dSize = SystemFonts.MessageFontSize;

            if (string.IsNullOrWhiteSpace(strFont))
            {
                return;
            }

            // LastIndexOf keeps a family name that holds ';' in one piece: "A;B;11" gives family
            // "A;B" and size 11. "Arial" with no ';' gives only a family, "Arial;abc" and
            // "Arial;-3" keep the system size, and ";14" keeps the system family with size 14.
            int iSplit = strFont.LastIndexOf(';');
            string strFamily = iSplit >= 0 ? strFont.Substring(0, iSplit) : strFont;
            if (!string.IsNullOrWhiteSpace(strFamily))
            {
                ff = new FontFamily(strFamily.Trim());
            }
            if (iSplit >= 0
                && double.TryParse(strFont.Substring(iSplit + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out double dRead)
                && dRead > 0.0d)
            {
                dSize = dRead;
            }
        }

        /// <summary>
        /// The same guard as in LoadSettings, so null settings or a non-positive scale cannot turn
        /// a font size into zero or a negative number.
        /// </summary>
        private static double GetScale(ProjectSettings ps)
        {
            if (ps == null || ps.DpiScale <= 0.0d)
            {
                return 1.0d;
            }
            return ps.DpiScale;
        }
        #endregion
    }
}
