/*
 * Shows the pictures found under the user's Pictures folder as a gallery and saves the chosen one
 * into the desktop configuration XML. The constructor walks the folder recursively with AllFiles
 * and keeps files with image extensions. It wraps each one in an AppMap whose Border is painted
 * with that image, and reports progress to the shared waiting popup. Setting SelectedImage then
 * follows one of two paths: with no window given to the constructor, it sets MainView's
 * background, writes BackgroundImage and refreshes the mosaic; otherwise it writes IconImage and
 * passes the image to that window. Both writes go to the Desktop element whose Id is
 * AbstractViewModel.IdDesktop.
 */
using System.Collections.Generic;
using System.IO;

namespace DesktopManager.ComponentsView.ViewModels.Apps
{
    using DesktopManager.Popups.ViewModels;
    using DesktopManager.ViewModels;
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Linq;

    public class ImageListViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Together with extensionPath and a backslash, this names the file
        /// configurationDir\ConfigurationFile.xml, which Save and SaveImage both load and rewrite.
        /// </summary>
        protected const string configurationFile = "ConfigurationFile";

        protected const string extensionPath = ".xml";

        /// <summary>
        /// Created empty on first read of AllExesFiles and then shared by every instance, because
        /// it is static.
        /// </summary>
        private static List<FileInfo> _allExesFiles;

        private string _appName;

        private string _appUrl;

        private System.Security.Policy.Url _appIcon;

        private ObservableCollection<AppMap> _apps;

        protected string configurationDir;

        /// <summary>
        /// Backing field that Save and SaveImage read for the chosen picture's full path, so it
        /// must be set before either of them runs.
        /// </summary>
        private AppMap _selectedImage;

        /// <summary>
        /// Set only by the constructor; when it is null, choosing a picture changes the background,
        /// and otherwise it changes the icon.
        /// </summary>
        private MainWindow _mainWindow;

        /// <summary>
        /// Set through SetInitializedData and used only on the background path, where the image
        /// control and col1 are read from it.
        /// </summary>
        private MainWindow _mainView;

        /// <summary>
        /// Read once when the type is initialised, so configurationDir in every instance starts
        /// from this value.
        /// </summary>
        public static string DramebexDesktopFolder = MainWindow.GenuisDesktopFolder;

        public MainWindow MainView
        {
            get
            {
                return _mainView;
            }

            set
            {
                _mainView = value;
            }
        }

        public void SetInitializedData(MainWindow mainWindow) {
            MainView = mainWindow;
        }

        public static List<FileInfo> AllExesFiles
        {
            get
            {
                if (_allExesFiles == null)
                {
                    _allExesFiles = new List<FileInfo>();
                }

                return _allExesFiles;
            }
        }

        public string AppName
        {
            get
            {
                return _appName;
            }

            set
            {
                _appName = value;
                RaisePropertyChanged(Properties.Resources.Resx.AppName);
            }
        }

        public string AppUrl
        {
            get
            {
                return _appUrl;
            }

            set
            {
                _appUrl = value;
                RaisePropertyChanged(Properties.Resources.Resx.AppUrl);
            }
        }

        public System.Security.Policy.Url AppIcon
        {
            get
            {
                return _appIcon;
            }

            set
            {
                _appIcon = value;
                RaisePropertyChanged(Properties.Resources.Resx.AppIcon);
            }
        }

        public ObservableCollection<AppMap> Apps
        {
            get
            {
                return _apps;
            }

            set
            {
                _apps = value;
                RaisePropertyChanged(Properties.Resources.Resx.Apps);
            }
        }

