/*
 * Converts between .NET values and the fixed, culture-invariant string forms used with the v3
 * contracts: date-times as "yyyy-MM-ddTHH:mm:ss.fff", dates as "yyyy-MM-dd", and booleans,
 * integers and decimals. It also builds a DateTimeWithTimeZone from a DateTime plus the machine's
 * local offset and zone id. It keeps one lazily created trace id and forwards a few calls to the
 * SDK and web-service Utils classes. Several parsers take throwIfError: when it is false, bad
 * input yields a default or null instead of an exception.
 */
using System;
using System.Globalization;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client
{
    public static class iTimeKeepUtils
    {
        /// <summary>
        /// Stays empty until ServiceCallTraceId is first read.
        /// </summary>
        private static string _serviceCallTraceId = "";

        public static string ServiceCallTraceId
        {
            get
            {
                // A new GUID is made on the first read. The same string is returned on every later
                // read.
                if (string.IsNullOrWhiteSpace(_serviceCallTraceId)) _serviceCallTraceId = GUIDToString(Guid.NewGuid());
                return _serviceCallTraceId;
            }
        }

        public static string GUIDToString(this Guid theGUID)
        {
            // "D" gives the 36-character hyphen-separated form, without braces.
            return theGUID.ToString("D");
        }

        public static DateTimeWithTimeZone CreateDateTimeWithTimeZone(DateTime theDateTime)
        {
            // DT is written exactly as given, with no conversion. TZ describes the machine's zone
            // at the time of the call.
            return new DateTimeWithTimeZone
            {
                DT = FormatUTCDateTime(theDateTime),
                TZ = CreateTimeZoneInfo()
            };
        }

        private static iTimeKeepContracts.v3.TimeZoneInfo CreateTimeZoneInfo()
        {
            return new iTimeKeepContracts.v3.TimeZoneInfo
            {
                Offset = DetermineLocalTimeOffset(),
                TimeZoneId = DetermineLocalTimeZoneId()
            };
        }

        public static string DetermineLocalTimeOffset()
        {
            // BaseUtcOffset is the standard offset with no daylight-saving adjustment, so the
            // result is the same all year.
            var theOffset = System.TimeZoneInfo.Local.BaseUtcOffset;

            // The custom "hh\:mm" format drops a TimeSpan's sign, so the sign is prepended: minus
            // five hours gives "-05:00", and zero gives "+00:00".
            var theOffsetString = (theOffset < TimeSpan.Zero ? "-" : "+") + theOffset.ToString(@"hh\:mm");

            return theOffsetString;
        }

        public static string DetermineLocalTimeZoneId()
        {
            // Only a local StandardName exactly equal to "Eastern Standard Time" yields "3". Every
            // other name gives "0".
            if (System.TimeZoneInfo.Local.StandardName == "Eastern Standard Time")
                return "3";
            return "0";
        }

        public static string FormatUTCDateTime(this DateTime theUTCDateTime)
        {
            // No Kind is applied; the value is written as given, to milliseconds, in the invariant
            // culture, such as "2014-02-24T13:05:09.120".
            return theUTCDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public static DateTime ParseUTCDateTime(this string utcDateTime, bool throwIfError = true)
        {
            DateTime result;

            // The whole pattern must match, including three fraction digits, so
            // "2014-02-24T13:05:09" fails. DateTimeStyles.None leaves Kind as Unspecified.
            var utcAsDateTime = DateTime.TryParseExact(utcDateTime,
                "yyyy-MM-ddTHH:mm:ss.fff",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out result);

            // When throwIfError is false, a failed parse returns DateTime.MinValue, which is what
            // TryParseExact leaves in result.
            if (!utcAsDateTime && throwIfError == true)
                throw new Exception("Invalid UTCDateTime: [" + utcDateTime + "]");

            return result;
        }

        public static DateTime? ParseNullableUTCDateTime(this string utcDateTime, bool throwIfError = true)
        {
            // Null, empty or whitespace input returns null without parsing, even when throwIfError
            // is true.
            if (string.IsNullOrWhiteSpace(utcDateTime)) return null;

            DateTime result;

            var utcAsDateTime = DateTime.TryParseExact(utcDateTime,
                "yyyy-MM-ddTHH:mm:ss.fff",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out result);

            if (utcAsDateTime) return result;

            if (throwIfError == true)
                throw new Exception("Invalid UTCDateTime: ['" + utcDateTime + "']");

            return null;
        }

        /// <summary>
        ///     Parse a DateOnly string (yyyy-MM-dd) into a DateTime
        /// </summary>
        public static DateTime ParseDateOnlyString(this string dateOnly)
        {
            // There is no throwIfError option: ParseExact throws FormatException on malformed text
            // and ArgumentNullException on null.
            return DateTime.ParseExact(dateOnly, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        /// <summary>
        ///     Parse a DateOnly string (yyyy-MM-dd) into a DateTime
        /// </summary>
        public static DateTime ParseDateOnlyString2(string theDateOnly, bool throwIfError = true)
        {
            DateTime result;

            var dateOnlyAsDateTime = DateTime.TryParseExact(theDateOnly,
                "yyyy-MM-dd",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out result);

            // When throwIfError is false, malformed input returns DateTime.MinValue.
            if (!dateOnlyAsDateTime && throwIfError == true)
                throw new Exception($"The date you provided [{theDateOnly}] is not properly formatted. Please format dates as in the following example: 2014-02-24");

            return result;
        }


        public static bool BooleanFromGlobalString(string theValue, bool defaultValue = false)
        {
            if (string.IsNullOrWhiteSpace(theValue)) return defaultValue;

            // The value is trimmed and lower-cased before matching, so " YES " is true. Any other
            // word falls back to defaultValue.
            switch (theValue.Trim().ToLower())
            {
                case "true":
                    return true;
                case "false":
                    return false;
                case "yes":
                    return true;
                case "no":
                    return false;
                case "y":
                    return true;
                case "n":
                    return false;
                default:
                    return defaultValue;
            }
        }

        /// <summary>
        /// A shared invariant format keeps number parsing and writing independent of the device
        /// culture.
        /// </summary>
        public static readonly NumberFormatInfo NumberFormat_Global = CultureInfo.InvariantCulture.NumberFormat;


        public static int IntegerFromGlobalString(string theValue, int defaultValue = 0, bool throwIfError = true)
        {
            if (string.IsNullOrWhiteSpace(theValue)) return defaultValue;

            var result = defaultValue;

            // NumberStyles.Integer allows surrounding spaces and a leading sign, but not
            // separators, decimals or values beyond Int32. So " -12 " gives -12, while "1,000"
            // fails.
            var valueAsInt = int.TryParse(theValue, NumberStyles.Integer, NumberFormat_Global, out result);
            if (valueAsInt == false)
            {
                if (throwIfError) throw new Exception("Cannot convert [" + theValue + "] to an integer.");
                // If not valid, we should just return the default value rather than throwing an exception
                result = defaultValue;
            }

            return result;
        }

        public static string IntegerToGlobalString(this int theValue)
        {
            return theValue.ToString(NumberFormat_Global);
        }

        public static decimal DecimalFromGlobalString(string theValue, decimal defaultValue = 0m)
        {
            if (string.IsNullOrWhiteSpace(theValue)) return defaultValue;
            // Unlike the integer version, there is no fallback: malformed text throws. The default
            // Number style accepts thousands separators, so "1,234.5" gives 1234.5.
            return decimal.Parse(theValue, NumberFormat_Global);
        }

        public static string DecimalToGlobalString(decimal theValue)
        {
            return theValue.ToString(NumberFormat_Global);
        }

        public static string BooleanToGlobalString(this bool theValue)
        {
            // Lower-case literals, which BooleanFromGlobalString reads back, unlike
            // bool.ToString's "True".
            return theValue ? "true" : "false";
        }


        public static string FormatDateOnly(this DateTime theDateOnly)
        {
            return ElvaVik.iTimeKeep.SDK.v3.Utils.FormatDateOnly(theDateOnly);
        }

        public static bool IsError(this GenericError theResult)
        {
            return ElvaVik.iTimeKeep.WebServices.Utils.IsError(theResult);
        }

        public static ServiceResponse<T> SetServiceCallStatus<T>(this ServiceResponse<T> response, GenericError status)
        {
            return ElvaVik.iTimeKeep.WebServices.Utils.SetServiceCallStatus(response, status);
        }

        public static DateTime? IncludeTimeSpanToDate(DateTime? dateTime, TimeSpan? timeSpan)
        {
            // The date comes from dateTime, or from today's local date when it is null. Only the
            // hours, minutes and seconds of timeSpan are used, so 1.02:30:15 gives 02:30:15.
            // timeSpan must have a value, or .Value throws.
            return dateTime.HasValue
                ? new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, timeSpan.Value.Hours,
                    timeSpan.Value.Minutes, timeSpan.Value.Seconds, DateTimeKind.Local)
                : new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, timeSpan.Value.Hours,
                    timeSpan.Value.Minutes, timeSpan.Value.Seconds, DateTimeKind.Local);
        }

        public static TimeEntry ObtainTimeEntryFromServerResponse(TimeEntry serverResponse)
        {
            // A null response, or one without a TimeEntryId, becomes null, so callers only need to
            // check for null.
            if (serverResponse is null) return null;
            if (string.IsNullOrWhiteSpace(serverResponse.TimeEntryId)) return null;
            return serverResponse;
        }
    }
}
