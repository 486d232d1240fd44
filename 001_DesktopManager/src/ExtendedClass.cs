/*
 * Supports the main window by turning files into WPF bitmap images cached on disk, building
 * desktop menu entries from an XML configuration file, and resizing elements and playing a sound
 * on mouse enter and leave. The static image methods share the root folder under the user's
 * Personal folder and the ImagesStream list of streams kept open behind icon images. Initialized
 * creates the shared MediaPlayer that both mouse handlers use, so call it before they run. Each
 * instance holds the MainWindow whose view model supplies the mute flag and which is handed to
 * every menu command.
 */
using DesktopManager.ViewModels;
using DesktopManager.Bases.BasesCommand;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using LoggingTools.Logger;
using Image = System.Windows.Controls.Image;

namespace DesktopManager
{
    public class ExtendedClass
    {
        /// <summary>
        /// Shared by every instance: created by Initialized, reopened on each hover with the button
        /// released, and stopped on mouse leave.
        /// </summary>
        private static MediaPlayer _player_effect;

        /// <summary>
        /// Root data folder, built from the Personal special folder with \.genuis appended; the
        /// image cache files are written under it.
        /// </summary>
        public static string GenuisDesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal)+ @"\.genuis";

        /// <summary>
        /// Set to the element under the mouse when it is entered with the left button held down.
        /// </summary>
        private object OriginalItemDragged;

       /// <summary>
       /// Native declaration of shell32's ExtractAssociatedIcon, taking a path buffer and returning
       /// the icon index through lpiIcon.
       /// </summary>
       [DllImport("shell32.dll")]
        private static extern System.IntPtr ExtractAssociatedIcon(
    System.IntPtr hInst, System.Text.StringBuilder lpIconPath, out ushort lpiIcon);

        /// <summary>
        /// Each BitmapImage from UpdateIconBitmapImage keeps its cache file as its StreamSource, so
        /// that stream is left open and recorded here.
        /// </summary>
        public static List<FileStream> ImagesStream = new List<FileStream>();
        private MainWindow _currentView;

        /// <summary>
        /// Starts at 1 and is overwritten with each Desktop Id while ScreenMenuItems runs.
        /// </summary>
        private int _position = 1;

        /// <summary>
        /// The window is needed later by ScreenMenuItems for its commands and by MouseEnterButton
        /// for the mute flag.
        /// </summary>
        public ExtendedClass(MainWindow mainWindow)
        {
            CurrentView = mainWindow;
        }

        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public MainWindow CurrentView
        {
            get => _currentView;
            set => _currentView = value;
        }

