/*
 * Chooses the selected or unselected button style from application resources, depending on whether
 * the bound PeriodMode matches the mode named by the parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using iTimeKeep.Client;

namespace iTimeKeep
{
    public class ReportButtonFilterStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                var periodToSelect = (PeriodMode)value;
                // The parameter is parsed as an enum member name such as "Month", so it can be
                // given as plain text.
                var buttonMode = (PeriodMode)Enum.Parse(typeof(PeriodMode), parameter.ToString());

                if (periodToSelect == buttonMode)
                {
                    return (Style)Xamarin.Forms.Application.Current.Resources["buttonFilterSelected"];
                }
                else
                {
                    return (Style)Xamarin.Forms.Application.Current.Resources["buttonFilterUnselected"];
                }
            }
            catch
            {
                // Any failure, such as a null parameter, an unknown mode name or a value that is
                // not a PeriodMode, falls back to the unselected style.
                return (Style)Xamarin.Forms.Application.Current.Resources["buttonFilterUnselected"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
