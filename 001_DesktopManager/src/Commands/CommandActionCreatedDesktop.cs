using System.Windows;

namespace DesktopManager.Commands
{
    /// <summary>
    /// Opens the screen that creates a desktop.
    /// </summary>
    public class CommandActionCreatedDesktop : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindow MainWindow { get; set; }

        public CommandActionCreatedDesktop(MainWindow mainWindow)
        {
            Initialized();
            MainWindow = mainWindow;
        }

        /// <summary>
        /// The screen needs a window of its own, which it closes once the desktop is created.
        /// </summary>
        public override void Start(object parameter)
        {
            Window window = new Window()
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.None
            };
            window.Content = new Popups.AddScreenWindow(MainWindow);
            MainWindow.AddScreenWindowDesktop.Visibility = Visibility.Visible;
            window.ShowDialog();
            MainWindow.AddScreenWindowDesktop.Visibility = Visibility.Collapsed;
        }
    }
}
