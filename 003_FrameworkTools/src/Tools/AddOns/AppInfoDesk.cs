/*
 * Code-behind for a smaller WPF info panel that shows one image and metadata text. Its setters
 * write to named XAML elements created by InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FrameworkTools.Tools.AddOns {
    /// <summary>
    /// Logique d'interaction pour AppInfoDesk.xaml
    /// </summary>
    public partial class AppInfoDesk : UserControl {
        public AppInfoDesk() {
            InitializeComponent();
        }

        public void SetImageComics(ImageSource img) {
            this.ImageComics.Source = img;
        }

        public void SetText(string text) {
            this.TxtMetadata.Text = text;
            // The metadata text doubles as the panel's tooltip.
            this.ToolTip = text;
        }
    }
}
