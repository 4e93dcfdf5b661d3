/*
 * One-way converter from a bool to a color: true gives black, false gives
 * Colors.PrimaryAccentColor; a non-bool or null value makes the cast throw.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class BoolToCodeColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value) ? Color.Black : Colors.PrimaryAccentColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
