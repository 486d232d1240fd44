/*
 * Abstract base for the desktop manager's view models: it holds bindable state (desktop name and
 * description, button image URIs, avatar and video texts, mute and colour flags), static
 * identifiers and paths shared by every instance, and the abstract operations that subclasses
 * implement to load, clean, create buttons for and delete apps and desktops. Each property setter
 * stores its value and then raises a change notification by name. Setting CurrentWindow first
 * hands the new window to the subclass's SetInitializedData, so initialization happens before the
 * window is stored. Editing MetadatasToDisplay writes the text into the Description element of the
 * desktop whose Id equals IdDesktopBck in the XML configuration file under the user's Documents
 * folder. The static IdDesktop and IdDesktopCurrent fall back to "1" whenever they are empty.
 */
using BusinessLogic;
using DesktopManager.Popups.ViewModels;
using DesktopManager.Tools.UC;
using DesktopManager.ViewModels;
using FrameworkBases.Extensions;
using FrameworkBases.Interfaces;
using FrameworkTools.Tools;
using LoggingTools.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Xml;

namespace DesktopManager.ViewModels
{
    /// <summary>
    /// Subclasses supply the desktop-specific behaviour through the abstract members below, while
    /// this class keeps the shared state and the description persistence.
    /// </summary>
    public abstract class AbstractViewModel : ViewModelBase 
    {
        /// <summary>
        /// Static, so one player is shared by every view model instance; nothing in this class
        /// assigns it.
        /// </summary>
        public static MediaPlayer OpenFileSound;
        /// <summary>
        /// Mirrors whatever was last assigned through the ScreenMinimize setter of any instance, so
        /// code without an instance can reach the current minimized screen.
        /// </summary>
        public static ScreenMinimize ScreenMinimizeStatic;

        #region Properties
        /// <summary>
        /// string desktop Id or Identifier
        /// </summary>
        protected const string IdentifierDesktopConstant = "1";
        /// <summary>
        /// File name only; the path SaveMetadatas actually loads is built from configurationDir
        /// plus ".xml", which gives the same name.
        /// </summary>
        public const string ConfigNameFile = "ConfigurationFile.xml";
        /// <summary>
        /// Static backing field of IdDesktop, shared by all instances; null until first read or
        /// set.
        /// </summary>
        protected static string idDesktop;
        /// <summary>
        /// Static backing field of IdDesktopCurrent, kept separately from idDesktop so the two
        /// identifiers can differ.
        /// </summary>
        protected static string identifierDesktopCurrent;
        /// <summary>
        /// Relative sound resource path, not rooted, so it resolves against whatever base the
        /// consumer uses.
        /// </summary>
        protected const string InfoBar = "Sounds/Ring02.wav";
        /// <summary>
        /// slash
        /// </summary>
        protected const string slashChar = "/";

        #region Constant path

        /// <summary>
        /// configurationDir appends this to DramebexDesktopFolder with no separator added here.
        /// </summary>
        protected const string configurationFile = "ConfigurationFile";
        /// <summary>
        /// SaveMetadatas appends the same extension as a string literal rather than through this
        /// constant.
        /// </summary>
        protected const string extensionPath = ".xml";
        /// <summary>
        /// The leading "//" makes this XPath match Background elements under a Desktops element at
        /// any depth of the document.
        /// </summary>
        protected const string DesktopBackgroundPath = "//Desktops/Background";
        /// <summary>
        /// Same element name that SaveMetadatas searches for and rewrites.
        /// </summary>
        protected const string MetadatasKey = "Description";

        /// <summary>
        /// Relative image path for the icon shown in the selection dialogs that use the two
        /// messages below.
        /// </summary>
        protected const string IconApp = "images/1398471821_66386.ico";
        protected const string MsgSelectApp = "Select your App";
        protected const string MsgSelectImage = "Select your Background Image";
        /// <summary>
        /// Also the single entry of Paths, so tiles tagged with this key are the ones the program
        /// lists take.
        /// </summary>
        protected const string BtnActionKey = "btnAction";
        protected const string TagProcess = "Process";

        /// <summary>
        /// Tags of the tiles of the program lists; the first is the one they take.
        /// </summary>
        public static List<string> Paths = new List<string> { BtnActionKey };
        #endregion

