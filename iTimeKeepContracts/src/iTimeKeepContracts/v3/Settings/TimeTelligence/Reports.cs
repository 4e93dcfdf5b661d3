/*
 * Setting key names for reports. Timekeeper holds one full dotted key per report, from the daily
 * goal reminder to the yearly summary, while ReportSettings holds the bare names Enabled and
 * AppBoyId with no prefix.
 */
namespace iTimeKeepContracts.v3.Settings.TimeTelligence
{
    public class Reports
    {
        public class Timekeeper
        {
            public const string DailyGoalReminder = "TimeTelligence.Timekeeper.DailyGoalReminder";
            public const string DailySummary = "TimeTelligence.Timekeeper.DailySummary";
            public const string WeeklySummary = "TimeTelligence.Timekeeper.WeeklySummary";
            public const string MonthlySummary = "TimeTelligence.Timekeeper.MonthlySummary";
            public const string YearlySummary = "TimeTelligence.Timekeeper.YearlySummary";
        }

        public class ReportSettings
        {
            public const string Enabled = "Enabled";
            public const string AppBoyId = "AppBoyId";
        }
    }
}
