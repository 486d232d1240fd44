using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DesktopManager.Commands;
using DesktopManager.Commands.DesktopActions;
using FrameworkBases;
using System.Xml;
using LoggingTools.Logger;
using MusicPlayerComponent;

namespace DesktopManager.Tools
{
    /// <summary>
    /// Standard tools utility class
    /// </summary>
    public class Utilities
    {
        #region Standard desktop utility properties

        /// <summary>
        /// The base desktop directory used by default, as Genuis Desktop one
        /// </summary>
        public static string GenuisDesktopFolder = MainWindow.GenuisDesktopFolder + @"\Configuration";

        /// <summary>
        /// The default executable desktop name used
        /// </summary>
        public static string Executable = string.Empty;

        #endregion

        #region Standard dekstop properties

        /// <summary>
        /// The constant value, indicating as identifier the desktop one
        /// </summary>
        public const string IdentifierDesktopConstant = "1";

        /// <summary>
        /// The default file name used for desktop configuration
        /// </summary>
        public const string ConfigNameFile = @"ConfigurationFile.xml";

        #endregion

        /// <summary>
        /// Standard constants escaped properties between paths
        /// </summary>
        protected const string escapeChar = "..";

        protected const string slashChar = "/";

        protected const string configurationFile = "ConfigurationFile";

        protected const string extensionPath = ".xml";

        /// <summary>
        /// The leading "//" makes this XPath match a Desktops element at any depth in the file, not
        /// only under the root.
        /// </summary>
        protected const string DesktopBackgroundPath = "//Desktops/Background";

        #region Static public file path string

        public const string InfoBar = @"Sounds/Ring02.wav";

        #endregion

        #region Static public file path string

        public static string SoundWave = @"Sounds/SoundWave.wav";

        #endregion

        #region Constant properties

        /// <summary>
        /// Standard constants properties managing
        /// </summary>
        private const int ButtonSize = 70;

        #endregion

        /// <summary>
        /// The current main view
        /// </summary>
        public static MainWindow CurrentView;

        /// <summary>
        /// The current main window
        /// </summary>
        protected MainWindow currentWindow;

        #region Create Drag Drop object button method

        /// <summary>
        /// Create a ToggleButton instance, setting it Drag and Drop properties
        /// </summary>
        /// <param name="iconPath">Path of the icon to use</param>
        /// <param name="displayName">The name displayed on the button</param>
        /// <param name="namePath">Path of the file to use for command execution</param>
        /// <returns>A new ToggleButton instance initialized with default properties</returns>
        private ToggleButton CreateDragDropObject(string iconPath, string displayName, string namePath)
        {
            // The button is created outside the try so the method always returns one, even a
            // partly set up one when a later step throws; the null check in LoadDesktop therefore
            // always passes.
            var toggleButton = new ToggleButton { Tag = "NormalButton" };

            try
            {
                // Manages drag and drop toggle button  
                toggleButton.HorizontalAlignment = HorizontalAlignment.Center;
                toggleButton.VerticalAlignment = VerticalAlignment.Center;

                // Load the dynamic style
                toggleButton.Style = CurrentView.FindResource("ToggleButtonStyle") as Style;

                #region Set a border around the button

                toggleButton.BorderThickness = new Thickness(2);

                #endregion

                // Adjust icon size
                toggleButton.Width = ButtonSize;
                // With ButtonSize 70 the icon below is decoded at 70 - 5 = 65 pixels per side.
                toggleButton.Height = ButtonSize;

                #region Set toggle button margin

                toggleButton.Margin = new Thickness(5);

                #endregion

                #region Manage drag icon actions

                // Without AllowDrop the Drop handler attached in LoadDesktop never fires.
                toggleButton.AllowDrop = true;

                #endregion

                // The button stays transparent when the icon cannot be loaded and no image brush
                // replaces this.
                toggleButton.Background = Brushes.Transparent;

                var stackpanel = new StackPanel();
                var imageBrush = new ImageBrush();
                // A Decode pixel size is just to manage low memory usage while load bitmap image
                var bitmapImage = new BitmapImage { DecodePixelWidth = ButtonSize - 5, DecodePixelHeight = ButtonSize - 5 };

                var iconComponent = new Image();

                // Only a missing icon file is handled here and the button is still built; any
                // other failure goes to the outer catch.
                try
                {
                    bitmapImage = ExtendedClass.UpdateIconBitmapImage(bitmapImage, iconPath, null);
                }
                catch (FileNotFoundException fileNotFound)
                {
                    Console.WriteLine(fileNotFound.Message);
                    MessageLogger.Display(fileNotFound.Message, fileNotFound.StackTrace, false);
                }


                // The image brush is applied only when a bitmap was returned.
                if (bitmapImage != null)
                {
                    imageBrush.ImageSource = bitmapImage;
                    toggleButton.Background = imageBrush;
                }

                var labelInfosFile = new TextBlock();
                var brushInfosFile = new SolidColorBrush {Color = Colors.YellowGreen};

                labelInfosFile.Background = Brushes.Transparent;
                // Wrapping keeps long names inside the 70-pixel button width.
                labelInfosFile.TextWrapping = TextWrapping.Wrap;

                labelInfosFile.Text = displayName;

                labelInfosFile.FontSize = 14;
                labelInfosFile.FontWeight = FontWeights.ExtraBold;

                labelInfosFile.Foreground = Brushes.DarkGoldenrod;

                iconComponent.ToolTip = labelInfosFile;
                toggleButton.Content = labelInfosFile;
                toggleButton.ToolTip = ExtendedClass.DisplayInfo(iconPath);

                //******************************
                // This will be the destkop column position
                //******************************
                toggleButton.Name = "Buttonj" + CreateDesktopCommand.ColumnIndex;

                // Clicking runs the file at namePath, which LoadDesktop reads from the same
                // iconpath node as the icon.
                toggleButton.Command = new CommandActionClassExec(namePath, currentWindow);

                // Each button gets its own ExtendedClass instance, which provides its mouse enter
                // and leave handlers.
                var extended = new ExtendedClass(currentWindow);

                toggleButton.MouseEnter += extended.MouseEnterButton;
                toggleButton.MouseLeave += extended.MouseLeaveButton;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                MessageLogger.Display(exception.Message, exception.StackTrace, false);
            }

            return toggleButton;
        }

