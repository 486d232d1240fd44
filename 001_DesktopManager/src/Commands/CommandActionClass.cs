/*
 * Opens a small borderless, always-on-top window that hosts a MiniTools control when the command
 * starts. SetInitializedData must be called before Start, because Start passes CurrentView to the
 * MiniTools control. The window is built on the application dispatcher, and it is dragged by its
 * body through the left-button handler.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using FrameworkTools.Tools.MiniTools;
using DesktopManager.Popups;
using DesktopManager.Popups.ViewModels;
using BusinessLogic;

namespace DesktopManager.Commands
{
    /// <summary>
    /// Classe gérant les commandes de l'interface utilisateurs.
    /// </summary>
    public class CommandActionClass : DesktopManager.Bases.Commands.AbstractCommand.AbstractDeskCommand
    {
        #region Constructeur

        /// <summary>
        /// Constructeur de la classe CommandActionClass qui hérite de AbstractCommand.
        /// </summary>
        public CommandActionClass():base()
        {
            Initialized();
        }

        #endregion

        #region Champs

        // MainWindow
        private MainWindow _currentView;

        public MainWindow CurrentView
        {
            get { return _currentView; }
            set { _currentView = value; }
        }

        #endregion

        #region Méthodes
        /// <summary>
        /// Permet d'initialiser la MainWindow.
        /// </summary>
        /// <param name="mainWindow">La MainWindow.</param>
        public void SetInitializedData(IMainWindow mainWindow)
        {
            // The "as" cast leaves CurrentView null when the argument is not a MainWindow, and the
            // MiniTools control would then receive null.
            CurrentView = mainWindow as MainWindow;
        }

        /// <summary>
        /// Initialise la commande click d'un outils spécifié.
        /// </summary>
        /// <param name="parameter">le paramètre.</param>
        public override void Start(object parameter)
        {
            // BeginInvoke queues the work on the UI thread, so Start returns before the window
            // exists and may be called from a non-UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
            {
                Window window = new Window();
                // The icon path is in the program's folder.
                window.Icon = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "/Datas/Logos/logoradio.jpg", UriKind.RelativeOrAbsolute));
                // With WindowStyle set to None below, the window has no title bar, so this handler
                // is the only way to move it.
                window.MouseLeftButtonDown += popupPlayer_MouseLeftButtonDown;
                window.ResizeMode = ResizeMode.NoResize;
                var miniTools = new MiniTools();
                miniTools.SetInitializedData(CurrentView);
                window.Content = miniTools;
                // A 20-pixel margin is added to each dimension, so a 300 by 200 control gives a
                // 320 by 220 window.
                window.Height = miniTools.Height +20;
                window.Width = miniTools.Width + 20;
                window.AllowsTransparency = false;
                window.Topmost = true;
                window.WindowStyle = WindowStyle.None;
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                window.Show();

            }));
        }

        /// <summary>
        /// DragMove requires the left mouse button to be down, which this event ensures; the
        /// handler assumes the sender is a Window.
        /// </summary>
        protected  void popupPlayer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Window).DragMove();
        }
        #endregion


    }
}
