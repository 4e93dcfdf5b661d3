/*
 * Picks one ReportBoxViewModel out of a bound list by the index given as the converter parameter,
 * so several boxes can bind to the same list.
 */
using iTimeKeep.Client;
using iTK_UniversalCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class ReportBoxSelectorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The as cast yields null for any value that is not a List<ReportBoxViewModel>.
            var reportGroup = value as List<ReportBoxViewModel>;
            
            if (reportGroup.IsNullOrEmpty())
            {
                return null;
            }

            if (parameter == null)
            {
                return null;
            }
            
            // A parameter that is not a whole number makes int.Parse throw a FormatException.
            int index = int.Parse(parameter.ToString());

            // An index past the end gives null rather than throwing: with two items, parameter "3"
            // returns null.
            return reportGroup.ElementAtOrDefault(index);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
