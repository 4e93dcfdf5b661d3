/*
 * Converts decimal hours to a TimeSpan: the integer part gives the hours, and the fraction times
 * 60, rounded, gives the minutes, so 1.75 becomes 1:45.
 */
using System;

namespace iTimeKeep.Charts {

    public static class Utils {

        public static TimeSpan ToTimeSpan(this decimal value) {
            return new TimeSpan(HoursFromDecimal(value), MinutesFromDecimal(value), 0);
        }

        public static int HoursFromDecimal(this decimal value) {
            return (int)value;
        }

        public static int MinutesFromDecimal(this decimal value) {
            return (int)Math.Round((value - HoursFromDecimal(value)) * 60);
        }
    }
}
