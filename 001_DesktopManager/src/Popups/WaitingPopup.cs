using System.Windows;
using System.Windows.Controls;

namespace DesktopManager.Popups
{
    /// <summary>
    /// Shows the progress of a long load; Hide closes it.
    /// </summary>
    public class WaitingPopup : Window
    {
        private readonly ProgressBar progressBar = new ProgressBar { Width = 300, Height = 20, Maximum = 100 };

        public WaitingPopup()
        {
            Content = progressBar;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Topmost = true;
        }

        /// <summary>
        /// Shows the popup at value percent.
        /// </summary>
        public void SetProgress(double value)
        {
            progressBar.Value = value;
            Show();
        }
    }
}
