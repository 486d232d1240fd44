using System.Windows;
using BusinessLogic;
using DesktopManager.Bases.Commands.AbstractCommand;

namespace JalvoTec.Commands
{
    /// <summary>
    /// Opens another mp3 player in a window of its own.
    /// </summary>
    public class CommandSoundPlayer : AbstractDeskCommand
    {
        private readonly bool allowsTransparency;
        private IMainViewModel mainViewModel;

        /// <summary>
        /// With allowsTransparency the window has no frame, as the post-its, and is moved by
        /// dragging it.
        /// </summary>
        public CommandSoundPlayer(bool allowsTransparency)
        {
            Initialized();
            this.allowsTransparency = allowsTransparency;
        }

        public void SetInitializedData(IMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
        }

        public override void Start(object parameter)
        {
            var window = new Window
            {
                Content = new Mp3Player(mainViewModel),
                SizeToContent = SizeToContent.WidthAndHeight,
            };
            if (allowsTransparency)
            {
                window.WindowStyle = WindowStyle.None;
                window.AllowsTransparency = true;
                window.MouseLeftButtonDown += (sender, e) => window.DragMove();
            }
            window.Show();
        }
    }
}
