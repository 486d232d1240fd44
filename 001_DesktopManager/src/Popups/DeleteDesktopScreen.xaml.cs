/*
 * Hosts the content of the desktop-deletion popup, and can be built in two ways: one constructor
 * takes the main window and keeps it in CurrentWindow, and the other binds a
 * DeleteDesktopScreenViewModel built from MainWindow.Instance. Both constructors check the
 * licensing flag and, in demonstration mode, show the demonstration message and disable input.
 * Typed passwords are pushed into a static Password on the view model type.
 */
using System.Windows;
using System.Windows.Controls;
using LicencingService;
using FxResources.DesktopManager.Display;
using System.Security.Cryptography;
using System.Windows.Controls.Primitives;
using DesktopManager.Bases.BasesCommand;
using DesktopManager;
using BusinessLogic;
using DesktopManager.Popups.ViewModels;
using FrameworkBases.Interfaces;

namespace DesktopManager.Popups
{
    public partial class DeleteDesktopScreen : UserControl
    {
        private MainWindow currentWindow;
        public DeleteDesktopScreen(MainWindow currentWindow)
        {
            this.InitializeComponent();
            // Without authorization only the list box is disabled here, so the rest of the control
            // stays usable.
            if (!LicencingService.LicencingService.IsAuthorizedToConnectedInTheApplication)
            {
                this.listBoxInformations.IsEnabled = false;
                this.Info.Text = FxResources.DesktopManager.Messages.MessageInformationDemonstration;
            }
            this.CurrentWindow = currentWindow;
        }

        public void Refresh()
        {
            this.listBoxInformations.Items.Refresh();
        }       

        public MainWindow CurrentWindow
        {
            get
            {
                return currentWindow;
            }
            set
            {
                currentWindow = value;
            }
        }        

        private void bExit_Click(object sender, RoutedEventArgs e)
        {
            // Closing is skipped when the control is not hosted directly in a Window.
            if(!(this.Parent is Window))
            {
                return;
            }
            (this.Parent as Window).Close();
        }


        private void PasswordDesktop_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Password is static on the view model type, so every instance of this screen shares
            // the last value typed.
            DesktopManager.Popups.ViewModels.DeleteDesktopScreenViewModel.Password = (sender as PasswordBox).Password;
        }	

        public DeleteDesktopScreen()
        {
            this.InitializeComponent();
            this.DataContext = new DesktopManager.Popups.ViewModels.DeleteDesktopScreenViewModel(MainWindow.Instance,this);
            if (!LicencingService.LicencingService.IsAuthorizedToConnectedInTheApplication)
            {
                // Unlike the other constructor, this one disables the whole control and not just
                // the list box.
                this.IsEnabled = false;
                this.Info.Text = FxResources.DesktopManager.Messages.MessageInformationDemonstration;
            }
        }
    }
}
