/*
 * Lets the user create a new desktop. A form collects a name, a description and an optional
 * password, and saving appends a new Desktop element to the XML configuration file and switches
 * the main window to it. The constructor wires the button and mouse handlers. In demonstration
 * mode, or when licence verification fails, it disables both buttons once three desktops exist.
 * bSave_Click validates the form, then queues the file update and the main window refresh on the
 * dispatcher, where the new Id, the duplicate-name check, hashing and saving run in that order
 * before the popup closes. The static IsOpen flag is raised on construction and lowered on exit or
 * after a successful creation.
 */
using BusinessLogic;
using DesktopManager.Hmi;
using DesktopManager.Hmi.Main;
using DesktopManager.ViewModels;
using FrameworkBases.Extensions;
using LicencingService;
using Logger = LoggingTools.Logger;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System;

namespace DesktopManager.Popups
{
    public partial class AddScreenWindow : UserControl
    {
        #region Members
        protected const string extensionPath = ".xml";
        /// <summary>
        /// XPath with no format placeholders, so String.Format returns it unchanged; it selects
        /// every Desktop element under any Desktops element.
        /// </summary>
        protected const string DesktopBackgroundPath = "//Desktops/Desktop";
        protected const string configurationFile = "ConfigurationFile";
        #endregion

        #region static Members
        /// <summary>
        /// The configuration file resolves to this folder plus "\", configurationFile and
        /// extensionPath, the same path used for both loading and saving.
        /// </summary>
        public static string DramebexDesktopFolder = MainWindow.GenuisDesktopFolder + @"\Configuration";
        protected static string configurationDir = DramebexDesktopFolder + @"\";

        public const string MsgConfirmCreation = "Desktop Creation";

        public const string MsgErrorCreation = "Desktop Error Creation !";

        public const string MsgErrorCreationName = "The new Desktop need to have a name !";

        public const string MsgErrorCreationSameName = "The name of this new Desktop already exist !";

        /// <summary>
        /// {0} is filled with the desktop name; the same text is shown when a password box is empty
        /// and when the two passwords differ.
        /// </summary>
        public const string MsgErrorCreationPassword = "The new Desktop {0} need to have a password !";

        public const string MsgNewDesktopCreated = "The new Desktop {0} was created !";
        #endregion

