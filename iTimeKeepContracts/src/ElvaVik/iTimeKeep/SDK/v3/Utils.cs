using System;
using iTimeKeepContracts.v3;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace ElvaVik.iTimeKeep.SDK.v3
{
    public class Utils : WebServices.Utils
    {
		public static DateTimeWithTimeZone CreateDateTimeWithTimeZone(DateTime theDateTime)
		{
			// DT holds the instant without any zone suffix; the zone travels separately in TZ.
			return new DateTimeWithTimeZone
			{
				//carefully build the string components...
				DT = FormatUTCDateTime(theDateTime),
				TZ = CreateTimeZoneInfo()
			};
		}

		/// <summary>
		/// The caller must pass a value that is already in UTC, because the Kind is ignored and no
		/// conversion is done.
		/// </summary>
		public static string FormatUTCDateTime(DateTime theUTCDateTime)
		{
			return theUTCDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture); //ensure no timezone
		}

		public static DateTime ParseUTCDateTime(string utcDateTime, bool throwIfError = true)
		{
			DateTime theDateTime;
			// TryParseExact returns true on success. The .FFF part lets the milliseconds be
			// shorter or left off, so "2020-01-02T03:04:05" also parses.
			var anyError = DateTime.TryParseExact(utcDateTime, "yyyy-MM-ddTHH:mm:ss.FFF", CultureInfo.InvariantCulture, DateTimeStyles.None, out theDateTime);
			// When throwIfError is false, a string that fails to parse comes back as
			// DateTime.MinValue.
			if (!anyError && throwIfError)
			{
				throw new Exception("Invalid UTC DateTime: [" + utcDateTime + "]");
			}
			return theDateTime;
		}

		static iTimeKeepContracts.v3.TimeZoneInfo CreateTimeZoneInfo()
		{
			return new iTimeKeepContracts.v3.TimeZoneInfo
			{
				//carefully build the string components...
				Offset = DetermineLocalTimeOffset(),
				TimeZoneId = DetermineLocalTimeZoneId()
			};
		}

		static public string DetermineLocalTimeOffset()
		{
			// BaseUtcOffset leaves out daylight saving, so the value stays the same all year.
			var offsetTimeSpan = System.TimeZoneInfo.Local.BaseUtcOffset; //proper offset... not this stupid .NET Offset including DST!
			// The hh format drops the sign, so it is added here. An offset of -5h gives "-05:00"
			// and an offset of 0 gives "+00:00".
			return (offsetTimeSpan < TimeSpan.Zero
				? "-" //get the negative sign
				: "+")//Utc.Offset is in 08:00:00 format which means we need to hack some stuff together...
				+ offsetTimeSpan.ToString(@"hh\:mm");
		}

		static public string DetermineLocalTimeZoneId()
		{
			var localTimeZoneId = "0"; //default to UTC
			// Only a local zone whose standard name is "Eastern Standard Time" maps to id "3";
			// every other zone is sent as "0".
			if (System.TimeZoneInfo.Local.StandardName == "Eastern Standard Time")
			{
				localTimeZoneId = "3"; //for test purposes Eastern local time IS always UTC-5 (Standard time)
			}
			return localTimeZoneId;
		}



		public static string FormatDateOnly(DateTime theDateOnly)
		{
			return theDateOnly.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); //ensure no timezone), not time
		}

        public static string GUIDToString(Guid theGUID)
        {
            return theGUID.ToString("D");
        }        
    }
}
