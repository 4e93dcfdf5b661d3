/*
 * Builds week and month ranges as PeriodInfo pairs. A week starts at the latest occurrence of the
 * chosen first weekday on or before a date, and a month runs from its 1st to its last day. Today
 * and the month bounds go through Clean, which formats and then parses the date with
 * iTimeKeepUtils' date-only helpers.
 */
using System;

namespace iTimeKeep.Client
{
    public class PeriodInfo
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }

    public static class DatePeriodHelper
    {
        /// <summary>
        /// Steps back one day at a time, at most six times, and keeps the input's time of day. For
        /// example, a Wednesday with Monday as the first day goes back two days.
        /// </summary>
        public static DateTime GetFirstDayOfWeek(DateTime forThisDate, DayOfWeek firstDay)
        {
            DateTime firstDayOfTheWeek = forThisDate;
            while (firstDayOfTheWeek.DayOfWeek != firstDay)
                firstDayOfTheWeek = firstDayOfTheWeek.AddDays(-1);

            return firstDayOfTheWeek;
        }

        public static bool IsWeekend(this DateTime aDate)
        {
            return (aDate.DayOfWeek == DayOfWeek.Saturday || aDate.DayOfWeek == DayOfWeek.Sunday);
        }

        public static PeriodInfo GetWeek(DateTime forThisDate, DayOfWeek firstDay)
        {
            PeriodInfo periodInfo = new PeriodInfo
            {
                FromDate = GetFirstDayOfWeek(forThisDate, firstDay),
            };
            // ToDate is the first day of the next week, seven days after FromDate, not the last
            // day of this week.
            periodInfo.ToDate = periodInfo.FromDate.AddDays(7);

            return periodInfo;
        }

        public static PeriodInfo GetCurrentWeek(DayOfWeek firstDay)
        {
            return GetWeek(Today(), firstDay);
        }

        public static PeriodInfo GetCurrentMonth()
        {
            return GetMonth(Today());
        }

        public static PeriodInfo GetMonth(DateTime forThisDate)
        {
            PeriodInfo periodInfo = new PeriodInfo
            {
                FromDate = Clean(new DateTime(forThisDate.Year, forThisDate.Month, 1)),
            };
            // The 1st of the next month minus one day gives 28, 29, 30 or 31, whichever the month
            // needs.
            periodInfo.ToDate = Clean(periodInfo.FromDate.AddMonths(1).AddDays(-1));

            return periodInfo;
        }

        public static DateTime Today() => Clean(DateTime.Now);

        public static DateTime Clean(DateTime thisDate)
        {
            return iTimeKeepUtils.ParseDateOnlyString(iTimeKeepUtils.FormatDateOnly(thisDate));
        }

    }
}
