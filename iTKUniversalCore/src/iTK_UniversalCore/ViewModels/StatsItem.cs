/*
 * Turns WorkStatModel records into display items for a calendar statistics view.
 * ToStatsItemGrouped is the entry point: it returns one group for the month summary followed by
 * one group per week, and each week group holds a weekly summary plus its day items. A day item is
 * either a CalendarStatsItem, with a header and six rows whose content WorkStatsOrder chooses, or
 * a MissingTimeStatsTime, with goal, missing and unsubmitted rows. Summaries are copied into
 * StatsItemHeader or StatsItemWeeklyHeader so their type sets them apart from day items, and
 * StatsItemRow carries each row's label, formatted value, percentage, style and visibility.
 */
using iTimeKeep.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Extensions;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// One calendar cell: a Header row with the date and total, Row1 to Row6 for details, and
    /// Style, Visible and Clickable for the cell itself.
    /// </summary>
    public class StatsItem
    {
        public DateTime Date { get; set; }

        public StatsItemRow Header { get; set; }
        public StatsItemRow Row1 { get; set; }
        public StatsItemRow Row2 { get; set; }
        public StatsItemRow Row3 { get; set; }
        public StatsItemRow Row4 { get; set; }
        public StatsItemRow Row5 { get; set; }
        public StatsItemRow Row6 { get; set; }

        /// <summary>
        /// PrepareCalendarItem sets WorkHoursTotal here, or WorkHoursIncomplete for weekend dates.
        /// </summary>
        public FieldType Style { get; set; }

        public VisibilityStyles Visible { get; set; }

        public bool Clickable { get; set; }
    }

    /// <summary>
    /// Adds no members: the type alone marks an item as the month summary, built by
    /// ToStatsItemHeader.
    /// </summary>
    public class StatsItemHeader : StatsItem
    {
    }

    /// <summary>
    /// Derives from StatsItemHeader, so a type check for StatsItemHeader also matches weekly
    /// summaries.
    /// </summary>
    public class StatsItemWeeklyHeader : StatsItemHeader
    {

    }

    public static class StatsItemExtensions
    {

        /// <summary>
        /// Maps true to Visible. False maps to Hidden by default, or to Collapsed when
        /// collapseIfFalse is set.
        /// </summary>
        public static VisibilityStyles VisibilityFromBool(bool expression, bool collapseIfFalse = false)
        {

            if (expression)
                return VisibilityStyles.Visible;
            return (collapseIfFalse) ? VisibilityStyles.Collapsed : VisibilityStyles.Hidden;
        }

        #region Private Helpers

        /// <summary>
        /// The month group sits at index 0, so the result holds one more group than there are
        /// weeks. Summaries are always built with clickable set to false, and day items use
        /// ToStatsItem's own default of true.
        /// </summary>
        public static IEnumerable<StatsItemGrouped> ToStatsItemGrouped(this IEnumerable<WorkStatModel> data,
           DateTime startDate, bool isMissingTime, bool legacyData, bool allowReleasedUnreleasedData,
           WorkStatsOrder workStatsOrder, bool clickable = true)
        {
            var result = new List<StatsItemGrouped>()
      {
        GetMonthHeaderStatItemGrouped(data, startDate, isMissingTime, legacyData, allowReleasedUnreleasedData, workStatsOrder)
      };

            result.AddRange(GetWeeksHeaderStatItemGrouped(data, isMissingTime, legacyData, allowReleasedUnreleasedData, workStatsOrder));

            return result;
        }

        /// <summary>
        /// The month group gets only a Summary and no day items, and its Title replaces the
        /// summary's date label.
        /// </summary>
        private static StatsItemGrouped GetMonthHeaderStatItemGrouped(IEnumerable<WorkStatModel> data,
           DateTime startDate, bool isMissingTime, bool legacyData, bool allowReleasedUnreleasedData,
           WorkStatsOrder workStatsOrder)
        {
            var result = new StatsItemGrouped()
            {
                IsMissingTime = isMissingTime,
            };

            var workStatModelGrouped = data.GetMonthlyWorkStatHeader(startDate);
            result.Summary = ToStatsItem(workStatModelGrouped.SummaryData, workStatModelGrouped.Title,
               isMissingTime, legacyData, allowReleasedUnreleasedData, workStatsOrder, false).ToStatsItemHeader();

            return result;
        }

        private static IEnumerable<StatsItemGrouped> GetWeeksHeaderStatItemGrouped(IEnumerable<WorkStatModel> data,
           bool isMissingTime, bool legacyData, bool allowReleasedUnreleasedData, WorkStatsOrder workStatsOrder)
        {
            var result = new List<StatsItemGrouped>();
            // IPropertyService is resolved on every call to get the day-of-week format used to
            // split the data into weeks.
            foreach (var weeklyStat in data.GroupWorkStatMonthlyItemsByWeek(Factory.Resolve<IPropertyService>().DayOfWeekFormat()))
            {
                var statsItemGrouped = new StatsItemGrouped()
                {
                    IsMissingTime = isMissingTime,
                    Summary = ToStatsItem(weeklyStat.SummaryData, weeklyStat.Title, isMissingTime, legacyData,
                       allowReleasedUnreleasedData, workStatsOrder, false).ToStatsWeeklyHeader()
                };
                // In missing-time mode, days whose MissingTime is exactly zero are dropped, so a
                // week with no missing time still yields a group holding only its summary.
                if (isMissingTime)
                {
                    statsItemGrouped.AddRange(weeklyStat.Items.Where(x => x.MissingTime != 0m).Select(x =>
                       ToStatsItem(x, string.Empty, isMissingTime, legacyData, allowReleasedUnreleasedData, workStatsOrder)));
                }
                else
                {
                    statsItemGrouped.AddRange(weeklyStat.Items.Select(x =>
                             ToStatsItem(x, string.Empty, isMissingTime, legacyData, allowReleasedUnreleasedData, workStatsOrder)));
                }
                result.Add(statsItemGrouped);
            }

            return result;
        }

        /// <summary>
        /// A null model yields a bare StatsItem whose Header and rows are null, and it returns
        /// before the title step that would dereference Header. Both builders always set Header, so
        /// a non-empty title can safely replace its label. Day items pass an empty title and keep
        /// their date label.
        /// </summary>
        private static StatsItem ToStatsItem(this WorkStatModel stats, string title, bool isMissingTime,
           bool legacyData, bool allowReleasedUnreleasedData, WorkStatsOrder workStatsOrder, bool clickable = true)
        {
            if (stats == null) return new StatsItem();

            StatsItem result;
            if (!isMissingTime)
            {
                result = ToStatsItem(stats, stats.Date, legacyData, allowReleasedUnreleasedData, workStatsOrder, clickable);
            }
            else
            {
                result = ToMissingTimeItem(stats, stats.Date, clickable);
            }

            if (!string.IsNullOrEmpty(title))
                result.Header.Label = title;

            return result;
        }

        /// <summary>
        /// Each of the six rows is filled from the field type WorkStatsOrder puts in that slot. If
        /// WorkStatsOrder puts, say, Billable in Row3Field and leaves Row1Field null, Row1 becomes
        /// a hidden empty row and Row3 shows billable hours.
        /// </summary>
        private static CalendarStatsItem ToStatsItem(this WorkStatModel stats, DateTime workDate, bool legacyData,
           bool allowReleasedUnreleasedData, WorkStatsOrder workStatOrder, bool clickable = true)
        {
            var result = PrepareCalendarItem(workDate, clickable);

            result.Header = ToHeader(stats, workDate);

            result.Row1 = ToDetermineRow(workStatOrder.Row1FieldType, stats, legacyData, allowReleasedUnreleasedData);
            result.Row2 = ToDetermineRow(workStatOrder.Row2FieldType, stats, legacyData, allowReleasedUnreleasedData);
            result.Row3 = ToDetermineRow(workStatOrder.Row3FieldType, stats, legacyData, allowReleasedUnreleasedData);
            result.Row4 = ToDetermineRow(workStatOrder.Row4FieldType, stats, legacyData, allowReleasedUnreleasedData);
            result.Row5 = ToDetermineRow(workStatOrder.Row5FieldType, stats, legacyData, allowReleasedUnreleasedData);
            result.Row6 = ToDetermineRow(workStatOrder.Row6FieldType, stats, legacyData, allowReleasedUnreleasedData);

            return result;
        }

        /// <summary>
        /// The Released/Unreleased guard runs before the switch, so those builders only run when
        /// allowed, and their VisibilityFromBool call then always yields Visible. Any field type
        /// outside the six cases, WorkHoursTotal for example, throws ArgumentOutOfRangeException.
        /// </summary>
        private static StatsItemRow ToDetermineRow(this FieldType? fieldType, WorkStatModel stats, bool legacyData, bool allowReleaseUnreleasedData)
        {
            // Early exit for no field, no content
            if (!fieldType.HasValue)
                return StatsItemRow.Empty();

            // Early exit for rows that should be hidden
            if ((fieldType == FieldType.WorkHoursReleased || fieldType == FieldType.WorkHoursUnReleased)
                && !allowReleaseUnreleasedData)
                return StatsItemRow.Empty();

            // Continue with row generation
            switch (fieldType)
            {
                case FieldType.Billable:
                    return ToBillable(stats, legacyData);
                case FieldType.WorkHoursIncomplete:
                    return ToWorkHoursIncomplete(stats);
                case FieldType.WorkHoursError:
                    return ToWorkHoursError(stats);
                case FieldType.WorkHoursReleased:
                    return ToWorkHoursReleased(stats, allowReleaseUnreleasedData);
                case FieldType.WorkHoursNonBillable:
                    return ToWorkHoursNonBillable(stats, legacyData);
                case FieldType.WorkHoursUnReleased:
                    return ToWorkHoursUnReleased(stats, allowReleaseUnreleasedData);
                default:
                    throw new ArgumentOutOfRangeException(nameof(fieldType), fieldType, null);
            }
        }

        /// <summary>
        /// A weekend date reuses the WorkHoursIncomplete style, so a weekend cell's style differs
        /// from a weekday's, which keeps WorkHoursTotal.
        /// </summary>
        private static CalendarStatsItem PrepareCalendarItem(DateTime workDate, bool clickable)
        {
            var result = new CalendarStatsItem
            {
                Date = workDate,
                Visible = VisibilityStyles.Visible,
                Style = FieldType.WorkHoursTotal,
                Clickable = clickable
            };

            if (workDate.IsWeekend())
            {
                result.Style = FieldType.WorkHoursIncomplete;
            }
            return result;
        }

        /// <summary>
        /// Like the other row builders, this one takes its percentage against WorkHoursTotal and
        /// upper-cases its label.
        /// </summary>
        private static StatsItemRow ToWorkHoursUnReleased(WorkStatModel stats, bool allowReleasedUnreleasedData)
        {
            return new StatsItemRow
            {
                Visible = VisibilityFromBool(allowReleasedUnreleasedData),
                Label = "Unreleased".ToUpper(),
                Value = stats.WorkHoursUnreleased.ToStringFormatHour(),
                Style = FieldType.WorkHoursUnReleased,
                Percentage = stats.WorkHoursUnreleased.PercentageForTotal(stats.WorkHoursTotal)
            };
        }

        private static StatsItemRow ToWorkHoursReleased(WorkStatModel stats, bool allowReleasedUnreleasedData)
        {
            return new StatsItemRow
            {
                Visible = VisibilityFromBool(allowReleasedUnreleasedData),
                Label = "Released".ToUpper(),
                Value = stats.WorkHoursReleased.ToStringFormatHour(),
                Style = FieldType.WorkHoursReleased,
                Percentage = stats.WorkHoursReleased.PercentageForTotal(stats.WorkHoursTotal)
            };
        }

        private static StatsItemRow ToWorkHoursError(WorkStatModel stats)
        {
            return new StatsItemRow
            {
                Visible = VisibilityStyles.Visible,
                Label = "Error(s)".ToUpper(),
                Value = stats.WorkHoursError.ToStringFormatHour(),
                Style = FieldType.WorkHoursError,
                Percentage = stats.WorkHoursError.PercentageForTotal(stats.WorkHoursTotal)
            };
        }

        /// <summary>
        /// The WorkHoursIncomplete field is shown under the label "DRAFT".
        /// </summary>
        private static StatsItemRow ToWorkHoursIncomplete(WorkStatModel stats)
        {
            return new StatsItemRow
            {
                Visible = VisibilityStyles.Visible,
                Label = "Draft".ToUpper(),
                Value = stats.WorkHoursIncomplete.ToStringFormatHour(),
                Style = FieldType.WorkHoursIncomplete,
                Percentage = stats.WorkHoursIncomplete.PercentageForTotal(stats.WorkHoursTotal)
            };
        }

        /// <summary>
        /// Legacy data hides this row, as Hidden rather than Collapsed, because collapseIfFalse is
        /// left false.
        /// </summary>
        private static StatsItemRow ToWorkHoursNonBillable(WorkStatModel stats, bool legacyData)
        {
            return new StatsItemRow
            {
                Visible = VisibilityFromBool(!legacyData),
                Label = "Non Billable".ToUpper(),
                Value = stats.WorkHoursNonBillable.ToStringFormatHour(),
                Style = FieldType.WorkHoursNonBillable,
                Percentage = stats.WorkHoursNonBillable.PercentageForTotal(stats.WorkHoursTotal)
            };
        }

        private static StatsItemRow ToBillable(WorkStatModel stats, bool legacyData)
        {
            var result = new StatsItemRow { Visible = VisibilityStyles.Visible };

            // Legacy data labels the same WorkHoursBillable figure "SUBMITTED" instead of
            // "BILLABLE".
            var label = (legacyData) ? "Submitted" : "Billable";
            result.Label = label.ToUpper();

            result.Value = stats.WorkHoursBillable.ToStringFormatHour();
            result.Percentage = stats.WorkHoursBillable.PercentageForTotal(stats.WorkHoursTotal);
            result.Style = FieldType.Billable;
            return result;
        }

        /// <summary>
        /// The header is hidden when the total is zero, so a day with no hours shows neither date
        /// nor total. The missing-time header in ToMissingTimeItem is always visible.
        /// </summary>
        private static StatsItemRow ToHeader(this WorkStatModel stats, DateTime workDate)
        {
            return new StatsItemRow
            {
                Visible = VisibilityFromBool(stats.WorkHoursTotal != 0),
                Label = workDate.ToGroupDateFormat(),
                Value = stats.WorkHoursTotal.ToStringFormatHour(),
                Style = FieldType.WorkHoursTotal
            };
        }

        /// <summary>
        /// A copy of each property. The StatsItemRow objects are shared by reference with the
        /// source item, not cloned.
        /// </summary>
        private static StatsItemHeader ToStatsItemHeader(this StatsItem statsItem)
        {
            return new StatsItemHeader
            {
                Clickable = statsItem.Clickable,
                Date = statsItem.Date,
                Header = statsItem.Header,
                Row1 = statsItem.Row1,
                Row2 = statsItem.Row2,
                Row3 = statsItem.Row3,
                Row4 = statsItem.Row4,
                Row5 = statsItem.Row5,
                Row6 = statsItem.Row6,
                Style = statsItem.Style,
                Visible = statsItem.Visible
            };
        }

        /// <summary>
        /// Same copy as ToStatsItemHeader, but it produces the weekly summary type.
        /// </summary>
        private static StatsItemWeeklyHeader ToStatsWeeklyHeader(this StatsItem statsItem)
        {
            return new StatsItemWeeklyHeader
            {
                Clickable = statsItem.Clickable,
                Date = statsItem.Date,
                Header = statsItem.Header,
                Row1 = statsItem.Row1,
                Row2 = statsItem.Row2,
                Row3 = statsItem.Row3,
                Row4 = statsItem.Row4,
                Row5 = statsItem.Row5,
                Row6 = statsItem.Row6,
                Style = statsItem.Style,
                Visible = statsItem.Visible
            };
        }

        /// <summary>
        /// Goal and missing hours use the fixed-point "F" format rather than ToStringFormatHour.
        /// The missing percentage is measured against the goal and the unsubmitted percentage
        /// against the total. These labels are not upper-cased, Row4 to Row6 stay null, and the
        /// header stays visible even at zero hours.
        /// </summary>
        private static MissingTimeStatsTime ToMissingTimeItem(this WorkStatModel stats, DateTime workDate, bool clickable = true)
        {
            return new MissingTimeStatsTime
            {
                Date = workDate,
                Header = new StatsItemRow
                {
                    Visible = VisibilityStyles.Visible,
                    Label = workDate.ToGroupDateFormat(),
                    Value = stats.WorkHoursTotal.ToStringFormatHour(),
                    Style = FieldType.WorkHoursTotal
                },
                Row1 = new StatsItemRow
                {
                    Visible = VisibilityStyles.Visible,
                    Label = "Goal",
                    Value = stats.WorkHoursGoal.ToString("F"),
                    Style = FieldType.WorkHoursGoal
                },
                Row2 = new StatsItemRow
                {
                    Visible = VisibilityStyles.Visible,
                    Label = $"Missing {stats.MissingTime.PercentageForTotal(stats.WorkHoursGoal)}",
                    Value = stats.MissingTime.ToString("F"),
                    Style = FieldType.WorkHoursMissing
                },
                Row3 = new StatsItemRow
                {
                    Visible = VisibilityStyles.Visible,
                    Label = $"Unsubmitted {stats.WorkHoursUnsubmitted.PercentageForTotal(stats.WorkHoursTotal)}",
                    Value = stats.WorkHoursUnsubmitted.ToStringFormatHour(),
                    Style = FieldType.WorkHoursUnSubmitted
                },
                Visible = VisibilityStyles.Visible,
                Style = FieldType.WorkHoursTotal,
                Clickable = clickable
            };
        }

        #endregion
  }

  /// <summary>
  /// One labelled line in a cell. Style and Visible are set by whichever builder created the row.
  /// </summary>
  public class StatsItemRow
  {
        public string Label { get; set; }
        public string Value { get; set; }
        public string Percentage { get; set; }

        public FieldType Style { get; set; }

        public VisibilityStyles Visible { get; set; }

        /// <summary>
        /// A placeholder used for unset or disallowed rows. Label, Value and Percentage stay null,
        /// and Style keeps its default enum value.
        /// </summary>
        public static StatsItemRow Empty()
        {
            return new StatsItemRow()
            {
                Visible = VisibilityStyles.Hidden
            };
        }
  }
}
