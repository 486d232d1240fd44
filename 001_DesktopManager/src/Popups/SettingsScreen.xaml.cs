/*
 * Drives the settings popup: the constructor shows the logo on a button and hides the delete
 * button of the embedded delete control, SetInitializedData binds the screen to the main window,
 * and the click handlers push palette colors or the mute state back to that window. The main
 * window is held in a static property, so all settings screens share it, and the mute handler
 * depends on SetInitializedData having run first. The close button closes the Window passed to the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DesktopManager;
using FxResources.DesktopManager.Display;
using System.IO;
using BusinessLogic;
using LoggingTools;
using DesktopManager.Bases.BasesCommand;
using DesktopManager.ComponentsView.ViewModels.Settings;
using FxResources.DesktopLast;
using FxResources.DesktopManager;

namespace DesktopManager.Popups
{
    /// <summary>
    /// Logique d'interaction pour SettingsScreen.xaml
    /// </summary>
    public partial class SettingsScreen : UserControl
    {
        public SettingsScreen(Window window)
        {
            this.InitializeComponent();
            Window = window;
            Image image = new Image();
            ImageBrush brush = new ImageBrush();
            // The logo path is appended directly to the base directory string; the brush only
            // serves to carry the image source over to the Image.
            brush.ImageSource = new BitmapImage(new System.Uri(System.AppDomain.CurrentDomain.BaseDirectory + Images.LogoPath, System.UriKind.RelativeOrAbsolute));
            image.Source = brush.ImageSource;
            this.bSoftwareForce.Content = image;

            this.delDesk.bDel.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// window of the current screen
        /// </summary>
        public Window Window
        {
            get;
            set;
        }
        /// <summary>
        /// Static, so the last window passed to SetInitializedData replaces the one seen by every
        /// instance.
        /// </summary>
        private static MainWindow s_mainWindow;
        public static MainWindow MainWindow
        {
            get { return s_mainWindow; }
            set { s_mainWindow = value; }
        }

        /// <summary>
        /// to initialize data
        /// </summary>
        /// <param name="mainWindow"></param>
        public void SetInitializedData(MainWindow mainWindow)
        {
            MainWindow = mainWindow;
            // The main window's DataContext must be a MainWindowViewModel; otherwise the cast
            // yields null and reading IsMute throws.
            MainWindowViewModel dataContext = MainWindow.DataContext as MainWindowViewModel;
            this.checkBoxMute.IsChecked = dataContext.IsMute;
            // Replacing DataContext here makes the palette handlers take their
            // SettingsScreenViewModel branch.
            this.DataContext = new DesktopManager.ComponentsView.ViewModels.Settings.SettingsScreenViewModel(mainWindow);

        }


        /// <summary>
        /// to close the current screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void bExit_Click(object sender, EventArgs e)
        {
            Window.Close();
        }


        private void checkBoxRandomColor_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void checkBoxMute_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ColorPalette_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // FindName searches the name scope of the clicked button, and only a solid brush
            // yields a color; any other brush type ends the handler.
            Button bg = button.FindName("BackgroundShadow1") as Button;
            SolidColorBrush brush = bg.Background as SolidColorBrush;

            if (brush == null)
            {
                return;
            }

            Color color = brush.Color;
            var dataContext = this.DataContext as SettingsScreenViewModel;
            // The second cast is the fallback used when the screen is bound to the main window's
            // view model instead of its own.
            var dataContext2 = this.DataContext as DesktopManager.MainWindowViewModel;

            if (dataContext != null)
            {
                if (dataContext.CurrentWindow == null)
                    return;

                dataContext.CurrentWindow.RefreshColor(color);
            }
            else
            {
                if (dataContext2.CurrentWindow == null)
                    return;
                // In this fallback the first palette changes the window background, while the
                // second palette calls RefreshColor.
                if (dataContext2.CurrentWindow is MainWindow)
                {
                    (dataContext2.CurrentWindow as MainWindow).RefreshBackground(color);
                }
            }
        }
        

        private void ColorPalette2_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            Button bg = button.FindName("BackgroundShadow2") as Button;
            SolidColorBrush brush = bg.Background as SolidColorBrush;

            if(brush == null)
                return;

            Color color = brush.Color;
            var dataContext = this.DataContext as SettingsScreenViewModel;
            var dataContext2 = this.DataContext as DesktopManager.MainWindowViewModel;

            if (dataContext != null)
            {
                if (dataContext.CurrentWindow == null)
                    return;

                dataContext.CurrentWindow.RefreshColor(color);
            }
            else
            {
                if (dataContext2.CurrentWindow == null)
                    return;
                if (dataContext2.CurrentWindow is MainWindow)
                {
                    (dataContext2.CurrentWindow as MainWindow).RefreshColor(color);
                }
            }
            
        }

        private void checkBoxActivate_Checked(object sender, RoutedEventArgs e)
        {
            var sendCheckBox = sender as CheckBox;
            if (sendCheckBox == null)
            {
                return;
            }

            // MainWindow is null until SetInitializedData runs, so this handler needs that call to
            // have happened first.
            if (MainWindow.DataContext is MainWindowViewModel)
            {
                MainWindowViewModel dataContext = MainWindow.DataContext as MainWindowViewModel;
                if (dataContext == null) return;
                // An indeterminate check box state counts as muted.
                dataContext.IsMute = sendCheckBox.IsChecked.HasValue ? sendCheckBox.IsChecked.Value : true;
            }
        }
    }

}
