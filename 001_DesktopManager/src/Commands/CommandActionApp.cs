/*
 * Command that, on the UI dispatcher, shows the main view model's app selection for the kind of
 * app given as the parameter.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DesktopManager.Popups.ViewModels;

namespace DesktopManager.Commands
{
    public class CommandActionApp : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindowViewModel MainWindowViewModel { get; set; }
        public AppType AppType { get; set; }

        public CommandActionApp(MainWindowViewModel mainWindowViewModel, AppType appType)
        {
            Initialized();
            MainWindowViewModel = mainWindowViewModel;
            AppType = appType;
        }

        public override void Start(object parameter)
        {
            Application.Current.Dispatcher?.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The parameter's string form must parse as an int, e.g. "2" becomes AppType 2;
                // the stored AppType property is not read here, and a null or non-numeric
                // parameter throws inside the queued action.
                int appType = int.Parse(parameter.ToString());
                MainWindowViewModel.DisplayAppToSelect((AppType)appType);
            }));
        }
    }
}
