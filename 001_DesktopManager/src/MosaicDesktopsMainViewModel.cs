/*
 * Loads the desktops listed in the XML configuration file into MosaicDatas, one
 * MainWindowViewModel for each Desktop element, and writes edited names and descriptions back to
 * the same file. InitDataContext, reached through SetInitializedData, fills the list and then
 * takes a name-to-description snapshot in MosaicDatasTempory. Reinitialized copies that snapshot
 * back into the tiles to undo edits, and Save writes the file and then takes the snapshot again.
 * Each of the three catches its own exceptions and shows them through the logger instead of
 * throwing.
 */
using DesktopManager.Tools.UC;
using DesktopManager.ViewModels;
using FrameworkBases.Interfaces;
using LoggingTools;
using MusicPlayerComponent;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Xml;

namespace DesktopManager
{
    /// <summary>
    /// Implementation main viewModel
    /// </summary>
    public class MosaicDesktopsMainViewModel : ViewModelBase
    {
        #region Constances and string constances
        public const string ConfigNameFile = "ConfigurationFile.xml";
        public const string InfoBar = @"Sounds/Ring02.wav";
        protected const string escapeChar = @"..";
        protected const string slashChar = @"/";
        protected const string configurationFile = @"ConfigurationFile";
        protected const string extensionPath = @".xml";
        protected const string DesktopBackgroundPath = "//Desktops/Background";
        #endregion

        #region Constructor
        public MosaicDesktopsMainViewModel(MosaicDesktops instance)
        {
            Instance = instance;
        }
        #endregion

        #region Dependence properties
        /// <summary>
        /// The main window's data folder. The settings file is
        /// "...\GenuisDatas\Configuration\ConfigurationFile.xml".
        /// </summary>
        public static string GenuisDesktopFolder = MainWindow.GenuisDesktopFolder;
        /// <summary>
        /// Computed when each instance is built. With a data folder of C:\G this is
        /// C:\G\Configuration, the folder that HasPassword and Save use. GenuisDesktopFolder is
        /// copied from MainWindow only once, when this type initializes.
        /// </summary>
        protected string configurationDir = GenuisDesktopFolder + @"\Configuration";
        public static string SoundWave = @"MusicsUI/1008.wav";
        /// <summary>
        /// Static, so it holds the Desktop count from the most recent load, shared by all
        /// instances.
        /// </summary>
        public static int NumberTotalDatas = 0;
        #endregion

        #region Properties
        /// <summary>
        /// Snapshot used by cancel, keyed by desktop name. If two desktops share a name, Add throws
        /// during InitDataContext or Save; the exception is caught and logged, and the snapshot is
        /// left partly filled.
        /// </summary>
        protected Dictionary<string, string> MosaicDatasTempory
        {
            get
            {
                if (_MosaicDatasTempory == null)
                {
                    _MosaicDatasTempory = new Dictionary<string, string>();
                }
                return _MosaicDatasTempory;
            }
            set
            {
                _MosaicDatasTempory = value;
            }
        }
        Dictionary<string, string> _MosaicDatasTempory;


        /// <summary>
        /// Mosaic datas
        /// </summary>
        public ObservableCollection<MainWindowViewModel> MosaicDatas
        {
            get
            {
                // Created on first read without raising a change event; only assigning the
                // property raises one.
                if (_MosaicDatas == null)
                {
                    _MosaicDatas = new ObservableCollection<MainWindowViewModel>();
                }
                return _MosaicDatas;
            }
            set
            {
                _MosaicDatas = value;
                RaisePropertyChanged("MosaicDatas");
            }
        }
        ObservableCollection<MainWindowViewModel> _MosaicDatas;

        #region Instances objects
        /// <summary>
        /// Singleton Mosaic
        /// </summary>
        public MosaicDesktops Instance { get; set; }

        /// <summary>
        /// Main mosaic view
        /// </summary>
        public MainWindow MainView { get; set; }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Indicates whether the desktop is protected by a password
        /// </summary>
        public bool HasPassword(string id)
        {
            // Loads the file again on every call, so InitDataContext reads the file once more for
            // each desktop.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string path = String.Format(@"{0}\{1}{2}", configurationDir, configurationFile, extensionPath);
            xmlDoc.Load(path);
            // A desktop counts as protected when its first matching Desktop element has a Password
            // attribute, whatever its value. If nothing matches, the result is false.
            XmlNodeList nodeList = xmlDoc.SelectNodes(String.Format(@"//Desktops/Desktop[@Id='{0}']", id));
            if (nodeList != null && nodeList.Count > 0)
            {
                return nodeList[0].Attributes["Password"] != null;
            }
            return false;
        }

        public void SetInitializedData(MainWindow mainView)
        {
            MainView = mainView;
            InitDataContext();
        }

