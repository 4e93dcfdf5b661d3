/*
 * Turns WorkStatModel day records into statistics: period totals with their percent change, week
 * groups with summaries, a monthly header, and a mapping between letter grades and a numeric
 * scale. Both the week groups and the monthly header get their summary row from
 * ToSummaryWorkStatModel, which adds up every hour field. Week grouping depends on the current
 * culture's calendar.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace iTimeKeep.Client
{
    public static class StatsExtensions
    {
        /// <summary>
        /// Maps letter grades onto a scale from -5 (D-) to 6 (A+) with C+ at 0. Any other text,
        /// including null, also gives 0.
        /// </summary>
        public static decimal ParseNoteToFloat(this string note)
        {
            switch (note)
            {
                case "D-":
                    return -5;
                case "D":
                    return -4;
                case "D+":
                    return -3;
                case "C-":
                    return -2;
                case "C":
                    return -1;
                case "C+":
                    return 0;
                case "B-":
                    return 1;
                case "B":
                    return 2;
                case "B+":
                    return 3;
                case "A-":
                    return 4;
                case "A":
                    return 5;
                case "A+":
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Works in the reverse direction for any value: each grade covers the range above the next
        /// lower grade's number up to its own number. So 2.4 gives B+, exactly 2 gives B, values up
        /// to -5 give D-, and values above 6 give "-".
        /// </summary>
        static string ParseFloatToNote(decimal note)
        {
            switch (note)
            {
                case var x when x <= -5:
                    return "D-";
                case var x when x > -5 && x <= -4:
                    return "D";
                case var x when x > -4 && x <= -3:
                    return "D+";
                case var x when x > -3 && x <= -2:
                    return "C-";
                case var x when x > -2 && x <= -1:
                    return "C";
                case var x when x > -1 && x <= 0:
                    return "C+";
                case var x when x > 0 && x <= 1:
                    return "B-";
                case var x when x > 1 && x <= 2:
                    return "B";
                case var x when x > 2 && x <= 3:
                    return "B+";
                case var x when x > 3 && x <= 4:
                    return "A-";
                case var x when x > 4 && x <= 5:
                    return "A";
                case var x when x > 5 && x <= 6:
                    return "A+";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Splits the records at fromDate: records on or after it make up the current total and
        /// earlier records the previous one, so callers should pass only the two periods being
        /// compared. For example, 30 current hours against 24 previous give a Percentage of 25.
        /// </summary>
        public static (decimal Actual, decimal Previous, decimal Percentage) GetWorkStatSummaryFor(
            this IEnumerable<WorkStatModel> workstats, 
            Func<WorkStatModel, decimal> predicate, 
            DateTime fromDate)
        {
            // A null list gives all zeros instead of throwing.
            if (workstats == null)
            {
                return (0, 0, 0);
            }
            
            var thisValue =
                workstats
                    .Where(x => x.Date >= fromDate)
                    .Sum(predicate);

            var previousValue =
                workstats
                    .Where(x => x.Date < fromDate)
                    .Sum(predicate);

            var difference = thisValue.CalculateDifferencePercentageWith(previousValue);

            return (thisValue, previousValue, difference);
        }

        public static IEnumerable<WorkStatModelGrouped> GroupWorkStatMonthlyItemsByWeek(
            this IEnumerable<WorkStatModel> stats, 
            DayOfWeek startDateOfWeek)
        {
            var currentCulture = CultureInfo.CurrentCulture;

            // Groups records by week number from the current culture's calendar, using the given
            // first weekday and the FirstDay rule. Groups are numbered in week order, so the
            // earliest week in the data is "Week 1" whatever its week of the year. Each group's
            // items run newest first, and the groups are then sorted by Title descending.
            return stats
                .GroupBy(x => currentCulture.DateTimeFormat.Calendar.GetWeekOfYear(x.Date, CalendarWeekRule.FirstDay, startDateOfWeek))
                .OrderBy(x => x.Key)
                .Select((gx, i) => ToGroupedWorkStatModel(i, gx.OrderByDescending(x => x.Date).ToList()))
                .OrderByDescending(x => x.Title);
        }

        public static WorkStatModelGrouped GetMonthlyWorkStatHeader(this IEnumerable<WorkStatModel> stats, DateTime firstDateOfMonth)
        {
            if (stats.IsNullOrEmpty())
            {
                return new WorkStatModelGrouped();
            }

            return new WorkStatModelGrouped
            {
                Title = firstDateOfMonth.ToString("MMMM").ToUpper() ?? "",
                SummaryData = stats.ToSummaryWorkStatModel(firstDateOfMonth)
            };
        }

        static WorkStatModelGrouped ToGroupedWorkStatModel(int week, IEnumerable<WorkStatModel> stats)
        {
            if (stats.IsNullOrEmpty())
            {
                return new WorkStatModelGrouped();
            }

            WorkStatModelGrouped groupedStats = new WorkStatModelGrouped
            {
                Title = $"Week {(week + 1)}",
                SummaryData = stats.ToSummaryWorkStatModel(stats.Last().Date)
            };

            groupedStats.AddRange(stats);
            return groupedStats;
        }

        static WorkStatModel ToSummaryWorkStatModel(this IEnumerable<WorkStatModel> stats, DateTime dateTime)
        {
            // Materialized once so the eight sums and the All check don't enumerate the source
            // again.
            var statsItems = stats as WorkStatModel[] ?? stats.ToArray();

            return new WorkStatModel
            {
                Date = dateTime,
                TimeEntryCount = statsItems.Sum(x => x.TimeEntryCount),
                WorkHoursBillable = statsItems.Sum(x => x.WorkHoursBillable),
                WorkHoursError = statsItems.Sum(x => x.WorkHoursError),
                WorkHoursGoal = statsItems.Sum(x => x.WorkHoursGoal),
                WorkHoursIncomplete = statsItems.Sum(x => x.WorkHoursIncomplete),
                WorkHoursNonBillable = statsItems.Sum(x => x.WorkHoursNonBillable),
                WorkHoursReleased = statsItems.Sum(x => x.WorkHoursReleased),
                WorkHoursUnreleased = statsItems.Sum(x => x.WorkHoursUnreleased),
                AllowReleaseUnReleasedValues = statsItems.All(x => x.AllowReleaseUnReleasedValues),
            };
        }
    }
}