        /// <summary>
        /// Stores the selected picture's full path as IconImage under the current Desktop; with
        /// IdDesktop 3 the query is "Desktops/Desktop[@Id='3']/IconImage". The desktop element itself
        /// must already exist, because only the IconImage child is created.
        /// </summary>
        private void Save(string param)
        {
            // Get the project path:
            var finalUri = _selectedImage.FileInfo.FullName;

            // Load file Xml :
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, loading the document does not fetch external resources that the
            // XML may reference.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load($"{configurationDir}\\{configurationFile}{extensionPath}");
            XmlNodeList nodes = xmlDoc.SelectNodes("Desktops/Desktop[@Id='" + AbstractViewModel.IdDesktop + "']/IconImage");
            if (nodes.Count == 0)
            {
                nodes = xmlDoc.SelectNodes("Desktops/Desktop[@Id='" + AbstractViewModel.IdDesktop + "']");
                XmlElement newElem = xmlDoc.CreateElement("IconImage");
                XmlText text = xmlDoc.CreateTextNode(finalUri);
                newElem.AppendChild(text);
                // When the Desktop element has no children, FirstChild is null and InsertBefore
                // appends, so IconImage still ends up as its only child.
                nodes[0].InsertBefore(newElem, nodes[0].FirstChild);
            }
            else
            {
                nodes = xmlDoc.SelectNodes("Desktops/Desktop[@Id='" + AbstractViewModel.IdDesktop + "']/IconImage");
                // If the desktop holds several IconImage elements, only the first one is updated.
                nodes[0].InnerText = finalUri;
            }

            // Saving writes the whole document back over the same file it was loaded from.
            xmlDoc.Save($"{configurationDir}\\{configurationFile}{extensionPath}");
        }

        /// <summary>
        /// Shows the chosen picture as the main window's background and then stores its path as
        /// BackgroundImage, in the same way that Save stores IconImage.
        /// </summary>
        private void SaveImage()
        {
            // Get the project path:
            var finalUri = _selectedImage.FileInfo.FullName;

            // Create Uri:
            Uri customFinalUri = new Uri(finalUri, UriKind.RelativeOrAbsolute);

            // Affect selected image as background
            MainView.imgBackground.Source = new BitmapImage(customFinalUri);
            // The picture fills 90% of the primary screen's height and its full width; a screen
            // reported as 1080 high gives 972.
            MainView.imgBackground.Height = System.Windows.SystemParameters.PrimaryScreenHeight * 0.9;
            MainView.imgBackground.Width = System.Windows.SystemParameters.PrimaryScreenWidth;
            MainView.imgBackground.UpdateLayout(); // Update background layout:

            // Load file Xml :
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load($"{configurationDir}\\{configurationFile}{extensionPath}");
            XmlNodeList nodes = xmlDoc.SelectNodes("Desktops/Desktop[@Id='" + AbstractViewModel.IdDesktop + "']/BackgroundImage");
            if (nodes.Count == 0)
            {
                nodes = xmlDoc.SelectNodes("Desktops/Desktop[@Id='" + AbstractViewModel.IdDesktop + "']");
                XmlElement newElem = xmlDoc.CreateElement("BackgroundImage");
                XmlText text = xmlDoc.CreateTextNode(finalUri);
                newElem.AppendChild(text);
                nodes[0].InsertBefore(newElem, nodes[0].FirstChild);
            }
            else
            {
                nodes = xmlDoc.SelectNodes("Desktops/Desktop[@Id='" + AbstractViewModel.IdDesktop + "']/BackgroundImage");
                nodes[0].InnerText = finalUri;
            }

            xmlDoc.Save($"{configurationDir}\\{configurationFile}{extensionPath}");
        }

