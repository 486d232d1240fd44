/*
 * Opens the CD ripper screen in a topmost, frameless window that can be dragged by any point, and
 * hands the screen the main view model.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BusinessLogic;

namespace DesktopManager.Commands
{
    /// <summary>
    /// Opens the CD ripper screen in a window of its own, as CommandActionClass opens MiniTools.
    /// </summary>
    public class CommandActionExtractTrackCD : DesktopManager.Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        private readonly IMainViewModel mainViewModel;

        public CommandActionExtractTrackCD(IMainViewModel mainViewModel)
        {
            Initialized();
            this.mainViewModel = mainViewModel;
        }

        public override void Start(object parameter)
        {
            // The window is built through the application's dispatcher, so it belongs to the UI
            // thread even when Start is called from another thread; Start returns before the
            // window exists.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
            {
                Window window = new Window();
                window.Icon = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "/Datas/Logos/logoradio.jpg", UriKind.RelativeOrAbsolute));
                // With WindowStyle.None there is no title bar, so a left press anywhere on the
                // window drags it.
                window.MouseLeftButtonDown += (sender, e) => window.DragMove();
                window.ResizeMode = ResizeMode.NoResize;
                // The screen's close button closes its parent window.
                window.Content = new ExtractCDA.ExtractTrackCD(mainViewModel);
                // The window takes the screen's size, since resizing is turned off.
                window.SizeToContent = SizeToContent.WidthAndHeight;
                window.Topmost = true;
                window.WindowStyle = WindowStyle.None;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Show();
            }));
        }
    }
}
