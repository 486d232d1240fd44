/*
 * Appends the text of one note window to the XML configuration file, under the current desktop's
 * entry. SetInitializedData must run before Start, because saving reads the desktop identifier
 * from the main view model and the text from the note. The stored text is also copied to the
 * note's Tag, which CommandDeletePostIt later compares with each saved Value to find the entry to
 * remove.
 */
using BusinessLogic;
using FrameworkBases.Extensions;
using DesktopManager.Bases.Commands.AbstractCommand;
using System;
using System.Windows.Controls;
using System.Xml;

namespace FrameworkTools.Tools.UC.Commands
{
    public class CommandSavePostIt : AbstractDeskCommand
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
        /// New instance of <see cref="CommandSavePostIt"/> class
        /// </summary>
        public CommandSavePostIt()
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
        /// Command Save PostIt
        /// </summary>
        /// <param name="sender"></param>
        public override void Start(object sender)
        {
            SavePostIt();
        }

        //Save PostIt into XML
        private void SavePostIt()
        {

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources referenced by the file, such as a DTD, are not
            // fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(DramebexDesktopFolder + @"\Configuration" + $"/{ConfigNameFile}");

            // The identifier is inserted unquoted into the XPath, so a numeric identifier is
            // compared as a number with the Id attribute. If no desktop matches, the method
            // returns and nothing is written.
            XmlNode desktopNode = xmlDoc.SelectSingleNode($"//Desktops/Desktop[@Id = {this.mainWindowViewModel.GetIdentifier()}]");

            if (desktopNode == null)
                return;
            XmlNodeList postitsNode = xmlDoc.SelectNodes($"//Desktops/Desktop[@Id = {this.mainWindowViewModel.GetIdentifier()}]/PostIts");

            XmlElement postitElement = xmlDoc.CreateElement("PostIt");

            XmlElement valueElement = xmlDoc.CreateElement("Value");
            valueElement.AppendChild(xmlDoc.CreateTextNode(PostItView.TxtMetadata.Text));
            PostItView.Tag = PostItView.TxtMetadata.Text;
            postitElement.AppendChild(valueElement);

            // If the desktop has no PostIts container, it gets a new one holding this entry.
            // Otherwise the entry goes right after the container's first child, or at the start if
            // the container is empty, because InsertAfter with a null reference node inserts
            // first.
            if (postitsNode.Count == 0)
            {
                XmlNode postItsElement = desktopNode.AppendChild(xmlDoc.CreateElement("PostIts"));
                postItsElement.AppendChild(postitElement);
            }
            else
            {
                postitsNode[0].InsertAfter(postitElement, postitsNode[0].FirstChild);
            }


            // The edited document is written back to the same path it was loaded from, replacing
            // the file.
            xmlDoc.ToXDocument().Save(DramebexDesktopFolder + @"\Configuration" + $"/{ConfigNameFile}");

        }
        #endregion Methods
    }
}
