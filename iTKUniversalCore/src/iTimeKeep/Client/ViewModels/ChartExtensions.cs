/*
 * Builds Microcharts charts from work-statistics and time-score models. Each public extension
 * method returns null for null input. Otherwise it calls a private helper that buckets the records
 * by period mode (daily, weekly or monthly) into small label/value records, maps each record to
 * coloured chart entries with value labels, and then sets up the chart. Colours come from the
 * design service resolved through Factory, the typeface from the Skia service that is passed in,
 * and the hour format from the property service. The helpers return deferred LINQ queries, so the
 * source data is only read when the entries are built.
 */
using iTK_UniversalCore.ViewModels;
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using iTimeKeep.Charts;
using iTimeKeep.Client.ViewModels.Extensions;

namespace iTimeKeep.Client.ViewModels
{
    public static class ChartExtensions
    {
        /// <summary>
        /// Returns null for null or empty input. The chart's dayOfWeek sets the first day for both
        /// the weekly buckets and the daily ordering.
        /// </summary>
        public static StackBarChart GetWorkStatChart(this IEnumerable<WorkStatModel> data, PeriodMode type, DayOfWeek dayOfWeek, ISkiaService skiaService)
        {
            if ( data.IsNullOrEmpty() )
            {
                return null;
            }

            // The query is deferred and is enumerated once for each of the four series below, so
            // the grouping and summing run four times over the same data.
            var result = GroupWorkStatDataByType(data, type, dayOfWeek);

            var chartItems = new List<GroupedEntry>();

            // SKColor.Parse runs on these hex strings for every entry while AddRange enumerates,
            // so a malformed theme colour throws during entry building rather than here.
            var hexPrimaryAccentColor = Factory.Resolve<IDesignService>().PrimaryAccentColor;
            var hexNonBillableColor = Factory.Resolve<IDesignService>().NonBillableColor;
            var hexPrimaryWarningColor = Factory.Resolve<IDesignService>().PrimaryWarningColor;

            // The four series are appended one after another, each with one entry per bucket.
            // Order 1 to 4 fixes the stacking sequence within each bar, and Label ties an entry to
            // its bar.
            chartItems.AddRange(result.Select(x => new GroupedEntry((float)x.Billable)
            {
                Color = SKColor.Parse(hexPrimaryAccentColor),
                TextColor = SKColor.Parse(hexPrimaryAccentColor),
                ValueLabel = x.Billable.ToStringFormatHour(),
                Label = x.Key,
                Order = 1,
                DataGroup = "Billable"
            }));
            chartItems.AddRange(result.Select(x => new GroupedEntry((float)x.NonBillable)
            {
                Color = SKColor.Parse(hexNonBillableColor),
                TextColor = SKColor.Parse(hexNonBillableColor),
                ValueLabel = x.NonBillable.ToStringFormatHour(),
                Label = x.Key,
                Order = 2,
                DataGroup = "Non Billable"
            }));
            // The error series uses a fixed red instead of a design-service colour, so it does not
            // change with the theme.
            chartItems.AddRange(result.Select(x => new GroupedEntry((float)x.Errors)
            {
                Color = SKColor.Parse("#e74c3c"),
                TextColor = SKColor.Parse("#e74c3c"),
                ValueLabel = x.Errors.ToStringFormatHour(),
                Label = x.Key,
                Order = 3,
                DataGroup = "Errors"
            }));
            chartItems.AddRange(result.Select(x => new GroupedEntry((float)x.Incomplete)
            {
                Color = SKColor.Parse(hexPrimaryWarningColor),
                TextColor = SKColor.Parse(hexPrimaryWarningColor),
                ValueLabel = x.Incomplete.ToStringFormatHour(),
                Label = x.Key,
                Order = 4,
                DataGroup = "Incomplete"
            }));

            // This is reached only if grouping yields no buckets, since empty input already
            // returned null above.
            if ( chartItems.IsNullOrEmpty() ) return null;

            // This is read on every call, so a change to the hour format setting applies to the
            // next chart that is built.
            var decimalFormat = Factory.Resolve<IPropertyService>().Get(Keys.TimeFormats.Hours, Keys.TimeFormats.Default) == "DECIMAL";

            // MaxValue is the tallest stacked bar: entries are grouped by Label and their values
            // summed. For example, a "Week 1" with billable 30, non-billable 5, errors 0 and
            // incomplete 2 totals 37; if "Week 2" totals 40, MaxValue is 40. MinValue 0 keeps each
            // stack's base on the axis. Monthly labels are drawn horizontally and daily or weekly
            // labels vertically.
            var chart = new StackBarChart()
            {
                Entries = chartItems,
                MaxValue = chartItems.GroupBy(x => x.Label).Select(x => x.Sum(e => e.Value)).Max(),
                MinValue = 0,
                IsAnimated = false,
                LabelOrientation = type == PeriodMode.Monthly ? Orientation.Horizontal : Orientation.Vertical,
                LabelTextSize = 20,
                Typeface = skiaService.GetCustomTypeface(),
                FormatInDecimal = decimalFormat
            };

            return chart;
        }

