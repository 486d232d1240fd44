/*
 * Command that deletes every app in the view model's selection and is enabled only while at least
 * one app is marked for removal.
 */
using System.Linq;

namespace DesktopManager.Commands
{
    public class CommandActionDeleted : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindowViewModel ViewModel { get; set; }

        public CommandActionDeleted(MainWindowViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// AllAppsToRemove is called on each query, so the enabled state follows the current
        /// selection.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return ViewModel.AllAppsToRemove().Any();
        }

        public override void Start(object parameter)
        {
            ViewModel.DeleteAllAppsInSelection();
        }
    }
}