        /// <summary>
        /// Initialize dataContext
        /// </summary>
        public void InitDataContext()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                ScreenMinimize.Position = 1;
                xmlDoc.Load(String.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", ConfigNameFile));
                XmlNodeList nodeList = xmlDoc.SelectNodes(@"//Desktops/Desktop");
                NumberTotalDatas = nodeList.Count;

                // Both collections are emptied before the loop. If the load fails partway, only
                // the tiles added so far remain and there is no snapshot, because the snapshot is
                // built after the loop.
                MosaicDatas.Clear();
                MosaicDatasTempory.Clear();
                //Loop
                if (nodeList.Count > 0)
                {
                    for (int i = 0; i < nodeList.Count; i++)
                    {
                        //save to
                        Instance.Position = nodeList[i].Attributes["Id"].Value;
                        ScreenMinimize screen = null;
                        // MosaicDatas was cleared above, so this lookup can only match a tile
                        // added earlier in this same pass with the same Position. Otherwise screen
                        // stays null.
                        var itemSource = MosaicDatas.Where(x => x.CurrentView != null && x.CurrentView.DataContext is MainWindowViewModel && ((MainWindowViewModel)x.CurrentView.DataContext).Position == Instance.Position).FirstOrDefault();

                        if (itemSource != null) screen = itemSource.ScreenMinimize;
                        var m = new MainWindowViewModel(screen, Instance.Position);
                        // A Desktop element that lacks its Name or Id attribute throws here or on
                        // the line above, which ends the whole load.
                        m.DesktopName = nodeList[i].Attributes["Name"].Value;
                        if (nodeList[i]["Description"] == null)
                        {
                            // The element is appended in memory so the read below does not hit
                            // null. The file is not written here.
                            nodeList[i].AppendChild(xmlDoc.CreateElement("Description"));
                        }
                        // The Id must parse as an int. For example, Id="3" gives Position "3" and
                        // IdDesktopBck 3, and Save uses that number to find the element again.
                        m.IdDesktopBck = int.Parse(Instance.Position);
                        m.MetadatasToDisplay = nodeList[i]["Description"].InnerText;

                        // A desktop is authorized only when it has no Password attribute.
                        m.DesktopAuthorized = !HasPassword(Instance.Position);
                        m.SetInitializedData(MainView);
                        MosaicDatas.Add(m);
                    }
                }
                //Raise
                RaisePropertyChanged("MosaicDatas");
                // The snapshot is taken in list order after the list is complete. Reinitialized
                // depends on this order when it writes entries back by index.
                foreach (MainWindowViewModel mosaicModel in MosaicDatas)
                {
                    MosaicDatasTempory.Add(mosaicModel.DesktopName, mosaicModel.MetadatasToDisplay);
                }
            }
            catch (Exception ex)
            {
                LoggingTools.Logger.MessageLogger.Display(ex.Message, ex.StackTrace, false);
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public void Reinitialized()
        {
            try
            {
                int cpt = 0;

                // If there is no snapshot, for example before any load has succeeded, cancel does
                // nothing.
                if (MosaicDatasTempory == null || !MosaicDatasTempory.Any()) return;
                // Writes the snapshot back by position: the first entry enumerated goes to
                // MosaicDatas[0], the next to [1], and so on. If there are more entries than
                // tiles, the index throws and the error is logged, while the earlier tiles stay
                // restored.
                foreach (KeyValuePair<string, string> item in MosaicDatasTempory)
                {
                    MosaicDatas[cpt].DesktopName = item.Key;
                    MosaicDatas[cpt].MetadatasToDisplay = item.Value;
                    cpt++;
                }
                // Raised for the whole collection because the items are changed in place and not
                // replaced.
                RaisePropertyChanged("MosaicDatas");
            }
            catch (Exception ex)
            {
                LoggingTools.Logger.MessageLogger.Display(ex.Message, ex.StackTrace, false);
            }
        }

        /// <summary>
        /// Save all datas informations win configuration file
        /// </summary>
        public void Save()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // Starts from the file on disk, so attributes the view models do not hold, such as
                // Password, are kept when the file is written back.
                xmlDoc.Load(String.Format(@"{0}\{1}", GenuisDesktopFolder + @"\Configuration", ConfigNameFile));
                //Loop
                if (MosaicDatas != null && MosaicDatas.Any())
                {
                    // Each tile is matched to its element by IdDesktopBck, not by list order. If
                    // no element has that Id, item is null and the loop throws, and because
                    // writing happens after the loop, the file is left unchanged.
                    foreach (MainWindowViewModel mosaicModel in MosaicDatas)
                    {
                        //Get datas
                        string name = mosaicModel.DesktopName;
                        string metaData = mosaicModel.MetadatasToDisplay;
                        //update
                        var item = xmlDoc.SelectSingleNode(String.Format(@"//Desktops/Desktop[@Id='{0}']", mosaicModel.IdDesktopBck));
                        // Each matched node must already carry a Name attribute.
                        item.Attributes["Name"].Value = name;
                        // A missing Description element is created, so every saved desktop ends up
                        // with one.
                        if (item["Description"] == null)
                        {
                            item.AppendChild(xmlDoc.CreateElement("Description"));
                        }
                        item["Description"].InnerText = metaData;
                    }
                }
                //End loop
                //Save configuration file
                xmlDoc.Save(String.Format(@"{0}\{1}", configurationDir, ConfigNameFile));
                // The snapshot that cancel restores now holds what was saved.
                MosaicDatasTempory.Clear();
                // Uses the same name-keyed Add as InitDataContext. If this throws on a duplicate
                // name, the file has already been written but the snapshot is left partial.
                foreach (MainWindowViewModel mosaicModel in MosaicDatas)
                    MosaicDatasTempory.Add(mosaicModel.DesktopName, mosaicModel.MetadatasToDisplay);
            }
            catch (Exception ex)
            {
                LoggingTools.Logger.MessageLogger.Display(ex.Message, ex.StackTrace, false);
            }
        }
        #endregion
    }
}