        #region message constants

        /// <summary>
        /// Placeholder text shown when a desktop has no description yet.
        /// </summary>
        protected const string DefaultMetadatasMessage = "<<Enter your description>>";
        /// <summary>
        /// msg to Manage desktop remove
        /// </summary>
        protected const string ManageDeleteDesktopMessage = "Manage Remove Desktop";

        #endregion

        /// <summary>
        /// Dossier contenant les donnée utilisateur
        /// </summary>
        public static string DramebexDesktopFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + AbstractDesktopConstants.PathDataFolder;
        /// <summary>
        /// nom du fichier des applications au startup
        /// </summary>
        protected string configurationDir = DramebexDesktopFolder + configurationFile;
        /// <summary>
        /// Static copy taken once from AbstractDesktopConstants when the type is initialized; later
        /// changes to one do not affect the other.
        /// </summary>
        public static string SoundWave = AbstractDesktopConstants.SoundWave;
        /// <summary>
        /// Starts empty and is not assigned in this class.
        /// </summary>
        public static string Executable = string.Empty;

        /// <summary>
        /// Defaults to true through the isMute field initializer, so sound starts muted.
        /// </summary>
        public bool IsMute
        {
            get { return isMute; }
            set
            {
                isMute = value;
                RaisePropertyChanged("IsMute");
            }
        }

        /// <summary>
        /// the name of the desktop
        /// </summary>
        private string desktopName;
        public string DesktopName
        {
            get { return desktopName; }
            set 
            { 
                desktopName = value;
                RaisePropertyChanged("DesktopName");
            }
        }

        /// <summary>
        /// the Description of the desktop
        /// </summary>
        private string desktopDescription;
        public string DesktopDescription
        {
            get { return desktopDescription; }
            set
            {
                desktopDescription = value;
                RaisePropertyChanged("DesktopDescription");
            }
        }

        /// <summary>
        /// The image URI properties below all follow one pattern: store the value, then notify with
        /// a literal name that must match the property name exactly, because the compiler does not
        /// check the string.
        /// </summary>
        private Uri imageUrl;
        public Uri ImageUrl
        {
            get { return imageUrl; }
            set
            {
                imageUrl = value;
                RaisePropertyChanged("ImageUrl");
            }
        }

        /// <summary>
        /// ImageBtn1 to ImageBtn4 are four independent slots; nothing here ties them to particular
        /// apps.
        /// </summary>
        private Uri imageBtn1;
        public Uri ImageBtn1
        {
            get { return imageBtn1; }
            set
            {
                imageBtn1 = value;
                RaisePropertyChanged("ImageBtn1");
            }
        }

        private Uri imageBtn2;
        public Uri ImageBtn2
        {
            get { return imageBtn2; }
            set
            {
                imageBtn2 = value;
                RaisePropertyChanged("ImageBtn2");
            }
        }

        private Uri imageBtn3;
        public Uri ImageBtn3
        {
            get { return imageBtn3; }
            set
            {
                imageBtn3 = value;
                RaisePropertyChanged("ImageBtn3");
            }
        }

        private Uri imageBtn4;
        public Uri ImageBtn4
        {
            get { return imageBtn4; }
            set
            {
                imageBtn4 = value;
                RaisePropertyChanged("ImageBtn4");
            }
        }

        private Uri imageBtnMusic;
        public Uri ImageBtnMusic
        {
            get { return imageBtnMusic; }
            set
            {
                imageBtnMusic = value;
                RaisePropertyChanged("ImageBtnMusic");
            }
        }

        private Uri imageBtnMusicAdvanced;
        public Uri ImageBtnMusicAdvanced
        {
            get { return imageBtnMusicAdvanced; }
            set
            {
                imageBtnMusicAdvanced = value;
                RaisePropertyChanged("ImageBtnMusicAdvanced");
            }
        }

        private Uri imageBtnMedia;
        public Uri ImageBtnMedia
        {
            get { return imageBtnMedia; }
            set
            {
                imageBtnMedia = value;
                RaisePropertyChanged("ImageBtnMedia");
            }
        }

