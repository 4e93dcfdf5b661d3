/*
 * Turns a period mode into a boolean for XAML bindings, so a chart view shows only when the mode
 * matches. The converter parameter names the mode that yields true. Conversion runs one way only.
 */
using System;

using Xamarin.Forms;
using iTimeKeep.Client;

namespace iTimeKeep
{
    public class ChartTypeVisibilityConverter : IValueConverter
    {
        public ChartTypeVisibilityConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws if the bound value is null or not a PeriodMode. An unknown or
            // missing parameter falls through to false.
            var type = (PeriodMode)value;
            switch (parameter as string)
            {
                case "weekly":
                    if (type == PeriodMode.Weekly)
                    {
                        return true;
                    }
                    break;
                case "monthly":
                    if (type == PeriodMode.Monthly)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
