// Stand-in for the weather control of a weather library that no registry serves: a plain
// control in its place, showing no weather.
using System.Windows.Controls;

namespace WeatherLibrary
{
    public class WeatherWindow : Control
    {
    }
}
