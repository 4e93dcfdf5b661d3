/*
 * One-way binding converter that maps Severity to a string: "Error" and "Warning" for those two
 * values and "Info" for every other value; ConvertBack throws.
 */
using System;
using System.Globalization;
using iTK_UniversalCore;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class SeverityToImageConverter : IValueConverter
    {
        public SeverityToImageConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for null or for a value that is not a Severity.
            switch ((Severity) value)
            {
                case Severity.Error:
                    return "Error";
                case Severity.Warning:
                    return "Warning";
                default:
                    return "Info";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
