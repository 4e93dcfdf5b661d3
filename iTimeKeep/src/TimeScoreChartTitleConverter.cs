/*
 * Builds a chart heading by prefixing the parameter text to "Monthly Report" for Month or "Weekly
 * Report" for every other mode.
 */
using iTimeKeep.Client;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class TimeScoreChartTitleConverter : IValueConverter
    {
        public TimeScoreChartTitleConverter()
        {

        }

        public object Convert(object value, Type targetType, object parameter,       
                    CultureInfo culture)
        {
            var mode = (PeriodMode)value;

            // Every mode except Month, including Week, keeps the weekly title.
            var timeScoreChartTitle = "Weekly Report";
            if (mode == PeriodMode.Month)
            {
                timeScoreChartTitle = "Monthly Report";
            }            
            
            // For example, parameter "Team" with Month gives "Team Monthly Report".
            return $"{parameter.ToString()} {timeScoreChartTitle}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
                    CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
