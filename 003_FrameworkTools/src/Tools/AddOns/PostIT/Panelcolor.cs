/*
 * Pairs a display name with a SolidColorBrush for a bindable list of colors; each setter raises
 * PropertyChanged through ViewModelBase, so bound views refresh when either value changes.
 */
using DesktopManager;
using System.Windows.Media;

namespace FrameworkTools.Tools.AddOns.PostIT
{
    public class Panelcolor : ViewModelBase //ajout pour le Notifypropertychange
    {
        string name;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        SolidColorBrush color;

        public SolidColorBrush Color
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
                RaisePropertyChanged("Color");
            }
        }
    }        
}
