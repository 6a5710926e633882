using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;

namespace VeldaTro.Britenix.Program
{
    /// <summary>
    /// Shows a picture of the input package (a bitmap from PackageHandling.GetBitmapFileName or from its file).
    /// </summary>
    public partial class WpfControlPictureShow : UserControl
    {
        #region Constructor
        public WpfControlPictureShow(Bitmap bmp)
        {
            InitializeComponent();

            // a WPF image is made from the bitmap written as PNG
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;

                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                bi.Freeze();

                ImageShow.Source = bi;
            }
        }
        #endregion
    }
}
