/*
 * Formats milliseconds as hours:minutes:seconds with hours not capped at 24, so 90061000 gives
 * "25:01:01".
 */
using System;
using static System.Math;

namespace iTimeKeep.Client
{
    public static class LongExtensions
    {
        public static string ToTimerFormatFromMilliseconds(this long milliseconds)
        {
            var time = TimeSpan.FromMilliseconds(milliseconds);
            var hours = time.Days * 24 + time.Hours;

            return string.Format("{0}:{1:00}:{2:00}", hours, time.Minutes, time.Seconds);
        }
    }
}
