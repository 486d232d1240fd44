using BusinessLogic;
using DesktopManager.Commands;
using DesktopManager.Commands.DesktopActions;
using DesktopManager.ComponentsView.ViewModels.Apps;
using DesktopManager.ComponentsView.Views;
using DesktopManager.Hmi;
using DesktopManager.Popups;
using DesktopManager.Popups.ViewModels;
using DesktopManager.Tools.UC;
using DesktopManager.ViewModels;
using FrameworkBases.Extensions;
using FrameworkBases.Interfaces;
using FrameworkTools.Tools.MiniTools;
using FrameworkTools.Tools.UC.Commands;
using NAudioWpfDemo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace DesktopManager
{
    /// <summary>
    /// View model of the main window: the current desktop with its tiles, pictures, sound and
    /// post-its, and the commands of the window. A mosaic tile holds one per desktop too.
    /// </summary>
    public class MainWindowViewModel : AbstractViewModel, IMainViewModel
    {
        #region Constants
        /// <summary>
        /// Names in the configuration file.
        /// </summary>
        public const string XmlConfigurationFile = "ConfigurationFile";
        public const string WallPaper = "BackgroundImage";
        public const string SoundtrackNameTag = "Soundtrack";
        #endregion

        #region Statics
        /// <summary>
        /// Modules found by the module scan at the start.
        /// </summary>
        public static IEnumerable<IModule> Modules { get; set; }

        private static WaitingPopup waitingPopup;

        /// <summary>
        /// Progress of a long load, such as the list of pictures.
        /// </summary>
        public static WaitingPopup WaitingPopupAction
        {
            get { return waitingPopup ?? (waitingPopup = new WaitingPopup()); }
        }

        /// <summary>
        /// The configuration file of the desktops.
        /// </summary>
        public static string ConfigurationFilePath
        {
            get { return DramebexDesktopFolder + ConfigNameFile; }
        }

        /// <summary>
        /// Creates the data folder and an empty configuration file when they are missing.
        /// </summary>
        public static void PreInitializedUserPreferences()
        {
            Directory.CreateDirectory(DramebexDesktopFolder);
            if (!File.Exists(ConfigurationFilePath))
            {
                File.WriteAllText(ConfigurationFilePath, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<Desktops />");
            }
        }

        /// <summary>
        /// Deletes the pictures cached while the program ran.
        /// </summary>
        public static void ClearAllFileImages()
        {
            foreach (var stream in ExtendedClass.ImagesStream)
            {
                stream.Dispose();
            }
            ExtendedClass.ImagesStream.Clear();
            if (!Directory.Exists(ExtendedClass.GenuisDesktopFolder))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(ExtendedClass.GenuisDesktopFolder, "*.etss", SearchOption.AllDirectories))
            {
                try
                {
                    File.Delete(file);
                }
                catch (IOException)
                {
                    // Still held by a picture on screen: it stays.
                }
            }
        }
        #endregion

        #region Fields
        private readonly List<IPostIt> postIts = new List<IPostIt>();
        private readonly List<Button> appButtons = new List<Button>();
        /// <summary>
        /// A mosaic tile's view model: it describes a desktop and never loads it on the window.
        /// </summary>
        private readonly bool isMosaicTile;
        /// <summary>
        /// The caller loads the desktop itself (LoadDesktopCommand).
        /// </summary>
        private readonly bool isLoadedByCaller;
        private bool isSettingWindow;
        private SolidColorBrush mainColor;
        private SolidColorBrush mainColor2;
        private CommandActionCreatedDesktop commandActionCreatedDesktop;
        private CommandActionParameters configCommand;
        private CommandClosePostIt cmdClosePostIt;
        private CommandToolPostIt postItCommand;
        #endregion

        #region Constructors
        /// <summary>
        /// The view model of desktop idDesktop on the main window; SetInitializedData shows it.
        /// </summary>
        public MainWindowViewModel(MainWindow mainWindow, string idDesktop, bool isLoadedByCaller)
        {
            CurrentView = mainWindow;
            IdDesktop = idDesktop;
            Position = idDesktop;
            this.isLoadedByCaller = isLoadedByCaller;
        }

        /// <summary>
        /// The view model of a mosaic tile for the desktop at position.
        /// </summary>
        public MainWindowViewModel(ScreenMinimize screenMinimize, string position)
        {
            ScreenMinimize = screenMinimize;
            Position = position;
            isMosaicTile = true;
        }
        #endregion

        #region Properties
        public MainWindow CurrentView { get; private set; }

        /// <summary>
        /// Id of the desktop this view model shows.
        /// </summary>
        public string Position { get; set; }

        public Color RandomColor { get; set; }

        public IDataObject DataObjectCurrent { get; set; } = new DataObject();

        public SolidColorBrush MainColor
        {
            get { return mainColor; }
            set
            {
                mainColor = value;
                RaisePropertyChanged("MainColor");
            }
        }

        public SolidColorBrush MainColor2
        {
            get { return mainColor2; }
            set
            {
                mainColor2 = value;
                RaisePropertyChanged("MainColor2");
            }
        }

        /// <summary>
        /// Opens the screen that creates a desktop.
        /// </summary>
        public CommandActionCreatedDesktop CommandActionCreatedDesktop
        {
            get { return commandActionCreatedDesktop ?? (commandActionCreatedDesktop = new CommandActionCreatedDesktop(CurrentView)); }
        }

        /// <summary>
        /// Opens the settings.
        /// </summary>
        public CommandActionParameters ConfigCommand
        {
            get { return configCommand ?? (configCommand = new CommandActionParameters(CurrentView)); }
        }

        /// <summary>
        /// Closes the open post-its.
        /// </summary>
        public CommandClosePostIt CmdClosePostIt
        {
            get { return cmdClosePostIt ?? (cmdClosePostIt = new CommandClosePostIt()); }
        }

        /// <summary>
        /// Opens a new post-it on this desktop; bound, so the top-bar button follows the desktop
        /// shown.
        /// </summary>
        public CommandToolPostIt PostItCommand
        {
            get
            {
                if (postItCommand == null)
                {
                    postItCommand = new CommandToolPostIt();
                    postItCommand.SetInitializedData(this);
                }
                return postItCommand;
            }
        }
        #endregion

        #region IMainViewModel
        public bool GetIsRandomColor()
        {
            return IsRandomColor;
        }

        public List<IPostIt> GetAllPostIts()
        {
            return postIts;
        }

        /// <summary>
        /// Opens the calculator.
        /// </summary>
        public void ExecuteCalculate()
        {
            new Window { Content = new MiniCalculateHMI(), SizeToContent = SizeToContent.WidthAndHeight, Owner = CurrentView }.Show();
        }

        /// <summary>
        /// Opens the sketch board.
        /// </summary>
        public void ExecuteSketchManagerCommand()
        {
            new SketchManager(this, true).Show();
        }
        #endregion

        #region Initialized Data
        /// <summary>
        /// Joins the view model to the window; a desktop's view model then replaces the one the
        /// window shows and loads its desktop.
        /// </summary>
        public override void SetInitializedData(IMainWindow mainWindow)
        {
            // CurrentWindow's setter calls back here.
            if (isSettingWindow)
            {
                return;
            }
            isSettingWindow = true;
            CurrentWindow = mainWindow;
            isSettingWindow = false;

            CurrentView = mainWindow as MainWindow;
            if (isMosaicTile || isLoadedByCaller || CurrentView == null || CurrentView.DataContext == this)
            {
                return;
            }
            var previous = CurrentView.DataContext as MainWindowViewModel;
            if (previous != null)
            {
                previous.CleanDesktop();
            }
            CurrentView.MainVM = this;
            CurrentView.DataContext = this;
            LoadDesktop(IdDesktop);
        }

        /// <summary>
        /// Stores the open notes under the current desktop, then closes them.
        /// </summary>
        public void SaveAndClosePostIts()
        {
            // The list is taken once and walked twice, so every note is deleted before any
            // note is saved.
            var allPostIts = GetAllPostIts();
            foreach (FrameworkTools.Tools.UC.PostIt postIt in allPostIts)
            {
                postIt.DeletePostIt();
            }

            foreach (FrameworkTools.Tools.UC.PostIt postIt in allPostIts)
            {
                postIt.SavePostIt();
            }

            CmdClosePostIt.SetInitializedData(this);
            CmdClosePostIt.Execute(null);
        }

        /// <summary>
        /// Removes from the window what LoadDesktop put on it.
        /// </summary>
        public override void CleanDesktop()
        {
            AppButtonLinksClear();
            CreateDesktopCommand.ColumnIndex = 1;
            CreateDesktopCommand.RowIndex = 0;
            if (CurrentView == null)
            {
                return;
            }
            CurrentView.stackPanelViewsDesktopMainWindow.Children.Clear();
            CurrentView.imgBackground.Source = null;
            CurrentView.ImageBtnAvatar.Source = null;
        }

        public override void CleanDesktopMinimize()
        {
            DesktopName = null;
            DesktopDescription = null;
        }

        /// <summary>
        /// Reads the desktop from the configuration file and shows it: name, description, program
        /// tiles, background, avatar, sound and post-its.
        /// </summary>
        public override void LoadDesktop(string idDeskTop = IdentifierDesktopConstant)
        {
            IdDesktop = idDeskTop;
            Position = idDeskTop;
            XmlNode desktop = ReadDesktop(idDeskTop);
            if (desktop == null)
            {
                return;
            }

            DesktopName = desktop.Attributes["Name"]?.Value;
            IdDesktopBck = int.Parse(idDeskTop);
            MetadatasToDisplay = desktop["Description"]?.InnerText;

            if (CurrentView != null)
            {
                foreach (XmlNode program in desktop.SelectNodes("Program"))
                {
                    string path = program["ProgramFilePath"].InnerText;
                    var button = CreateButton(program["IdProgram"]?.InnerText, path, Path.GetFileNameWithoutExtension(path), path);
                    if (CreateDesktopCommand.ColumnIndex >= 11)
                    {
                        CreateDesktopCommand.ColumnIndex = 1;
                        CreateDesktopCommand.RowIndex++;
                    }
                    Grid.SetColumn(button, CreateDesktopCommand.ColumnIndex++);
                    Grid.SetRow(button, CreateDesktopCommand.RowIndex);
                    button.Margin = new Thickness(5);
                    CurrentView.stackPanelViewsDesktopMainWindow.Children.Add(button);
                }

                string background = desktop[WallPaper]?.InnerText;
                if (File.Exists(background))
                {
                    CurrentView.imgBackground.Source = new BitmapImage(new Uri(background));
                }

                string avatar = desktop["IconImage"]?.InnerText;
                if (File.Exists(avatar))
                {
                    ImageBtnAvatar = new Uri(avatar);
                    CurrentView.ImageBtnAvatar.Source = new BitmapImage(ImageBtnAvatar);
                }
            }

            InitializedSoundWaveDesktop(idDeskTop);

            foreach (XmlNode value in desktop.SelectNodes("PostIts/PostIt/Value"))
            {
                var command = new CommandToolPostIt();
                command.SetInitializedData(this);
                command.Execute(value.InnerText);
            }
        }

        /// <summary>
        /// Reads only what a mosaic tile shows: the name and the description.
        /// </summary>
        public override void LoadDesktopMinimize(string idDeskTop = IdentifierDesktopConstant)
        {
            XmlNode desktop = ReadDesktop(idDeskTop);
            if (desktop == null)
            {
                return;
            }
            DesktopName = desktop.Attributes["Name"]?.Value;
            DesktopDescription = desktop["Description"]?.InnerText;
        }

        /// <summary>
        /// The sound of the desktop, when it has one, is the one the tiles play.
        /// </summary>
        public override void InitializedSoundWaveDesktop(string idDesktop)
        {
            string soundtrack = ReadDesktop(idDesktop)?[SoundtrackNameTag]?.InnerText;
            if (!string.IsNullOrEmpty(soundtrack))
            {
                SoundWave = soundtrack;
            }
        }

        private XmlDocument LoadConfiguration()
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(ConfigurationFilePath);
            return xmlDocument;
        }

        private XmlNode ReadDesktop(string idDesktop)
        {
            return LoadConfiguration().SelectSingleNode(string.Format("/Desktops/Desktop[@Id='{0}']", idDesktop));
        }
        #endregion

        #region Apps
        protected override void AppButtonLinksClear()
        {
            appButtons.Clear();
        }

        /// <summary>
        /// The tiles of the current desktop.
        /// </summary>
        public override IEnumerable<Button> AllAppsToRemove()
        {
            return appButtons.ToList();
        }

        public override IEnumerable<Button> AllApps()
        {
            return appButtons;
        }

        /// <summary>
        /// Removes the tiles of the current desktop, from the window and from the file.
        /// </summary>
        public override void DeleteAllAppsInSelection()
        {
            foreach (var button in AllAppsToRemove())
            {
                DeleteAppInXmlDataBase(button.Uid);
                CurrentView?.stackPanelViewsDesktopMainWindow.Children.Remove(button);
                appButtons.Remove(button);
            }
        }

        protected override void DeleteAppInXmlDataBase(string nameId)
        {
            var xmlDocument = LoadConfiguration();
            var program = xmlDocument.SelectSingleNode(string.Format("/Desktops/Desktop[@Id='{0}']/Program[IdProgram='{1}']", IdDesktop, nameId));
            if (program == null)
            {
                return;
            }
            program.ParentNode.RemoveChild(program);
            xmlDocument.ToXDocument().Save(ConfigurationFilePath);
        }

        public override void DeleteDesktopInSelection()
        {
            LaunchDeleteDesktopAction();
        }

        /// <summary>
        /// Opens the screen that deletes a desktop.
        /// </summary>
        protected override void LaunchDeleteDesktopAction()
        {
            new Window { Title = ManageDeleteDesktopMessage, Content = new DeleteDesktopScreen(), SizeToContent = SizeToContent.WidthAndHeight, Owner = CurrentView }.ShowDialog();
        }

        /// <summary>
        /// A program tile: its icon and name; a click starts the program.
        /// </summary>
        public override Button CreateButton(string id, string fileName, string txtLabel, string txtValue)
        {
            var image = new Image { Width = 48, Height = 48 };
            try
            {
                image.Source = new BitmapImage().UpdateIconBitmapImage(fileName);
            }
            catch (FileNotFoundException)
            {
                // A program that is no longer there keeps its tile, without its icon.
            }
            var panel = new StackPanel();
            panel.Children.Add(image);
            panel.Children.Add(new TextBlock { Text = txtLabel, HorizontalAlignment = HorizontalAlignment.Center });
            var button = new Button
            {
                Uid = id ?? Guid.NewGuid().ToString(),
                Content = panel,
                ToolTip = txtValue,
                Command = new CommandActionClassExec(txtValue, CurrentView)
            };
            appButtons.Add(button);
            return button;
        }

        protected override Button CreateButtonMinimize(string fileName, string txtLabel, string txtValue)
        {
            var button = CreateButton(null, fileName, txtLabel, txtValue);
            button.Width = 40;
            button.Height = 40;
            return button;
        }

        [Obsolete("Method depreciated", true)]
        protected override Button RecreateButtonMouseEnter(string fileName, string txtLabel, string txtValue)
        {
            return CreateButtonMinimize(fileName, txtLabel, txtValue);
        }
        #endregion

        #region Actions Methods
        /// <summary>
        /// Opens the list of files of that kind to put one on the desktop.
        /// </summary>
        public override void DisplayAppToSelect(AppType appType)
        {
            var window = new Window { Title = MsgSelectApp, Width = 600, Height = 500, Owner = CurrentView };
            var view = new AppsList(window);
            var viewModel = new AppsListViewModel(view, appType);
            viewModel.SetInitializedData(CurrentView);
            view.DataContext = viewModel;
            window.Content = view;
            window.Show();
        }

        /// <summary>
        /// Puts the list of files of that kind in the menu.
        /// </summary>
        public override void DisplayAppToSelectMenu(AppType appType, object menu)
        {
            var view = new AppsMenu();
            var viewModel = new AppsListViewModel(view, appType);
            viewModel.SetInitializedData(CurrentView);
            view.DataContext = viewModel;
            var items = menu as ItemsControl;
            if (items != null)
            {
                items.Items.Clear();
                items.Items.Add(view);
            }
        }

        /// <summary>
        /// Opens the pictures to choose from: the avatar of that window, or without a window the
        /// background of the desktop.
        /// </summary>
        public override void DisplayImageToSelect(MainWindow mainWindow = null)
        {
            var view = new ImageList();
            var viewModel = new ImageListViewModel(view, AppType.Desktop, mainWindow);
            viewModel.SetInitializedData(CurrentView);
            view.DataContext = viewModel;
            new Window { Title = MsgSelectImage, Content = view, Width = 900, Height = 700, Owner = CurrentView }.Show();
        }
        #endregion
    }
}
