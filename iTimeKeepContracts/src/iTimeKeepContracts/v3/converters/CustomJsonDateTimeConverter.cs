/*
 * Makes Json.NET write and parse dates with a format chosen at construction.
 */
using Newtonsoft.Json.Converters;

namespace iTimeKeepContracts.v3.converters
{
    public class CustomJsonDateTimeConverter : IsoDateTimeConverter
    {
        public CustomJsonDateTimeConverter(string customDateFormat)
        {
            // Replaces the inherited ISO default format.
            this.DateTimeFormat = customDateFormat;
        }
    }
}
