/*
 * Builds a window whose icon is loaded from an image path formatted with the application base
 * directory and the icon file name; it has no other behavior beyond its markup.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;


namespace DesktopManager.Popups
{
    /// <summary>
    /// Interaction logic for OpenFilePopupScreen.xaml
    /// </summary>
    public partial class OpenFilePopupScreen : Window
    {
       public OpenFilePopupScreen()
        {
            this.InitializeComponent();

            Icon = new BitmapImage(new System.Uri(string.Format(FxResources.DesktopManager.Display.Images.PersonalPathPicture, System.AppDomain.CurrentDomain.BaseDirectory, FxResources.DesktopManager.Display.Images.IconFile), System.UriKind.RelativeOrAbsolute));

            
        }

    }
}
