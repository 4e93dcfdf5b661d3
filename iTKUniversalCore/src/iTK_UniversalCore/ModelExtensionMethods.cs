/*
 * Extension methods that check and parse TimePeriod values whose FromDate and ToDate are date-only
 * strings. IsValid only checks that both strings are non-blank. ValidateAndParse also parses them
 * with iTimeKeepUtils.ParseDateOnlyString2 and throws on a missing or reversed range, and
 * ContainsDate builds on ValidateAndParse.
 */
using System;
using iTimeKeep.Client;
using iTimeKeepContracts.v3;
using Newtonsoft.Json;

namespace iTK_UniversalCore
{
    public static class ModelExtensionMethods
    {
        public static bool IsValid(this TimePeriod value)
        {
            if (string.IsNullOrWhiteSpace(value.FromDate)) return false;
            if (string.IsNullOrWhiteSpace(value.ToDate)) return false;
            return true;
        }


        public static TimePeriodAsDates ValidateAndParse(this TimePeriod value)
        {
            TimePeriodAsDates result = new TimePeriodAsDates();

            if (string.IsNullOrWhiteSpace(value.FromDate))
            {
                throw new Exception("Missing start date.");
            }
            if (string.IsNullOrWhiteSpace(value.ToDate))
            {
                throw new Exception("Missing end date.");
            }

            result.FromDate = iTimeKeepUtils.ParseDateOnlyString2(value.FromDate);
            result.ToDate = iTimeKeepUtils.ParseDateOnlyString2(value.ToDate);
            // Equal start and end dates pass, giving a one-day period.
            if (result.FromDate > result.ToDate)
            {
                throw new Exception("Invalid TimePeriod, the start date cannot be later than the end date.");
            }

            return result;
        }


        public class TimePeriodAsDates
        {
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
        }


        public static bool ContainsDate(this TimePeriod value, string dateOnly)
        {
            // A blank date returns false before the period is validated, so an invalid period
            // throws only when a non-blank date is given.
            if (string.IsNullOrWhiteSpace(dateOnly))
            {
                return false;
            }

            var parsedPeriod = value.ValidateAndParse();

            DateTime dateToCheck = iTimeKeepUtils.ParseDateOnlyString2(dateOnly);

            // Both bounds are inclusive, so a date equal to FromDate or ToDate counts as inside.
            if (dateToCheck >= parsedPeriod.FromDate && dateToCheck <= parsedPeriod.ToDate)
            {
                return true;
            }

            return false;
        }
    }
}
