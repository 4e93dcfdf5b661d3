/*
 * Reports whether the bound period mode equals the mode given as the converter parameter,
 * returning true only on a match; both arguments must be boxed PeriodMode values, since a string
 * parameter would fail the unboxing cast.
 */
using iTimeKeep.Client;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class CheckBoolValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (PeriodMode)value == (PeriodMode)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
