using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// Calendar, missing time, daily goal, reports, time score and alerts as the start runs them on
    /// the text screen against the server stand-in; the figures checked against the entries the
    /// server stores for Alex (goal 6 hours a weekday in the seed).
    /// </summary>
    public class ReportsJobsTests : AppJobTests
    {
        static DateTime Today => DateTime.Today;
        static DateTime FirstOfMonth => new DateTime(Today.Year, Today.Month, 1);

        string Drive(params string[] commands) => Run(NewDevice(), commands);

        /// <summary>The screen printed after the last `command`, or after the wait that follows it.</summary>
        static string After(string screen, string command)
        {
            var from = screen.LastIndexOf("> " + command + Environment.NewLine, StringComparison.Ordinal);
            var to = screen.IndexOf(Environment.NewLine + "> ", from + 2, StringComparison.Ordinal);
            if (to >= 0 && screen.Substring(to).StartsWith(Environment.NewLine + "> wait"))
                (from, to) = (to, screen.IndexOf(Environment.NewLine + "> ", to + 2, StringComparison.Ordinal));
            return to < 0 ? screen.Substring(from) : screen.Substring(from, to - from);
        }

        static int Items(string screen) => screen.Split('\n').Count(l => l.Contains("] item: "));

        static string Hours(decimal hours)
        {
            var time = TimeSpan.FromHours((double)hours);
            return time.TotalHours >= 24 ? $"{(int)time.TotalHours}:{time.Minutes:00}" : time.ToString(@"hh\:mm");
        }

        static string Percent(decimal value, decimal total) => total == 0 ? "(0%)" : $"({Math.Round(100 * value / total, 0)}%)";

        static bool Weekday(DateTime day) => day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday;

        static IEnumerable<DateTime> Days(DateTime from, DateTime to)
        {
            for (var day = from; day <= to; day = day.AddDays(1))
                yield return day;
        }

        List<TimeEntry> Entries => _server.State.Subscriptions.First(s => s.SubscriptionId == 501).TimeEntries
            .Where(t => t.OwnerUserId == 1001 && t.Metadata.Status != "Template").ToList();

        decimal Stored(DateTime from, DateTime to, params string[] states) => Entries
            .Where(t => string.CompareOrdinal(t.WorkDate, from.ToString("yyyy-MM-dd")) >= 0 && string.CompareOrdinal(t.WorkDate, to.ToString("yyyy-MM-dd")) <= 0)
            .Where(t => states.Length == 0 || states.Contains(t.Metadata.Status)).Sum(t => t.WorkHours);

        [Fact]
        public void CalendarAndMissingTimeCountTheStoredHoursAgainstTheDailyGoal()
        {
            var screen = Drive(SignIn.Concat(new[] { "menu", "tap Calendar", "wait 1", "tap Missing Time", "wait 1" }).ToArray());

            // All time: every day from the 1st to today, under the month's total.
            var calendar = After(screen, "tap Calendar");
            var total = Stored(FirstOfMonth, Today);
            Assert.Contains("[MonthlyStatsSimpleNonBillablePage]", calendar);
            Assert.Contains($"# {Today:MMMM} | {Hours(total)} | MONTH TO DATE".ToUpper(), calendar.ToUpper());
            Assert.Equal(Today.Day, Items(calendar));

            // Missing time: the weekdays short of the goal, and the month's goal, missing and draft hours.
            var missing = After(screen, "tap Missing Time");
            var days = Days(FirstOfMonth, Today).ToList();
            var goal = 6m * days.Count(Weekday);
            var drafts = Stored(FirstOfMonth, Today, "Draft");
            Assert.Contains($"{Hours(goal)} | Goal | {Hours(Math.Max(0, goal - total))} | Missing {Percent(Math.Max(0, goal - total), goal)}", missing);
            Assert.Contains($"{Hours(drafts)} | Unsubmitted {Percent(drafts, total)}", missing);
            Assert.Equal(days.Count(d => Weekday(d) && Stored(d, d) < 6), Items(missing));
        }

        [Fact]
        public void DailyGoalFromTheMenuIsStoredAndCountedInMissingTime()
        {
            // The goal keypad: [2] is 0, [10] is 8 (hours tens, then units).
            var screen = Drive(SignIn.Concat(new[] { "menu", "tap Daily Goal", "wait 1", "tap 2", "tap 10", "tap Done", "wait 1",
                "menu", "tap Missing Time", "wait 1" }).ToArray());

            Assert.Contains("== Daily Goal [SelectValuePage] ==" + Environment.NewLine + "06:00", After(screen, "tap Daily Goal"));
            Assert.Equal("8", _server.State.Subscriptions.First(s => s.SubscriptionId == 501).Property(1001, "iTK.Goals.DailyWorkHours"));
            var goal = 8m * Days(FirstOfMonth, Today).Count(Weekday);
            Assert.Contains($"{Hours(goal)} | Goal", After(screen, "tap Missing Time"));
        }

        [Fact]
        public void ReportsShowTheStoredFiguresOfTheMonthThePreviousMonthAndTheYear()
        {
            var title = Entries.Single(t => t.WorkDescription == "Title search"); // today's, submitted on the non-billable matter
            (title.MatterId, title.Metadata.Status) = ("9000-001", "Saved");
            var screen = Drive(SignIn.Concat(new[] { "menu", "tap Dashboard", "wait 1", "tap ButtonPeriodBackward", "wait 1",
                "tap MISSING TIME", "wait 1", "back", "tap Year", "wait 1" }).ToArray());

            // This month: submitted and released hours, their daily average, drafts, and the goal up to today not yet booked.
            var month = After(screen, "tap Dashboard");
            var worked = Stored(FirstOfMonth, Today, "Saved", "Final");
            var workedDays = Days(FirstOfMonth, Today).Count(d => Stored(d, d, "Saved", "Final") > 0);
            var drafts = Stored(FirstOfMonth, Today, "Draft");
            var missing = Math.Max(0, 6m * Days(FirstOfMonth, Today).Count(Weekday) - worked - drafts);
            Assert.Contains(FirstOfMonth.ToString("MMMM yyyy"), month);
            Assert.Contains($"WORK HOURS | {Hours(worked)} hrs", month);
            Assert.Contains($"DAILY LOAD (AVERAGE){Environment.NewLine}{Hours(workedDays == 0 ? 0 : worked / workedDays)} hrs", month);
            Assert.Contains($"MISSING TIME | {Hours(missing)} hrs", month);
            Assert.Contains($"INCOMPLETE | {Hours(drafts)} hrs", month);
            Assert.Contains($"NON-BILLABLE{Environment.NewLine}{Hours(title.WorkHours)} hrs", month);

            // Back one month: its first to last day, and forward offered again.
            var previous = After(screen, "tap ButtonPeriodBackward");
            var from = FirstOfMonth.AddMonths(-1);
            Assert.Contains(from.ToString("MMMM yyyy"), previous);
            Assert.Contains($"WORK HOURS | {Hours(Stored(from, FirstOfMonth.AddDays(-1), "Saved", "Final"))} hrs", previous);
            Assert.DoesNotContain("ButtonPeriodForward (disabled)", previous);
            // Its missing time opens that month's calendar, to its last day.
            var previousDays = Days(from, FirstOfMonth.AddDays(-1)).ToList();
            var previousCalendar = After(screen, "tap MISSING TIME");
            Assert.Contains("[CalendarFilteredPage]", previousCalendar);
            Assert.Contains($"{Hours(6m * previousDays.Count(Weekday))} | Goal", previousCalendar);
            Assert.Equal(previousDays.Count(d => Weekday(d) && Stored(d, d) < 6), Items(previousCalendar));

            // The year: January to December, a bar a month on the chart; no attention boxes.
            var year = After(screen, "tap Year");
            var january = new DateTime(Today.Year, 1, 1);
            var yearWorked = Stored(january, january.AddYears(1).AddDays(-1), "Saved", "Final");
            Assert.Contains($"WORK HOURS | {Hours(yearWorked)} hrs", year);
            Assert.DoesNotContain("ATTENTION REQUIRED", year);
            var chart = ((ReportsViewModel)Factory.Resolve<IViewManager>().TopViewModel()).WorkStatChart;
            Assert.Equal(12, chart.Entries.Select(e => e.Label).Distinct().Count());
            Assert.Equal((float)yearWorked, chart.Entries.Cast<Charts.GroupedEntry>().Where(e => e.Order <= 2).Sum(e => e.Value), 3);
        }

        [Fact]
        public void LastMonthsWorkHoursListItsMiddleDaysAfterItsLastAndFirstWeeksWereOpened()
        {
            // Last month's entries on its 1st and its 15th; its last and first weeks are opened, then the month.
            var month = DatePeriodHelper.GetMonth(FirstOfMonth.AddDays(-1));
            Entries.Single(t => t.WorkDescription == "Strategy call with client").WorkDate = month.FromDate.ToString("yyyy-MM-dd");
            Entries.Single(t => t.WorkDescription == "Reviewed supply agreement").WorkDate = month.FromDate.AddDays(14).ToString("yyyy-MM-dd");
            var weekStart = _server.State.Subscriptions.First(s => s.SubscriptionId == 501).Property(1001, "ITK.Internationalization.CalendarStartDay") == "MONDAY" ? DayOfWeek.Monday : DayOfWeek.Sunday;
            IEnumerable<string> Back(DateTime from, DateTime to) => Enumerable.Repeat("tap ButtonPeriodBackward",
                (DatePeriodHelper.GetFirstDayOfWeek(from, weekStart) - DatePeriodHelper.GetFirstDayOfWeek(to, weekStart)).Days / 7);
            var screen = Drive(SignIn.Concat(new[] { "menu", "tap Dashboard", "wait 1", "tap Week", "wait 1" }).Concat(Back(Today, month.ToDate))
                .Concat(new[] { "tap 6", "wait 1", "back" }).Concat(Back(month.ToDate, month.FromDate))
                .Concat(new[] { "tap 6", "wait 1", "back", "tap Month", "wait 1", "tap ButtonPeriodBackward", "wait 1", "tap 6", "wait 1" }).ToArray());

            // The month's two ends were loaded with the weeks; the days between are fetched now, and no entry comes twice.
            var list = After(screen, "tap 6");
            Assert.Contains(month.FromDate.ToString("MMMM yyyy"), list);
            Assert.Contains("Reviewed supply agreement", list);
            Assert.Single(list.Split('\n'), l => l.Contains("Strategy call with client"));
        }

        [Fact]
        public void AMonthsLastDayCountsWhenItsStatsAreFetchedBeyondWhatIsKept()
        {
            // An entry on the last day of the month three back. The report goes back two months; a second Dashboard from the
            // menu keeps only the stats around this month, so going back once more fetches the days up to that last day.
            var month = DatePeriodHelper.GetMonth(FirstOfMonth.AddMonths(-3));
            var board = Entries.Single(t => t.WorkDescription == "Board meeting preparation"); // released
            board.WorkDate = month.ToDate.ToString("yyyy-MM-dd");
            var screen = Drive(SignIn.Concat(new[] { "menu", "tap Dashboard", "wait 1", "tap ButtonPeriodBackward", "wait 1", "tap ButtonPeriodBackward", "wait 1",
                "menu", "tap Dashboard", "wait 1", "back", "tap ButtonPeriodBackward", "wait 1" }).ToArray());

            var report = After(screen, "tap ButtonPeriodBackward");
            Assert.Contains(month.FromDate.ToString("MMMM yyyy"), report);
            Assert.Contains($"WORK HOURS | {Hours(board.WorkHours)} hrs", report);
        }

        [Fact]
        public void TimeScoreOfTheMonthOpensFromTheReportWithAPointAWeek()
        {
            var screen = Drive(SignIn.Concat(new[] { "menu", "tap Dashboard", "wait 1", "tap TIMESCORE", "wait 1" }).ToArray());

            Assert.Contains("[TimeScoreReportsPage]", After(screen, "tap TIMESCORE"));
            var charts = ((TimeScoreReportsViewModel)Factory.Resolve<IViewManager>().TopViewModel()).TimeScoreCharts;
            // The server scores the month from its 1st in steps of seven days.
            var weeks = (DateTime.DaysInMonth(Today.Year, Today.Month) + 6) / 7;
            Assert.Equal(weeks, charts.TimeScoreChart.Entries.Count());
            Assert.Equal(weeks, charts.VelocityChart.Entries.Count());
            var month = Entries.Where(t => t.WorkDate.StartsWith(Today.ToString("yyyy-MM"))).ToList();
            var contemporaneous = month.Count(t => DateTime.Parse(t.Metadata.CreatedOn, CultureInfo.InvariantCulture).ToLocalTime().Date <= DateTime.Parse(t.WorkDate, CultureInfo.InvariantCulture).AddDays(1));
            var percentage = month.Count == 0 ? 0 : Math.Round(100.0 * contemporaneous / month.Count);
            Assert.Equal("YES " + percentage.ToString("0") + "%", charts.PercentageChart.Entries.First().Label);
        }

        [Fact]
        public void OfflineStartStopsOnTheFullScreenAlert()
        {
            Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.None;
            try
            {
                var screen = Drive("wait 1", "look");
                Assert.Contains("[AlertFullScreenPage]", After(screen, "look"));
                Assert.Contains("No network connection", After(screen, "look"));
            }
            finally
            {
                Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
            }
        }

        [Fact]
        public void AnEntrysAlertsShowTheMattersAlertsAndServerErrorsOutrankWarningsOnTheBar()
        {
            // New entry on Patent Litigation: its budget alert shows once the matter is chosen and stays beside the issue
            // that submitting with no hours puts on the entry; the issues line opens both.
            var screen = Drive(SignIn.Concat(new[] { "tap ButtonAddTime", "wait 1", "tap Matter", "wait 1", "tap Patent Litigation", "wait 1", "look",
                "tap Submit", "wait 1", "tap OK", "wait 1", "tap Multiple Errors & Alerts!", "wait 1" }).ToArray());
            Assert.Contains("] Budget (tap)", After(screen, "look"));
            var alerts = After(screen, "tap Multiple Errors & Alerts!");
            Assert.Contains("[AlertsPage]", alerts);
            Assert.Contains("item: Invalid Work Hours | Work Hours Cannot Be Zero | Error", alerts);
            Assert.Contains("item: Budget | 80% of the matter budget has been used. | Warning", alerts);

            // The bar shows the first raised notification: errors (in the order BAD_CONNECTION ... FAILED) before
            // warnings; a working answer clears the errors only.
            var bar = Factory.Resolve<ISystemNotificationService>();
            bar.RaiseNotification("FILTER_ENGAGED", new iTK_UniversalCore.Code.NotificationHandler_NOOP());
            bar.RegisterServiceResponse(new GenericError { ErrorCode = "READ_ONLY", ErrorLabel = "Time entry released" });
            bar.RegisterServiceResponse(new GenericError { ErrorCode = "BAD_LOGIN", ErrorLabel = "Sign-in expired" });
            Assert.Equal(("BAD_LOGIN", "Sign-in expired", "Fix it!"), (bar.TopError.NotificationId, bar.TopError.Label, bar.TopError.CommandLabel));
            bar.RegisterServiceResponse(new GenericError { ErrorCode = "OK" });
            Assert.Equal("FILTER_ENGAGED", bar.TopError.NotificationId);
        }
    }
}
