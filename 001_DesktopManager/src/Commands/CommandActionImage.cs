/*
 * Command that queues on the UI dispatcher a request for the main view model to show its image
 * selection. The parameter of Start is ignored, and null is always passed to DisplayImageToSelect.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DesktopManager.Popups;

namespace DesktopManager.Commands
{
    public class CommandActionImage : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindowViewModel MainWindowViewModel { get; set; }

        public CommandActionImage(MainWindowViewModel mainWindowViewModel)
        {
            Initialized();

            MainWindowViewModel = mainWindowViewModel;
        }

        public override void Start(object parameter)
        {
            Application.Current.Dispatcher?.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                MainWindowViewModel.DisplayImageToSelect(null);
            }));
        }
    }
}
