/*
 * A dialog for the program's two fonts, the display scale, the project folder and, when asked for,
 * the classic program. On load it fills both family lists with the installed font families and
 * shows the current settings parsed from their stored strings. On OK it checks both sizes and the
 * scale as positive numbers and the folder as existing when one is given. The new values go into a
 * clone of psMain, so the live settings object is never changed here. The dialog closes with
 * DialogResult true only if saving succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// The program's options: fonts, their scale, the folder input files are looked for in.
    /// OK saves them to the settings file (DialogResult true); the caller then loads them again
    /// </summary>
    public partial class WpfOptions : Window
    {
        #region Private members............................................
        private readonly ProjectDetailsPortable Pdp;
        private readonly ProjectSettings psMain;
        /// <summary>
        /// Decides both whether the classic program field is shown on load and whether OK saves it.
        /// </summary>
        private readonly bool setClassic;
        #endregion
        #region Constructor................................................
        /// <param name="setClassicIn">true: the classic program is to be set as well</param>
        public WpfOptions(ProjectDetailsPortable PdpIn, ProjectSettings psMainIn, bool setClassicIn)
        {
            InitializeComponent();

            Pdp = PdpIn;
            psMain = psMainIn;
            setClassic = setClassicIn;

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            List<string> lsFamilies = new List<string>();
            foreach (FontFamily ff in Fonts.SystemFontFamilies)
            {
                lsFamilies.Add(ff.Source);
            }
            // A culture-aware, case-insensitive sort; the same list object backs both combo boxes.
            lsFamilies.Sort(StringComparer.CurrentCultureIgnoreCase);
            ComboGeneralFamily.ItemsSource = lsFamilies;
            ComboListFamily.ItemsSource = lsFamilies;

            WpfHandleProjectSettings.FontFromString(psMain.FontGeneralAsStringWpf, out FontFamily ffGeneral, out double dGeneralSize);
            ComboGeneralFamily.Text = ffGeneral.Source;
            // Numbers are shown in the current culture's format, the same culture double.TryParse
            // reads them back with on OK.
            TextGeneralSize.Text = dGeneralSize.ToString();

            WpfHandleProjectSettings.FontFromString(psMain.FontListViewAsStringWpf, out FontFamily ffList, out double dListSize);
            ComboListFamily.Text = ffList.Source;
            TextListSize.Text = dListSize.ToString();

            TextScale.Text = psMain.DpiScale.ToString();
            TextProjectFolder.Text = psMain.ProjectFolder;

            if (setClassic)
            {
                LabelProgramClassic.Visibility = Visibility.Visible;
                TextProgramClassic.Visibility = Visibility.Visible;
                TextProgramClassic.Text = psMain.ProgramClassic;
                // Focus moves only when the field is shown, since a hidden control cannot take
                // focus.
                TextProgramClassic.Focus();
            }
        }

        private void Help_Executed(object sender, ExecutedRoutedEventArgs rea)
        {
            WpfHelp.ContextHelpShow("options");
            rea.Handled = true;
        }
        #endregion
        #region Button events..............................................
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Each failed check shows a message and returns, leaving the dialog open with the
            // entries as typed. Checks stop at the first fault: the general size, then the list
            // size, then the scale, then the folder.
            if (!double.TryParse(TextGeneralSize.Text, out double dGeneralSize) || dGeneralSize <= 0.0d)
            {
                ShowFault(TextGeneralSize.Text + Environment.NewLine + "The font size must be a number above 0.");
                return;
            }
            if (!double.TryParse(TextListSize.Text, out double dListSize) || dListSize <= 0.0d)
            {
                ShowFault(TextListSize.Text + Environment.NewLine + "The font size must be a number above 0.");
                return;
            }
            if (!double.TryParse(TextScale.Text, out double dScale) || dScale <= 0.0d)
            {
                ShowFault(TextScale.Text + Environment.NewLine + "The scale must be a number above 0.");
                return;
            }
            // An empty folder is accepted and saved as empty; a non-empty one must already exist
            // after trimming.
            string strFolder = TextProjectFolder.Text.Trim();
            if (strFolder.Length > 0 && !Directory.Exists(strFolder))
            {
                ShowFault(strFolder + Environment.NewLine + AllTexts.ERR_Folder_Missing);
                return;
            }

            // All changes go to the clone, so psMain keeps its old values even when the save
            // fails.
            ProjectSettings psNew = psMain.Clone();
            // Family names are only trimmed, not checked against the installed families, so any
            // typed name is stored.
            psNew.FontGeneralAsStringWpf = WpfHandleProjectSettings.FontToString(ComboGeneralFamily.Text.Trim(), dGeneralSize);
            psNew.FontListViewAsStringWpf = WpfHandleProjectSettings.FontToString(ComboListFamily.Text.Trim(), dListSize);
            psNew.DpiScale = dScale;
            psNew.ProjectFolder = strFolder;
            if (setClassic)
            {
                // Without setClassic the clone keeps the classic program value it copied from
                // psMain.
                psNew.ProgramClassic = TextProgramClassic.Text.Trim();
            }

            // When SaveSettings returns false the dialog stays open and shows no message of its
            // own.
            if (WpfHandleProjectSettings.SaveSettings(psNew))
            {
                DialogResult = true;
            }
        }

        private void ShowFault(string strFault)
        {
            MessageBox.Show(strFault, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        #endregion
    }
}