        public AppMap SelectedImage
        {
            get
            {
                return _selectedImage;
            }

            set
            {
                _selectedImage = value;
                RaisePropertyChanged(Properties.Resources.Resx.SelectedImage);
                // Clearing the selection writes nothing.
                if (value == null) return;
                // The window passed to the constructor decides the path: null means the picture
                // becomes the background, and a window means it becomes that desktop's icon.
                if (_mainWindow == null)
                {
                    // The calls after this reach the mosaic through col1's content, which must be
                    // a ControlMosaic whose DataContext is a ControlMosaicViewModel, or the casts
                    // yield null.
                    SaveImage();
                    ((MainView.col1.Content as Hmi.ControlMosaic).DataContext as Hmi.Main.ControlMosaicViewModel).InitDataContext();
                    ((MainView.col1.Content as Hmi.ControlMosaic).DataContext as Hmi.Main.ControlMosaicViewModel).Reinitialized();
                }
                else
                {
                    // IconImage is written to the file before the image is handed to the window
                    // from the constructor.
                    Save(value.FileInfo.FullName);
                    MainWindow.PassingImage(value, _mainWindow);
                }
            }
        }

        /// <summary>
        /// Builds a 420 by 320 bordered tile: a 400 by 300 toggle button showing the icon, with the
        /// app name as a caption below it. It returns null when loading the icon throws.
        /// </summary>
        private Border GetBorderContent(string appName, string imgIcon)
        {

            // Create new Toggle Button

            ToggleButton button = new ToggleButton()
            {
                Width = 400d,
                Height = 300d,
                BorderThickness = new System.Windows.Thickness(2d)
            };

            // Create new Image
            Image image = new Image();

            // Set image properties
            image.AllowDrop = true;
            image.Width = 400d;
            image.Height = 300d;
            image.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            image.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            // Create new brush
            System.Windows.Media.ImageBrush brush = new System.Windows.Media.ImageBrush();

            // Create new Bitmap Image
            BitmapImage bitmap = new BitmapImage();

            Image img = new Image();
            // Update icon bitmap's Image
            try
            {
                // Any exception here makes the whole tile null rather than a tile without an
                // image.
                bitmap = ExtendedClass.UpdateIconBitmapImage(bitmap, imgIcon, null);
            }
            catch (Exception)
            {
                return null;
            }

            // Update bitmap
            if (bitmap != null)
            {
                // The decode size matches the 400 by 300 button so the bitmap is not kept at its
                // full resolution.
                bitmap.DecodePixelHeight = 300;
                bitmap.DecodePixelWidth = 400;

                //Set bitmap as source of brush
                brush.ImageSource = bitmap;
            }

            // Set Image source property
            image.Source = brush.ImageSource;

            // Add tooltip & colors
            System.Windows.Controls.TextBlock toolTip = new System.Windows.Controls.TextBlock();
            System.Windows.Media.SolidColorBrush textColor = new System.Windows.Media.SolidColorBrush();
            textColor.Color = System.Windows.Media.Colors.YellowGreen;
            toolTip.Background = System.Windows.Media.Brushes.Transparent;
            toolTip.TextWrapping = System.Windows.TextWrapping.Wrap;
            toolTip.Text = appName;
            toolTip.Foreground = System.Windows.Media.Brushes.DarkGoldenrod;
            toolTip.FontSize = 14;
            toolTip.FontWeight = System.Windows.FontWeights.ExtraBold;
            img.ToolTip = toolTip;

            // Remove unwanted rendering effects :
            image.Focusable = false;

            // Set Toggle button properties :
            button.Background = brush;
            // The bitmap appears twice, as the button's background brush and through the image
            // placed as its content.
            button.Content = image;

            System.Windows.Controls.StackPanel stackPanel = new System.Windows.Controls.StackPanel();
            // The extra 20 units in each direction go around the 400 by 300 button, and the
            // caption TextBlock must fit into that space below it.
            stackPanel.Width = 420d;
            stackPanel.Height = 320d;

            stackPanel.Children.Add(button);
            stackPanel.Children.Add(toolTip);

            // Create border:
            Border border = new Border()
            {
                Width = 420d,
                Height = 320d,
                BorderThickness = new System.Windows.Thickness(1d),
                BorderBrush = System.Windows.Media.Brushes.WhiteSmoke,
                Child = stackPanel, Tag = Properties.Resources.Resx.BorderTag
            };

            return border;
        }

        #endregion Properties

