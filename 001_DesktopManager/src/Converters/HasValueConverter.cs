/*
 * Converts a bound value to a brush for display: Silver when the value is null or its text is
 * empty, GhostWhite otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DesktopManager.Converters
{
    public class HasValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Brushes.Silver;

            var textVal = value.ToString();
            return string.IsNullOrEmpty(textVal)
               ? Brushes.Silver : Brushes.GhostWhite;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Reverse conversion is not implemented beyond returning null for every input.
            return null;
        }
    }
}
