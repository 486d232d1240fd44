/*
 * Loads the Desktop entries of the XML configuration file into a list of MainWindowViewModel
 * tiles, binds them to the thumbnail controls of the owning control, and writes edited names and
 * descriptions back to the same file. SetInitializedData runs the steps in order: it stores the
 * main window, InitDataContext builds one tile per Desktop node and caches each name with its
 * description, then Reinitialized copies the cache back onto the tiles and gives each
 * ScreenMinimize a tooltip and a DesktopCommand. The owning control is reached only through
 * dynamic calls on Instance, which must offer a writable Position and GetScreenMinimize(int).
 * Tiles are also added to the static MosaicDatasShared collection, and NumberTotalDatas is a
 * static value shared by all instances.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;

using DesktopManager.Bases.BasesCommand;
using DesktopManager.Commands;
using DesktopManager.Tools.UC;

namespace DesktopManager.Hmi.Main
{
    /// <summary>
    /// The Control mosaic view model.
    /// </summary>
    public class ControlMosaicViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The main window view model datas
        /// </summary>
        private ObservableCollection<MainWindowViewModel> mainWindowViewModelDatas;

        /// <summary>
        /// The mosaic datas tempory
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> mosaicDatasTempory;

        /// <summary>
        /// The genuis desktop folder
        /// </summary>
        public static string GenuisDesktopFolder = MainWindow.GenuisDesktopFolder;

        /// <summary>
        /// The configuration name file
        /// </summary>
        public const string ConfigNameFile = "ConfigurationFile.xml";

        /// <summary>
        /// The configuration dir
        /// </summary>
        protected string configurationDir = GenuisDesktopFolder + @"\Configuration\";

        /// <summary>
        /// The info bar
        /// </summary>
        public const string InfoBar = "Sounds/Ring02.wav";

        /// <summary>
        /// The sound wave
        /// </summary>
        public static string SoundWave = "Sounds/Ring02.wav";

        /// <summary>
        /// The escape char
        /// </summary>
        protected const string escapeChar = "..";

        /// <summary>
        /// The slash char
        /// </summary>
        protected const string slashChar = "/";

        /// <summary>
        /// The main window view model
        /// </summary>
        private MainWindowViewModel mainWindowViewModel;

        /// <summary>
        /// The configuration file
        /// </summary>
        protected const string configurationFile = "ConfigurationFile";

        /// <summary>
        /// The extension path
        /// </summary>
        protected const string extensionPath = ".xml";

        /// <summary>
        /// The desktop background path
        /// </summary>
        protected const string DesktopBackgroundPath = "//Desktops/Background";

        /// <summary>
        /// The number total datas
        /// </summary>
        public static int NumberTotalDatas = 0;

        /// <summary>
        /// The mosaic datas shared
        /// </summary>
        public static ObservableCollection<MainWindowViewModel> MosaicDatasShared = new ObservableCollection<MainWindowViewModel>();

        /// <summary>
        /// The instance
        /// </summary>
        protected object instance;

        /// <summary>
        /// Exposed through InstanceBottom; the constructors store the passed control in Instance,
        /// not here.
        /// </summary>
        private MosaicBottom instanceBottom;
        /// <summary>
        /// Main window given to SetInitializedData and handed to every tile and DesktopCommand
        /// built here, so it should be set before InitDataContext or AddDataContext run, else they
        /// pass null.
        /// </summary>
        private MainWindow mainView;
        #endregion

        #region Propertys
        /// <summary>
        /// Gets or sets the mosaic datas.
        /// </summary>
        /// <value>The mosaic datas.</value>
        protected System.Collections.Generic.Dictionary<string, string> MosaicDatasTempory {
            // Created on first read, so callers can Clear or Add without a null check; assigning
            // null makes the next read create a fresh empty dictionary.
            get {
                if (this.mosaicDatasTempory == null)
                    this.mosaicDatasTempory = new System.Collections.Generic.Dictionary<string, string>();
                return this.mosaicDatasTempory;
            }

            set {
                this.mosaicDatasTempory = value;
            }
        }

        /// <summary>
        /// Determines whether the specified identifier has password.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns><c>true</c> if the specified identifier has password; otherwise, <c>false</c>.</returns>
        public bool HasPassword(string id) {
            var xmlDoc = new XmlDocument();
            // Disabling the resolver stops the loader from fetching external DTDs or entities
            // referenced by the file; every load in this class does the same.
            xmlDoc.XmlResolver = null;
            // Builds the same path as configurationDir plus ConfigNameFile, since
            // ConfigurationFile plus .xml gives ConfigurationFile.xml. The file is read again on
            // each call, and a missing or malformed file throws to the caller.
            var filePath = string.Format("{0}{1}{2}", configurationDir, ControlMosaicViewModel.configurationFile, ControlMosaicViewModel.extensionPath);
            xmlDoc.Load(filePath);
            // The id is inserted into the XPath as text, so for id "3" the query is
            // /Desktops/Desktop[@Id='3'] and only an exact string match on the attribute counts.
            var result = xmlDoc.SelectNodes(string.Format("/Desktops/Desktop[@Id='{0}']", id));
            // Only the first matching Desktop is checked; its Password attribute merely has to
            // exist, even if empty, for the result to be true.
            if (result != null && result.Count > 0 && result[0].Attributes["Password"] != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gets or sets the mosaic datas.
        /// </summary>
        /// <value>The mosaic datas.</value>
        public ObservableCollection<MainWindowViewModel> MosaicDatas {
            get {
                // The first read also replaces the static MosaicDatasShared with a new empty
                // collection, dropping tiles another instance put there; later reads leave it
                // alone.
                if (this.mainWindowViewModelDatas == null) {
                    this.mainWindowViewModelDatas = new ObservableCollection<MainWindowViewModel>();
                    ControlMosaicViewModel.MosaicDatasShared = new ObservableCollection<MainWindowViewModel>();
                }
                return this.mainWindowViewModelDatas;
            }

            set {
                this.mainWindowViewModelDatas = value;
                this.RaisePropertyChanged("MosaicDatas");
            }
        }
        /// <summary>
        /// Gets or sets the selected mosaic.
        /// </summary>
        /// <value>The selected mosaic.</value>
        public MainWindowViewModel SelectedMosaic {
            get {
                return this.mainWindowViewModel;
            }

            set {
               // The assignment and the command run later on the UI dispatcher at Render priority,
               // so the getter still returns the old tile until the queued action executes.
               System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               {
                    this.mainWindowViewModel = value;
                    if (this.mainWindowViewModel != null)
                    {
                        // Selecting a tile opens its desktop: the command is built for the tile's
                        // IdDesktopBck, bound to the tile's CurrentView rather than the main
                        // window, and executed with the same id as text.
                        var comOpenDesktop = new DesktopCommand(this.mainWindowViewModel.IdDesktopBck);
                        comOpenDesktop.SetInitializedData(this.mainWindowViewModel.CurrentView);
                        comOpenDesktop.Execute(this.mainWindowViewModel.IdDesktopBck.ToString());
                    }
                   // Raised also when null is assigned, and after the command has run.
                   this.RaisePropertyChanged("SelectedMosaic");
                }), System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Holds the ControlMosaic or MosaicBottom passed to the constructor; it is typed object
        /// and used through dynamic, so a missing Position or GetScreenMinimize fails only at run
        /// time.
        /// </summary>
        public object Instance {
            get => this.instance;
            set => this.instance = value;
        }

        public MosaicBottom InstanceBottom {
            get => this.instanceBottom;
            set => this.instanceBottom = value;
        }

        public MainWindow MainView {
            get => this.mainView;
            set => this.mainView = value;
        }
        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlMosaicViewModel"/> class.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public ControlMosaicViewModel(ControlMosaic instance)
        {
            this.Instance = instance;
        }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlMosaicViewModel"/> class.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public ControlMosaicViewModel(MosaicBottom instance)
        {
            this.Instance = instance;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the initialized data.
        /// </summary>
        /// <param name="mainView">The main view.</param>
        public void SetInitializedData(MainWindow mainView) {
            // The view is stored first because both following steps hand it to tiles and commands;
            // Reinitialized then works from the cache that InitDataContext has just filled.
            this.MainView = mainView;
            this.InitDataContext();
            this.Reinitialized();
        }

        /// <summary>
        /// Initializes the data context.
        /// </summary>
        public void InitDataContext() {

            try {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                var filePath = configurationDir + ConfigNameFile;
                xmlDoc.Load(filePath);
                var nodes = xmlDoc.SelectNodes("/Desktops/Desktop");
                // Holds the node count here, while AddDataContext later sets it to the last index.
                ControlMosaicViewModel.NumberTotalDatas = nodes.Count;
                this.MosaicDatas.Clear();
                this.MosaicDatasTempory.Clear();
                // Resets the static counter on ScreenMinimize before the tiles are rebuilt.
                ScreenMinimize.Position = 1;
                if (nodes.Count > 0) {

                    // Each Desktop node, in document order, becomes one tile; the owner's Position
                    // is set to the node's Id first because the lookup, the tile constructor and
                    // HasPassword all read it.
                    for (int i = 0; i < nodes.Count; i++) {

                        ((dynamic)this.Instance).Position = nodes[i].Attributes["Id"].Value;
                        ScreenMinimize sc = null;
                        // Looks for an existing tile whose view shows the same position; the Id is
                        // normalized through int.Parse, so "07" compares as "7", and a non-numeric
                        // Id throws. The list was cleared above, so only tiles added earlier in
                        // this loop can match.
                        var res = this.MosaicDatas.Where(c => c.CurrentView != null && c.CurrentView.DataContext is MainWindowViewModel && (c.CurrentView.DataContext as MainWindowViewModel).Position == int.Parse(((dynamic)this.Instance).Position).ToString()).FirstOrDefault();
                        // The tile starts with no ScreenMinimize; Reinitialized attaches one
                        // later.
                        var item = new MainWindowViewModel(sc, ((dynamic)this.Instance).Position);
                        item.DesktopName = nodes[i].Attributes["Name"].Value;
                        // The element is created when absent so the read below does not hit a
                        // missing element. The change stays in this in-memory document and is
                        // not saved here.
                        if (nodes[i]["Description"] == null)
                        {
                            nodes[i].AppendChild(xmlDoc.CreateElement("Description"));
                        }

                        item.IdDesktopBck = int.Parse(((dynamic)this.Instance).Position);
                        item.MetadatasToDisplay = nodes[i]["Description"].InnerText;
                        // Each call reloads the file; a Desktop with any Password attribute gets
                        // DesktopAuthorized false.
                        item.DesktopAuthorized = !this.HasPassword(((dynamic)this.Instance).Position);
                        item.SetInitializedData(this.MainView);
                        // A matching earlier tile has its ScreenMinimize given this node's name as
                        // tooltip and an open command for this node's Id.
                        if (res != null) {

                            sc = res.ScreenMinimize;
                            if (sc != null) {

                                sc.ToolTip = nodes[i].Attributes["Name"].Value;
                                var comOpenDesktop = new DesktopCommand(int.Parse(nodes[i].Attributes["Id"].Value));
                                comOpenDesktop.SetInitializedData(this.MainView);
                                sc.Command = comOpenDesktop;
                            }
                        }

                        // Sets the same number as the earlier assignment, this time parsed
                        // directly from the node.
                        item.IdDesktopBck = int.Parse(nodes[i].Attributes["Id"].Value);
                        // Each tile goes into both lists; the shared one is not cleared here, only
                        // replaced on the first MosaicDatas read.
                        ControlMosaicViewModel.MosaicDatasShared.Add(item);
                        this.MosaicDatas.Add(item);

                    }
                }

                this.RaisePropertyChanged("MosaicDatas");

                // Dictionary keys are desktop names, so two Desktops with the same Name make Add
                // throw; the catch logs it, InitMosaicDesktop is skipped and the cache stays
                // partly filled.
                foreach (var i in this.MosaicDatas)
                    this.MosaicDatasTempory.Add(i.DesktopName, i.MetadatasToDisplay);

                // Has an empty body, so this call has no effect.
                this.InitMosaicDesktop();
            }
            catch (Exception ep) {

                // Any failure, such as a missing file or a missing Id or Name attribute, is shown
                // through the logger instead of thrown; tiles added before the failure remain.
                LoggingTools.Logger.MessageLogger.Display(ep.Message, ep.StackTrace, false, 0, 0, false, null, null);
            }

        }

        /// <summary>
        /// Adds the data context.
        /// </summary>
        public void AddDataContext()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            var filePath = configurationDir + ConfigNameFile;
            xmlDoc.Load(filePath);
            var nodes = xmlDoc.SelectNodes("/Desktops/Desktop");
            // Only the last node, the desktop just added, is taken: the tile's Position is its
            // Id attribute. With no nodes there is no tile to add.
            if (nodes.Count == 0) return;
            // Stores the last index rather than the count: with 4 Desktop nodes it becomes 3, and
            // nodes[3] is read below.
            ControlMosaicViewModel.NumberTotalDatas = nodes.Count - 1;
            ((dynamic)this.Instance).Position = nodes[NumberTotalDatas].Attributes["Id"].Value;
            ScreenMinimize sc = null;
            // Unlike InitDataContext, the list is not cleared, so this can match any existing tile
            // whose view shows the same position and reuse its ScreenMinimize.
            var res = this.MosaicDatas.Where(c => c.CurrentView != null && c.CurrentView.DataContext is MainWindowViewModel && (c.CurrentView.DataContext as MainWindowViewModel).Position == int.Parse(((dynamic)this.Instance).Position).ToString()).FirstOrDefault();
            var item = new MainWindowViewModel(sc, ((dynamic)this.Instance).Position);
            item.DesktopName = nodes[NumberTotalDatas].Attributes["Name"].Value;

            if (nodes[NumberTotalDatas]["Description"] == null)
            {
                nodes[NumberTotalDatas].AppendChild(xmlDoc.CreateElement("Description"));
            }

            item.IdDesktopBck = int.Parse(((dynamic)this.Instance).Position);
            item.MetadatasToDisplay = nodes[NumberTotalDatas]["Description"].InnerText;
            item.DesktopAuthorized = !this.HasPassword(((dynamic)this.Instance).Position);
            
            item.SetInitializedData(this.MainView);
            if (res != null)
            {

                sc = res.ScreenMinimize;
                if (sc != null)
                {

                    sc.ToolTip = nodes[NumberTotalDatas].Attributes["Name"].Value;
                    var comOpenDesktop = new DesktopCommand(int.Parse(nodes[NumberTotalDatas].Attributes["Id"].Value));
                    comOpenDesktop.SetInitializedData(this.MainView);
                    sc.Command = comOpenDesktop;
                }
            }

            // The name cache is not updated here, so a later Reinitialized walks fewer entries
            // than there are tiles. Exceptions in this method are not caught and reach the caller.
            ControlMosaicViewModel.MosaicDatasShared.Add(item);
            this.MosaicDatas.Add(item);

            this.RaisePropertyChanged("MosaicDatas");
        }

        /// <summary>
        /// Inits the mosaic desktop.
        /// </summary>
        public void InitMosaicDesktop() {

        }

        /// <summary>
        /// Reinitializeds this instance.
        /// </summary>
        public void Reinitialized() {

            try {
                var i = 0;
                // Nothing to restore when InitDataContext has not filled the cache.
                if (this.MosaicDatasTempory == null || !this.MosaicDatasTempory.Any())
                    return;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                var filePath = configurationDir + ConfigNameFile;
                xmlDoc.Load(filePath);
                var nodes = xmlDoc.SelectNodes("/Desktops/Desktop");
                // Pairs the i-th cached entry with the i-th tile, the i-th thumbnail and the i-th
                // Desktop node, so all four must be in the file's order; an index past the end of
                // the tiles or nodes throws and is logged.
                foreach (var itm in this.MosaicDatasTempory) {

                    this.MosaicDatas[i].DesktopName = itm.Key;
                    this.MosaicDatas[i].MetadatasToDisplay = itm.Value;
                    // Asks the owning control for its thumbnail at this index; null leaves the
                    // tile without one.
                    var screenMinimize = ((dynamic)this.Instance).GetScreenMinimize(i);
                    if (screenMinimize != null) {

                        screenMinimize.ToolTip = itm.Key;
                        // The command opens the desktop whose Id sits at the same position in the
                        // freshly loaded file.
                        var comOpenDesktop = new DesktopCommand(int.Parse(nodes[i].Attributes["Id"].Value));
                        comOpenDesktop.SetInitializedData(this.MainView);
                        screenMinimize.Command = comOpenDesktop;
                        this.MosaicDatas[i].ScreenMinimize = screenMinimize;
                    }
                    ++i;
                }
                this.RaisePropertyChanged("MosaicDatas");
            }
            catch (Exception ep) {

                LoggingTools.Logger.MessageLogger.Display(ep.Message, ep.StackTrace, false, 0, 0, false, null, null);
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save() {

            try {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                var filePath = configurationDir + ConfigNameFile;
                // Changes are applied to a freshly loaded copy and written only after the loop, so
                // any failure leaves the file as it was.
                xmlDoc.Load(filePath);
                // Each tile is written to the Desktop whose Id is the tile's IdDesktopBck, which
                // needs its Name attribute and Description element already.
                if (this.MosaicDatas != null && this.MosaicDatas.Any())
                    foreach (var mosaic in this.MosaicDatas) {

                        var name = mosaic.DesktopName;
                        var description = mosaic.MetadatasToDisplay;
                        // The Id is matched as text, for example IdDesktopBck 5 selects
                        // Desktop[@Id='5']; no match gives null and the next line throws.
                        var desktop = xmlDoc.SelectSingleNode(string.Format("/Desktops/Desktop[@Id='{0}']", mosaic.IdDesktopBck));
                        desktop.Attributes["Name"].Value = name;
                        desktop["Description"].InnerText = description;
                    }
                // Writes back to the file it loaded, since both paths resolve to
                // ConfigurationFile.xml in configurationDir.
                xmlDoc.Save(string.Format("{0}{1}", configurationDir, ControlMosaicViewModel.configurationFile + ControlMosaicViewModel.extensionPath));
            } catch (Exception ep) {

                LoggingTools.Logger.MessageLogger.Display(ep.Message, ep.StackTrace, false, 0, 0, false, null, null);
            }
        }
        #endregion
    }
}
