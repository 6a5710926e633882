using System;
using System.IO;
using System.Windows;
using VeldaTro.Britenix.Portable.Library;

namespace VeldaTro.Britenix.Library
{
    /// <summary>
    /// Help for a topic: the help file beside the program when there is one, else a message
    /// </summary>
    public static class WpfHelp
    {
        private const string StrHelpFileName = "CompanionInput.chm";

        /// <summary>
        /// Shows the help of a topic, e.g. "input_open_project"
        /// </summary>
        public static void ContextHelpShow(string strTopic)
        {
            try
            {
                string strHelpFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StrHelpFileName);
                if (File.Exists(strHelpFile))
                {
                    System.Windows.Forms.Help.ShowHelp(null, strHelpFile, System.Windows.Forms.HelpNavigator.Topic, strTopic + ".htm");
                }
                else
                {
                    MessageBox.Show("Help topic: " + strTopic + Environment.NewLine + Environment.NewLine
                        + "There is no help file (" + StrHelpFileName + ") beside the program.",
                        AllTexts.INF_Banner_Information, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, AllTexts.INF_Banner_Request, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
