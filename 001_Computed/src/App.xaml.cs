using System.Windows;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// The start of Companion Input: an input file named on the command line is opened directly.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length > 0)
            {
                Application.Current.Properties["FirstArgAsFileName"] = System.IO.Path.GetFullPath(e.Args[0]);
            }

            new WpfProjectOpen().Show();
        }
    }
}
