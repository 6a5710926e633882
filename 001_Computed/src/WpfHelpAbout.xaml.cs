/*
 * Shows the program's short name, version and company in a small window, using the general font of
 * the project settings. The texts are set when the window loads.
 */
using System.Deployment.Application;
using System.Windows;
using VeldaTro.Britenix.Portable.Library;
using VeldaTro.Britenix.Library;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// The program's name, version and maker
    /// </summary>
    public partial class WpfHelpAbout : Window
    {
        #region Constructor................................................
        public WpfHelpAbout(ProjectSettings psMain)
        {
            InitializeComponent();

            FontFamily = WpfHandleProjectSettings.GetFontFamilyGeneralWpf(psMain);
            FontSize = WpfHandleProjectSettings.GetFontSizeGeneralScaledWpf(psMain);
        }
        #endregion
        #region Window events handlers.....................................
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TextProgram.Text = AllTexts.CON_Program_Short;

            // The same version as WpfProjectOpen's title shows.
            if (ApplicationDeployment.IsNetworkDeployed)
            {
                // When the program was installed by ClickOnce, the deployment's version is shown.
                // Otherwise the version held in EntryConstants is shown.
                TextVersion.Text = "Version " + ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
            }
            else
            {
                TextVersion.Text = "Version " + EntryConstants.ProgramVersionFull;
            }

            TextCompany.Text = AllTexts.CON_Company_Name;
        }
        #endregion
    }
}
