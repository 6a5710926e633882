using System;
using System.Windows;
using System.Windows.Controls;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Plays a video (or sound) file of the input package; tells the window when it has ended.
    /// </summary>
    public partial class WpfControlMediaShow : UserControl
    {
        #region Members
        public delegate void MediaShowEnded(object sender, EventArgs ea);
        public event MediaShowEnded OnMediaShowEnded;

        private bool hasEnded;
        #endregion

        #region Constructor
        public WpfControlMediaShow(string strPath)
        {
            InitializeComponent();

            MediaElementShow.Source = new Uri(strPath, UriKind.RelativeOrAbsolute);
        }
        #endregion

        #region Called by the window
        public void PlayMedia()
        {
            hasEnded = false;
            MediaElementShow.Play();
        }

        /// <summary>
        /// Stops the video: the window learns it through OnMediaShowEnded, as when the video ends.
        /// </summary>
        public void StopMedia()
        {
            MediaElementShow.Stop();
            MediaShowHasEnded();
        }
        #endregion

        #region Ending
        private void MediaElementShow_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaShowHasEnded();
        }

        private void MediaShowHasEnded()
        {
            if (hasEnded)
            {
                return;
            }

            hasEnded = true;
            OnMediaShowEnded?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
