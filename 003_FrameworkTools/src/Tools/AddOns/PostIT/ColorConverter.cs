/*
 * A WPF binding converter whose forward conversion always returns null, whatever the input, and
 * whose reverse conversion throws NotSupportedException, so bindings must not write back through
 * it.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace FrameworkTools.Tools.AddOns.PostIT
{
    public class ColorConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