        private Uri imageBtnGame;
        public Uri ImageBtnGame
        {
            get { return imageBtnGame; }
            set
            {
                imageBtnGame = value;
                RaisePropertyChanged("ImageBtnGame");
            }
        }

        private Uri imageBtnSettings;
        public Uri ImageBtnSettings
        {
            get { return imageBtnSettings; }
            set
            {
                imageBtnSettings = value;
                RaisePropertyChanged("ImageBtnSettings");
            }
        }


        private Uri imageBtnRss;
        public Uri ImageBtnRss
        {
            get { return imageBtnRss; }
            set
            {
                imageBtnRss = value;
                RaisePropertyChanged("ImageBtnRss");
            }
        }

        private Uri imageBtnAvatar;
        public Uri ImageBtnAvatar
        {
            get { return imageBtnAvatar; }
            set
            {
                imageBtnAvatar = value;
                RaisePropertyChanged("ImageBtnAvatar");
            }
        }

        private string textAvatar;
        public string TextAvatar
        {
            get { return textAvatar; }
            set
            {
                textAvatar = value;
                RaisePropertyChanged("TextAvatar");
            }
        }

        private Uri imageBtnYoutube;
        public Uri ImageBtnYoutube
        {
            get { return imageBtnYoutube; }
            set
            {
                imageBtnYoutube = value;
                RaisePropertyChanged("ImageBtnYoutube");
            }
        }

        private string textYoutube;
        public string TextYoutube
        {
            get { return textYoutube; }
            set
            {
                textYoutube = value;
                RaisePropertyChanged("TextYoutube");
            }
        }

        /// <summary>
        /// Defaults to true, so random colouring is on until a binding or subclass turns it off.
        /// </summary>
        private bool isRandomColor = true;
        public bool IsRandomColor
        {
            get { return isRandomColor; }
            set
            {
                isRandomColor = value;
                RaisePropertyChanged("IsRandomColor");
            }
        }

        /// <summary>
        /// Per-instance player, separate from the static OpenFileSound.
        /// </summary>
        protected MediaPlayer MediaPlayer { get; set; }
        public IMainWindow CurrentWindow
        {
            get { return currentWindow; }
            set
            {
                // Runs before the field is assigned, so inside SetInitializedData the
                // currentWindow field still holds the previous window (null the first time);
                // bindings are notified only after initialization returns.
                SetInitializedData(value);
                currentWindow = value;
                RaisePropertyChanged("CurrentWindow");
            }
        }

        public ScreenMinimize ScreenMinimize
        {
            get
            {
                return screenMinimize;
            }
            set
            {
                screenMinimize = value;
                // Also published to the static field so the last assigned screen is reachable
                // without an instance.
                ScreenMinimizeStatic = value;
                RaisePropertyChanged("ScreenMinimize");
            }
        }

        private string metadatasToDisplay;
        public string MetadatasToDisplay
        {
            get { return metadatasToDisplay; }
            set
            {
                // Writes to the XML file only when the text changes; assigning the same value
                // again still raises the notification but does no I/O. Going from null to a loaded
                // text also counts as a change, so it is written back too.
                if (metadatasToDisplay != value)
                {
                    // Saves before the field is updated; if saving fails, the exception is handled
                    // inside SaveMetadatas and the property still takes the new value.
                    SaveMetadatas(value);
                }
                metadatasToDisplay = value;
                RaisePropertyChanged("MetadatasToDisplay");
                
            }
        }

        /// <summary>
        /// Starts false until a subclass or binding grants access.
        /// </summary>
        private bool desktopAuthorized = false;
        public bool DesktopAuthorized
        {
            get { return desktopAuthorized; }
            set
            {
                desktopAuthorized = value;
                RaisePropertyChanged("DesktopAuthorized");
            }
        }


