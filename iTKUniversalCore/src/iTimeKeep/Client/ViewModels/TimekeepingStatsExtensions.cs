/*
 * Converts server statistics contracts into client view-model types and computes the percentage of
 * contemporaneous entries. ToTimeScoreModel copies the period, the average scores, the entry
 * counts and one item per sub-period. ToWorkStatModel expands parallel per-day value lists into
 * one model per day. Both return null for null input. The percentage methods divide
 * contemporaneous entries by created entries, round the result and return 0 when none were
 * created.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels
{
	public static class TimekeepingStatsExtensions
	{
		public static TimeScoreModel ToTimeScoreModel(this TimekeepingStats2 stats, PeriodMode period)
        {
			if (stats == null)
			{
				return null;
			}
			// Date strings are parsed as date-only values, and the sub-period items are
			// materialized with ToList.
			return new TimeScoreModel
			{
                Period = period,
				DateFrom = iTimeKeepUtils.ParseDateOnlyString(stats.Period.FromDate),
				DateTo = iTimeKeepUtils.ParseDateOnlyString(stats.Period.ToDate),
				ScoreInfoAverage = new TimeScoreInfo()
				{
					Granularity = stats.PeriodAverage.Granularity,
					TimeScore = stats.PeriodAverage.Timescore,
					Velocity = stats.PeriodAverage.Velocity
				},
				TimeEntryCount_Contemporaneous = stats.TimeEntryCount_Contemporaneous,
				TimeEntryCount_Created = stats.TimeEntryCount_Created,
				TimeEntryCount_UsedIncomplete = stats.TimeEntryCount_UsedIncomplete,
				TimeEntryCount_UsedTimer = stats.TimeEntryCount_UsedTimer,
				TimeEntryCount_UsedVoice = stats.TimeEntryCount_UsedVoice,
				TimeScoreItems = stats.SubPeriodAverage.Select(x =>
				{
					return new TimeScoreItem
					{
						DateFrom = iTimeKeepUtils.ParseDateOnlyString(x.Period.FromDate),
						DateTo = iTimeKeepUtils.ParseDateOnlyString(x.Period.ToDate),
						ScoreInfo = new TimeScoreInfo
						{
							Granularity = x.Granularity,
							TimeScore = x.Timescore,
							Velocity = x.Velocity,
						},
					};
				}).ToList(),
			};
		}

		public static List<WorkStatModel> ToWorkStatModel(this WorkStats stats, bool allowReleaseUnReleasedValues)
        {
			if(stats != null)
			{
                var items = new List<WorkStatModel>();
				var from = iTimeKeepUtils.ParseDateOnlyString(stats.Period.FromDate);
				// The day count excludes ToDate; a period from day 1 to day 8 gives 7 items,
				// indexes 0 to 6. Every per-day list read with ElementAt must hold at least that
				// many values, or ElementAt throws.
				var count = (iTimeKeepUtils.ParseDateOnlyString(stats.Period.ToDate) - from).TotalDays;
				
				for (var x = 0; x < count; x++)
				{
					items.Add(new WorkStatModel
					{
						Date = from.AddDays(x),
						TimeEntryCount = stats.TimeEntryCount.ElementAt(x),
						WorkHoursBillable = stats.WorkHours_Billable.ElementAt(x),
						WorkHoursError = stats.WorkHours_Error.ElementAt(x),
						WorkHoursGoal = stats.WorkHours_Goal.ElementAt(x),
						WorkHoursIncomplete = stats.WorkHours_Incomplete.ElementAt(x) + stats.WorkHours_Error.ElementAt(x),
						WorkHoursNonBillable = stats.WorkHours_NonBillable.ElementAt(x),
						WorkHoursReleased = stats.WorkHours_Released.Any() ? stats.WorkHours_Released.ElementAt(x) : 0,
						WorkHoursUnreleased = stats.WorkHours_Unreleased.Any() ? stats.WorkHours_Unreleased.ElementAt(x) : 0,
						AllowReleaseUnReleasedValues = allowReleaseUnReleasedValues,
					});
				}

				return items;
			}
			return null;
		}

		public static double CalculatePercentage(this TimeScoreModel stats)
        { 
			if (stats.TimeEntryCount_Created > 0)
			{
                // Math.Round rounds halves to even: 3 of 8 gives 37.5, which becomes 38, and 5 of
                // 8 gives 62.5, which becomes 62.
                return Math.Round(100 * stats.TimeEntryCount_Contemporaneous / Convert.ToDouble(stats.TimeEntryCount_Created));
			}
            return 0;
		}

		public static double CalculatePercentage(this IEnumerable<TimeScoreModel> stats)
		{
            // Totals are summed across all models before dividing, so the result is weighted by
            // entry counts. For example, 4 of 10 and 6 of 10 give 10 of 20, which is 50.
            var total = stats.Sum(x => x.TimeEntryCount_Created);
            if (total > 0)
			{
				return Math.Round(100 * stats.Sum(x => x.TimeEntryCount_Contemporaneous) / Convert.ToDouble(total));
			}
			return 0;
		}
	}
}
