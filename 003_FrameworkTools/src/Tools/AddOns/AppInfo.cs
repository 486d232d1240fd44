/*
 * Code-behind for a WPF info panel: callers push in an image and its size, a second image,
 * metadata text and file-property text. Each setter writes straight to a named XAML element, so
 * setters work only after the constructor has run InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FrameworkTools.Tools.AddOns {
    /// <summary>
    /// Logique d'interaction pour AppInfo.xaml
    /// </summary>
    public partial class AppInfo : UserControl {
        public AppInfo() {
            InitializeComponent();
        }

        public void SetImageDim(int w, int h) {
            // Width and Height are WPF device-independent units, and setting them fixes the image
            // size instead of leaving it to layout.
            this.ImageInfo.Width = w;
            this.ImageInfo.Height = h;
        }

        public void SetImage(ImageSource img) {
            this.ImageInfo.Source = img;
        }

        public void SetImageComics(ImageSource img) {
            this.ImageComics.Source = img;
        }

        public void SetText(string text) {
            this.TxtMetadata.Text = text;
            // Hovering shows the same metadata text.
            this.ToolTip = text;
        }

        public void SetTextProp(string text) {
            this.TextFileProperty.Text = text;
        }
    }
}
