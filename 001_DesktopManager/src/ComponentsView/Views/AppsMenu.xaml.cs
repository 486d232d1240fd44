using System.Windows.Controls;

namespace DesktopManager.ComponentsView.Views
{
    /// <summary>
    /// The programs to choose from, as a menu (AppsListViewModel).
    /// </summary>
    public partial class AppsMenu : UserControl
    {
        public AppsMenu()
        {
            InitializeComponent();
        }
    }
}