        #endregion

        #region Manages desktop using the configuration from the XML file indicated on Load process

        /// <summary>
        /// Using desktop identifier for loading concerned desktop.
        /// </summary>
        /// <param name="idDeskTop">Used desktop identifier</param>
        public void LoadDesktop(string idDeskTop)
        {
            // The identifier selects the Desktop by its Id in the XPath queries below; for example,
            // "2" selects /Desktops/Desktop[@Id='2']/Program.
            string desktopId = idDeskTop;

            // XmlConfigurationFile is used without an extension, because ".xml" is appended when
            // loading.
            string pathData = $"{GenuisDesktopFolder}/{MainWindowViewModel.XmlConfigurationFile}";

            // Create the XML Document
            var xmlDocument = new XmlDocument();

            // Load the XML Document
            xmlDocument.Load($@"{pathData}{extensionPath}");

            // Select the specified background path from xml file
            var backgroundPath = xmlDocument.SelectSingleNode($"/Desktops/Desktop[@Id='{desktopId}']/BackgroundImage")?.InnerText;

            // If the WallPaper query finds nothing, the catch keeps the BackgroundImage read above.
            try
            {
                // May store several backgrounds
                backgroundPath =
                    xmlDocument.SelectSingleNode($"{DesktopBackgroundPath}/{MainWindowViewModel.WallPaper}").InnerText;
            }
            catch (Exception)
            {
                Console.WriteLine("Exception");
            }

            // Set background image
            var imageBackground = new Image();

            var backImage = new BitmapImage();
            var fileUri = new Uri(backgroundPath, UriKind.RelativeOrAbsolute);

            backImage.BaseUri = new Uri(backgroundPath, UriKind.RelativeOrAbsolute);

            #region Setting background image

            // Set it to the backimg's source
            backImage = new BitmapImage(fileUri);
            currentWindow.imgBackground.Source = backImage;

            #endregion

            // Select node list for each past url output
            var nodes = xmlDocument.SelectNodes($"/Desktops/Desktop[@Id='{desktopId}']/Program");

            // Foreach node, manage icon creation and appended it to the DragDrop container parent
            foreach (XmlNode node in nodes)
            {
                // Select the icon path for each node
                var iconPath = node.SelectSingleNode("ProgramFilePath").InnerText;

                // Select the full path name for each node
                var fullPath = node.SelectSingleNode("ProgramFilePath").InnerText;

                // All three values come from ProgramFilePath. For "C:/Apps/notes.txt" the label is
                // "notes" and the same path is both the icon and the command target. An entry
                // without ProgramFilePath throws and ends the loop.
                var namePath = node.SelectSingleNode("ProgramFilePath").InnerText;

                // Create the toggle button managing drag and drop properties
                var toggleButton = CreateDragDropObject(iconPath, System.IO.Path.GetFileNameWithoutExtension(fullPath), namePath);

                // Never got a null instance
                if (toggleButton != null)
                {
                    // Display pointer object size adaptor
                    if (CreateDesktopCommand.ColumnIndex >= 9)
                    {
                        // The column and row indices are static members of CreateDesktopCommand
                        // and keep their values across calls. When the column index reaches 9,
                        // placement wraps to column 1 of the next row, not column 0.
                        CreateDesktopCommand.ColumnIndex = 1;
                        CreateDesktopCommand.RowIndex++;
                    }

                    // Set handler as Drop to manage dragging frit requirement
                    toggleButton.Drop += toggleButton_Drop;

                    // This will store the selected soundtrack from the traversed config file
                    var nodeSoundtrack = xmlDocument.SelectNodes($"/Desktops/Desktop[@Id='{desktopId}']/{MainWindowViewModel.SoundtrackNameTag}");

                    // A soundtrack is used only when exactly one node matches; zero or several
                    // give an empty path. It is set only inside the loop, so a desktop with no
                    // icons leaves MetadatasToDisplay unchanged.
                    var currentPath = nodeSoundtrack.Count == 1 ? nodeSoundtrack[0].InnerText : string.Empty;

                    // Stores the current soundtrack path
                    (CurrentView.DataContext as MainWindowViewModel).MetadatasToDisplay = currentPath;

                    // Added the object column position
                    Grid.SetColumn(toggleButton, CreateDesktopCommand.ColumnIndex);
                    Grid.SetRow(toggleButton, CreateDesktopCommand.RowIndex);
                    toggleButton.Margin = new Thickness(5);

                    currentWindow.MainGrid.Children.Add(toggleButton);
                    // This forces a layout pass after every button is added.
                    currentWindow.MainGrid.UpdateLayout();
                }
            }
        }

        private static void toggleButton_Drop(object sender, DragEventArgs e)
        {
            // Verify the related data container object
            if (!e.Data.GetDataPresent(typeof(Brush))) return;
        }

        #endregion
    }
}
