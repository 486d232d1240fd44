/*
 * Asks the main window's view model to open the list of files of the command's AppType.
 */
using DesktopManager.Popups.ViewModels;

namespace DesktopManager.Commands
{
    /// <summary>
    /// Opens the list of sounds to choose the one the tiles play.
    /// </summary>
    public class CommandSoundClick : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindow MainWindow { get; set; }
        public AppType AppType { get; set; }

        public CommandSoundClick(MainWindow mainWindow, AppType appType)
        {
            Initialized();
            MainWindow = mainWindow;
            AppType = appType;
        }

        public override void Start(object parameter)
        {
            // A missing window, or a DataContext of another type, makes the command do nothing.
            var viewModel = MainWindow?.DataContext as MainWindowViewModel;
            if (viewModel == null)
                return;

            viewModel.DisplayAppToSelect(AppType);
        }
    }
}
