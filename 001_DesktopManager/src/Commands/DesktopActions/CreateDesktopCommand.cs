/*
 * Adds program shortcuts to the main window's current desktop. Start queues an exe file picker on
 * the dispatcher, and confirming a file runs CreateButtonLink(object). CreateButtonLink asks the
 * MainWindowViewModel for a button and reads ConfigurationFile.xml. If no Program of the current
 * desktop has a matching LocalProgramName, it appends a new Program element and saves the file. It
 * then places the button in the main window's panel at the grid cell held in the static
 * ColumnIndex and RowIndex, and moves the column on by one. The FileInfo overloads do the same for
 * a file given directly, and CreateBorderLink builds bordered icon buttons for those paths. The
 * counters are static, so every instance and every path shares and advances the same placement.
 */
namespace DesktopManager.Commands.DesktopActions
{
    #region

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml;
    using DesktopManager.Bases.Commands.AbstractCommand;
    using FrameworkBases.Extensions;
    using DesktopManager.Tools.UC;
    using Brushes = System.Windows.Media.Brushes;
    using Button = System.Windows.Controls.Button;
    using Color = System.Windows.Media.Color;
    using FileInfo = System.IO.FileInfo;
    using Image = System.Windows.Controls.Image;
    using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
    using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;

    #endregion

    public class CreateDesktopCommand : AbstractDeskCommand
    {
        #region XmlTags Members

        /// <summary>
        /// Side length of the square buttons. The images inside them use a literal 70 of their own,
        /// so changing this alone leaves the images at 70.
        /// </summary>
        private const int ButtonSize = 70;


        /// <summary>
        /// The main window's data folder; the desktops file is in its Configuration subfolder.
        /// </summary>
        public static string GenuisDesktopFolder = MainWindow.GenuisDesktopFolder;


        /// <summary>
        /// Next grid column for a placed shortcut. It starts at 1, is incremented after each
        /// placement and is shared by all instances.
        /// </summary>
        public static int ColumnIndex = 1;


        /// <summary>
        /// Next grid row. It starts at 0, so the first shortcut lands at row 0, column 1. It is
        /// raised when the column counter wraps.
        /// </summary>
        public static int RowIndex = 0;


        #endregion

        /// <summary>
        /// Win32 shell32 import that returns an icon handle for the program associated with the
        /// file in iconPath, with the icon index returned through iconIndex.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ExtractAssociatedIcon")]
        private static extern IntPtr ExtractAssociatedIcon(IntPtr instanceHandle, StringBuilder iconPath, out ushort iconIndex);

        /// <summary>
        /// Win32 shell32 import that returns the handle of the icon at iconIndex inside the given
        /// executable or library file.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "ExtractIcon")]
        private static extern IntPtr ExtractIcon(IntPtr instanceHandle, string executableFileName, int iconIndex);

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateDesktopCommand" /> class.
        /// </summary>
        /// <param name="currentWindow">The current window.</param>
        public CreateDesktopCommand(MainWindow currentWindow)
        {
            // The base-class setup runs before the window is stored.
            Initialized();
            // Only this constructor sets CurrentWindow. The button-creating methods read
            // CurrentWindow, so they need an instance built this way.
            CurrentWindow = currentWindow;
        }


        /// <summary>
        ///     Initializes a new instance of the <see cref="CreateDesktopCommand" /> class.
        /// </summary>
        /// <param name="screenMinimize">The current window.</param>
        public CreateDesktopCommand(ScreenMinimize screenMinimize)
        {
            Initialized();
            // After this constructor CurrentWindow stays null, so CreateButtonLink and
            // CreateBorderLink must not be called on such an instance.
            ScreenMinimize = screenMinimize;
        }

        #endregion


        /// <summary>
        ///     Define un attribut qui représente le contrôle principal sur lequel opère le DesktopManager
        /// </summary>
        /// <value>
        ///     The current window.
        /// </value>
        public MainWindow CurrentWindow { get; set; }


        /// <summary>
        /// Gets or sets the screen minimize.
        /// </summary>
        /// <value>
        /// The screen minimize.
        /// </value>
        public ScreenMinimize ScreenMinimize { get; set; }


