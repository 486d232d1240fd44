/*
 * Popup whose exit button closes the Window passed to its constructor, which the control keeps in
 * its Window property.
 */
using System.Windows;
using System.Windows.Controls;

namespace DesktopManager.Popups
{
    /// <summary>
    /// Interaction logic for AppsList.xaml
    /// </summary>
    public partial class AppsList : UserControl
    {
        public AppsList(Window window)
        {
            InitializeComponent();
            this.Window = window;
        }

        public Window Window { get; set; }

        public void Close()
        {
            this.Window.Close();
        }

        private void bExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
