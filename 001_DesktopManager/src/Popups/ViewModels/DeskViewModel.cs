/*
 * Bindable row for one desktop, holding its id, name, entered password and the command run for it;
 * every setter raises a property-change notification so the bound view updates.
 */
#region

using System.Windows.Input;
using FrameworkTools;

#endregion

namespace DesktopManager.Popups.ViewModels
{
    public class DeskViewModel : ViewModelBase
    {
        #region private class

        private string _currentid;
        private string _currentdeskname;
        private string _currentpassword;
        /// <summary>
        /// In the delete popup this holds a DeleteDesktopScreenCommand created for the same desktop
        /// id.
        /// </summary>
        private ICommand _desktopcommand;

        #endregion

        public DeskViewModel()
        {
        }

        #region Properties

        public string Id
        {
            get
            {
                return _currentid;
            }
            set
            {
                _currentid = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string DeskName
        {
            get
            {
                return _currentdeskname;
            }
            set
            {
                _currentdeskname = value;
                RaisePropertyChanged(() => DeskName);
            }
        }

        /// <summary>
        /// InitializedBusinessLayer sets this to null, and SetInitializedData later sets it to the
        /// entered text, which remains in plain form.
        /// </summary>
        public string DeskPassword
        {
            get
            {
                return _currentpassword;
            }
            set
            {
                _currentpassword = value;
                RaisePropertyChanged(() => DeskPassword);
            }
        }

        public ICommand DeskCommand
        {
            get
            {
                return _desktopcommand;
            }
            set
            {
                _desktopcommand = value;
                RaisePropertyChanged(() => DeskCommand);
            }
        }

        #endregion
    }
}
