using System.Windows.Controls;

namespace DesktopManager.ComponentsView.Views
{
    /// <summary>
    /// The pictures to choose from (ImageListViewModel).
    /// </summary>
    public partial class ImageList : UserControl
    {
        public ImageList()
        {
            InitializeComponent();
        }
    }
}
