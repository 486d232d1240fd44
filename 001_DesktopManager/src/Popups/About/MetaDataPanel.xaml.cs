using LoggingTools.Logger;
using System.IO;
using System.Windows;

namespace DesktopManager.Popups.About
{
    /// <summary>
    /// Interaction logic for MetaDataPanel.xaml
    /// </summary>
    public partial class About : Window
    {

        #region members

        /// <summary>
        /// Constructor of the about window
        /// </summary>
        public About()
        {
            InitializeComponent();

            // Both paths come from the program's folder, which holds the files, wherever the
            // process starts.
            Icon = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(string.Format("{0}/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "Main.ico"), System.UriKind.RelativeOrAbsolute));
            imageLogo.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(string.Format("{0}/{1}", System.AppDomain.CurrentDomain.BaseDirectory, "Logo.png"), System.UriKind.RelativeOrAbsolute));
        }
        #endregion

        #region Button

        private void MetataDataClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion



        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Passing a URL to Process.Start hands it to the shell, which opens the default
            // browser.
            System.Diagnostics.Process.Start("http://www.privacy-site.example/Privacy-Policy.html");
        }
    }
}
