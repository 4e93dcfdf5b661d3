using System;
using System.Collections.Generic;
using System.Globalization;
using iTimeKeep.Client;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    /// <summary>What TimeFormatConverter adds to the time it formats (a unit, such as "hrs").</summary>
    public class TimeFormatConvertParameters
    {
        public TimeFormatConvertParameters(string suffix) => Suffix = suffix;

        public string Suffix { get; }
    }

    /// <summary>
    /// Hours (a number, or a number as text) in the user's time format, decimal or hours:minutes;
    /// text that is no number (already formatted) is kept. A TimeFormatConvertParameters (or text)
    /// parameter is added after it.
    /// </summary>
    public class TimeFormatConverter : ValueConverter<object>
    {
        public TimeFormatConverter() : base((value, parameter) =>
        {
            var text = ToHours(value)?.ToStringFormatHour() ?? value?.ToString() ?? string.Empty;
            var suffix = parameter is TimeFormatConvertParameters p ? p.Suffix : parameter as string;
            return string.IsNullOrEmpty(suffix) ? text : $"{text} {suffix}";
        }) { }

        private static decimal? ToHours(object value) =>
            value is string s ? decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentCulture, out var hours) ? hours : (decimal?)null
            : value is IConvertible number ? number.ToDecimal(CultureInfo.CurrentCulture) : (decimal?)null;
    }

    /// <summary>The work hours of a time entry (or hours given directly) in the user's time format.</summary>
    public class TimeEntryModelFormatTimeConverter : TimeFormatConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            base.Convert(value is TimeEntryModel entry ? entry.WorkHours : value, targetType, parameter, culture);
    }

    /// <summary>How far a running timer's minute hand is round the clock face (0 to 1) after the given milliseconds.</summary>
    public class MsToClockProgressConverter : ValueConverter<long>
    {
        private const long HourInMs = 3600000;

        public MsToClockProgressConverter() : base(ms => (float)(ms % HourInMs) / HourInMs) { }
    }

    /// <summary>
    /// The time of day of a date and time (the date is dropped): as a TimeSpan, or as that time
    /// today for a date-and-time target; back, a time of day becomes that time today.
    /// </summary>
    public class DateTimeToTimeSpanConverter : Xamarin.Forms.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !(value is DateTime date) ? null
            : targetType == typeof(TimeSpan) || targetType == typeof(TimeSpan?) ? (object)date.TimeOfDay : DateTime.Today.Add(date.TimeOfDay);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is TimeSpan time ? DateTime.Today.Add(time) : value;
    }

    /// <summary>The short day name of a date, such as "MON".</summary>
    public class DayConverter : ValueConverter<DateTime>
    {
        public DayConverter() : base(date => date.ToString("ddd", CultureInfo.CurrentCulture).ToUpper()) { }
    }

    /// <summary>Day and short month name of a date, such as "05 MAR".</summary>
    public class DateDayMonthNameShortConverter : ValueConverter<DateTime>
    {
        public DateDayMonthNameShortConverter() : base(date => date.ToString("dd MMM", CultureInfo.CurrentCulture).ToUpper()) { }
    }

    /// <summary>When a timer history entry was registered; for a restore, the time it went back to as well.</summary>
    public class RegisteredTimeToStringConverter : ValueConverter<TimerHistoryItem>
    {
        public RegisteredTimeToStringConverter() : base(item =>
            item == null ? string.Empty
            : item.Status == TimerHistoryStatus.Reverted ? $"{item.RegisteredTime:g}, back to {item.RevertedFromDate:g}"
            : $"{item.RegisteredTime:g}") { }
    }

    /// <summary>What happened to the timer in a timer history entry.</summary>
    public class TimerHistoryStatusToStringConverter : ValueConverter<TimerHistoryStatus>
    {
        private static readonly Dictionary<TimerHistoryStatus, string> Texts = new Dictionary<TimerHistoryStatus, string>
        {
            [TimerHistoryStatus.Started] = "Timer started",
            [TimerHistoryStatus.Paused] = "Timer paused",
            [TimerHistoryStatus.Resumed] = "Timer resumed",
            [TimerHistoryStatus.Nudge] = "Timer nudged",
            [TimerHistoryStatus.Reset] = "Timer reset to zero",
            [TimerHistoryStatus.Ended] = "Timer ended",
            [TimerHistoryStatus.Reverted] = "Timer restored",
            [TimerHistoryStatus.Added] = "Timer added",
        };

        public TimerHistoryStatusToStringConverter() : base(status => Texts.TryGetValue(status, out var text) ? text : status.ToString()) { }
    }
}
