/*
 * Shows the files of one folder, chosen by AppType, as icon cards in a popup. The list loads 20
 * files at a time, or shows the matches for a search text. A constructor puts the folder in
 * AllApp. The first read of CommandMoreApp loads the first page, and each later
 * RefreshAppListModel or RefreshAppListModelMenu call appends the next one. stateLoading counts
 * the pages, and _isSearchEmpty stops further loading once a page comes back empty. Both paging
 * and search go through the AllFiles overloads, which scan the folder and its direct subfolders.
 * Setting SelectedApp acts on the choice: most types get a desktop link through MainView, while
 * the two sound types write the file's path into the XML configuration of the current desktop.
 * After either, the list view is closed if one is held.
 */
using DesktopManager.Commands;
using DesktopManager.Commands.DesktopActions;
using DesktopManager.ComponentsView.Views;
using DesktopManager.ViewModels;
using LoggingTools.Logger;
using LicencingService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace DesktopManager.Popups.ViewModels
{
    /// <summary>
    /// Each instance lists one folder. The two constructors differ in which view they keep, and in
    /// this code only the list constructor sets CurrentView, which the SelectedApp setter needs to
    /// close anything.
    /// </summary>
    public class AppsListViewModel : ViewModelBase
    {
        protected const string configurationFile = "ConfigurationFile";

        protected const string extensionPath = ".xml";

        /// <summary>
        /// Built from the static folder below plus Config.ApplicationConfPath, and read by
        /// StartupUpdateConfigurationFile. Static fields are initialised before any instance
        /// exists, so the folder already has its value here.
        /// </summary>
        protected string configurationDir = GenuisDesktopFolder + Config.ApplicationConfPath;

        /// <summary>
        /// Read once from MainWindow when this type is first initialised. Later changes to the
        /// MainWindow value are not seen here.
        /// </summary>
        public static string GenuisDesktopFolder = MainWindow.GenuisDesktopFolder;

        /// <summary>
        /// The SelectedApp setter passes this to CreateDesktopCommand for every non-sound type, so
        /// SetInitializedData must run before such a selection is made.
        /// </summary>
        public MainWindow MainView { get; set; }

        public void SetInitializedData(MainWindow mainWindow)
        {
            MainView = mainWindow;
        }

        static List<FileInfo> m_AllExesFiles;

        /// <summary>
        /// One list shared by every instance, created empty on its first read. Nothing in this
        /// class adds to it.
        /// </summary>
        public static List<FileInfo> AllExesFiles
        {
            get
            {
                if (m_AllExesFiles == null)
                    m_AllExesFiles = new List<FileInfo>();
                return m_AllExesFiles;
            }
        }



        private string m_AppName;
        public string AppName
        {
            get
            {
                return m_AppName;
            }
                
            set
            {
                m_AppName = value;
                RaisePropertyChanged("AppName");
            }
        }

        private string m_AppUrl;
        public string AppUrl
        {
            get { return m_AppUrl; }
            set 
            { 
                m_AppUrl = value;
                RaisePropertyChanged("AppUrl");
            }
        }

        private System.Security.Policy.Url m_AppIcon;
        public System.Security.Policy.Url AppIcon
        {
            get { return m_AppIcon; }
            set 
            { 
                m_AppIcon = value;
                RaisePropertyChanged("AppIcon");
            }
        }

        /// <summary>
        /// Number of loads done so far. A page load starts at stateLoading * 20, so the third load
        /// (value 2) asks for positions 40 to 60. A search also increments it.
        /// </summary>
        public int stateLoading = 0;
        private ObservableCollection<AppMap> m_Apps;
        public ObservableCollection<AppMap> Apps
        {
            get { return m_Apps; }
            set 
            {
                m_Apps = value;
                RaisePropertyChanged("Apps");
            }
        }

        /// <summary>
        /// Root folder for both paging and search, set by the constructors. It stays null for an
        /// AppType the switch does not handle, and then the page loaders return at once.
        /// </summary>
        private string AllApp;

        private IOrderedEnumerable<FileInfo> m_AllFiles;

        private AppMap m_SelectedApp;

        /// <summary>
        /// The setter is the action itself: assigning a selection immediately creates a link or
        /// writes the configuration, then closes the view.
        /// </summary>
        public AppMap SelectedApp
        {
            get { return m_SelectedApp; }
            set 
            { 
                m_SelectedApp = value;
                RaisePropertyChanged("SelectedApp");

                // Every type except Sounds and BasicSounds turns the chosen file into a desktop
                // link through MainView.
                if (SelectApp != AppType.Sounds && SelectApp != AppType.BasicSounds)
                {
                    CreateDesktopCommand createDesktop = new CreateDesktopCommand(MainView);
                    createDesktop.CreateButtonLink(m_SelectedApp.FileInfo);
                }
                else
                {
                        System.IO.FileInfo f = m_SelectedApp.FileInfo;

                        if( f != null )
                        {
                            long fileSize = m_SelectedApp.FileInfo.Length;
                            // Files over 1,000,000 bytes are refused with a message, and the popup
                            // stays open because this returns before the close below. The size is
                            // shown as whole MiB plus the hundredths of the remainder;
                            // 1,500,000 bytes gives 1 and 451424, shown as "1" and "43".
                            if( ( fileSize ) > 1000000 )
                            {
                                LoggingTools.Logger.MessageLogger.Display(string.Format(Properties.Resources.IDS_EXCEEDFILESIZE, (fileSize / 1048576).ToString(), ((fileSize % 1048576) * 100 / 1048576).ToString("00") ),Properties.Resources.IDS_TITLEWINDOW, false );
                                return;
                            }
                            else
                            {
                                if (m_SelectedApp == null || m_SelectedApp.FileInfo == null) return;
                                // The shared static sound path is set before the XML write. It
                                // therefore keeps its new value even if the write below throws.
                                DesktopManager.ViewModels.AbstractViewModel.SoundWave = string.Format(@"{0}\Config\WavePlay.crf", m_SelectedApp.FileInfo.FullName);
                                // Records the chosen file's full path as the sound of the desktop
                                // whose id is AbstractViewModel.IdDesktop.
                                StartupUpdateConfigurationFile(m_SelectedApp.FileInfo.FullName);
                            }
                    }
                }

                // Reached after a desktop link or a successful sound write, but not after a
                // refused file. With the menu constructor CurrentView is null, so nothing is
                // closed.
                if (CurrentView == null) return;
                CurrentView.Close();
            }
        }

        /// <summary>
        /// Loads the configuration file from configurationDir and points the current desktop's
        /// Soundtrack at the given path, then writes the file back.
        /// </summary>
        private void StartupUpdateConfigurationFile(string app)
        {
            // XmlDocument.Load throws if the file is missing or malformed, and that exception
            // leaves the setter before anything is saved.
            var configXmlDoc = new System.Xml.XmlDocument();
            configXmlDoc.Load(string.Format(@"{0}{1}", configurationDir, Config.AssociationFileName));

            // The desktop id is inserted unquoted into the XPath. A matching Soundtrack has its
            // text replaced by the path. Otherwise a new Soundtrack element is put first under the
            // matching Desktop element.
            var configRoot = configXmlDoc.SelectNodes(string.Format( @"//Desktops/Desktop[@Id={0}]/Soundtrack", DesktopManager.ViewModels.AbstractViewModel.IdDesktop ));

            if (configRoot.Count == 0 )
            {
                configRoot = configXmlDoc.SelectNodes(string.Format(@"//Desktops/Desktop[@Id={0}]", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
                System.Xml.XmlElement soundtrackElement = configXmlDoc.CreateElement(DesktopManager.Popups.ViewModels.Config.PathAssocitated);
                System.Xml.XmlText soundtrackText = configXmlDoc.CreateTextNode(app);

                soundtrackElement.AppendChild(soundtrackText);
                configRoot[0].InsertBefore(soundtrackElement, configRoot[0].FirstChild);

            }
            else
            {
                configRoot = configXmlDoc.SelectNodes(string.Format(@"//Desktops/Desktop[@Id={0}]/Soundtrack", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));

                // If several nodes match, only the first one gets the new path.
                configRoot[0].InnerText = app;
            }

            // Saves to the same path it loaded from, replacing the whole file.
            configXmlDoc.Save(string.Format(@"{0}{1}", configurationDir, Config.AssociationFileName));
        }

        /// <summary>
        /// Creation des boutons de la liste une ligne
        /// </summary>
        private Border CreateApp(string appName, string strPath)
        {

            // Builds a 90 by 110 card: an 85-pixel toggle button that shows the file's icon, with
            // the file name wrapped in a text block beneath it.
            ToggleButton appButton = new ToggleButton();
            appButton.Width = 85d;
            appButton.Height = 85d;
            appButton.BorderThickness = new Thickness(2d);


            Image appImage = new Image();
            appImage.AllowDrop = true;
            appImage.Width = 85d;
            appImage.Height = 85d;
            appImage.HorizontalAlignment = HorizontalAlignment.Center;
            appImage.VerticalAlignment = VerticalAlignment.Center;
            ImageBrush brush = new ImageBrush();
            BitmapImage img = new BitmapImage();
            Image image = new Image();
            try
            {
                // Any exception while getting the icon drops the whole card. The callers skip a
                // null card but still count it toward their 20.
                img = ExtendedClass.UpdateIconBitmapImage(img, strPath, null);
            }
            catch (Exception)
            {
                return default(Border);
            }


            // A null image leaves the brush without a source, so the card is still built, just
            // without an icon.
            if (img != null)
            {
                img.DecodePixelHeight = 60;
                img.DecodePixelWidth = 60;
                brush.ImageSource = img;
            }
            appImage.Source = brush.ImageSource;

            TextBlock text = new TextBlock();
            SolidColorBrush solidBrush = new SolidColorBrush();
            solidBrush.Color = Colors.YellowGreen;
            text.Background = Brushes.Transparent;
            text.TextWrapping = TextWrapping.Wrap;
            text.Text = appName;
            text.Foreground = Brushes.DarkGoldenrod;
            text.FontSize = 14d;
            text.FontWeight = FontWeights.ExtraBold;
            image.ToolTip = text;
            appImage.Focusable = false;
            appButton.Background = brush;

            appButton.Content = appImage;

            StackPanel stack = new StackPanel();
            stack.Width = 90;
            stack.Height = 110;
            stack.Children.Add(appButton);
            stack.Children.Add(text);

            Border border = new Border();
            border.Width = 90;
            border.Height = 110;
            border.BorderThickness = new Thickness(1);
            border.BorderBrush = Brushes.WhiteSmoke;
            border.Child = stack;
            // Every card is tagged with the first entry of AbstractViewModel.Paths rather than its
            // own path. The file itself travels in AppMap.FileInfo.
            border.Tag = DesktopManager.ViewModels.AbstractViewModel.Paths[0];
            appImage.IsEnabled = false;
            return border;

        }

        /// <summary>
        /// Creation des boutons de la liste multiligne
        /// boutons de menu
        /// </summary>
        private Border CreateAppMenu(string appName, string strPath)
        {

            // Menu variant: a 55-pixel button with 10-point text, set in a 110 by 70 card on
            // Config.DefaultColor. The button carries a command built from the file path.
            ToggleButton appButton = new ToggleButton();
            appButton.BorderBrush = Brushes.Transparent;
            appButton.BorderThickness = new Thickness(0);
            appButton.Width = 55d;
            appButton.Height = 55d;

            BrushConverter bc = new BrushConverter();
            Brush brush2 = (Brush)bc.ConvertFromString(Config.DefaultColor);
            appButton.Background = brush2;

            // Clicking runs the file through CommandActionRunProcess, built with the IDS_STARTUP
            // resource text and this path.
            appButton.Command = new CommandActionRunProcess(Properties.Resources.IDS_STARTUP, strPath);

            appButton.BorderThickness = new Thickness(2d);


            Image appImage = new Image();
            appImage.AllowDrop = true;
            appImage.Width = 65d;
            appImage.Height = 65d;
            appImage.HorizontalAlignment = HorizontalAlignment.Center;
            appImage.VerticalAlignment = VerticalAlignment.Center;
            ImageBrush brush = new ImageBrush();
            BitmapImage img = new BitmapImage();
            Image image = new Image();
            try
            {
                // Same failure rule as CreateApp: any exception here yields a null card, which the
                // menu loader skips.
                img = ExtendedClass.UpdateIconBitmapImage(img, strPath, null);
            }
            catch (Exception)
            {
                return default(Border);
            }

            if (img != null)
            {
                // Menu icons are decoded at 50 pixels, against 60 in the list card.
                img.DecodePixelHeight = 50;
                img.DecodePixelWidth = 50;
                brush.ImageSource = img;
            }
            appImage.Source = brush.ImageSource;

            TextBlock text = new TextBlock();
            SolidColorBrush solidBrush = new SolidColorBrush();
            solidBrush.Color = Colors.YellowGreen;
            text.Background = Brushes.Transparent;
            text.TextWrapping = TextWrapping.Wrap;
            text.Text = appName;
            text.Foreground = Brushes.DarkGoldenrod;
            text.FontSize = 10d;
            text.FontWeight = FontWeights.ExtraBold;
            image.ToolTip = text;
            appImage.Focusable = false;
            appButton.Background = brush;

            appButton.Content = appImage;


            StackPanel stack = new StackPanel();
            stack.HorizontalAlignment = HorizontalAlignment.Center;
            text.HorizontalAlignment = HorizontalAlignment.Center;
            stack.Children.Add(appButton);
            stack.Children.Add(text);

            Border border = new Border();
            Brush brush2Border = (Brush)bc.ConvertFromString(Config.DefaultColor);
            border.Background = brush2Border;
            border.HorizontalAlignment = HorizontalAlignment.Center;
            border.Width = 110;
            border.Height = 70;
            border.BorderThickness = new Thickness(1);
            stack.HorizontalAlignment = HorizontalAlignment.Center;
            border.BorderBrush = Brushes.WhiteSmoke;
            stack.Width = 150;
            border.Child = stack;
            // As in CreateApp, the tag is the first shared path, not this card's file.
            border.Tag = DesktopManager.ViewModels.AbstractViewModel.Paths[0];
            appImage.IsEnabled = false;
            return border;

        }


        public AppsList CurrentView { get; set; }

        public AppsMenu CurrentViewMenu { get; set; }

        /// <summary>
        /// Menu constructor: keeps the menu view and leaves CurrentView null. For ProgramFiles and
        /// ProgramFilesX86 it takes the common program files folders, where the list constructor
        /// takes the program files folders themselves.
        /// </summary>
        public AppsListViewModel(AppsMenu currentViewMenu, AppType appType)
        {
            CurrentViewMenu = currentViewMenu;
            Apps = new ObservableCollection<AppMap>();

            SelectApp = appType;

            switch (appType)
            {
                case AppType.Accessories:
                    {
                        // Accessories is a fixed path under the common application data folder,
                        // whether or not it exists.
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Microsoft\Windows\Start Menu\Programs\Accessories";
                        break;
                    }
                case AppType.Office:
                    {
                        // If the common Start Menu has no Programs folder, a second, localised
                        // folder name is used instead. AllApp keeps that name even if it is
                        // missing too, and the loaders then find no files.
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Programs";
                        if (!Directory.Exists(AllApp))
                        {
                            AllApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Програми";
                        }
                        break;
                    }
                case AppType.Desktop:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        break;
                    }
                case AppType.MyVideos:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                        // When this licensing flag is true a message is displayed. The folder is
                        // set and used in either case.
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.MyMusic:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.ProgramFiles:
                    {
                        AllApp = Environment.GetFolderPath( Environment.SpecialFolder.CommonProgramFiles );
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.ProgramFilesX86:
                    {
                        AllApp = Environment.GetFolderPath( Environment.SpecialFolder.CommonProgramFilesX86 );
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.StartMenu:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\Programs";
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }

                case AppType.BasicSounds:
                    {
                        // In the program's folder, wherever the application was started.
                        AllApp = System.AppDomain.CurrentDomain.BaseDirectory + @"\Sounds";
                        break;
                    }
                case AppType.Sounds:
                    {
                        // Sounds reads the same music folder as MyMusic, but shows no licensing
                        // message and gets the sound handling in SelectedApp instead of a desktop
                        // link.
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        break;
                    }
            }
        }

        /// <summary>
        /// Shared by paging and search. A page load sets it when a page comes back empty, and each
        /// search recomputes it from its own result.
        /// </summary>
        private bool _isSearchEmpty = false;

        /// <summary>
        /// List constructor: keeps the list view, so that a selection can close it. Otherwise it
        /// fills AllApp the same way as the menu constructor.
        /// </summary>
        public AppsListViewModel(AppsList currentView, AppType appType)
        {
            CurrentView = currentView;
            Apps = new ObservableCollection<AppMap>();


            
            SelectApp = appType;
            switch (appType)
            {
                case AppType.Accessories:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Microsoft\Windows\Start Menu\Programs\Accessories";
                        break;
                    }
                case AppType.Office:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Programs";
                        if (!Directory.Exists(AllApp))
                        {
                            AllApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu) + @"\Програми";
                        }
                        break;
                    }
                case AppType.Desktop:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        break;
                    }
                case AppType.MyVideos:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.MyMusic:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.ProgramFiles:
                    {
                        // Uses the program files folder itself, where the menu constructor uses
                        // the common one.
                        AllApp = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles );
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.ProgramFilesX86:
                    {
                        AllApp = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFilesX86 );
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.StartMenu:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + @"\Programs";
                        if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                        {
                            LoggingTools.Logger.MessageLogger.Display(Properties.Resources.IDS_AUTHORIZEDUSER, Properties.Resources.IDS_NOTAUTHORIZEDUSER);
                        }
                        break;
                    }
                case AppType.BasicSounds:
                    {
                        // In the program's folder, as in the menu constructor.
                        AllApp = System.AppDomain.CurrentDomain.BaseDirectory + @"\Sounds";
                        break;
                    }
                case AppType.Sounds:
                    {
                        AllApp = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
                        break;
                    }
            }
        }


        /// <summary>
        /// Returns the files whose running position, counted on from count, lies between start and
        /// start + 20 inclusive. The folder's own files come first, then each direct subfolder's
        /// files in the order GetDirectories gives. Example: 5 root files and one subfolder of 30
        /// with start 20. The root files take positions 0 to 4 and the subfolder's files 5 to 34,
        /// so the subfolder's files at positions 20 to 34 are returned, 15 in all.
        /// </summary>
        public List<FileInfo> AllFiles(string dirPath, int level = 0, int start = 0, int count = 0)
        {

            List<FileInfo> results = new List<FileInfo>();

            // Checked only on entry, to skip a whole subfolder whose starting position is already
            // past the window. The per-file test below handles the rest.
            if (count > start + 20)
                return results;

            // The root is level 0 and its subfolders level 1, so a level-2 call yields nothing and
            // deeper folders are never listed.
            if (level == 2) return results;

            if (!Directory.Exists(dirPath))
                return results;

            List<string> fList = new List<string>();
            try
            {
                // An unreadable folder contributes no files, but its subfolders are still tried
                // below.
                fList = Directory.GetFiles(dirPath).ToList<string>();

            }
            catch (Exception)
            {

            }

            foreach (string file in fList)
            {
                FileInfo fFile = new FileInfo(file);
                // Both bounds are inclusive, so up to 21 positions fall in the window. The loaders
                // stop after 20 cards.
                if (count >= start && count <= start + 20)
                {
                    results.Add(fFile);
                }
                count++;
            }

            if (!Directory.Exists(dirPath))
                return results;

            // An exception while listing or walking the subfolders ends the walk and keeps what
            // was already gathered.
            try
            {
                List<string> subDirsList = Directory.GetDirectories(dirPath).ToList<string>();
                foreach (string subDir in subDirsList)
                {
                    // The child call gets a copy of count and keeps the files of its own that fall
                    // in the window; the position then moves on by every file of that subfolder,
                    // which holds no deeper level.
                    List<FileInfo> subResults = this.AllFiles(subDir, level + 1, start, count);

                    results.AddRange(subResults);
                    try
                    {
                        count += Directory.GetFiles(subDir).Length;
                    }
                    catch (Exception)
                    {
                        // An unreadable subfolder gave the child no file either.
                    }
                }
            }
            catch (Exception)
            {

            }

            return results;
        }

        /// <summary>
        /// Returns every file whose full path contains textSearch, comparing upper-cased copies so
        /// case does not matter. Because the whole path is tested, text that appears in a parent
        /// folder's name matches every file under that folder. There is no window here: all matches
        /// are returned.
        /// </summary>
        public List<FileInfo> AllFiles(string dirPath, string textSearch, int p = 1)
        {
            List<FileInfo> results = new List<FileInfo>();

            // The search, started at 1, takes the folder and its subfolders, as the pages do.
            if (p == 3) return results;

            try
            {
                // A missing folder, or a null dirPath, gives an empty list.
                if (!Directory.Exists(dirPath))
                    return results;

                // An exception here ends this folder's scan and keeps the matches already found.
                // An exception inside a subfolder is caught by that subfolder's own call.
                List<string> fList = Directory.GetFiles(dirPath).ToList<string>();

                foreach (string file in fList)
                {
                    FileInfo fFile = new FileInfo(file);
                    if (file.ToUpper().Contains(textSearch.ToUpper()))
                    {
                        results.Add(fFile);
                    }
                }

                if (!Directory.Exists(dirPath))
                    return results;

                List<string> subDirsList = Directory.GetDirectories(dirPath).ToList<string>();

                foreach (string subDir in subDirsList)
                {
                    // The child's results already passed the same test, so the check below keeps
                    // all of them.
                    List<FileInfo> subResults = this.AllFiles(subDir, textSearch, p + 1);

                    foreach (FileInfo subFile in subResults)
                    {
                        if (subFile.FullName.ToUpper().Contains(textSearch.ToUpper()))
                        {
                            results.Add(subFile);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            return results;
        }

        /// <summary>
        /// Lists only the direct subfolders. Unlike AllFiles it catches nothing, so a missing or
        /// unreadable folder throws to the caller.
        /// </summary>
        public List<DirectoryInfo> AllDirs(string dirPath)
        {

            List<DirectoryInfo> results = new List<DirectoryInfo>();

            List<string> dList = Directory.GetDirectories(dirPath).ToList<string>();

            foreach (string dir in dList)
            {
                DirectoryInfo dDir = new DirectoryInfo(dir);

                results.Add(dDir);

            }

            return results;

        }

        private AppType m_SelectApp;
        /// <summary>
        /// Set by the constructors and read by SelectedApp to choose between a desktop link and the
        /// sound configuration.
        /// </summary>
        public AppType SelectApp
        {
            get { return m_SelectApp; }
            set { m_SelectApp = value; }
        }

        private CommandMoreApp m_CommandMoreApp;
        /// <summary>
        /// The first read builds a non-search command tied to this model and loads the first page,
        /// so the list fills when the view first reads this property.
        /// </summary>
        public CommandMoreApp CommandMoreApp
        {
            get
            {
                if (m_CommandMoreApp == null)
                {
                    m_CommandMoreApp = new CommandMoreApp(false);
                    m_CommandMoreApp.SetInitializedData(this, string.Empty);

                    if (m_AllFiles == null)
                        m_AllFiles = AllFiles(AllApp, 0, 0, 0)
                            .OrderBy(f => f.Name);

                    // Runs with stateLoading at 0, so it loads positions 0 to 20, then moves the
                    // counter to 1.
                    RefreshAppListModel(false);
                }
                return m_CommandMoreApp;
            }
        }

        private string m_TextSearch;

        /// <summary>
        /// Stores the text and, once it has 3 or more characters, builds and runs a new search
        /// command at once.
        /// </summary>
        public string TextSearch
        {
            get { return m_TextSearch; }
            set 
            { 
                m_TextSearch = value;
                RaisePropertyChanged("TextSearch");

                // Shorter text, including clearing the box, neither searches nor touches Apps, so
                // the earlier results stay on screen.
                if (m_TextSearch.Length < 3)
                    return;


                // Each qualifying change replaces _searchCommand. SearchCommand then returns this
                // new command, which holds the current text.
                _searchCommand = new CommandMoreApp(true);
                _searchCommand.SetInitializedData(this, TextSearch);
                _searchCommand.Execute(null);
            }
        }

        /// <summary>
        /// With isSearch the list shows the first 20 matches for TextSearch; otherwise the next 20
        /// files are appended to Apps. Both raise the Apps change once at the end.
        /// </summary>
        public void RefreshAppListModel( bool isSearch = false )
        {
            if (isSearch)
            {
                // A search replaces the whole list, whereas a page load only appends to it.
                Apps.Clear();

                int minCounter = 0;

                List<FileInfo> allFilesList = new List<FileInfo>();

                var newFiles = AllFiles(AllApp, TextSearch, 1);

                // Recomputed on every search, which is what lets paging resume after an empty page
                // once a search finds something.
                _isSearchEmpty = !newFiles.Any();

                foreach (var file in newFiles.Distinct())
                    allFilesList.Add(file);


                if (allFilesList.Any())
                {
                    foreach (FileInfo file in allFilesList.Distinct())
                    {
                        // The cap counts every file tried, so a file whose card fails still uses
                        // up one of the 20 places.
                        if (minCounter >= 20)
                        {
                            break;
                        }

                        string appName = System.IO.Path.GetFileNameWithoutExtension(file.Name);

                        Border card = CreateApp(appName, file.FullName);

                        if (card != null)
                        {
                            AppMap map = new AppMap
                            {
                                AppName = appName,
                                AppButton = card,
                                FileInfo = file
                            };

                            Apps.Add(map);

                        }
                        minCounter++;
                    }
                }


                // Searching also advances the page counter, so a later page load starts 20
                // positions further on than it would have.
                stateLoading++;

                // Raised once, after all the adds, on top of the collection's own per-item change
                // events.
                RaisePropertyChanged("Apps");
            }
            else
            {
                // Once a page or a search comes back empty, _isSearchEmpty stays set and every
                // later page load returns at once, until a search finds something.
                if (String.IsNullOrEmpty(AllApp) || _isSearchEmpty)
                    return;

                int minCounter = 0;

                List<FileInfo> allFilesList = new List<FileInfo>();

                // Asks for the window that starts at stateLoading * 20. With count 0, positions
                // are counted from the first root file.
                List<FileInfo> files = AllFiles(AllApp, 0, stateLoading * 20, 0);

                if (!files.Any())
                    _isSearchEmpty = true;

                foreach (var file in files.Distinct())
                    allFilesList.Add(file);

                if (allFilesList.Any())
                {
                    foreach (FileInfo file in allFilesList.Distinct())
                    {
                        if (minCounter >= 20)
                        {
                            break;
                        }

                        string appName = System.IO.Path.GetFileNameWithoutExtension(file.Name);

                        Border card = CreateApp(appName, file.FullName);

                        if (card != null)
                        {
                            AppMap map = new AppMap
                            {
                                AppName = appName,
                                AppButton = card,
                                FileInfo = file
                            };

                            Apps.Add(map);

                        }
                        minCounter++;
                    }
                }


                stateLoading++;

                RaisePropertyChanged("Apps");
            }

            
        }

        /// <summary>
        /// Menu counterpart of the page branch above: same folder walk, window, empty flag and
        /// counter, but it builds menu cards and never clears Apps.
        /// </summary>
        public void RefreshAppListModelMenu()
        {

            if (String.IsNullOrEmpty(AllApp) || _isSearchEmpty)
                return;

            int minCounter = 0;

            List<FileInfo> allFilesList = new List<FileInfo>();

            List<FileInfo> files = AllFiles(AllApp, 0, stateLoading * 20, 0);

            if (!files.Any())
                _isSearchEmpty = true;

            foreach (var file in files.Distinct())
                allFilesList.Add(file);

            if (allFilesList.Any())
            {
                foreach (FileInfo file in allFilesList.Distinct())
                {
                    if (minCounter >= 20)
                    {
                        break;
                    }

                    string appName = System.IO.Path.GetFileNameWithoutExtension(file.Name);

                    // Built by CreateAppMenu, so each card runs its file when clicked instead of
                    // going through SelectedApp.
                    Border card = CreateAppMenu(appName, file.FullName);

                    if (card != null)
                    {
                        AppMap map = new AppMap
                        {
                            AppName = appName,
                            AppButton = card,
                            FileInfo = file
                        };

                        Apps.Add(map);

                    }
                    minCounter++;
                }
            }


            // stateLoading is shared with RefreshAppListModel, so calling both on one instance
            // advances a single page position.
            stateLoading++;

            RaisePropertyChanged("Apps");
        }

        private CommandMoreApp _searchCommand;
        /// <summary>
        /// Returns whatever _searchCommand holds, including a command the TextSearch setter has
        /// replaced.
        /// </summary>
        public CommandMoreApp SearchCommand
        {
            get
            {
                if (_searchCommand == null)
                {
                    _searchCommand = new CommandMoreApp(true);
                    // This takes TextSearch as it is on first access; later edits reach the
                    // search only through the setter above, which replaces this command.
                    _searchCommand.SetInitializedData(this, TextSearch);
                }
                return _searchCommand;
            }
        }



    }
}
