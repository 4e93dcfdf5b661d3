/*
 * Turns a bound PeriodMode into a position index for a three-way selector: Week gives 0, Month
 * gives 1, and every other mode falls through to 2.
 */
using iTimeKeep.Client;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class PeriodModeToSegmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((PeriodMode)value)
            {
                case PeriodMode.Week:
                    return 0;
                case PeriodMode.Month:
                    return 1;
                // Any value besides Week and Month, including a future enum member, lands on
                // position 2 rather than failing.
                default:
                    return 2;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
