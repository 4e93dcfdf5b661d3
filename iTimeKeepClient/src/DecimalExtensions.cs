/*
 * Decimal helpers that format hours and percentages, compare values, and round hour values to
 * steps of 0.25, 0.1 or 0.01. All three rounding methods share one routine that replaces only the
 * fractional part.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client
{
    public static class DecimalExtensions
    {
        public static string ToHours(this decimal val)
        {
            return val.ToString("F") + " hrs";
        }

        public static string ToPercentage(this decimal val)
        {
            // Rounds halves away from zero: 12.5 gives "(+13%)" and -2.5 gives "(-3%)". Zero and
            // negative results get no plus sign.
            var valPercentage = (val > 0) ? (int)(val + 0.5m) : (int)(val - 0.5m);

            if(valPercentage <= 0)
            {
                return "(" + valPercentage.ToString() + "%)";
            }

            return "(+" + valPercentage.ToString() + "%)";
        }

        /// <summary>
        /// Percent change from previousVal: 15 against 12 gives 25. A previous value of 0 gives 0
        /// instead of dividing by zero.
        /// </summary>
        public static decimal CalculateDifferencePercentageWith(this decimal val, decimal previousVal)
        {
            if (previousVal == 0)
            {
                return 0;
            }

            return ((val - previousVal)/previousVal) * 100;
        }

        public static decimal CalculateAverage(this IEnumerable<decimal> values)
        {
            var collectionOfValues = values as decimal[] ?? values.ToArray();

            return collectionOfValues.Any() ? collectionOfValues.Sum() / collectionOfValues.Count() : 0;
        }

        public static string PercentageForTotal(this decimal value, decimal total)
        {
            if(total == 0)
            {
                return "(0%)";
            }

            // Math.Round on decimals rounds halves to even, so 12.5 shows as "(12%)" and 37.5 as
            // "(38%)".
            return $"({Math.Round(100*value/total, 0)}%)";
        }

        public static int InverseValue(this int value) => value == 0 ? 1 : 0;

        /// <summary>
        /// The cast truncates toward zero, so -2.75 gives -0.75.
        /// </summary>
        public static decimal DecimalPart(this decimal value) => value - (int)value;

        public static decimal RoundToQuarter(this decimal value, bool? roundUp = default(bool?)) => value.RoundToDecimalWithRoundingCriteria(roundUp, 0.25M);

        public static decimal RoundToTenth(this decimal value, bool? roundUp = default(bool?)) => value.RoundToDecimalWithRoundingCriteria(roundUp, 0.1M);

        public static decimal RoundToUnit(this decimal value, bool? roundUp = default(bool?)) => value.RoundToDecimalWithRoundingCriteria(roundUp, 0.01M);

        public static TimeSpan ToTimeSpan(this decimal value) => new TimeSpan(value.HoursFromDecimal(), value.MinutesFromDecimal(), 0);

        public static int HoursFromDecimal(this decimal value) => ((int)value);

        /// <summary>
        /// 1.75 gives 45 minutes. 1.999 gives 60, and the TimeSpan in ToTimeSpan carries that into
        /// the next hour (2:00).
        /// </summary>
        public static int MinutesFromDecimal(this decimal value) => (int)Math.Round((value - value.HoursFromDecimal()) * 60);

        /// <summary>
        /// With 0.25 steps, 7.6 has a fraction of 0.6, which is 2.4 steps. Null rounds this to 2
        /// (7.5), true takes the ceiling of 3 (7.75), and false takes the floor of 2 (7.5).
        /// </summary>
        private static decimal RoundToDecimalWithRoundingCriteria(this decimal value, bool? roundUp, decimal roundingCriteria)
        {
            var decimalPart = value.DecimalPart();
            var newDecimalPart = CalculateRoundCount(decimalPart, roundingCriteria, roundUp) * roundingCriteria;
            return value - decimalPart + newDecimalPart;
        }

        private static decimal CalculateRoundCount(decimal decimalPart, decimal roundingCriteria, bool? roundUp)
        {
            // With null, halves round to even: a fraction of 0.125 at 0.25 steps is 0.5 steps and
            // becomes 0.
            return roundUp == null ? Math.Round(decimalPart / roundingCriteria) : roundUp.Value ? Math.Ceiling(decimalPart / roundingCriteria) : Math.Floor(decimalPart / roundingCriteria);
        }
    }
}