        /// <summary>
        /// Enregistre les donnée associé à un desktop dans le fichier xml.
        /// </summary>
        /// <param name="metadatas"></param>
        public void SaveMetadatas(string metadatas)
        {
            try
            {
                // A fresh document is loaded on every save, so edits made to the file elsewhere
                // since the last call are picked up rather than overwritten from memory.
                XmlDocument doc = new XmlDocument();
                // Path is DramebexDesktopFolder + "ConfigurationFile" + ".xml", since
                // configurationDir adds no separator of its own.
                doc.Load(string.Format("{0}{1}", this.configurationDir, ".xml"));
                // Relative to the document node, so the root element must be Desktops; the int is
                // formatted into the attribute test, e.g. IdDesktopBck 3 gives
                // Desktops/Desktop[@Id='3'].
                string xpath = string.Format("Desktops/Desktop[@Id='{0}']", this.IdDesktopBck);

                XmlNodeList nodes = doc.SelectNodes(xpath);
                // No matching desktop: returns without writing the file.
                if (nodes is null || nodes.Count == 0) return;
                // With more than one matching desktop nothing is edited, but the file is still
                // rewritten at the end.
                if (nodes.Count == 1)
                {
                    bool found = false;
                    // Walks the direct children of the matched Desktop node only; deeper
                    // Description elements are not considered.
                    XmlNodeList list = nodes[0].ChildNodes;
                    for (int i = 0; i < list.Count; ++i)
                    {
                        var node = list[i];
                        // Non-element children such as text or comments fall back to the node
                        // itself, so Name can be read from any child; their names (like "#text")
                        // never match.
                        dynamic element = node as XmlElement;
                        if (element == null) element = node;

                        // Case-sensitive match; only the first Description child found is
                        // replaced.
                        if (element.Name.Equals("Description"))
                        {
                            XmlText text = doc.CreateTextNode(metadatas);
                            XmlElement element1 = doc.CreateElement("Description");
                            element1.AppendChild(text);
                            // The old element is removed and a new one appended, so the
                            // description moves to the end of the Desktop's children; the break
                            // right after stops iterating a list that was just modified.
                            nodes[0].RemoveChild(element);
                            nodes[0].AppendChild(element1);
                            found = true;
                            break;
                        }
                    }
                    // Desktop had no Description child, so one is appended with the new text.
                    if (!found)
                    {
                        XmlElement element1 = doc.CreateElement("Description");
                        XmlText text = doc.CreateTextNode(metadatas);
                        element1.AppendChild(text);
                        nodes[0].AppendChild(element1);
                    }
                }

                // Converted through the ToXDocument extension and saved over the same file it was
                // loaded from.
                doc.ToXDocument().Save(string.Format("{0}{1}", this.configurationDir, ".xml"));
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or malformed XML, is passed to MessageLogger
                // and swallowed, so callers never see an exception.
                MessageLogger.Display(ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// identifier of current desktop
        /// </summary>
        public static string IdDesktopCurrent
        {
            // Lazily falls back to "1"; setting null or empty makes the next read store and return
            // "1" again.
            get
            {
                if (string.IsNullOrEmpty(identifierDesktopCurrent))
                {
                    identifierDesktopCurrent = IdentifierDesktopConstant;
                }
                return identifierDesktopCurrent;
            }
            set
            { identifierDesktopCurrent = value; }
        }

        /// <summary>
        /// obtention du id ou identifier du bureau en cous
        /// </summary>
        /// <returns></returns>
        public string GetIdentifier()
        {
            // current
            return IdDesktop;
        }


        /// <summary>
        /// Static and shared by all instances; GetIdentifier returns this value, which also falls
        /// back to "1" when empty.
        /// </summary>
        public static string IdDesktop
        {
            get
            {
                if (string.IsNullOrEmpty(idDesktop))
                {
                    idDesktop = IdentifierDesktopConstant;
                }
                return idDesktop;
            }
            set
            { idDesktop = value; }
        }

        /// <summary>
        /// Per-instance numeric id that selects the desktop SaveMetadatas edits; left at its
        /// default 0, the lookup searches for Id='0'.
        /// </summary>
        public int IdDesktopBck
        {
            get
            {
                return idDesktopBck;
            }
            set
            {
                idDesktopBck = value;
                RaisePropertyChanged("IdDesktopBck");
            }
        }

        private int idDesktopBck;
        #endregion

        #region Initialized Data


        /// <summary>
        /// manage completely initialization between views , viewmodels and all abstract services
        /// for also tools.
        /// </summary>
        /// <param name="mainWindow"></param>
        public abstract void SetInitializedData(IMainWindow mainWindow);

        /// <summary>
        /// to clean current desktop
        /// </summary>
        public abstract void CleanDesktop();
        /// <summary>
        /// to clean current desktop Minimize
        /// </summary>
        public abstract void CleanDesktopMinimize();
        /// <summary>
        /// to load current desktop
        /// </summary>
        public abstract void LoadDesktop(string idDeskTop = AbstractViewModel.IdentifierDesktopConstant);
        /// <summary>
        /// to load current desktop Minimize
        /// </summary>
        public abstract void LoadDesktopMinimize(string idDeskTop = AbstractViewModel.IdentifierDesktopConstant);

        /// <summary>
        /// Protected, so only subclasses clear their app button links.
        /// </summary>
        protected abstract void AppButtonLinksClear();
        /// <summary>
        /// All AppButton to remove
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<Button> AllAppsToRemove();
        /// <summary>
        /// return collection of App button App and media button
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<Button> AllApps();
        /// <summary>
        /// remove all apps in selection
        /// </summary>
        public abstract void DeleteAllAppsInSelection();
        /// <summary>
        /// Deleted a App in database 
        /// </summary>
        /// <param name="nameId"></param>
        protected abstract void DeleteAppInXmlDataBase(string nameId);
        /// <summary>
        /// manage remove process
        /// </summary>
        public abstract void DeleteDesktopInSelection();

        /// <summary>
        /// action of delete desktop
        /// </summary>
        protected abstract void LaunchDeleteDesktopAction();

        /// <summary>
        /// to create button minimize
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="txtLabel"></param>
        /// <param name="txtValue"></param>
        /// <returns></returns>
        protected abstract Button CreateButtonMinimize(string fileName
                    , string txtLabel
                    , string txtValue);

        /// <summary>
        /// Recrée un button "fantome" temporaire ou definitif.
        /// </summary>
        [Obsolete("Method depreciated", true)]
        protected abstract Button RecreateButtonMouseEnter(string fileName
                    , string txtLabel
                    , string txtValue);

        #endregion

        #region Actions Methods

       /// <summary>
       /// Affiche la fenetre permettant de selectioner tout type d app
       /// </summary>
        public abstract void DisplayAppToSelect(AppType appType);
        /// <summary>
        /// Ouvre la liste des App à selectionner.
        /// </summary>
        /// <param name="appType"></param>
        /// <param name="menu"></param>
        public abstract void DisplayAppToSelectMenu(AppType appType, object menu);

        /// <summary>
        /// Takes the concrete MainWindow rather than IMainWindow and defaults to null, leaving
        /// subclasses to decide what a missing window means.
        /// </summary>
        public abstract void DisplayImageToSelect(MainWindow mainWindow = null);

        /// <summary>
        /// Unlike CreateButtonMinimize, takes an id as well, so the resulting button can be tied to
        /// an entry in the data store.
        /// </summary>
        public abstract Button CreateButton(string id, string fileName, string txtLabel, string txtValue);

        /// <summary>
        /// to this desktop.
        /// </summary>
        /// <param name="idDesktop"></param>
        public abstract void InitializedSoundWaveDesktop(string idDesktop);

        /// <summary>
        /// Listing items
        /// </summary>
        public List<ScreenMinimize> ListItemsMosaic
        {
            // Notification fires only when the whole list is replaced; adding to or removing from
            // the existing List does not notify bindings.
            get { return listItemsMosaic; }
            set
            {
                // The list is stored by reference, so changes the caller later makes to it are
                // visible here without a notification.
                listItemsMosaic = value;
                RaisePropertyChanged("ListItemsMosaic");
            }
        }

        /// <summary>
        /// True by default, so IsMute starts muted.
        /// </summary>
        private bool isMute = true;
        private List<ScreenMinimize> listItemsMosaic;
        /// <summary>
        /// Backing field of ScreenMinimize; its setter also copies each new value to
        /// ScreenMinimizeStatic.
        /// </summary>
        private ScreenMinimize screenMinimize;
        /// <summary>
        /// Backing field of CurrentWindow; still holds the previous window while SetInitializedData
        /// runs.
        /// </summary>
        private IMainWindow currentWindow;
        #endregion
    }
}
