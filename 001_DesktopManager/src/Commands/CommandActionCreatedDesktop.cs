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
        /// The screen needs a window of its own, which it closes once the desktop is created; the
        /// window keeps its frame, so it can be closed when the screen disables its buttons.
        /// </summary>
        public override void Start(object parameter)
        {
            var addScreenWindow = new Popups.AddScreenWindow(MainWindow);
            Window window = new Window()
            {
                Title = addScreenWindow.TitleCreateDesktop,
                Content = addScreenWindow,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            MainWindow.AddScreenWindowDesktop.Visibility = Visibility.Visible;
            window.ShowDialog();
            MainWindow.AddScreenWindowDesktop.Visibility = Visibility.Collapsed;
        }
    }
}