        /// <summary>
        /// Everything is loaded while the constructor runs, so when it returns, Apps is full and
        /// the waiting popup has been hidden.
        /// </summary>
        public ImageListViewModel(Views.ImageList currentView, AppType appType, MainWindow mainWindow)
        {
            // Set configuration directory path:
            configurationDir = DramebexDesktopFolder + Properties.Resources.Resx.ConfigurationDir;
            _mainWindow = mainWindow;

            // Set current is null:
            CurrentView = currentView;

            Apps = new ObservableCollection<AppMap>();

            // The search starts at the current user's Pictures folder and covers every folder
            // below it.
            string picturesFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);

            List<FileInfo> allFiles = AllFiles(picturesFolderPath);


            // Display loading:
            float gainProgressBar = (100f / allFiles.Count);
            // Every file advances the popup by 100 divided by the file count, image or not; with 4
            // files it receives 25, 50, 75 and then 100.
            float pbValue = gainProgressBar;

            // Get all files from Pictures :
            foreach (FileInfo fileInfo in allFiles)
            {
                // The extension test lower-cases first, so .JPG and .Jpg are accepted like .jpg.
                string appName = Path.GetFileNameWithoutExtension(fileInfo.Name);
                // Allow only the supported extensions:
                if (new[] { ".bmp", ".jpg", ".jpeg", ".png", ".ico" }.Contains(fileInfo.Extension.ToLowerInvariant()))
                {
                    ImageBrush brush = new ImageBrush();
                    BitmapImage bitmap = new BitmapImage();
                    try
                    {
                        // Only FileNotFoundException is caught; in that case the brush keeps the
                        // empty BitmapImage created above, and other exceptions leave the
                        // constructor.
                        bitmap = ExtendedClass.ExtractBitmapImage(bitmap, fileInfo.FullName);
                    }
                    catch (FileNotFoundException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }

                    brush.ImageSource = bitmap;

                    Border parentElement = new Border();
                    // Each picture becomes a 400 by 300 Border painted with the image, stored as
                    // the AppMap's AppButton alongside its FileInfo.
                    parentElement.Width = 400d;
                    parentElement.Height = 300d;
                    parentElement.Background = brush;

                    // Create app button:
                    if (brush == null) continue;
                    var appButton = new AppMap()
                    {
                        AppName = appName,
                        AppButton = parentElement,
                        FileInfo = fileInfo
                    };

                    Apps.Add(appButton);
                }

                // Updating wait popup on really-time:
                MainWindowViewModel.WaitingPopupAction.SetProgress(pbValue);
                pbValue += gainProgressBar;
            }

            RaisePropertyChanged(Properties.Resources.Resx.Apps);
            // The popup is hidden only after the last file has reported its progress.
            MainWindowViewModel.WaitingPopupAction.Hide();
        }

        public Views.ImageList CurrentView { get; set; }

        /// <summary>
        /// Depth-first listing: a folder's own files come first, then each subfolder's files in
        /// turn, so Pictures holding a.jpg and sub\b.png yields a.jpg, then b.png.
        /// </summary>
        public List<FileInfo> AllFiles(string dirPath)
        {
            List<FileInfo> files = new List<FileInfo>();

            foreach (var file in Directory.GetFiles(dirPath).ToList())
            {
                FileInfo fileInfo = new FileInfo(file);
                files.Add(fileInfo);
            }

            foreach (var dir in Directory.GetDirectories(dirPath).ToList())
            {
                files.AddRange(AllFiles(dir));
            }

            return files;
        }

        /// <summary>
        /// Unlike AllFiles, this returns only the immediate subfolders and does not go any deeper.
        /// </summary>
        public List<DirectoryInfo> AllDirs(string dirPath)
        {
            List<DirectoryInfo> directories = new List<DirectoryInfo>();

            foreach (var dir in Directory.GetDirectories(dirPath).ToList())
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dir);
                directories.Add(dirInfo);
            }

            return directories;
        }
    }
}
