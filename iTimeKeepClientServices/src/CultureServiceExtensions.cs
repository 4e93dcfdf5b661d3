/*
 * Extension methods that read or overwrite a culture's first day of week, plus a mapping from a
 * first day to its matching last day.
 */
using System;
using System.Globalization;

namespace iTimeKeep.Client.Services
{
    public static class CultureServiceExtensions
    {
        public static void ChangeFirstDayOfWeekFormat(this CultureInfo cultureInfo, string dayFormat)
        {
            // Matching is exact and case-sensitive: only "MONDAY" and "SUNDAY" change the culture,
            // and any other string, "Monday" included, leaves it untouched. Setting FirstDayOfWeek
            // throws InvalidOperationException on a read-only culture.
            switch (dayFormat)
            {
                case "MONDAY":
                    cultureInfo.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Monday;
                    break;
                case "SUNDAY":
                    cultureInfo.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Sunday;
                    break;
            }
        }

        public static void ChangeFirstDayOfWeekFormat(this CultureInfo cultureInfo, DayOfWeek dayFormat)
        {
            cultureInfo.DateTimeFormat.FirstDayOfWeek = dayFormat;
        }


        public static DayOfWeek GetFirstDayOfWeekFormat(this CultureInfo cultureInfo)
        {
            return cultureInfo.DateTimeFormat.FirstDayOfWeek;
        }

        public static DayOfWeek GetLastDayOfWeek(this DayOfWeek firstDayOfWeek)
        {
            // Only Monday maps to Sunday; every other first day, Sunday included, yields Saturday.
            if (firstDayOfWeek == DayOfWeek.Monday)
                return DayOfWeek.Sunday;
            else
                return DayOfWeek.Saturday;
        }

    }

}