        /// <summary>
        /// Starts the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public override void Start(object parameter)
        {
            // BeginInvoke queues the dialog and returns at once, so Start never waits for the
            // user. The parameter is not used.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(DisplayFileDialog));
        }



        /// <summary>
        /// Builds a 75x95 rounded border holding a black ToggleButton with the file's icon. Below
        /// the button sits a caption: the part of the file name before its first dot.
        /// </summary>
        private Border CreateBorderLink(OpenFileDialog sender)
        {
            var button = new ToggleButton {Width = ButtonSize, Height = ButtonSize, BorderThickness = new Thickness(2)};

            
            var imageToggle = new Image();
            string filename = sender.FileName;
            imageToggle.AllowDrop = true;
            imageToggle.Width = 70;
            imageToggle.Height = 70;
            imageToggle.HorizontalAlignment = HorizontalAlignment.Center;
            imageToggle.VerticalAlignment = VerticalAlignment.Center;
            var brush1 = new ImageBrush();
            BitmapImage bitMapImage = new BitmapImage();
            Image tooltip = new Image();
            try
            {
                // If the icon file is missing, the exception is written out and logged, and the
                // empty BitmapImage created above is kept. The button is still built, just with no
                // icon.
                bitMapImage = bitMapImage.UpdateIconBitmapImage(filename);
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
                LoggingTools.Logger.MessageLogger.Display(ex.Message,ex.StackTrace);
            }
            // Caps the decoded size at 65 pixels so the bitmap fits inside the 70-pixel image with
            // room for the border.
            bitMapImage.DecodePixelHeight = 65;
            bitMapImage.DecodePixelWidth = 65;
            brush1.ImageSource = bitMapImage;
            imageToggle.Source = brush1.ImageSource;
            var textBlocTooltip = new TextBlock();
            textBlocTooltip.Background = Brushes.Transparent;
            textBlocTooltip.TextWrapping = TextWrapping.Wrap;
            // Split on every dot, so "my.app.exe" yields the caption "my", not "my.app".
            var split = sender.SafeFileName.Split('.');
            textBlocTooltip.Text = split[0];
            textBlocTooltip.Foreground = Brushes.DarkGoldenrod;
            textBlocTooltip.FontSize = 14;
            textBlocTooltip.FontWeight = FontWeights.ExtraBold;
            tooltip.ToolTip = textBlocTooltip;
            try
            {
                // The tooltip is built from the file's details. A missing file only writes the
                // message, and the image keeps no tooltip.
                imageToggle.ToolTip = ExtendedClass.DisplayInfo(filename);
            }
            catch (FileNotFoundException ex)
            {
                Console.WriteLine(ex.Message);
            }
            // The name is built from the current column, e.g. ColumnIndex 3 gives "t3". Buttons in
            // the same column of different rows therefore get equal names.
            imageToggle.Name = @"t" + ColumnIndex;
            imageToggle.Focusable = false;
            button.Background = Brushes.Black;
            // The button's command object receives the chosen file path and the main window.
            button.Command = new CommandActionClassExec(sender.FileName, CurrentWindow);
            ExtendedClass extendedClass = new ExtendedClass(CurrentWindow);
            // One ExtendedClass instance per button supplies both hover handlers, bound to the
            // current window.
            imageToggle.MouseEnter += extendedClass.MouseEnterButton;
            imageToggle.MouseLeave += extendedClass.MouseLeaveButton;
            button.Content = imageToggle;
            var sp = new StackPanel();
            sp.HorizontalAlignment = HorizontalAlignment.Center;
            sp.VerticalAlignment = VerticalAlignment.Center;
            sp.Children.Add(button);
            sp.Children.Add(textBlocTooltip);
            Border b = new Border();
            b.Width = 75;
            b.Height = 95;
            b.CornerRadius = new CornerRadius(12);
            b.BorderThickness = new Thickness(1);
            b.BorderBrush = Brushes.DarkGoldenrod;
            b.Child = sp;
            // Tagged with the window's EnableTag value.
            b.Tag = Bases.AbstractWindow.EnableTag;
            return b;
        }

       
        /// <summary>
        /// FileInfo variant of the border builder. It uses a plain Button styled by the window
        /// resource "buttonHasQuitted", and the caption is the full file name with its extension.
        /// </summary>
        private Border CreateBorderLink(FileInfo fileInfo)
        {
            // FindResource throws if the window and application resources lack "buttonHasQuitted".
            // The as-cast yields null if the resource is not a Style.
            var button = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Style = CurrentWindow.FindResource("buttonHasQuitted") as Style,
                BorderThickness = new Thickness(1),
                BorderBrush = Brushes.DarkGoldenrod,
                Margin = new Thickness(1),
                AllowDrop = true,
                Background = Brushes.Transparent,
                Width = ButtonSize,
                Height = ButtonSize
            };
            // Overrides the thickness of 1 set in the initializer just above.
            button.BorderThickness = new Thickness(2);
            var image = new Image();
            string filename = fileInfo.FullName;
            image.AllowDrop = true;
            image.Width = 70;
            image.Height = 70;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            image.VerticalAlignment = VerticalAlignment.Center;
            var brush1 = new ImageBrush();
            BitmapImage bitMapImage = new BitmapImage();
            Image tooltip = new Image();
            // Unlike the dialog variant, a missing file is not caught here, so the exception
            // leaves this method.
            bitMapImage = bitMapImage.UpdateIconBitmapImage(filename);
            brush1.ImageSource = bitMapImage;
            image.Source = brush1.ImageSource;
            var textBlocTooltip = new TextBlock();
            textBlocTooltip.Background = Brushes.Transparent;
            textBlocTooltip.TextWrapping = TextWrapping.Wrap;
            textBlocTooltip.Text = fileInfo.Name;
            textBlocTooltip.Foreground = Brushes.DarkGoldenrod;
            textBlocTooltip.FontSize = 14;
            textBlocTooltip.FontWeight = FontWeights.ExtraBold;
            tooltip.ToolTip = textBlocTooltip;
            image.ToolTip = ExtendedClass.DisplayInfo(filename);
            image.Name = @"t" + ColumnIndex;
            image.Focusable = false;
            // The icon brush also becomes the button background, behind the image content.
            button.Background = brush1;
            button.Command = new CommandActionClassExec(fileInfo.FullName, CurrentWindow);
            ExtendedClass extendedClass = new ExtendedClass(CurrentWindow);
            image.MouseEnter += extendedClass.MouseEnterButton;
            image.MouseLeave += extendedClass.MouseLeaveButton;
            button.Content = image;
            var sp = new StackPanel {Width = 75, Height = 95};
            sp.Children.Add(button);
            sp.Children.Add(textBlocTooltip);
            Border b = new Border();
            b.Width = 75;
            b.Height = 95;
            b.BorderThickness = new Thickness(1);
            b.CornerRadius = new CornerRadius(12);
            b.BorderBrush = Brushes.DarkGoldenrod;
            b.Child = sp;
            b.Tag = Bases.AbstractWindow.EnableTag;
            return b;
        }


