/*
 * Binding converter that turns a Severity value into the color produced by its GetColor extension;
 * it works one way only, since ConvertBack throws.
 */
using System;
using System.Globalization;
using iTK_UniversalCore;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class SeverityToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            // value must be a boxed Severity; anything else makes the cast throw.
            return ((Severity)value).GetColor();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
     
}
