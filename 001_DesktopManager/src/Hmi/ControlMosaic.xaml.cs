/*
 * A WPF user control that lists mosaic tiles in the MosaicView ListBox and forwards its buttons to
 * a ControlMosaicViewModel kept as its DataContext. The constructor creates that view model, and
 * SetInitializedData must then supply the main window, because saving later calls back into it.
 * Clicking a tile or changing the list selection queues an update of SelectedMosaic on the
 * dispatcher. The reduce button folds or unfolds the hosting Border by 380 units.
 */
namespace DesktopManager.Hmi
{
    using DesktopManager.Hmi.Main;
    using DesktopManager.Tools.UC;
    using LoggingTools;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class ControlMosaic : UserControl
    {
        protected const string configurationFile = "ConfigurationFile";
        protected const string extensionPath = ".xml";
        protected const string DesktopBackgroundPath = @"//Desktops/Background";

        protected const string escapeChar = @"..";
        protected const string slashChar = @"/";
        public const string ConfigNameFile = "ConfigurationFile.xml";
        public const string InfoBar = @"Sounds/Ring02.wav";
        public static string SoundWave = A.cbbf9d22cbc72c0a5fafe932d7331182c.cb89c531a4135612118ff61477b2d6279(1980);

        public ControlMosaic()
        {
            this.InitializeComponent();
            Instance = this;
            // The view model is handed this control. RefreshDataContext swaps in a new one, and
            // SetInitializedData is not repeated for it there.
            this.DataContext = new ControlMosaicViewModel(this);
        }

        public ControlMosaic Instance { get; set; } 

        public void RefreshDataContext()
        {
            this.DataContext = new ControlMosaicViewModel(this);
        }

        public MainWindow MainView { get; set; }

        public void SetInitializedData(MainWindow mainView)
        {
            // MainView has to be set before the save button is used, since bSave_Click calls
            // MainView.InitMenuDesktops after saving.
            MainView = mainView;
            (this.DataContext as ControlMosaicViewModel).SetInitializedData(mainView);
        }

        public ScreenMinimize GetScreenMinimize(int i)
        {
            // An index at or past the item count, or an item that is not a MainWindowViewModel,
            // yields null instead of a screen.
            MainWindowViewModel mainWindow = i < MosaicView.Items.Count ? MosaicView.Items[i] as MainWindowViewModel : null;
            return mainWindow == null ? null : mainWindow.ScreenMinimize;
        }

        public string Position { get; set; }

        public void Refresh(ScreenMinimize screen)
        {
        }

        protected void ScreenMinimize_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ScreenMinimize)
            {
                ScreenMinimize screen = sender as ScreenMinimize;
                this.Refresh(screen);
            }
        }

        private void bSave_Click(object sender, RoutedEventArgs e)
        {
            // In demonstration mode the save is refused: a message is displayed and the method
            // returns without saving.
            if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
            {
                LoggingTools.Logger.MessageLogger.Display(A.cbbf9d22cbc72c0a5fafe932d7331182c.cb89c531a4135612118ff61477b2d6279(2885), A.cbbf9d22cbc72c0a5fafe932d7331182c.cb89c531a4135612118ff61477b2d6279(2910), true);
                return;
            }
            if (this.DataContext is ControlMosaicViewModel)
            {
                (this.DataContext as ControlMosaicViewModel).Save();
                // Rebuilds the main window's desktop menu once the view model has saved.
                MainView.InitMenuDesktops();
            }
        }

        private void bCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from Reinitialized or the layout update is shown in a message and
                // not rethrown.
                if (this.DataContext is ControlMosaicViewModel)
                {
                    (this.DataContext as ControlMosaicViewModel).Reinitialized();
                    MosaicView.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                LoggingTools.Logger.MessageLogger.Display(ex.Message, ex.StackTrace, false, 0 , 0);
                return;
            }
        }

        private void MosaicView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The assignment is queued at Render priority, so it runs after this selection event
            // has returned rather than inside it.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
                     (Action)(() =>
                     {
                         (this.DataContext as ControlMosaicViewModel).SelectedMosaic
                             = (sender as ListBox).SelectedItem as MainWindowViewModel;
                         System.Threading.Thread.Sleep(100);
                     }),
                 System.Windows.Threading.DispatcherPriority.Render);
        }

        private void BtnReduce_Click(object sender, RoutedEventArgs e)
        {
            // Hosted in the window's col1, a ContentControl whose parent is a Border.
            Border borderParent = (this.Parent as ContentControl).Parent as Border;
            // For example, a width of 500 becomes 120 and the button shows →, and a width of 120
            // becomes 500 with ←. Any width below 380 is widened, so the width never goes
            // negative.
            if (borderParent.Width >=380)
            {
                BtnReduce.Content = @"→";
                borderParent.Width -= 380;
            }
            else
            {
                BtnReduce.Content = @"←";
                borderParent.Width += 380;
            }
        }
        /// <summary>
        /// Holds the last clicked tile's DataContext. The queued lambda reads this field only when
        /// it runs, so two quick clicks both apply the later value.
        /// </summary>
        object objectSelected = null;
        void MosaicButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button stands in a tile whose DataContext is its MainWindowViewModel.
            objectSelected = (sender as FrameworkElement)?.DataContext;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
               (Action)
                (() =>
                 {
                     (this.DataContext as ControlMosaicViewModel).SelectedMosaic = objectSelected as MainWindowViewModel;
                 }),
                System.Windows.Threading.DispatcherPriority.Render);
        }
    }
}