        /// <summary>
        /// Opens the sound path from AbstractViewModel.SoundWave. Errors only reach the console; if
        /// the MediaPlayer constructor itself throws, the field stays null and MouseEnterButton
        /// then skips its sound.
        /// </summary>
        public static void Initialized()
        {
            try
            {
                _player_effect = new MediaPlayer();
                _player_effect.Open(new Uri(AbstractViewModel.SoundWave, UriKind.RelativeOrAbsolute));
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.StackTrace);
            }
        }

        /// <summary>
        /// Same effect as the constructor; points an existing instance at another window.
        /// </summary>
        public void SetInitializedData(MainWindow mainWindow)
        {
            CurrentView = mainWindow;
        }

        /// <summary>
        /// Builds a multi-line text block from FileInfo holding the name, full path, length,
        /// creation time and last write time in UTC, each after its label. A missing file does not
        /// fail in the FileInfo constructor, but reading Length then throws FileNotFoundException.
        /// </summary>
        public static StringBuilder DisplayInfo(string fileName)
        {
            var file = new FileInfo(fileName);

            var sb = new StringBuilder();
            sb.AppendLine(file.Name);
            sb.AppendLine(@"Folder Name :" + file.FullName);
            sb.AppendLine(@"Extension  data :" + file.Length);
            sb.AppendLine(@"Size :" + file.CreationTimeUtc);
            sb.AppendLine(@"Last Access on  :" + file.LastWriteTimeUtc);
            return sb;
        }

        /// <summary>
        /// Turns the shell icon associated with fileName into a BitmapImage: the icon is encoded as
        /// JPEG in memory, written to a new GUID-named file under .media_desktop, then reopened as
        /// the image source. The incoming imgBtn is not read; it is replaced by the new image.
        /// Exceptions, such as the one Icon.ExtractAssociatedIcon throws for a missing file, reach
        /// the caller.
        /// </summary>
        public static BitmapImage UpdateIconBitmapImage(BitmapImage imgBtn, string fileName, string idDecrypt)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                Icon icon = Icon.ExtractAssociatedIcon(fileName);
                Bitmap bitmap = icon.ToBitmap();
                bitmap.Save(outStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                bitmap.Dispose();
                icon.Dispose();
                outStream.Seek(0, SeekOrigin.Begin);
                // A fresh GUID on every call keeps names distinct, so calling this twice for the
                // same file creates two cache files.
                var g = Guid.NewGuid();
                string mediaFolder = String.Format(@"{0}\{1}", GenuisDesktopFolder, ".media_desktop");
                if (!System.IO.Directory.Exists(mediaFolder))
                {
                    System.IO.Directory.CreateDirectory(mediaFolder);
                }
                // Create and close leaves an empty file; the following Open with OpenOrCreate then
                // receives the JPEG bytes.
                FileStream cacheFile = System.IO.File.Create(String.Format(@"{0}\{1}",mediaFolder, ".desktop-image" + g + ".etss"));
                cacheFile.Flush();
                cacheFile.Close();
                cacheFile = System.IO.File.Open(String.Format(@"{0}\{1}", mediaFolder, ".desktop-image" + g + ".etss"), FileMode.OpenOrCreate);
                outStream.WriteTo(cacheFile);
                cacheFile.Flush();
                cacheFile.Close();
                imgBtn = new BitmapImage();
                imgBtn.BeginInit();
                // Opened a third time and left open, because the image reads from this stream; it
                // goes into ImagesStream instead of being disposed.
                cacheFile = System.IO.File.Open(String.Format(@"{0}\{1}", mediaFolder, ".desktop-image" + g + ".etss"), FileMode.Open);
                imgBtn.StreamSource = cacheFile;
                imgBtn.EndInit();
                ImagesStream.Add(cacheFile);
            }
            return imgBtn;
        }
        /// <summary>
        /// Loads an image file through System.Drawing, re-encodes it as JPEG and returns a
        /// BitmapImage reading from a GUID-named cache file. It returns the passed imgBtn unchanged
        /// when the file does not exist, and null after logging the message and stack trace when
        /// any step throws.
        /// </summary>
        public static BitmapImage ExtractBitmapImage(BitmapImage imgBtn, string fileName)
        {
            try
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    if (System.IO.File.Exists(fileName))
                    {

                        Bitmap bitmap = new Bitmap(fileName);
                        bitmap.Save(outStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        bitmap.Dispose();
                        outStream.Seek(0, SeekOrigin.Begin);
                        var g = Guid.NewGuid();
                        string mediaFolder = String.Format(@"{0}\{1}", GenuisDesktopFolder, ".media_desktop");
                        if (!System.IO.Directory.Exists(mediaFolder))
                        {
                            System.IO.Directory.CreateDirectory(mediaFolder);
                        }
                        // This cache file is written directly under GenuisDesktopFolder with the
                        // .blybly_brush_ prefix.
                        FileStream cacheFile = System.IO.File.Create(String.Format(@"{0}\{1}", GenuisDesktopFolder, ".blybly_brush_" + g + ".etss"));
                        cacheFile.Flush();
                        cacheFile.Close();
                        cacheFile = System.IO.File.Open(String.Format(@"{0}\{1}", GenuisDesktopFolder, ".blybly_brush_" + g + ".etss"), System.IO.FileMode.OpenOrCreate);
                        outStream.WriteTo(cacheFile);
                        cacheFile.Flush();
                        cacheFile.Close();
                        imgBtn = new BitmapImage();
                        imgBtn.BeginInit();
                        // The stream stays open as StreamSource and, unlike in
                        // UpdateIconBitmapImage, is not added to ImagesStream.
                        cacheFile = System.IO.File.Open(String.Format(@"{0}\{1}", GenuisDesktopFolder, ".blybly_brush_" + g + ".etss"), System.IO.FileMode.Open);

                        imgBtn.StreamSource = cacheFile;
                        imgBtn.EndInit();
                    }
                }
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
                MessageLogger.Display(exp.Message,exp.StackTrace);
                imgBtn = null;
            }
            return imgBtn;
        }

        /// <summary>
        /// Builds one menu entry per desktop of a file in the Configuration folder.
        /// Returns an empty list when there are no nodes. Position is left at the last node's
        /// value.
        /// </summary>
        public List<MenuItem> ScreenMenuItems(string configNameFile)
        {
            var menuItems = new List<MenuItem>();
            var document = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities referenced
            // by the file.
            document.XmlResolver = null;
            // Reads MainWindow.GenuisDesktopFolder\Configuration\configNameFile; a missing file or
            // malformed XML throws out of this method.
            document.Load(String.Format(@"{0}\{1}", MainWindow.GenuisDesktopFolder + @"\Configuration", configNameFile));
            // Matches Desktop elements that are children of a Desktops element anywhere in the
            // document.
            var nodes = document.SelectNodes("//Desktops/Desktop");
            if (nodes == null || nodes.Count <= 0)
            {
                return menuItems;
            }
            foreach (XmlNode node in nodes)
            {
                // Each Desktop needs an integer Id attribute. If it is missing or not a number,
                // this throws and no list is returned.
                Position = int.Parse(node.Attributes["Id"].Value);
                // Each entry gets its own command, built for this desktop's Id and given the
                // current window.
                var command = new DesktopCommand(Position);
                command.SetInitializedData(CurrentView);
                var converter = new BrushConverter();
                var borderBrush = (System.Windows.Media.Brush)converter.ConvertFromString("#FF2D2D30");
                var foreground = (System.Windows.Media.Brush)converter.ConvertFromString("#FFFFFFFF");
                var backgroundConverter = new BrushConverter();
                // Brushes are parsed from ARGB hex strings inside the loop, so every MenuItem gets
                // its own brush instances.
                var background = (System.Windows.Media.Brush)backgroundConverter.ConvertFromString("#FF1E1E1E");
                // A Desktop without a Name attribute throws here as well. For example, a Desktop
                // with Id 3 and Name Work gives header Work and command parameter 3.
                menuItems.Add(new MenuItem
                {
                    Header = node.Attributes["Name"].Value,
                    Command = command,
                    CommandParameter = Position,
                    Cursor = Cursors.Hand,
                    Background = background,
                    Foreground = foreground
                });
            }
            return menuItems;
        }

        /// <summary>
        /// Work is queued on the application dispatcher so it runs on the UI thread. Images and
        /// borders shrink by a factor of 1.02 (61.2 becomes 60), buttons keep their size, and the
        /// hover sound stops in every case. The try only covers the queuing, not errors raised
        /// inside the queued action.
        /// </summary>
        public void MouseLeaveButton(object sender, MouseEventArgs e)
        {
            try
            {
                var dispatcher = Application.Current.Dispatcher;
                dispatcher.BeginInvoke(new Action(() =>
                {
                    if (sender is Button btn) { }
                    else
                    {
                        var img = sender as Image;

                        if (img != null)
                        {
                            img.Width = img.Width / 1.02;
                            img.Height = img.Height / 1.02;
                        }
                        else if (sender is Border)
                        {
                            var border = sender as Border;
                            border.Width = border.Width / 1.02;
                            border.Height = border.Height / 1.02;
                        }
                    }
                    _player_effect.Stop();
                }), DispatcherPriority.Normal);
            }
            catch (Exception exp)
            {
                Console.WriteLine(exp.Message);
            }
        }

        /// <summary>
        /// Queued on the dispatcher like the leave handler. With the left button held, the element
        /// is remembered. With it released, the sound is reopened and, when the view model's IsMute
        /// is true, played at volume 0.15; then, for a Button whose Content is a Canvas with at
        /// least two children, the second child is set to 60 by 60 if it is an Image, and the
        /// button's cursor becomes a hand.
        /// </summary>
        public void MouseEnterButton(object sender, MouseEventArgs e)
        {
            var dispatcher = Application.Current.Dispatcher;
            dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        OriginalItemDragged = sender;
                    }

                    if (e.LeftButton == MouseButtonState.Released)
                    {
                        if (_player_effect == null)
                        {
                            return;
                        }
                        _player_effect.Open(new

                        Uri(AbstractViewModel.SoundWave, UriKind.RelativeOrAbsolute));
                        // If DataContext is not a MainWindowViewModel the as cast yields null, the
                        // access throws, and the catch below writes the stack trace.
                        if ((CurrentView.DataContext as MainWindowViewModel).IsMute == true)
                        {
                            _player_effect.Volume = 0.15;
                            _player_effect.Play();
                        }
                        if (!(sender is Button))
                        {
                            return;
                        }

                        var buttonCanvasDescriptor = sender as Button;
                        if (!(buttonCanvasDescriptor.Content is Canvas)) return;
                        if ((buttonCanvasDescriptor.Content as Canvas).Children.Count < 2) return;
                        var img = (buttonCanvasDescriptor.Content as Canvas).Children[1] as Image;
                        if (img != null)
                        {
                            img.Width = 60;
                            img.Height = 60;
                        }
                        (sender as Button).Cursor = Cursors.Hand;
                        e.Handled = false;
                    }
                }
                catch (Exception exp)
                {
                    Console.WriteLine(exp.StackTrace);
                }
                if (CurrentView == null)
                {
                    return;
                }
                if (!(CurrentView.DataContext is MainWindowViewModel)) return;
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Describes an element with settable Width and Height, the two properties the hover
        /// handlers change.
        /// </summary>
        private interface ISizedElement
        {
            double Width { get; set; }
            double Height { get; set; }
        }
    }
}
