/*
 * A named palette swatch; each setter raises PropertyChanged with the property's name so that
 * bound views refresh.
 */
#region Using Directives

using DesktopManager;
using System.Windows.Media;

#endregion
namespace ExtractCDA
{
	public class Panelcolor : ViewModelBase
	{
		#region private
		string name;
		SolidColorBrush color;

		#endregion
		
		#region getter setter
		#region Name
		public string Name{ get {return name;} set{name=value;RaisePropertyChanged("Name"); }}
		#endregion
		#region Color
		public SolidColorBrush Color{ get {return color;} set{color=value;RaisePropertyChanged("Color"); }}
        #endregion
        #endregion
    }
}