        /// <summary>
        /// Builds one bar group per period bucket. Weekly buckets are labelled "Week 1", "Week 2",
        /// and so on by their rank after sorting, not by calendar week. With three distinct weeks,
        /// 10, 11 and 12, the labels are Week 1 to 3. A PeriodMode other than the three handled
        /// here leaves the result null, and the caller then fails when it enumerates it.
        /// </summary>
        private static IEnumerable<WorkStatChartData> GroupWorkStatDataByType(IEnumerable<WorkStatModel> data, PeriodMode type, DayOfWeek dayOfWeek = DayOfWeek.Sunday)
        {
            // Each case assigns a query; nothing here runs until the caller enumerates the result.
            IEnumerable<WorkStatChartData> result = null;

            switch ( type )
            {
                case PeriodMode.Weekly:
                    // Week numbers come from the current culture's calendar with
                    // CalendarWeekRule.FirstDay and the caller's dayOfWeek as the week start.
                    // Buckets are sorted by that number, which restarts at 1 each year, and the
                    // index passed to Select gives the rank used in the label.
                    result = data
                        .Select(x => new { x.Date, x.WorkHoursBillable, x.WorkHoursNonBillable, x.WorkHoursIncomplete, x.WorkHoursError })
                        .GroupBy(x => CultureInfo.CurrentCulture.DateTimeFormat.Calendar.GetWeekOfYear(x.Date,CalendarWeekRule.FirstDay, dayOfWeek))
                        .OrderBy(x => x.Key)
                        .Select((gx, i) => new WorkStatChartData
                        {
                            Key = string.Format("Week {0}", (i + 1)),
                            Billable = gx.Sum(y => y.WorkHoursBillable),
                            NonBillable = gx.Sum(y => y.WorkHoursNonBillable),
                            Errors = gx.Sum(y => y.WorkHoursError),
                            Incomplete = gx.Sum(y => y.WorkHoursIncomplete)
                        });
                    break;
                case PeriodMode.Daily:
                    // Each record becomes its own bar without summing. The sort key shifts
                    // weekdays so that dayOfWeek maps to 0. With Monday (1) as the first day,
                    // Monday gives (1 + 6) % 7 = 0 and a Sunday (0) gives (0 + 6) % 7 = 6, so
                    // Sunday sorts last. The label is the full day name in the current culture.
                    result = data
                        .OrderBy(x => ((int)x.Date.DayOfWeek + (7 - (int)dayOfWeek)) % 7)
                        .Select(x =>
                            new WorkStatChartData
                            {
                                Key = x.Date.ToString("dddd"),
                                Billable = x.WorkHoursBillable,
                                NonBillable = x.WorkHoursNonBillable,
                                Incomplete = x.WorkHoursIncomplete,
                                Errors = x.WorkHoursError
                            });
                    break;
                // The grouping key is the first day of the month, so the year stays part of the
                // key. Because GroupBy yields groups in order of each key's first appearance,
                // sorting by date beforehand makes the month buckets come out in chronological
                // order.
                case PeriodMode.Monthly:
                    result = data
                        .Select(x => new { x.Date, x.WorkHoursBillable, x.WorkHoursNonBillable, x.WorkHoursIncomplete, x.WorkHoursError })
                        .OrderBy(x => x.Date)
                        .GroupBy(x => new DateTime(x.Date.Year, x.Date.Month, 1))
                        .Select(gx => new WorkStatChartData
                        {
                            Key = gx.Key.ToString("MMM"),
                            Billable = gx.Sum(y => y.WorkHoursBillable),
                            NonBillable = gx.Sum(y => y.WorkHoursNonBillable),
                            Errors = gx.Sum(y => y.WorkHoursError),
                            Incomplete = gx.Sum(y => y.WorkHoursIncomplete)
                        });
                    break;
            }

            return result;
        }