        #region Properties
        public string NameDesktop { get; set; }
        private string password;
        /// <summary>
        /// The setter also recolours txtPwd: GhostWhite when a value is present, Silver when null
        /// or empty; bSave_Click assigns it, so the colour updates on save.
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                if (!String.IsNullOrEmpty(this.password))
                {
                    txtPwd.Background = Brushes.GhostWhite;
                }
                else
                {
                    txtPwd.Background = Brushes.Silver;
                }
            }
        }

        private string password2;
        /// <summary>
        /// Same colouring rule as Password, applied to txtPwd2.
        /// </summary>
        public string Password2
        {
            get { return password2; }
            set
            {
                password2 = value;
                if (!String.IsNullOrEmpty(this.password2))
                {
                    txtPwd2.Background = Brushes.GhostWhite;
                }
                else
                {
                    txtPwd2.Background = Brushes.Silver;
                }
            }
        }

        public string Description { get; set; }

        public MainWindow currentWindow { get; set; }


        public string TitleCreateDesktop = "Create Desktop";

        /// <summary>
        /// Static, so it is shared by every instance; it is set true in the constructor and false
        /// in bExit_Click or after a desktop has been created.
        /// </summary>
        public static bool IsOpen { get; set; } = false;
        #endregion

        #region Constructors
        public AddScreenWindow(MainWindow currentWindow)
        {
            this.InitializeComponent();

            bSave.Click += new RoutedEventHandler(bSave_Click);
            bExit.Click += new RoutedEventHandler(bExit_Click);

            this.currentWindow = currentWindow;
            IsOpen = true;
            // Focus starts in the name box, the only field that is always required.
            txtDesName.Focus();

            var extended = new ExtendedClass(currentWindow);
            bSave.MouseEnter += new MouseEventHandler(extended.MouseEnterButton);
            bExit.MouseEnter += new MouseEventHandler(extended.MouseEnterButton);
            this.MouseEnter += new MouseEventHandler(AddScreenWindow_MouseEnter);

            // Only Checked is subscribed here; the password boxes start disabled because the box
            // starts unchecked.
            RequirePassword.Checked += new RoutedEventHandler(RequirePassword_Checked);
            RequirePassword.IsChecked = false;
            txtPwd.IsEnabled = false;
            txtPwd2.IsEnabled = false;

            // In demonstration mode the description cannot be edited and is prefilled from the
            // DemoDescription resource.
            txtDesDesc.IsReadOnly = LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication;
            if (LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
            {
                txtDesDesc.Text = Properties.Resources.DemoDescription;
            }

            // status stays false in demonstration mode and when Verify throws, since the exception
            // is caught and ignored.
            bool status = false;
            try
            {
                if (!LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                {
                    status = LicencingService.LicencingService.Verify(KeyManagements.ReadPublicKey());
                }
            }
            catch (Exception es) { }

            // The desktop count is enforced only in demonstration mode or when verification did
            // not return true. Example: three Desktop nodes give cpt 3, so both buttons are
            // disabled and the popup can no longer save or exit through them.
            if(LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication || !status)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.Load(String.Format("{0}{1}{2}", DramebexDesktopFolder + @"\", AddScreenWindow.configurationFile, AddScreenWindow.extensionPath));
                var xmlDesktopNodes = xmldoc.SelectNodes(String.Format(DesktopBackgroundPath, new object[] { }));
                int cpt = xmlDesktopNodes.Count;
                if (cpt >= 3)
                {
                    Logger.MessageLogger.Display("Desktop Creation", "Error Max Activated Desktop !", true);
                    bSave.IsEnabled = false;
                    bExit.IsEnabled = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Enables both password boxes only when IsChecked is exactly true; a false state empties
        /// them.
        /// </summary>
        private void RequirePassword_Checked(object sender, RoutedEventArgs e)
        {
            txtPwd.IsEnabled = txtPwd2.IsEnabled = RequirePassword.IsChecked == true;
            if(RequirePassword.IsChecked == false)
            {
                txtPwd.Clear();
                txtPwd2.Clear();
            }
        }

        /// <summary>
        /// Precondition: the control must be the direct content of a Window, because Parent is cast
        /// to Window and dereferenced.
        /// </summary>
        private void AddScreenWindow_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!(this.Parent as Window).Topmost) (this.Parent as Window).Topmost = true;
        }

        #region Events
        /// <summary>
        /// Clears the static IsOpen flag before closing the hosting window.
        /// </summary>
        protected void bExit_Click(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
            (this.Parent as Window).Close();
        }

        /// <summary>
        /// Copies the form into the properties, validates it and, if it passes, queues the creation
        /// work on the dispatcher.
        /// </summary>
        protected void bSave_Click(object sender, RoutedEventArgs e)
        {
            this.NameDesktop = txtDesName.Text;
            this.Description = txtDesDesc.Text;
            this.Password = txtPwd.Password;
            this.Password2 = txtPwd2.Password;


            // An indeterminate (null) checkbox state counts as no password.
            bool ckPwd2 = RequirePassword.IsChecked == null ? false : RequirePassword.IsChecked.Value;

            // The name is trimmed only for this check; the untrimmed text is stored and compared
            // later.
            if (String.IsNullOrEmpty(this.NameDesktop.Trim()))
            {
                Logger.MessageLogger.Display("Desktop Creation", "The new Desktop need to have a name !", true);
            }
            else
            {
                // These checks are skipped in demonstration mode. There, the condition below alone
                // decides, and a checked box with empty or different passwords ends the click
                // without a message.
                if (ckPwd2 && !LicencingService.LicencingService.IsAuthorizedToConnectedInDemonstrationTheApplication)
                {
                    if(string.IsNullOrEmpty(txtPwd.Password) || string.IsNullOrEmpty(txtPwd2.Password))
                    {
                        (this.Parent as Window).Topmost = false;
                        Logger.MessageLogger.Display("Desktop Creation", string.Format(MsgErrorCreationPassword, this.NameDesktop, true), false);
                        return;
                    }

                    if(!Password.Equals(Password2))
                    {
                        (this.Parent as Window).Topmost = false;
                        Logger.MessageLogger.Display("Desktop Creation", string.Format(MsgErrorCreationPassword, this.NameDesktop, true), false);
                        return;
                    }
                }
                // Proceeds when the name is non-blank and either no password is required or both
                // boxes are filled with equal values.
                if (!String.IsNullOrEmpty(this.NameDesktop.Trim()) && ((!string.IsNullOrEmpty(txtPwd.Password) && !String.IsNullOrEmpty(txtPwd2.Password)
                    && this.Password.Equals(this.Password2)) || !ckPwd2))
                    {
                    // UI Update
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // Desktop file creation
                        XmlDocument xmldoc = new XmlDocument();
                        // The file is reloaded inside the queued action, so the Id and duplicate
                        // checks use its contents at the moment the action runs.
                        xmldoc.Load(String.Format("{0}{1}{2}", DramebexDesktopFolder + @"\", AddScreenWindow.configurationFile, AddScreenWindow.extensionPath));
                        // Recupere tous les items
                        var xmlDesktopNodes = xmldoc.SelectNodes(String.Format(DesktopBackgroundPath, new object[] { }));
                        // Incrémente les specs que les desktops existent déjà
                        int target = 0;
                        // target ends as the highest numeric Id. Example: Ids 1, 4 and 2 give 4,
                        // and the new desktop gets 5. Non-numeric Ids are skipped, and no desktops
                        // give Id 1.
                        foreach (XmlNode item in xmlDesktopNodes)
                        {
                            int ids = 0;
                            if (int.TryParse(item.Attributes["Id"].Value, out ids))
                            {
                                if (target < ids)
                                {
                                    target = ids;
                                }
                            }

                            // Exact, case-sensitive match against the raw name box text; a match
                            // shows a message and aborts before anything is written.
                            if (item.Attributes["Name"].Value.Equals(txtDesName.Text))
                            {
                                (this.Parent as Window).Topmost = false;
                                Logger.MessageLogger.Display("Desktop Creation", string.Format("Desktop name {0} already exist !", this.NameDesktop, true), false);
                                return;
                            }
                        }

                        // Recuperation des desktops
                        var desktops = xmldoc.SelectNodes(@"//Desktops");
                        // Creation de la node Desktop
                        XmlElement xmlElement = xmldoc.CreateElement("Desktop");
                        // Creation d'un attribut id
                        XmlAttribute idAtts = xmldoc.CreateAttribute("Id");
                        // The new Id is one above the highest existing Id, not the count of
                        // desktops, so gaps left by removed desktops are not reused.
                        idAtts.Value = String.Format("{0}", target + 1);
                        xmlElement.Attributes.Append(idAtts);
                        // Creation d'un attribut name
                        XmlAttribute nameAtts = xmldoc.CreateAttribute("Name");
                        nameAtts.Value = String.Format("{0}", this.NameDesktop);
                        xmlElement.Attributes.Append(nameAtts);
                        // Creation d'un attribut password
                        if (ckPwd2)
                        {
                            // protected is always written, "true" here and "false" in the else
                            // branch, so every new Desktop carries the attribute.
                            XmlAttribute pwdAtts = xmldoc.CreateAttribute("protected");
                            pwdAtts.Value = String.Format("{0}", "true");
                            xmlElement.Attributes.Append(pwdAtts);
                            XmlAttribute password = xmldoc.CreateAttribute("Password");
                            // Hash
                            MD5 md5 = MD5.Create();
                            md5.Initialize();
                            // The password is UTF-8 encoded and MD5-hashed; each of the 16 bytes
                            // is written as two uppercase hex digits (byte 0x0A becomes "0A"),
                            // giving a 32-character string.
                            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(this.Password));
                            StringBuilder sbPwd = new StringBuilder();
                            for (int i = 0; i < hash.Length; i++)
                            {
                                sbPwd.Append(hash[i].ToString("X2"));
                            }
                            password.Value = String.Format("{0}", sbPwd.ToString());
                            xmlElement.Attributes.Append(password);
                        }
                        else
                        {
                            XmlAttribute pwdAtts = xmldoc.CreateAttribute("protected");
                            pwdAtts.Value = String.Format("{0}", "false");
                            xmlElement.Attributes.Append(pwdAtts);
                        }

                        // Creation de la node Description
                        XmlElement descrAtts = xmldoc.CreateElement("Description");
                        // Description becomes a child element's text, not an attribute; an empty
                        // description yields an empty element.
                        descrAtts.InnerText = String.Format("{0}", this.Description);
                        xmlElement.AppendChild(descrAtts);
                        // Node Config
                        XmlElement config = xmldoc.CreateElement("Config");
                        // Creation de la node Config dans la node desktop
                        xmlElement.AppendChild(config);
                        // Creation du new desktop
                        desktops[0].InsertAfter(xmlElement, desktops[desktops.Count == 0 ? 0 : (desktops.Count - 1)].LastChild);
                        // Save du fichier
                        xmldoc.ToXDocument().Save(String.Format("{0}{1}{2}", DramebexDesktopFolder + @"\", AddScreenWindow.configurationFile, AddScreenWindow.extensionPath));
                        // With one Desktops element, the new node is placed after that element's
                        // last child, at the end. The document is converted with the ToXDocument
                        // extension and written back to the path it was loaded from.
                        currentWindow.RefreshMenu();
                        // Les post-its ouverts restent au Desktop quitté
                        currentWindow.MainVM.SaveAndClosePostIts();
                        // Active le nouveau Desktop
                        AbstractViewModel.IdDesktop = String.Format("{0}", target + 1);
                        ExtendedClass.Initialized();
                        // Affiche le Desktop actif
                        currentWindow.BackgroundContent.Visibility = Visibility.Visible;
                        // Cache le Desktop AddScreenWindow
                        currentWindow.AddScreenWindowDesktop.Visibility = Visibility.Collapsed;
                        
                        // Chargement des processus du Desktop
                        currentWindow.MainVM.CleanDesktop();
                        // The old desktop is cleaned first, then the new one is loaded and
                        // ConfigCommand runs with the main view model as its parameter.
                        currentWindow.MainVM.LoadDesktop(AbstractViewModel.IdDesktop);
                        currentWindow.MainVM.ConfigCommand.Execute(currentWindow.MainVM);
                        currentWindow.BackgroundContent.UpdateLayout();
                        AddScreenWindow.IsOpen = false;
                        // Passes this control's Width and Height along with the confirmation text.
                        Logger.MessageLogger.Display("Desktop Creation", String.Format("The new Desktop {0} was created !", this.NameDesktop), true, this.Width, this.Height);
                        // The side and bottom mosaics are rebuilt with fresh controls, 400 wide
                        // and the work-area width, and mosaicDesktops is re-initialised so they
                        // include the new desktop.
                        var mosaic = new ControlMosaic();
                        mosaic.Width = 400;
                        mosaic.SetInitializedData(currentWindow);
                        currentWindow.col1.Content = mosaic;
                        var mosaicBottom = new MosaicBottom();
                        mosaicBottom.Width = SystemParameters.WorkArea.Width;
                        mosaicBottom.SetInitializedData(currentWindow);
                        currentWindow.bottomContent.Content = mosaicBottom;
                        currentWindow.mosaicDesktops.SetInitializedData(currentWindow);
                        (this.Parent as Window).Close();
                    }));
                    
                }
            }
        }

        /// <summary>
        /// Recolours txtPwd from its current content using the same rule as the Password setter.
        /// </summary>
        private void txtPwd_KeyDown(object sender, KeyEventArgs e)
        {
            if(!string.IsNullOrEmpty(txtPwd.Password))
            {
                txtPwd.Background = Brushes.GhostWhite;
            }
            else
            {
                txtPwd.Background = Brushes.Silver;
            }
        }

        /// <summary>
        /// Same recolouring for txtPwd2.
        /// </summary>
        private void txtPwd2_KeyDown(object sender, KeyEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtPwd2.Password))
            {
                txtPwd2.Background = Brushes.GhostWhite;
            }
            else
            {
                txtPwd2.Background = Brushes.Silver;
            }
        }

        /// <summary>
        /// Empties both password boxes when the checkbox ends unchecked.
        /// </summary>
        private void RequirePassword_Unchecked(object sender, RoutedEventArgs e)
        {
            if (RequirePassword.IsChecked == false)
            {
                txtPwd.Clear();
                txtPwd2.Clear();
            }
        }
        #endregion
    }
}
