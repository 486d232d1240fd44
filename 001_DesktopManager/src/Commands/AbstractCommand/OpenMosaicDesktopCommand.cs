/*
 * Command that, when started, queues on the UI dispatcher a switch of the main window from its
 * background content to the mosaic of desktops, then hands the window to that mosaic view. It can
 * be built from a main window or from a ScreenMinimize, but Start only uses CurrentWindow, so that
 * property must be set by the first constructor or assigned before Start runs.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using DesktopManager.Tools.UC;

namespace DesktopManager.Commands.AbstractCommand
{
    public class OpenMosaicDesktopCommand : Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        /// <summary>
        /// Static grid position shared by all instances, starting at column 1, row 0.
        /// </summary>
        public static int ColumnIndex = 1;
        public static int RowIndex = 0;

        private MainWindow _currentWindow;
        public MainWindow CurrentWindow
        {
            get { return _currentWindow; }
            set { _currentWindow = value; }
        }

        private ScreenMinimize _screenMinimize;
        public ScreenMinimize ScreenMinimize
        {
            get { return _screenMinimize; }
            set { _screenMinimize = value; }
        }


        public OpenMosaicDesktopCommand(MainWindow currentWindow)
        {
            Initialized();

            CurrentWindow = currentWindow;
        }

        public OpenMosaicDesktopCommand(ScreenMinimize screenMinimize)
        {
            Initialized();

            ScreenMinimize = screenMinimize;
        }

        public override void Start(object parameter)
        {
            // Hiding BackgroundContent, showing mosaicDesktops and passing the window in all
            // happen in one queued action, in that order.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                CurrentWindow.BackgroundContent.Visibility = Visibility.Collapsed;
                CurrentWindow.mosaicDesktops.Visibility = Visibility.Visible;

                CurrentWindow.mosaicDesktops.SetInitializedData(this.CurrentWindow);
            }));
        }
    }
}
