/*
 * WPF map user control whose close handler shuts the window hosting it.
 */
using Microsoft.Maps.MapControl.WPF;
using System.Windows;
using System.Windows.Controls;

namespace DesktopManager.Hmi.Map
{
    /// <summary>
    /// Logique d'interaction pour UserControlMap.xaml
    /// </summary>
    public partial class UserControlMap : UserControl
    {
        public UserControlMap()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Works only when the control is a Window's direct content, so Parent is that Window.
        /// </summary>
        private void MetataDataClose_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window).Close();
        }

    }
}
