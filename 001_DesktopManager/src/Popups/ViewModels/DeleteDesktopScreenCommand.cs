/*
 * Deletes one desktop entry from the XML configuration file after a password check, then reloads
 * the popup list and refreshes the main window. Start queues all of its work on the UI dispatcher,
 * so the deletion runs after Start returns. The handler loads the configuration file and finds the
 * Desktop element whose Id matches. It reads the entered password from the static
 * DeleteDesktopScreenViewModel.Password and checks it against the stored hash. It then removes the
 * element, saves the file and rebuilds the dependent views.
 */
#region

using DesktopManager.Bases.Commands.AbstractCommand;
using DesktopManager.Popups.ViewModels;
using FrameworkTools;
using LoggingTools.Logger;
using System;
using System.Windows;
using System.Windows.Threading;
using System.Xml;

#endregion

namespace DesktopManager.Popups.ViewModels
{
    /// <summary>
    /// One instance is created per listed desktop by
    /// DeleteDesktopScreenViewModel.InitializedBusinessLayer, and it is bound as that row's
    /// DeskCommand.
    /// </summary>
    public class DeleteDesktopScreenCommand : AbstractDeskCommand
    {
        #region strings

        public const string IdentifierDesktopConstant = "1";
        public const string ConfigNameFile = "ConfigurationFile.xml";
        public const string InfoBar = "Sounds/infoBar.wav";
        protected const string escapeChar = "..";
        protected const string slashChar = "/";
        protected const string configurationFile = "ConfigurationFile";
        protected const string extensionPath = ".xml";
        protected const string DesktopBackgroundPath = "//Desktops/Background";

        #endregion

        /// <summary>
        /// Resolves to a Genuis folder under the user's Personal (Documents) folder.
        /// </summary>
        public static string GenuisDesktopFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\Genuis";
        /// <summary>
        /// Static initializers run in text order, so GenuisDesktopFolder must stay declared above
        /// this line or it would still be null here.
        /// </summary>
        protected static string configurationDir = GenuisDesktopFolder + DesktopBackgroundPath;
        public static string SoundWave = "Sounds/infoBar.wav";
        private string _idDesktop;
        private string _passwordDesktop;
        /// <summary>
        /// Holds the stored hash read from the desktop's Pwd attribute, not the plain password.
        /// </summary>
        private string _passwordDesktopEncrypt;
        private MainWindow _mainWindow;
        private DeleteDesktopScreenViewModel _deletedesktopscreenmodel;
        private DeleteDesktopScreen _deletedesktopscreen;

        public DeleteDesktopScreenCommand(string idDesktop, string password, string passwordDesktopEncrypt, MainWindow currentView, DeleteDesktopScreenViewModel deleteDesktopScreenViewModel, DeleteDesktopScreen deleteDesktopScreen)
        {
            IdDesktop = idDesktop;
            PasswordDesktopEncrypt = passwordDesktopEncrypt;
            PasswordDesktop = password;
            CurrentView = currentView;
            DeleteDesktopScreenViewModel = deleteDesktopScreenViewModel;
            DeleteDesktopScreen = deleteDesktopScreen;
        }

        #region Properties

        public string IdDesktop
        {
            get => _idDesktop;
            set => _idDesktop = value;
        }

        public string PasswordDesktop
        {
            get => _passwordDesktop;
            set => _passwordDesktop = value;
        }

        public string PasswordDesktopEncrypt
        {
            get => _passwordDesktopEncrypt;
            set => _passwordDesktopEncrypt = value;
        }

        public MainWindow CurrentView
        {
            get => _mainWindow;
            set => _mainWindow = value;
        }

        public DeleteDesktopScreenViewModel DeleteDesktopScreenViewModel
        {
            get => _deletedesktopscreenmodel;
            set => _deletedesktopscreenmodel = value;
        }

        public DeleteDesktopScreen DeleteDesktopScreen
        {
            get => _deletedesktopscreen;
            set => _deletedesktopscreen = value;
        }

        #endregion Properties

        public override void Start(object parameter)
        {
            // BeginInvoke is asynchronous, so callers cannot rely on the file being changed once
            // Start returns.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                XmlDocument xmlDocument = new XmlDocument();
                // Uses MainWindow.GenuisDesktopFolder rather than this class's field; it must
                // point at the same folder the view model loads from.
                string configurationFilePath = MainWindow.GenuisDesktopFolder + @"\Configuration\" + ConfigNameFile;
                xmlDocument.Load(configurationFilePath);
                XmlNode rootNode = xmlDocument.DocumentElement;

                // A missing Id yields null, and the handler then exits without saving anything.
                XmlNode xmlNode = rootNode.SelectSingleNode(string.Format("//Desktops/Desktop[@Id='{0}']", IdDesktop));
                if (xmlNode == null) return;

                // Because the property name matches its type, this reads the static Password at
                // run time, replacing the value passed to the constructor.
                PasswordDesktop = DeleteDesktopScreenViewModel.Password;

                // Case 1: nothing was entered but a stored hash exists, so deletion is refused.
                if (((string.IsNullOrEmpty(PasswordDesktop) || PasswordDesktop == null) && (PasswordDesktopEncrypt != null && !string.IsNullOrEmpty(PasswordDesktopEncrypt))))
                {
                    return;
                }
                else if (!string.IsNullOrEmpty(PasswordDesktopEncrypt))
                {
                    string passwordToEncrypt = EncryptHelper.PasswordEncryptMD5(PasswordDesktop);
                    // The comparison ignores case, so an upper-case or lower-case hex hash both
                    // match.
                    if (!PasswordDesktopEncrypt.Equals(passwordToEncrypt, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(passwordToEncrypt)) return;
                }

                try
                {
                    // remove desk child.
                    rootNode.RemoveChild(xmlNode);
                    // The file is saved before any refresh, so the deletion persists even if a
                    // later refresh step fails.
                    xmlDocument.Save(configurationFilePath);

                    // Without a main window, the file is still changed but no view is refreshed.
                    if (CurrentView == null) return;

                    // Rebuilds the popup list from the saved file, which also creates fresh
                    // command instances.
                    DeleteDesktopScreenViewModel.InitializedBusinessLayer();

                    CurrentView.InitMenuDesktops();
                    ((CurrentView.col1.Content as Hmi.ControlMosaic).DataContext as Hmi.Main.ControlMosaicViewModel).InitDataContext();
                    ((CurrentView.bottomContent.Content as Hmi.Main.MosaicBottom).DataContext as Hmi.Main.ControlMosaicViewModel).InitDataContext();
                    CurrentView.mosaicDesktops.SetInitializedData(CurrentView);
                }
                catch (ArgumentException argumentException)
                {
                    MessageLogger.Display(argumentException.Message, argumentException.StackTrace);
                }
            }));
        }
    }
}
