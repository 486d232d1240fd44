/*
 * Holds an application's name, URL string, file and display Border as a bindable view model. Each
 * setter stores the value and raises PropertyChanged with the property's name, without comparing
 * against the old value, so every assignment notifies bindings.
 */
using System.Windows.Controls;
using System.IO;

namespace DesktopManager.Popups.ViewModels
{
    public class AppMap:ViewModelBase
    {
        private string name;
        private string url;
        private FileInfo file;
        private Border button;

        public AppMap()
        {

        }

        public string AppName
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.RaisePropertyChanged("AppName");
            }
        }

        public string AppUrl
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
                this.RaisePropertyChanged("AppUrl");
            }
        }

        public FileInfo FileInfo
        {
            get
            {
                return this.file;
            }
            set
            {
                this.file = value;
                this.RaisePropertyChanged("FileInfo");
            }
        }

        /// <summary>
        /// Keeps the Border element itself, so the entry refers to a live visual and not just data.
        /// </summary>
        public Border AppButton
        {
            get
            {
                return this.button;
            }
            set
            {
                this.button = value;
                this.RaisePropertyChanged("AppButton");
            }
        }
    }


}
