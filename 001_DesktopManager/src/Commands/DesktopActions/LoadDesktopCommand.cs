/*
 * Opens the numbered desktop given as the command parameter. On the WPF dispatcher it builds a
 * MainWindowViewModel for the window set through SetInitializedData, clears the current desktop
 * and loads that desktop's configuration file.
 */
using DesktopManager.Bases.Commands.AbstractCommand;
using System.Windows;
using System.Windows.Threading;

namespace DesktopManager.Commands.DesktopActions
{
    public class LoadDesktopCommand : AbstractDeskCommand
    {
        public LoadDesktopCommand(int position) {
            Initialized();
            Position = position;
        }

        public int Position { get; set; }

        public MainWindow CurrentView { get; set; }

        public void SetInitializedData(MainWindow mainWindow) {
            CurrentView = mainWindow;
        }

        public override void Start(object parameter)
        {
            // BeginInvoke only queues the work, so Start returns before the desktop has been
            // cleared or loaded.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // The parameter replaces the position given to the constructor; "2" loads the
                // resource suffix, then 2, then the XML extension.
                Position = int.Parse(parameter.ToString());
                MainWindowViewModel mwViewModel = new MainWindowViewModel(CurrentView, parameter.ToString(), true);
                mwViewModel.CleanDesktop();
                mwViewModel.LoadDesktop($"{Properties.Resources.Resx.ConfigurationFileSuffixe}{Position}{Properties.Resources.Resx.XmlFormatExtension}");
            }), DispatcherPriority.Normal);
        }
    }
}
