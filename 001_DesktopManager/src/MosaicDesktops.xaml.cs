/*
 * Code-behind for a panel the size of the primary screen that lists the configured desktops in
 * ListTiles and lets the user edit them, then save, cancel or hide the panel. The constructor
 * creates a MosaicDesktopsMainViewModel and sizes the control. No desktops are loaded until
 * SetInitializedData gives the main window to the view model, which then reads the configuration
 * file. Save writes through the view model and then rebuilds the main window's desktop menu, and
 * cancel restores the values from the last load or save.
 */
using DesktopManager.Tools.UC;
using DesktopManager.ViewModels;
using FrameworkBases.Interfaces;
using LicencingService;
using LoggingTools;
using MusicPlayerComponent;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DesktopManager
{
    /// <summary>
    /// Logique d'interaction pour MosaicDesktops.xaml
    /// </summary>
    public partial class MosaicDesktops : UserControl
    {
        #region Constances and string constances
        public const string ConfigNameFile = "ConfigurationFile.xml";
        public const string InfoBar = @"Sounds/Ring02.wav";
        protected const string escapeChar = @"..";
        protected const string slashChar = @"/";
        protected const string configurationFile = @"ConfigurationFile";
        protected const string extensionPath = @".xml";
        protected const string DesktopBackgroundPath = "//Desktops/Background";
        #endregion

        #region Dependence properties
        public static string SoundWave = @"MusicsUI/1008.wav";
        public MosaicDesktops Instance { get; set; }
        #endregion

        #region Constructor
        public MosaicDesktops()
        {
            this.InitializeComponent();
            this.Instance = this;
            this.DataContext = new MosaicDesktopsMainViewModel(this);
            // Sizing runs after InitializeComponent because it sets ListTiles, which exists only
            // once the XAML has been loaded.
            InitMosaic();
        }
        #endregion


        #region Grid design manager
        /// <summary>
        /// Main mosaic
        /// </summary>
        public MainWindow MainView { get; set; }

        public void SetInitializedData(MainWindow mainView)
        {
            MainView = mainView;
            ((MosaicDesktopsMainViewModel)DataContext).SetInitializedData(mainView);
        }

        public void InitMosaic()
        {
            // Example: on a 1920×1080 primary screen, the control is 1920×1030 and the list is
            // 1536×824, which is 80% of each side.
            Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight - 50;
            ListTiles.Width = Width * 0.8;
            ListTiles.Height = Height * 0.8;
        }

        /// <summary>
        /// Current position
        /// </summary>
        public string Position { get; set; }

        public void Refresh(ScreenMinimize screen)
        {
        }

        protected void ScreenMinimize_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ScreenMinimize)
            {
                Refresh((ScreenMinimize)sender);
            }
        }

        /// <summary>
        /// Save datas in file configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bSave_Click(object sender, RoutedEventArgs e)
        {
            // In demonstration mode a message is shown and the save is skipped.
            if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
            {
                LoggingTools.Logger.MessageLogger.Display(LoggingTools.Logger.MessageLogger.EnvironnementConstantes.ILLEGAL_OPERATION_TITTLE,
                                           LoggingTools.Logger.MessageLogger.EnvironnementConstantes.ILLEGAL_OPERATION_CONTENT, true);
            }
            //save
            else if (DataContext is MosaicDesktopsMainViewModel)
            {
                ((MosaicDesktopsMainViewModel)DataContext).Save();
                // MainView must already be set by SetInitializedData. The menu is rebuilt after
                // the file is written so that it shows the new names.
                MainView.InitMenuDesktops();
            }
        }

        /// <summary>
        /// Canceling
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext is MosaicDesktopsMainViewModel)
                {
                    ((MosaicDesktopsMainViewModel)DataContext).Reinitialized();
                    // The layout is refreshed so restored names and descriptions appear at once.
                    // Any exception is shown through the logger and is not thrown further.
                    ListTiles.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                LoggingTools.Logger.MessageLogger.Display(ex.Message, ex.StackTrace, false);
            }
        }

        /// <summary>
        /// Close and exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            // Only collapses the panel. The view model and any unsaved edits stay in memory until
            // the next load, save or cancel.
            this.Visibility = Visibility.Collapsed;
        }

        #endregion
    }
}