        /// <summary>
        /// Returns null when data is null or yields no points. The colour string must parse as a
        /// SkiaSharp hex colour, or SKColor.Parse throws.
        /// </summary>
        public static LineChart GetVelocityChart(this TimeScoreModel data, string hexChartColor, ISkiaService skiaService)
        {
            if ( data == null )
            {
                return null;
            }

            // The grouping query is deferred, so TimeScoreItems is read when the loop below
            // enumerates it.
            var result = GroupVelocityDataByType(data);

            var chartItems = new List<ChartEntry>();

            foreach (var item in result)
            {
                // The entry value is the negated velocity, while the label shows the unnegated
                // value with two decimals. For example, a velocity of 1.5 is plotted at -1.5 and
                // labelled "1.50".
                chartItems.Add(new ChartEntry((float)(decimal.MinusOne * item.Velocity))
                {
                    Color = SKColor.Parse(hexChartColor),
                    TextColor = SKColor.Parse(hexChartColor),
                    ValueLabel = item.Velocity.ToString("F"),
                    Label = item.Key
                });
            }

            // This is reached when TimeScoreItems yields no items.
            if (chartItems.IsNullOrEmpty()) return null;

            // No MinValue or MaxValue is set here, so the value range is left to the chart's own
            // defaults, unlike the other two charts.
            var chart = new LineChart()
            {
                Entries = chartItems,
                LabelOrientation = Orientation.Vertical,
                ValueLabelOrientation = Orientation.Vertical,
                Typeface = skiaService.GetCustomTypeface(),
                LabelTextSize = 25
            };

            return chart;
        }

        /// <summary>
        /// Buckets time-score items by data.Period into velocity points. Weekly and monthly buckets
        /// keep only the first item's velocity in each bucket and do not aggregate. Week labels
        /// carry the actual week number, unlike the rank labels in the work-stat chart: items in
        /// weeks 10 and 12 give "Week 10" and "Week 12". Any other period leaves the result null.
        /// </summary>
        private static IEnumerable<VelocityChartData> GroupVelocityDataByType(TimeScoreModel data)
        {
            IEnumerable<VelocityChartData> result = null;

            switch (data.Period)
            {
                case PeriodMode.Weekly:
                    // The week key uses the current culture's first day of week with
                    // CalendarWeekRule.FirstFourDayWeek, not a caller-supplied day. The groups are
                    // not sorted, so they follow the order in which each week first appears in
                    // TimeScoreItems.
                    result = data.TimeScoreItems
                        .Select(x => new { x.DateFrom, x.ScoreInfo.Velocity })
                        .GroupBy(x => CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(x.DateFrom, CalendarWeekRule.FirstFourDayWeek, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek))
                        .Select((gx) => new VelocityChartData
                        {
                            Key = string.Format("Week {0}", gx.Key),
                            Velocity = gx.Select(y => y.Velocity).FirstOrDefault(),
                        });
                    break;
                case PeriodMode.Daily:
                    // There is one point per item, in source order, labelled with the day name.
                    result = data.TimeScoreItems
                        .Select(x =>
                            new VelocityChartData
                            {
                                Key = x.DateFrom.ToString("dddd"),
                                Velocity = x.ScoreInfo.Velocity
                            });
                    break;
                case PeriodMode.Monthly:
                    // This matches the monthly work-stat grouping: sorting before GroupBy puts the
                    // months in date order, and the first velocity in each month is the earliest
                    // by DateFrom.
                    result = data.TimeScoreItems
                        .Select(x => new { x.DateFrom, x.ScoreInfo.Velocity})
                        .OrderBy(x => x.DateFrom)
                        .GroupBy(x => new DateTime(x.DateFrom.Year, x.DateFrom.Month, 1))
                        .Select((gx) => new VelocityChartData
                        {
                            Key = gx.Key.ToString("MMM"),
                            Velocity = gx.Select(y => y.Velocity).FirstOrDefault(),
                        });
                    break;
            }

            return result;
        }

