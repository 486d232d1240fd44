/*
 * Code-behind for a user control that lists desktop tiles in ListTiles and passes its buttons and
 * selection to a ControlMosaicViewModel, which is held as the DataContext. The constructor builds
 * the view model, but the main window reaches it only through SetInitializedData. That call must
 * run before a save, because the save handler then uses MainView. Saving is refused in
 * demonstration mode and only a message is shown, while cancel asks the view model to restore its
 * values and refreshes the list layout. Selection changes and the tile button both queue their
 * view-model update on the dispatcher at Render priority instead of setting it inside the handler.
 */
using DesktopManager.Tools.UC;
using DesktopManager.ViewModels;
using FrameworkBases.Interfaces;
using LicencingService;
using LoggingTools;
using MusicPlayerComponent;
using System;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace DesktopManager.Hmi.Main
{
    /// <summary>
    /// Logique d'interaction pour MosaicBottom.xaml
    /// </summary>
    public partial class MosaicBottom : UserControl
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
        public MosaicBottom Instance { get; set; }
        #endregion

        #region Constructor
        public MosaicBottom()
        {
            this.InitializeComponent();
            // Sets ScreenMinimize.Position to 1 before the view model is created on the lines that
            // follow.
            ScreenMinimize.Position = 1;
            Instance = this;
            this.DataContext = new ControlMosaicViewModel(this);
            // The tile list is as wide as the work area, which is the screen without the taskbar,
            // and that width is read only once, here.
            this.ListTiles.Width = SystemParameters.WorkArea.Width;
        }
        #endregion

        public void RefreshDataContext()
        {
            // Replaces the view model with a fresh one. The main window given earlier is not
            // carried over, so the new view model gets it only if SetInitializedData is called
            // again.
            this.DataContext = new ControlMosaicViewModel(this);
        }
        /// <summary>
        /// Main mosaic
        /// </summary>
        public MainWindow MainView { get; set; }

        public void SetInitializedData(MainWindow mainView)
        {
            MainView = mainView;
            ((ControlMosaicViewModel)DataContext).SetInitializedData(mainView);
        }

        public ScreenMinimize GetScreenMinimize(int i)
        {
            // Returns null when i is past the end or when the item is not a MainWindowViewModel.
            // For example, with 3 tiles, i = 3 gives null.
            var itemSource = (i < ListTiles.Items.Count) ? ListTiles.Items[i] as MainWindowViewModel : null;
            return (itemSource != null) ? itemSource.ScreenMinimize : null;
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
            // In demonstration mode the save is refused, only a message is shown and nothing is
            // written.
            if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
            {
                LoggingTools.Logger.MessageLogger.Display(LoggingTools.Logger.MessageLogger.EnvironnementConstantes.ILLEGAL_OPERATION_TITTLE,
                                           LoggingTools.Logger.MessageLogger.EnvironnementConstantes.ILLEGAL_OPERATION_CONTENT, true);
            }
            //save
            else if (DataContext is ControlMosaicViewModel)
            {
                ((ControlMosaicViewModel)DataContext).Save();
                // Rebuilds the main window's desktop menu so that renamed desktops appear there.
                // MainView is null until SetInitializedData runs, and this call is not inside a
                // try block.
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
                if (DataContext is ControlMosaicViewModel)
                {
                    ((ControlMosaicViewModel)DataContext).Reinitialized();
                    // Forces a layout pass so that the list shows the restored values at once.
                    ListTiles.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                LoggingTools.Logger.MessageLogger.Display(ex.Message, ex.StackTrace, false);
            }
        }

        #region SelectionChanged
        private void MosaicView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Queued at Render priority, so the handler returns before the view model changes. If
            // the selected item is not a MainWindowViewModel, SelectedMosaic is set to null.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ((ControlMosaicViewModel)DataContext).SelectedMosaic = (((ListBox)sender).SelectedItem) as MainWindowViewModel;
                // The sleep runs on the dispatcher thread, so the UI is held for 100 ms after each
                // selection change.
                Thread.Sleep(100);
            }), System.Windows.Threading.DispatcherPriority.Render);
        }
        #endregion

        #region Event handler
        private void MosaicButton_Click(object sender, RoutedEventArgs e)
        {
            var operation = ((Action)(() =>
            {
                ((ControlMosaicViewModel)this.DataContext).SelectedMosaic = null;

            }));
            // Queued at the same Render priority as selection updates. The dispatcher runs items
            // of equal priority in the order they were queued, so whichever of the two was queued
            // last decides SelectedMosaic.
            Application.Current.Dispatcher.BeginInvoke(operation, System.Windows.Threading.DispatcherPriority.Render);
        }
        #endregion
    }
}
