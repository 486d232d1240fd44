using System.Windows.Controls;

namespace DesktopManager.Tools.UC
{
    /// <summary>
    /// A desktop's tile in the mosaics: a button whose command opens the desktop.
    /// </summary>
    public class ScreenMinimize : Button
    {
        /// <summary>
        /// Position of the first tile; the mosaics set it back to 1 before rebuilding their tiles.
        /// </summary>
        public static int Position { get; set; }

        public MainWindow CurrentView { get; private set; }

        public void SetInitializedData(MainWindow mainWindow)
        {
            CurrentView = mainWindow;
        }
    }
}
