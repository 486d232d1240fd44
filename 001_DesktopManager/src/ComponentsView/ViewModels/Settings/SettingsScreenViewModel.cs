/*
 * Backs the settings screen. It offers each public static color of System.Drawing.Color as a named
 * brush, exposes a command for the basic sounds, and pushes the main and selected colors to the
 * main window. The constructor stores the window and fills PanelColors by reflection. On its first
 * read only, ColorMain may pick a random named color when the main window's view model asks for
 * random colors. The setters of ColorMain and SelectedColor raise change notifications and call
 * RefreshColor on the window, so CurrentWindow must be set before ColorMain, IsRandomColor or the
 * sound command are used.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using DesktopManager.Commands;
using DesktopManager.Popups.ViewModels;

#endregion

namespace DesktopManager.ComponentsView.ViewModels.Settings
{
    public class SettingsScreenViewModel : ViewModelBase
    {
        #region Fields

        private ObservableCollection<Panelcolor> _panelColors;
        private ICommand _cmdSoundBaseClick;
        private Color _colorMain;
        private Color _selectedColor;
        private MainWindow _currentWindow;
        /// <summary>
        /// The Random instance lives for the whole view model, and colorIndex keeps the last random
        /// pick.
        /// </summary>
        private Random random = new Random();
        private int colorIndex = 0;

        #endregion

        #region Constructor

        public SettingsScreenViewModel(MainWindow currentWindow)
        {
            CurrentWindow = currentWindow;
            PanelColors = new ObservableCollection<Panelcolor>();


            // Arms the one-time random choice made in the ColorMain getter.
            IsInitColorMain = true;
            Type colorType = typeof(System.Drawing.Color);
            PropertyInfo[] propInfoList = colorType.GetProperties(BindingFlags.Static | BindingFlags.Public);

            foreach (PropertyInfo propInfo in propInfoList)
            {
                // FromName on the property name yields that color's ARGB values. They are copied
                // one by one because the WPF Color and System.Drawing.Color are different types.
                System.Drawing.Color result = System.Drawing.Color.FromName(propInfo.Name);
                Color sColor = new Color();
                sColor.R = result.R;
                sColor.A = result.A;
                sColor.G = result.G;
                sColor.B = result.B;
                PanelColors.Add(new Panelcolor()
                                                {
                                                    Name = propInfo.Name,
                                                    Color =new SolidColorBrush(sColor)
                                        });

            }

        }

        #endregion

        #region Properties

        public MainWindow CurrentWindow
        {
            get { return _currentWindow; }
            set
            {
                _currentWindow = value;
            }
        }

        bool _isInitColorMain = false;
        public bool IsInitColorMain
        {
            get { return _isInitColorMain; }
            set { _isInitColorMain = value; }
        }

        public ObservableCollection<Panelcolor> PanelColors
        {
            get { return _panelColors; }
            set
            {
                _panelColors = value;
                RaisePropertyChanged("PanelColors");
            }
        }

        public ICommand CmdSoundBaseClick
        {
            get
            {
                // The command is created on the first read and reused afterwards, using the window
                // held at that moment.
                return _cmdSoundBaseClick ?? (_cmdSoundBaseClick = new CommandSoundClick(CurrentWindow, AppType.BasicSounds));
            }
        }
        public bool IsRandomColor
        {
            get
            {
                // The flag is read from the main window's view model on every access, so
                // DataContext must be a MainWindowViewModel.
                return (CurrentWindow.DataContext as MainWindowViewModel).GetIsRandomColor();

            }
        }

        public Color ColorMain
        {
            get
            {
                // Only the first read after construction can randomize. Later reads return the
                // stored value even if the random option changes.
                if (IsInitColorMain )
                {
                    if(IsRandomColor)
                    {
                        Type colorType = typeof(System.Drawing.Color);
                        PropertyInfo[] propInfoList = colorType.GetProperties(BindingFlags.Static | BindingFlags.Public);
                        // Next(n) returns 0 to n-1, so the walk always reaches a property. With 10
                        // properties and colorIndex 3, the loop stops on the fourth one.
                        colorIndex = random.Next(propInfoList.Count());
                        int index = 0;
                        foreach (PropertyInfo propInfo in propInfoList)
                        {
                            if (index == colorIndex)
                            {
                                System.Drawing.Color result = System.Drawing.Color.FromName(propInfo.Name);
                                Color sColor = new Color();
                                sColor.R = result.R;
                                sColor.A = result.A;
                                sColor.G = result.G;
                                sColor.B = result.B;
                                _colorMain = sColor;
                                break;
                            }
                            index ++;

                        }
                    }
                    // The flag is cleared even when random colors are off, in which case
                    // _colorMain keeps the default Color until it is set.
                    IsInitColorMain = false;
                }
                return _colorMain;
            }
            set
            {
                // Unlike SelectedColor, this setter calls RefreshColor without a null check, so
                // CurrentWindow must be set.
                _colorMain = value;
                RaisePropertyChanged("ColorMain");
                CurrentWindow.RefreshColor(_colorMain);

            }
        }

        public Color SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                _selectedColor = value;
                RaisePropertyChanged("SelectedColor");
                Color selectColor = value;
                var scheme = (this as SettingsScreenViewModel);
                // Both branches call RefreshColor with the new color when a window is set; with no
                // window, only the notification is raised.
                if (scheme == null)
                {
                    if (null != CurrentWindow) CurrentWindow.RefreshColor(selectColor);
                }
                else
                {
                    if (null != CurrentWindow) CurrentWindow.RefreshColor(selectColor);
                }
            }
        }
        #endregion
    }
}
