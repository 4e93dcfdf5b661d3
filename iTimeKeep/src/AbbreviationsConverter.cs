/*
 * Expands abbreviations typed into a bound text. Each call compares the new text with the text
 * kept from the last expansion, looks up each changed word in the abbreviations service, and
 * splices in its expansion. ConvertBack runs the same expansion, so both directions of a two-way
 * binding expand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class AbbreviationsConverter : IValueConverter
    {
        /// <summary>
        /// Holds the text after the most recent expansion; a call that expands nothing leaves it
        /// unchanged.
        /// </summary>
        string oldText = string.Empty;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string currentText = value as string;
            if (currentText == null)
                return null;

            return CheckAbbreviations(currentText);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        private string CheckAbbreviations(string currentText)
        {
            string result = currentText;
            // Only trailing whitespace is cut, so word positions found in this copy also index the
            // untrimmed result.
            string currentFormattedText = currentText.TrimEnd();

            List<Tuple<string, int>> differences = oldText.GetDifferenceInWordsComparingWith(currentFormattedText);
            if (differences.Any())
            {
                // From the last word back, so each position still indexes the text before it.
                foreach (var difference in differences.OrderByDescending(d => d.Item2))
                {
                    string expandedAbbreviation = string.Empty;
                    Factory.Resolve<IAbbreviationsService>().ExpandingAbbreviations.TryGetValue(difference.Item1.ToLower(), out expandedAbbreviation);
                    if (!string.IsNullOrEmpty(expandedAbbreviation))
                    {
                        // Example: if the service maps "u" and the text is "see u" with "u" at
                        // position 4, one character is removed there and the expansion is inserted
                        // at 4.
                        result = result.Remove(difference.Item2, difference.Item1.Length).Insert(difference.Item2, expandedAbbreviation);
                        oldText = result;
                    }
                }
            }
            
            return result;
        }
    }
}
