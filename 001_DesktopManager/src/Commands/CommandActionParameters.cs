/*
 * Command that opens the settings screen in a new borderless, transparent 910 by 780 window
 * centred on screen. The settings control and its window get different data contexts: the control
 * is given the main window's view model explicitly, while the window gets a fresh
 * SettingsScreenViewModel built from the main window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DesktopManager.ComponentsView.ViewModels.Settings;
using DesktopManager.Popups;

namespace DesktopManager.Commands
{
    public class CommandActionParameters : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        public MainWindow MainWindow { get; set; }

        public CommandActionParameters(MainWindow mainWindow)
        {
            Initialized();
            MainWindow = mainWindow;
        }

        public override void Start(object parameter)
        {
            Application.Current.Dispatcher?.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // WPF accepts AllowsTransparency only with WindowStyle.None and only before the
                // window is shown, which is why both are set here in the initializer.
                Window window = new Window()
                {
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Width = 910, 
                    Height = 780,
                    Topmost = false, 
                    WindowStyle = WindowStyle.None,
                    AllowsTransparency = true
                };

                SettingsScreen settingsScreen = new SettingsScreen(window);
                settingsScreen.SetInitializedData(MainWindow);
                settingsScreen.DataContext = MainWindow.DataContext;

                window.Content = settingsScreen;
                window.DataContext = new SettingsScreenViewModel(MainWindow);

                // Blocks inside the dispatcher callback until the settings window closes.
                window.ShowDialog();
            }));
        }
    }
}
