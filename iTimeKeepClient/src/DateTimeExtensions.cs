/*
 * Extension helpers that turn dates into display labels ("Today", "Yesterday", "Tomorrow" or
 * formatted text), find week boundaries and weekday positions relative to a chosen first day, fill
 * a list with a run of consecutive days, and check time totals against 24-hour and 60-minute
 * limits. The methods stand alone, except that LastDateOfWeek builds on StartOfWeek. The relative
 * labels read the current clock on each call, so the same date gives a different result once
 * midnight passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Only an exact match with midnight of today or yesterday gets a label, because Equals
        /// compares the full time value; a date that carries a time of day falls through to the
        /// format string.
        /// </summary>
        public static string ToFriendlyString(this DateTime date, string format)
        {
            if (date.Equals(DateTime.Today))
            {
                return "Today";
            }
            if (date.Equals(DateTime.Today.AddDays(-1)))
            {
                return "Yesterday";
            }
            return date.ToString(format);
        }

        public static string ToFriendlyString(this DateTime date)
        {
            return ToFriendlyString(date, "MMMMM d, yyyy");
        }

        public static string GetTimePeriodReportTitle(this DateTime date, PeriodMode type)
        {
            switch (type)
            {
                case PeriodMode.month:
                    return date.ToString("MMMMM yyyy");
                case PeriodMode.week:
                    // The year is taken from the start date only, so a week that runs into January
                    // is labelled with the earlier year.
                    return date.ToString("MMM dd") + "-" + date.AddDays(6).ToString("MMM dd") + ", " + date.ToString("yyyy");
                case PeriodMode.year:
                    return date.ToString("yyyy");
                default:
                    // Any other PeriodMode value yields an empty title.
                    return string.Empty;
            }
        }

        public static DateTime StartOfWeek (this DateTime dt, DayOfWeek startOfWeek)
        {
            // Adding 7 before the modulo keeps the day count non-negative; a Sunday (0) with
            // Monday (1) as start gives (7 - 1) % 7 = 6, stepping back six days to the Monday.
            int diff = (7 + (dt.DayOfWeek - startOfWeek)) % 7;
            // Date drops the time of day, so the result is always midnight.
            return dt.AddDays(-1 * diff).Date;
        }

        public static DateTime LastDateOfWeek (this DateTime dt, DayOfWeek startOfWeek)
        {
            return dt.StartOfWeek(startOfWeek).AddDays(6);
        }

        public static void AddDateRange(this List<DateTime> col, DateTime from, DateTime to)
        {
            if (from > to)
            {
                throw new ArgumentException("End date must be greater than the From date");
            }
            // Existing entries inside the range are removed first, so those days are not listed
            // twice; this comparison includes the time of day.
            col.RemoveAll(x => x >= from && x <= to);
            // Days counts whole days, so a from and to two days apart add three entries, and each
            // keeps from's time of day.
            col.AddRange(Enumerable.Range(0, (to - from).Days + 1).Select(d => from.AddDays(d)));
        }

        public static int DayOfWeek(this DateTime value, DayOfWeek firstDayOfWeek)
        {
            // The sum lies between 1 and 13, so subtracting 7 above 6 gives a 0-based position:
            // Monday with Monday first gives 7, then 0, and Sunday gives 6.
            int diff = 7 + value.DayOfWeek - firstDayOfWeek;

            if (diff > 6)
            {
                diff -= 7;
            }
            return diff;
        }

        public static string ToGroupDateFormat(this DateTime thisDate)
        {
            var myDate = thisDate;
            // Year, month and day are compared separately against the local clock, so time of day
            // is ignored here, unlike in ToFriendlyString.
            var now = DateTime.Now;
            // Today: the same Year and Month, and same Day
            if (myDate.Year == now.Year && myDate.Month == now.Month && myDate.Day == now.Day) return "Today";
            // Yesterday: the same Year and Month, and Day - 1
            var nowMin1 = now.AddDays(-1);
            if (myDate.Year == nowMin1.Year && myDate.Month == nowMin1.Month && myDate.Day == nowMin1.Day) return "Yesterday";
            // Tomorrow: the same Year and Month, and Day + 1
            var nowPlus1 = now.AddDays(1);
            if (myDate.Year == nowPlus1.Year && myDate.Month == nowPlus1.Month && myDate.Day == nowPlus1.Day) return "Tomorrow";
            // The year is shown only when the date falls in a year other than the current one.
            string format = myDate.ToString("dddd, MMM d, yyyy");
            if (myDate.Year == now.Year)
            {
                format = myDate.ToString("dddd, MMM d");
            }
            return format;
        }

        public static DateTime Today
        {
            get {
                return DateTime.Today;
            }
        }


        public static string ToCustomGroupDateFormat(this DateTime thisDate, string format, string formatForDifferentYear = "")
        {
            var myDate = thisDate;
            var now = DateTime.Now;
            // Today: the same Year and Month, and same Day
            if (myDate.Year == now.Year && myDate.Month == now.Month && myDate.Day == now.Day) return "Today";
            // Yesterday: the same Year and Month, and Day - 1
            var nowMin1 = now.AddDays(-1);
            if (myDate.Year == nowMin1.Year && myDate.Month == nowMin1.Month && myDate.Day == nowMin1.Day) return "Yesterday";
            // Tomorrow: the same Year and Month, and Day + 1
            var nowPlus1 = now.AddDays(1);
            if (myDate.Year == nowPlus1.Year && myDate.Month == nowPlus1.Month && myDate.Day == nowPlus1.Day) return "Tomorrow";
            // When no separate format is given, the year is appended to the same-year format.
            string defaultFormat = string.IsNullOrEmpty(formatForDifferentYear) ? format + ", yyyy" : formatForDifferentYear;
            string format2 = myDate.ToString(defaultFormat);
            if (myDate.Year == now.Year)
            {
                format2 = myDate.ToString(format);
            }
            return format2;
        }


        public static bool AllowInsertionAbove24Hours(this TimeSpan timeSpanValue, TimeSpan addTimeSpan)
        {
            // The check is strictly below 24: 20 hours plus 4 hours reaches 24 and returns false.
            return (timeSpanValue.Add(addTimeSpan).TotalHours < 24);
        }

        public static bool AllowInsertionAbove60Minutes(this TimeSpan timeSpanValue)
        {
            // Exactly 60 minutes returns false.
            return (timeSpanValue.TotalMinutes < 60);
        }

    }
}
