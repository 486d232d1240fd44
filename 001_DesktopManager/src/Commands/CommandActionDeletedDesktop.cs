/*
 * Command that deletes the selected desktop through the main view model, directly on the calling
 * thread rather than through the dispatcher; with no view model set it does nothing.
 */
using System.Windows;
using System.Windows.Threading;

namespace DesktopManager.Commands
{
    public class CommandActionDeletedDesktop : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindowViewModel ViewModel { get; set; }

        public CommandActionDeletedDesktop(MainWindowViewModel viewModel)
        {
            Initialized();
            ViewModel = viewModel;
        }
        

        public override void Start(object parameter)
        {
            if (ViewModel == null)
                return;

            ViewModel.DeleteDesktopInSelection();
        }
    }
}
