using System;
using System.Windows;
using System.Windows.Threading;
using DesktopManager.ComponentsView.ViewModels;
using FrameworkBases.Interfaces;
using System.Xml;
using DesktopManager.Popups;
using FrameworkTools.Tools.UC;
using LoggingTools.Logger;

namespace DesktopManager.Bases.BasesCommand
{
    public class DesktopCommand : Commands.AbstractCommand.AbstractDeskCommand
    {
        public int Position { get; set; }
        public MainWindow CurrentView { get; set; }

        /// <summary>
        /// Set once the desktop's password was given (LogOnDesktop).
        /// </summary>
        public bool IsLoggedOn { get; set; }

        public DesktopCommand(int position)
        {
            Initialized();

            Position = position;
        }


        /// <summary>
        /// Must be called before Start, which reads CurrentView's DataContext as the main view
        /// model.
        /// </summary>
        public void SetInitializedData(MainWindow mainWindow)
        {
            CurrentView = mainWindow;
        }

        /// <summary>
        /// Queued on the dispatcher. parameter, or Position when it is null, must parse as an int,
        /// or the queued action throws.
        /// </summary>
        public override void Start(object parameter)
        {
            Application.Current.Dispatcher?.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                // parameter is the target desktop as text, or none for the desktop of Position. It
                // is stored in Position and passed to the new view model.
                string value = (parameter ?? Position).ToString();

                // A protected desktop opens through LogOnDesktop, once its password is given.
                var configuration = new XmlDocument();
                configuration.Load(MainWindowViewModel.ConfigurationFilePath);
                if (!IsLoggedOn && configuration.SelectSingleNode(string.Format("/Desktops/Desktop[@Id='{0}']/@Password", value)) != null)
                {
                    MessageLogger.Display("Bureau protégé", "Mot de passe du bureau", true, 0, 0, true, new LogOnDesktop(CurrentView, value), CurrentView);
                    return;
                }

                var viewModel = CurrentView.DataContext as MainWindowViewModel;

                viewModel.SaveAndClosePostIts();

                Position = int.Parse(value);
                MainWindowViewModel viewModelDesktop = new MainWindowViewModel(CurrentView, value, false);
                viewModelDesktop.SetInitializedData(CurrentView);
            }));
        }
    }
}
