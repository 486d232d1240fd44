/*
 * Command that queues, on the UI dispatcher, the opening of the main view model's app menu for the
 * AppType set at construction.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DesktopManager.Popups.ViewModels;

namespace DesktopManager.Commands
{
    public class CommandActionAppMenu : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindowViewModel MainWindowViewModel { get; set; }
        public AppType AppType { get; set; }

        public CommandActionAppMenu(MainWindowViewModel mainWindowViewModel, AppType appType)
        {
            Initialized();

            MainWindowViewModel = mainWindowViewModel;
            AppType = appType;
        }

        /// <summary>
        /// Queued on the dispatcher. It opens the menu of the stored AppType and forwards parameter
        /// unchanged.
        /// </summary>
        public override void Start(object parameter)
        {
            Application.Current.Dispatcher?.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // MainWindowViewModel and AppType are read when the queued action runs rather than
                // when Start is called, so changes made to them in between take effect.
                MainWindowViewModel.DisplayAppToSelectMenu(AppType, parameter);
            }));
        }
    }
}
