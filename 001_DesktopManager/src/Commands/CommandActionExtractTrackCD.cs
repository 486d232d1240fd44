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
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
            {
                Window windows = new Window();
                windows.Icon = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "/Datas/Logos/logoradio.jpg", UriKind.RelativeOrAbsolute));
                windows.MouseLeftButtonDown += (sender, e) => windows.DragMove();
                windows.ResizeMode = ResizeMode.NoResize;
                // The screen's close button closes its parent window.
                windows.Content = new ExtractCDA.ExtractTrackCD(mainViewModel);
                windows.SizeToContent = SizeToContent.WidthAndHeight;
                windows.Topmost = true;
                windows.WindowStyle = WindowStyle.None;
                windows.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                windows.Show();
            }));
        }
    }
}
