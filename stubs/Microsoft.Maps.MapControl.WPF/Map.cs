// Stand-in for the map control of a maps library that no registry serves: a plain control in
// the map's place, showing no map.
using System.Windows.Controls;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Map : Control
    {
    }
}
