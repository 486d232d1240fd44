using BusinessLogic;
using FrameworkBases.Extensions;
using DesktopManager.Bases.Commands.AbstractCommand;
using System;
using System.Xml;

namespace FrameworkTools.Tools.UC.Commands
{
    /// <summary>
    /// Removes the closing note's entry from the current desktop's section of the configuration
    /// file.
    /// </summary>
    public class CommandDeletePostIt : AbstractDeskCommand
    {
        #region Ctor
        /// <summary>
        /// Root Configuration File
        /// </summary>
        public const string ConfigNameFile = "ConfigurationFile.xml";

        /// <summary>
        /// Special Folder for Save Config File Desk
        /// </summary>
        public static string DramebexDesktopFolder = Environment
                                                    .GetFolderPath(Environment
                                                    .SpecialFolder.Personal) + @"\GenuisDatas";
        #endregion Ctor

        /// <summary>
        /// Main Window ViewModel
        /// </summary>
        private IMainViewModel mainWindowViewModel;

        /// <summary>
        /// Property PostItView
        /// </summary>
        public PostIt PostItView
        {
            get;
            set;
        }

        /// <summary>
        /// New instance of <see cref="CommandDeletePostIt"/> class
        /// </summary>
        public CommandDeletePostIt()
        {

        }

        #region Methods
        /// <summary>
        /// Method to set initialized Data
        /// </summary>
        /// <param name="mainWindowViewModel"></param>
        /// <param name="postItView"></param>
        public void SetInitializedData(IMainViewModel mainWindowViewModel, PostIt postItView)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            this.PostItView = postItView;
        }


        /// <summary>
        /// Command Delete PostIt
        /// </summary>
        /// <param name="sender"></param>
        public override void Start(object sender)
        {
            DeletePostIt();
        }

        /// <summary>
        /// Delete PostIt from the xml file desktop
        /// </summary>
        private void DeletePostIt()
        {
            if (mainWindowViewModel == null)
                return;

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            xmlDoc.XmlResolver = null;
            // Load throws if the file under Documents\GenuisDatas\Configuration is absent.
            xmlDoc.Load(DramebexDesktopFolder + @"\Configuration" + $"/{ConfigNameFile}");

            // The identifier is inserted into the XPath unquoted.
            XmlNode desktopNode = xmlDoc.SelectSingleNode($"//Desktops/Desktop[@Id = {this.mainWindowViewModel.GetIdentifier()}]");

            // With no matching desktop, the method returns before saving, so the file is left
            // untouched.
            if (desktopNode == null)
                return;

            // Only the first PostIts element under the desktop is searched.
            XmlNodeList postitsNode = xmlDoc.SelectNodes($"//Desktops/Desktop[@Id = {this.mainWindowViewModel.GetIdentifier()}]/PostIts");

            if (postitsNode != null &&  postitsNode.Count > 0)
            {
                // Removes the entry of the note being closed: the value it was opened or saved with.
                foreach (XmlNode postit in postitsNode[0].ChildNodes)
                {
                    // A null Tag matches an entry without a Value element. Only the first match is
                    // removed, and break also stops iteration over the live child list just
                    // changed.
                    if (postit["Value"]?.InnerText == PostItView.Tag as string)
                    {
                        postitsNode[0].RemoveChild(postit);
                        break;
                    }
                }
            }

            // The file is rewritten even when no entry was removed.
            xmlDoc.ToXDocument().Save(DramebexDesktopFolder + @"\Configuration" + $"/{ConfigNameFile}");

        }
        #endregion Methods
    }
}
