/*
 * Handles the password prompt shown before a desktop opens. On log-on the handler loads the XML
 * configuration file under the configuration folder and checks the desktop's no-password node. It
 * then compares the view model's hashed password against the password attribute stored for the
 * desktop ID. A match, or a no-password node whose text is exactly "false", leads to OpenDesktop,
 * which parses the ID as an integer, runs a DesktopCommand flagged as logged on, and closes the
 * hosting window. Failures in either step are shown through MessageLogger instead of propagating.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FxResources.DesktopManager.Display;
using System.Security.Cryptography;
using System.Xml;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using DesktopManager.Bases.BasesCommand;
using DesktopManager;
using BusinessLogic;
using FrameworkBases.Interfaces;
using System.Windows.Media.Animation;
using DesktopManager.Popups.ViewModels;
using FxResources.DesktopLast;
using LoggingTools;
using LoggingTools.Logger;

namespace DesktopManager.Popups
{
    /// <summary>
    /// Logique d'interaction pour LogOnDesktop.xaml
    /// </summary>
    public partial class LogOnDesktop : UserControl, ILogOn
    {


        public MainWindow MainWindow
        {
            get;  set;
        }        

        public string ID
        {
            get;
            set;
        }

        public MainWindow CurrentView { get; set; }


        public void SetInitializedData(MainWindow mainWindow)
        {
            this.CurrentView = mainWindow;
        }             


        #region Constant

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
        /// This instance initializer reads the static folder declared below, which is already set
        /// because static fields are initialized before any instance is created.
        /// </summary>
        protected string configurationDir = GenuisDesktopFolder;

        /// <summary>
        /// Resolved once from the main window's folder with a Configuration subfolder and trailing
        /// separator appended, so it can be formatted straight into the configuration file path.
        /// </summary>
        public static string GenuisDesktopFolder = DesktopManager.MainWindow.GenuisDesktopFolder + @"\Configuration\";
        public static string SoundWave = "client.car.mp3";

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="id"></param>
        public LogOnDesktop(MainWindow mainWindow ,string id)
        {
            this.InitializeComponent();
            this.ID = id;
            // Both properties start as the same window; OpenDesktop may later replace CurrentView
            // alone.
            this.MainWindow = this.CurrentView = mainWindow;
            this.DataContext = new LogOnDesktopViewModel();
            this.PasswordBox.Focus();
        }
        
        /// <summary>
        /// Se connecter au desktop
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bLogOn_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                LogOnDesktopViewModel dataContext = this.DataContext as LogOnDesktopViewModel;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(string.Format(Xpath.ConfigurationfilePath, configurationDir, configurationFile, extensionPath));
                XmlNode noPassword = xmlDoc.SelectSingleNode(string.Format(Xpath.DeskNoPasswordXpath, this.ID));

                // When the node is absent or holds any other text, the typed password is required;
                // when the text is exactly "false", the desktop opens at once and execution still
                // continues into the password check below.
                if (noPassword != null)
                {
                    if (noPassword.InnerText == "false")
                    {
                        this.OpenDesktop(this.ID, this.CurrentView);
                    }
                }
                
                dataContext.DesktopPwd = this.PasswordBox.Password;
                // This is read only after DesktopPwd is set, because the hash comes from the
                // current password; an empty result ends the click silently.
                string passwordEncrypt = dataContext.PasswordEncryptMD5;

                if (string.IsNullOrEmpty(passwordEncrypt))
                {
                    return;
                }
                else
                {
                    bool ok = false;

                    string configurationFilePath = string.Format(Xpath.ConfigurationfilePath, configurationDir, configurationFile, extensionPath);
                    xmlDoc.Load(configurationFilePath);
                    var desktopNodes = xmlDoc.SelectNodes(string.Format(Xpath.DeskPasswordByIdXpath, this.ID));
                    // XmlNodeList returns null for an index past its count, so when no node
                    // matches, ok stays false and nothing opens; the same holds when the node
                    // lacks the expected attribute.
                    if (desktopNodes[0] != null && desktopNodes[0].Attributes[Texts.attributeName] != null)
                    {
                        var password = desktopNodes[0].Attributes[Texts.attributeName].Value;
                        ok = passwordEncrypt.Equals(password);
                    }

                    if (ok)
                    {
                        this.OpenDesktop(this.ID, this.CurrentView);
                    }
                }


            }
            catch (Exception ex)
            {

                // Errors such as a missing or malformed configuration file end up here and are
                // only displayed.
                MessageLogger.Display(ex.Message, ex.StackTrace, false, 0, 0, false, null, null);

            }
        }

        /// <summary>
        /// Quitter la fenetre ,sortie de la page LogOn
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bExit_Click(object sender, RoutedEventArgs e)
        {
            (this.Parent as Window).Close();
        }

        public void OpenDesktop(string id, IMainWindow mainWindow)
        {
            try
            {
                int identifier = 0;
                // A non-numeric ID ends the call silently; for example "3" builds
                // DesktopCommand(3), while "abc" opens nothing.
                if (!int.TryParse(id, out identifier))
                {                   
                    return;
                }
                DesktopCommand command = new DesktopCommand(identifier);

                if (mainWindow != null)
                {
                    // Replaces the stored view with the caller's window whenever one is given.
                    this.CurrentView = mainWindow as MainWindow;
                }
                
                // The command receives the target view and the logged-on flag before Execute runs
                // with the raw string ID.
                command.SetInitializedData(this.CurrentView);
                command.IsLoggedOn = true;
                command.Execute(id);
                // The popup closes only after the command has executed.
                if (this.Parent != null)
                {
                    (this.Parent as Window).Close();
                }
            }
            catch (Exception ex)
            {

                MessageLogger.Display(ex.Message, ex.StackTrace, false, 0, 0, false, null, null);

            }
        }
    }
}
