/*
 * Builds the list of desktops shown by the delete popup, reading it from the XML configuration
 * file. Each entry gets a DeleteDesktopScreenCommand that carries the entry's stored password
 * hash. The constructor loads the list at once, so the configuration file must exist and the
 * screen must be non-null when the object is created. The entered password is kept in a static
 * property, which every command reads when it runs. After a deletion, the command calls
 * InitializedBusinessLayer again to reload the list.
 */
#region

using DesktopManager.Popups.ViewModels;
using FrameworkTools;
using LoggingTools.Logger;
using System;
using System.Collections.ObjectModel;
using System.Xml;

#endregion

namespace DesktopManager.Popups.ViewModels
{
    public class DeleteDesktopScreenViewModel : ViewModelBase
    {
        public const string IdentifierDesktopConstant = "1";
        public const string ConfigNameFile = "ConfigurationFile.xml";
        public const string InfoBar = "Sounds/infoBar.wav";
        protected const string escapeChar = "..";
        protected const string slashChar = "/";
        protected const string configurationFile = "ConfigurationFile";
        protected const string extensionPath = ".xml";
        protected const string DesktopBackgroundPath = "//Desktops/Background";
        /// <summary>
        /// An instance initializer may read the static GenuisDesktopFolder, because statics are set
        /// before any instance is constructed.
        /// </summary>
        protected string configurationDir = GenuisDesktopFolder + DesktopBackgroundPath;
        private MainWindow _mainWindow;
        private DeleteDesktopScreen _deleteDesktopScreen;
        private ObservableCollection<DeskViewModel> _deskviewmodels;
        private string _id;
        /// <summary>
        /// Static, so one value is shared by every instance and by all the commands.
        /// </summary>
        private static string _password;
        private DeskViewModel _desktopviewmodel;

        public DeleteDesktopScreenViewModel(MainWindow mainWindow, DeleteDesktopScreen deleteDesktopScreen)
        {
            _mainWindow = mainWindow;
            _deleteDesktopScreen = deleteDesktopScreen;
            InitializedBusinessLayer();
        }

        #region Properties

        public static string SoundWave = "Sounds/infoBar.wav";

        public static string GenuisDesktopFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\Genuis";

        public string Id
        {
            get => _id;
            set => _id = value;
        }

        public static string Password
        {
            get => _password;
            set => _password = value;
        }

        public DeskViewModel Desktop
        {
            get => _desktopviewmodel;
            set => _desktopviewmodel = value;
        }

        public DeleteDesktopScreen DeleteDesktopScreen => _deleteDesktopScreen;

        /// <summary>
        /// Stores the password and id even when no match is found. It returns the first desk whose
        /// Id equals id, after setting that desk's DeskPassword. For example, with desks "1" and
        /// "2" and id "2", it returns the second desk. It reads the field directly, so it returns
        /// null before the first load.
        /// </summary>
        public DeskViewModel SetInitializedData(string password, string id)
        {
            Password = password;
            Id = id;

            if (_deskviewmodels == null || _deskviewmodels.Count == 0)
            {
                return null;
            }

            foreach (var desk in _deskviewmodels)
            {
                if (desk.Id == id)
                {
                    desk.DeskPassword = password;
                    return desk;
                }
            }

            return null;
        }

        public ObservableCollection<DeskViewModel> DeskViewModels
        {
            get
            {
                // Creates the collection lazily, so callers never receive null.
                if (_deskviewmodels == null)
                {
                    _deskviewmodels = new ObservableCollection<DeskViewModel>();
                }

                return _deskviewmodels;
            }
            set
            {
                _deskviewmodels = value;
                RaisePropertyChanged(() => DeskViewModels);
            }
        }

        #endregion Properties

        public void InitializedBusinessLayer()
        {
            XmlDocument xmlDocument = new XmlDocument();

            string strPath = MainWindow.GenuisDesktopFolder + @"\Configuration\" + ConfigNameFile;
            xmlDocument.Load(strPath);

            XmlNodeList xmlNodes;
            // Assembles the query from ConstantsPop tag constants; arguments beyond {1} only take
            // effect if PanelsIds itself holds placeholders.
            xmlNodes = xmlDocument.SelectNodes(string.Format("{0}" + ConstantsPop.Tags.PanelsIds + "{1}", ConstantsPop.Tag.OpenTag, ConstantsPop.Tag.CloseTag, ConstantsPop.Tags.NameTag, "Id"));

            // Clearing before each reload keeps repeated calls from duplicating entries.
            DeskViewModels.Clear();

            foreach (XmlNode xmlNode in xmlNodes)
            {
                // Nodes lacking either a name or an id attribute are skipped.
                if (xmlNode.Attributes[ConstantsPop.Tags.NameTag] == null || xmlNode.Attributes[ConstantsPop.Tags.Idtag] == null) continue;
                string id = xmlNode.Attributes[ConstantsPop.Tags.Idtag].Value;
                string deskName = xmlNode.Attributes[ConstantsPop.Tags.NameTag].Value;
                // A desk with no password attribute keeps an empty stored hash, which the command
                // treats as needing no password.
                string password = string.Empty;

                if (xmlNode.Attributes[ConstantsPop.Tags.PwdTag] != null)
                {
                    password = xmlNode.Attributes[ConstantsPop.Tags.PwdTag].Value;
                }

                // DeskPassword starts as null, and the command is handed the current static
                // Password. Start overwrites that password value when it runs.
                DeskViewModels.Add(new DeskViewModel()
                {
                    Id = id,
                    DeskName = deskName,
                    DeskPassword = null,
                    DeskCommand = new DeleteDesktopScreenCommand(id, Password, password, _mainWindow, this, _deleteDesktopScreen)
                });

                // Raised once per added node, inside the loop.
                RaisePropertyChanged(() => DeskViewModels);
            }

            // Refreshes the screen after the list has been rebuilt.
            _deleteDesktopScreen.Refresh();
        }
    }
}