        /// <summary>
        /// Time scores are strings. Each one is parsed to a float for plotting, and the original
        /// text is kept as the label.
        /// </summary>
        public static LineChart GetTimeScoreChart(this TimeScoreModel data, string hexChartColor, ISkiaService skiaService)
        {
            if ( data == null )
            {
                return null;
            }

            var result = GroupTimeScoreDataByType(data);

            var chartItems = new List<ChartEntry>();


            foreach (var item in result)
            {
                // ParseNoteToFloat is called twice per item, once for the plotted value and once
                // for the label test. An item that parses to 0 gets an empty value label, so its
                // point is drawn with no text.
                chartItems.Add(new ChartEntry((float)item.TimeScore.ParseNoteToFloat())
                {
                    Color = SKColor.Parse(hexChartColor),
                    TextColor = SKColor.Parse(hexChartColor),
                    ValueLabel = ((item.TimeScore.ParseNoteToFloat() == 0) ? "" : item.TimeScore),
                    Label = item.Key
                });
            }

            if ( chartItems.IsNullOrEmpty() ) return null;

            // MaxValue is the highest parsed score and MinValue is one below the lowest, so the
            // lowest point sits above the chart's bottom edge. Scores of 2, 3.5 and 4 give a range
            // of 1 to 4.
            var chart = new LineChart()
            {
                Entries = chartItems,
                LineMode = LineMode.Straight,
                MaxValue = chartItems.Max(x=>x.Value),
                MinValue = chartItems.Min(x=>x.Value) - 1f,
                IsAnimated = true,
                LabelOrientation = Orientation.Vertical,
                ValueLabelOrientation = Orientation.Vertical,
                Typeface = skiaService.GetCustomTypeface(),
                LabelTextSize = 25
            };

            return chart;
        }

        /// <summary>
        /// Has the same bucketing as the velocity helper but carries the score string. For weekly
        /// and monthly periods, the first string in each bucket stands for the whole bucket. Any
        /// other period leaves the result null.
        /// </summary>
        private static IEnumerable<TimeScoreChartData> GroupTimeScoreDataByType(TimeScoreModel data)
        {
            IEnumerable<TimeScoreChartData> result = null;

            switch (data.Period)
            {
                case PeriodMode.Weekly:
                    // The week key and label are built as in the velocity helper, so the labels
                    // show real week numbers and the groups stay in first-appearance order.
                    result = data.TimeScoreItems
                        .Select(x => new { x.DateFrom, x.ScoreInfo.TimeScore })
                        .GroupBy(x => CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(x.DateFrom, CalendarWeekRule.FirstFourDayWeek, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek))
                        .Select((gx) => new TimeScoreChartData
                        {
                            Key = string.Format("Week {0}", gx.Key),
                            TimeScore = gx.Select(y => y.TimeScore).FirstOrDefault(),
                        });
                    break;
                case PeriodMode.Daily:
                    // Each item yields one point labelled with its day name, and its raw score
                    // string is kept for parsing and labelling.
                    result = data.TimeScoreItems
                        .Select(x =>
                            new TimeScoreChartData
                            {
                                Key = x.DateFrom.ToString("dddd"),
                                TimeScore = x.ScoreInfo.TimeScore
                            });
                    break;
                case PeriodMode.Monthly:
                    // Sorting by DateFrom before grouping makes the first score kept for each
                    // month the earliest one, and it also puts the month buckets in date order.
                    result = data.TimeScoreItems
                        .Select(x => new { x.DateFrom, x.ScoreInfo.TimeScore})
                        .OrderBy(x => x.DateFrom)
                        .GroupBy(x => new DateTime(x.DateFrom.Year, x.DateFrom.Month, 1))
                        .Select((gx) => new TimeScoreChartData
                        {
                            Key = gx.Key.ToString("MMM"),
                            TimeScore = gx.Select(y => y.TimeScore).FirstOrDefault(),
                        });
                    break;
            }

            return result;
        }
    }
}