        /// <summary>
        /// Handles a confirmed file dialog; sender must be the OpenFileDialog. It creates the
        /// visible button through the view model, records the program in the configuration file if
        /// not yet listed, then places the button.
        /// </summary>
        public void CreateButtonLink(object sender)
        {
            // The new GUID string is used for the element's Uid and for the stored IdProgram.
            string IdProgram = Guid.NewGuid().ToString();
            Border border = CreateBorderLink(sender as OpenFileDialog);
            border.Uid = IdProgram;
            OpenFileDialog openFileDialog = sender as OpenFileDialog;
            XmlDocument desktopXmlDocument = new XmlDocument();
            desktopXmlDocument.XmlResolver = null;
            // The file is Personal\GenuisDatas\Configuration\ConfigurationFile.xml. Load throws if the
            // file is missing or is not well-formed XML.
            desktopXmlDocument.Load(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
            MainWindowViewModel vm = CurrentWindow.DataContext as MainWindowViewModel;
            // Selects the programs of the Desktop whose Id attribute equals the current desktop id.
            // The id is placed straight into the XPath text.
            var fileNameSelected = desktopXmlDocument.SelectNodes(string.Format("//Desktops/Desktop[@Id='{0}']/Program", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
            // The match name is the text before the first dot, e.g. "tool.v2.exe" gives "tool".
            // The button label at 262 uses GetFileNameWithoutExtension instead, which gives
            // "tool.v2".
            var localName = (sender as OpenFileDialog).SafeFileName.Split('.');
            var fileName = localName[0];
            var buttonLink = vm.CreateButton(IdProgram, openFileDialog.FileName,
            Path.GetFileNameWithoutExtension(openFileDialog.SafeFileName), openFileDialog.FileName);
            var found = false;
            foreach (XmlNode databaseRow in fileNameSelected)
            {
                // Stops at the first Program of this desktop whose LocalProgramName text equals
                // the name exactly (case-sensitive); only then is the file left unchanged.
                if (databaseRow.SelectSingleNode("LocalProgramName").InnerText == fileName)
                {
                    found = true;
                    break;
                }

            }
            if (!found)
            {
                {
                    // Reads the file again from disk before adding the element, so the save writes
                    // what is on disk plus the new Program.
                    desktopXmlDocument.Load(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
                    var desktopList = desktopXmlDocument.SelectNodes(string.Format("//Desktops/Desktop[@Id='{0}']", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
                    XmlElement programRow = desktopXmlDocument.CreateElement("Program");
                    XmlElement persRow = desktopXmlDocument.CreateElement("LocalProgramName");
                    XmlElement persLRow = desktopXmlDocument.CreateElement("IdProgram");
                    // AppendChild returns the node it appended. The second AppendChild of the same
                    // nodes below moves them back to the end in the same order, leaving IdProgram,
                    // LocalProgramName, then ProgramFilePath.
                    XmlNode xIdProgram = programRow.AppendChild(persLRow);
                    XmlNode xLocalProgramName = programRow.AppendChild(persRow);
                    // The id, name and path are stored only after passing through
                    // LicencingService.Encrypt with true.
                    persLRow.AppendChild(desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.Encrypt(IdProgram, true)));
                    persRow.AppendChild(desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.Encrypt(fileName, true)));
                    programRow.AppendChild(xIdProgram);
                    programRow.AppendChild(xLocalProgramName);
                    var pathRow = desktopXmlDocument.CreateElement("ProgramFilePath");
                    XmlText textMid = desktopXmlDocument.CreateTextNode(string.Format("{0}", LicencingService.LicencingService.Encrypt(openFileDialog.FileName, true)));
                    pathRow.AppendChild(textMid);
                    programRow.AppendChild(pathRow);
                    // With no matching Desktop element, index 0 returns null and nothing is
                    // inserted. The new Program goes after the last child of the last matching
                    // Desktop.
                    desktopList[desktopList.Count == 0 ? 0 : desktopList.Count - 1]?.InsertAfter(programRow,
                            desktopList[desktopList.Count == 0 ? 0 : desktopList.Count - 1].LastChild);
                    // The whole document is written back to the same ConfigurationFile.xml path it
                    // was loaded from.
                    desktopXmlDocument.ToXDocument().Save(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
                }
            }
            // Row wrap for this path. A row above 5 restarts at 1 before the column check, so the
            // inner check at 305 always sees a row of 5 or less. Ten columns (1 to 10) fit before
            // the column counter wraps.
            if (RowIndex > 5)
                RowIndex = 1;
            // Worked case: row 5, column 11 becomes column 1, row 6, and the button is placed
            // there. On the next call row 6 is reset to 1, and that button goes to row 1, column
            // 2.
            if (ColumnIndex >= 11)
            {
                ColumnIndex = 1;
                if (RowIndex > 5)
                    RowIndex = 1;
                else
                    RowIndex++;
            }
            Grid.SetColumn(buttonLink, ColumnIndex);
            Grid.SetRow(buttonLink, RowIndex);
            buttonLink.Margin = new Thickness(5);
            // Added to the main window's panel with the Grid attached position set above.
            // UpdateLayout measures and arranges it immediately.
            CurrentWindow.stackPanelViewsDesktopMainWindow.Children.Add(buttonLink);
            CurrentWindow.stackPanelViewsDesktopMainWindow.UpdateLayout();
            // The column advances only after placement, so the next call starts from the following
            // cell.
            ColumnIndex++;
        }

        /// <summary>
        /// Older FileInfo path that places a CreateBorderLink border instead of a view-model
        /// button. Its stored values are plain text when
        /// IsAuthorizedToConnectedInDemonstrationTheApplication is true and otherwise pass through
        /// Encrypt.
        /// </summary>
        public void CreateButtonLinkOld(FileInfo fileInfo)
        {
            string IdProgram = Guid.NewGuid().ToString();
            Border border = CreateBorderLink(fileInfo);
            border.Uid = IdProgram;
            string filename = fileInfo.FullName;
            XmlDocument desktopXmlDocument = new XmlDocument();
            desktopXmlDocument.XmlResolver = null;
            desktopXmlDocument.Load(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
            // Here the desktop id goes through Encrypt before it is put into the XPath, while the
            // insert query at 342 uses it as is.
            var fileNameSelected = desktopXmlDocument.SelectNodes(string.Format("//Desktops/Desktop[@Id='{0}']/Program", LicencingService.LicencingService.Encrypt(DesktopManager.ViewModels.AbstractViewModel.IdDesktop, true)));
            // Matches on the full file name including its extension, e.g. "tool.exe".
            var localName = fileInfo.Name;
            var found = false;
            foreach (XmlNode desktopRow in fileNameSelected)
            {
                if (desktopRow.SelectSingleNode("LocalProgramName").InnerText == localName)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                desktopXmlDocument.Load(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
                var desktopList = desktopXmlDocument.SelectNodes(string.Format("//Desktops/Desktop[@Id='{0}']", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
                XmlElement programRow = desktopXmlDocument.CreateElement("Program");
                XmlElement localNameRow = desktopXmlDocument.CreateElement("LocalProgramName");
                XmlElement idRow = desktopXmlDocument.CreateElement("IdProgram");
                XmlNode idNode = programRow.AppendChild(idRow);
                XmlNode localNameNode = programRow.AppendChild(localNameRow);
                idRow.AppendChild(desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication ? IdProgram : LicencingService.LicencingService.Encrypt(IdProgram, true)));
                programRow.AppendChild(idNode);
                localNameNode.AppendChild(desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication ? localName : LicencingService.LicencingService.Encrypt(localName, true)));
                programRow.AppendChild(localNameNode);
                var pathRow = desktopXmlDocument.CreateElement("ProgramFilePath");
                XmlText pathText = desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication ? filename : string.Format("{0}", LicencingService.LicencingService.Encrypt(filename, true)));
                pathRow.AppendChild(pathText);
                programRow.AppendChild(pathRow);
                desktopList[desktopList.Count == 0 ? 0 : desktopList.Count - 1]?.InsertAfter(programRow,
                    desktopList[desktopList.Count == 0 ? 0 : desktopList.Count - 1].LastChild);
                // The file name in the save path is also passed through Encrypt, so the output
                // file name comes from Encrypt's result for "ConfigurationFile.xml".
                desktopXmlDocument.ToXDocument().Save(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", LicencingService.LicencingService.Encrypt(@"ConfigurationFile.xml", true)));
            }
            // This path wraps after column 8 (columns 1 to 8) and increments the row with no upper
            // limit.
            if (ColumnIndex >= 9)
            {
                ColumnIndex = 1;
                RowIndex++;
            }
            Grid.SetColumn(border, ColumnIndex);
            Grid.SetRow(border, RowIndex);
            border.Margin = new Thickness(5);
            CurrentWindow.stackPanelViewsDesktopMainWindow.Children.Add(border);
            CurrentWindow.stackPanelViewsDesktopMainWindow.UpdateLayout();
            ColumnIndex++;
        }

        /// <summary>
        /// Current FileInfo path. It creates the button through the view model with the file name
        /// without extension as its label, and matches and stores the full file name with
        /// extension.
        /// </summary>
        public void CreateButtonLink(FileInfo fileInfo)
        {
            MainWindowViewModel vm = CurrentWindow.DataContext as MainWindowViewModel;
            string IdProgram = Guid.NewGuid().ToString();
            var buttonLink = vm.CreateButton(IdProgram, fileInfo.FullName, Path.GetFileNameWithoutExtension(fileInfo.Name), fileInfo.FullName);
            buttonLink.Uid = IdProgram;
            string filename = fileInfo.FullName;
            XmlDocument desktopXmlDocument = new XmlDocument();
            desktopXmlDocument.XmlResolver = null;
            desktopXmlDocument.Load(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
            // Finds the current desktop's Program entries by its id as it is, with no Encrypt
            // call.
            var fileNameSelected = desktopXmlDocument.SelectNodes(string.Format("//Desktops/Desktop[@Id='{0}']/Program", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
            var localName = fileInfo.Name;
            var found = false;
            foreach (XmlNode databaseRow in fileNameSelected)
            {
                if (databaseRow.SelectSingleNode("LocalProgramName").InnerText == localName)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                {
                    desktopXmlDocument.Load(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
                    var desktopList = desktopXmlDocument.SelectNodes(string.Format("//Desktops/Desktop[@Id='{0}']", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
                    XmlElement programRow = desktopXmlDocument.CreateElement("Program");
                    XmlElement persRow = desktopXmlDocument.CreateElement("LocalProgramName");
                    XmlElement persLRow = desktopXmlDocument.CreateElement("IdProgram");
                    XmlNode xIdProgram = programRow.AppendChild(persLRow);
                    XmlNode xLocalProgramName = programRow.AppendChild(persRow);
                    // Each stored value is plain when
                    // IsAuthorizedToConnectedInDemonstrationTheApplication is true, and otherwise
                    // goes through Encrypt with true.
                    persLRow.AppendChild(desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication ? IdProgram : LicencingService.LicencingService.Encrypt(IdProgram, true)));
                    persRow.AppendChild(desktopXmlDocument.CreateTextNode(LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication ? localName : LicencingService.LicencingService.Encrypt(localName, true)));
                    programRow.AppendChild(xIdProgram);
                    programRow.AppendChild(xLocalProgramName);
                    var pathRow = desktopXmlDocument.CreateElement("ProgramFilePath");
                    XmlText textMid = desktopXmlDocument.CreateTextNode(string.Format("{0}", LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication ? filename : LicencingService.LicencingService.Encrypt(filename, true)));
                    pathRow.AppendChild(textMid);
                    programRow.AppendChild(pathRow);
                    if (desktopList.Count == 0)
                    {
                        var desktops = desktopXmlDocument.SelectSingleNode(
                            string.Format("//Desktops/Desktop[@Id='{0}']", DesktopManager.ViewModels.AbstractViewModel.IdDesktop));
                        if (desktops != null)
                        {
                            desktops.AppendChild(programRow);
                        }
                    }
                    else
                    {
                        // A matching Desktop exists here, so the Program goes after the last child
                        // of the last matching Desktop.
                        desktopList[desktopList.Count == 0 ? 0 : desktopList.Count - 1].InsertAfter(programRow,
                            desktopList[desktopList.Count == 0 ? 0 : desktopList.Count - 1].LastChild);
                    }
                    desktopXmlDocument.ToXDocument().Save(string.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", @"ConfigurationFile.xml"));
                }
            }
            // Same 8-column wrap as the older path: column 9 becomes column 1 and the row grows by
            // one, e.g. (row 0, column 9) gives (row 1, column 1).
            if (ColumnIndex >= 9)
            {
                ColumnIndex = 1;
                RowIndex++;
            }
            Grid.SetColumn(buttonLink, ColumnIndex);
            Grid.SetRow(buttonLink, RowIndex);
            buttonLink.Margin = new Thickness(5);
            CurrentWindow.stackPanelViewsDesktopMainWindow.Children.Add(buttonLink);
            CurrentWindow.stackPanelViewsDesktopMainWindow.UpdateLayout();
            ColumnIndex++;

        }

        /// <summary>
        /// FileOk fires only when the user confirms a file, and its sender is the dialog itself,
        /// which CreateButtonLink(object) casts back to OpenFileDialog.
        /// </summary>
        private void DisplayFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            CreateButtonLink(sender);
        }

        /// <summary>
        /// Runs on the dispatcher, queued by Start. It opens a modal picker on the user's desktop
        /// folder, limited to .exe files.
        /// </summary>
        private void DisplayFileDialog()
        {
            
            var dialog = new OpenFileDialog();
            dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            dialog.Filter = @"exe files (*.exe)|*.exe";
            dialog.FileOk += DisplayFileDialog_FileOk;
            // ShowDialog blocks until the dialog closes. The FileOk handler runs while it is still
            // open, and cancelling adds nothing.
            dialog.ShowDialog();
        }
    }
}
