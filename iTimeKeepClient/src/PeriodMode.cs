/*
 * Names the chart period modes, including alias names that share the same underlying values. It
 * also converts between these modes and their display strings.
 */
using System;

namespace iTimeKeep.Client
{
    //what period do we use?
    public enum PeriodMode
    {
        week,
        month,
        year,
        MonthToDate,
        Week = week,
        Month = month,
        Year = year,
        // The charts name a period by its bars: a week's days, a month's weeks, a year's months.
        Daily = week,
        Weekly = month,
        Monthly = year
    }

    public static class PeriodModeExtensions
    {
        public static string ToStringPeriod(this PeriodMode periodMode)
        {
            switch (periodMode)
            {
                case PeriodMode.week:
                    return "Weekly";
                case PeriodMode.month:
                    return "Monthly";
                case PeriodMode.year:
                    return "Yearly";
                default:
                    // Aliases such as Week or Daily share the week value and so take that case.
                    // MonthToDate has no case, so it throws.
                    throw new ArgumentOutOfRangeException(nameof(periodMode), periodMode, null);
            }
        }

        public static PeriodMode ToPeriodString(this string periodString)
        {
            // Matching is exact and case-sensitive. Any other string, including null or "Weekly",
            // falls through to week.
            switch (periodString)
            {
                case "weekly":
                    return PeriodMode.week;
                case "monthly":
                    return PeriodMode.month;
                case "yearly":
                    return PeriodMode.year;
                default:
                    return PeriodMode.week;
            }

        }

    }
}
