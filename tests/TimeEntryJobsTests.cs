using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using iTimeKeep.DeviceStandIn;
using iTimeKeep.Stubs.Server;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// The time-entry jobs as a user does them on My Time, from the start program's host, against
    /// the server stand-in (seeded: today "Title search" draft, yesterday "Reviewed supply
    /// agreement", two days ago "Strategy call with client", ten days ago "Board meeting
    /// preparation", released). Each asserts what the screen and the server show afterwards.
    /// </summary>
    public class TimeEntryJobsTests : AppJobTests
    {
        /// <summary>Signs Alex in on a new device, runs the steps, returns the whole screen text.</summary>
        string Drive(params object[] steps) => Run(NewDevice(), SignIn.Concat(steps));

        List<TimeEntry> Server(string description)
        {
            lock (_server.State.Sync)
                return _server.State.Subscriptions[0].TimeEntries.Where(t => t.WorkDescription == description).ToList();
        }

        /// <summary>
        /// Formats the local date daysAgo days back as yyyy-MM-dd with the invariant culture, the
        /// form WorkDate holds; Day(0) is today and Day(10) ten days earlier. Because of this
        /// fixed-width form, ordering the strings also orders the dates.
        /// </summary>
        static string Day(int daysAgo) => DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>An entry of Alex's stored on the server (as another device would have stored it).</summary>
        void Stored(string description, string status, int daysAgo, string matterId = "1000-001")
        {
            // Every seeded entry has owner 1001 and a quarter hour, so seeded rows differ only in
            // description, status, date and matter.
            var entry = new TimeEntry { OwnerUserId = 1001, MatterId = matterId, WorkDate = Day(daysAgo), WorkHours = 0.25m, WorkDescription = description };
            lock (_server.State.Sync)
            {
                // Allocating the id, filling the metadata and adding the entry under one lock
                // means the app never sees the entry half-built.
                entry.TimeEntryId = _server.State.NewId();
                entry.Metadata.Status = status;
                entry.Metadata.VersionId = "1";
                entry.Metadata.SubscriptionId = 501;
                entry.Metadata.CreatedOn = DateTime.UtcNow.ToString(StandInState.UtcFormat, CultureInfo.InvariantCulture);
                _server.State.Subscriptions[0].TimeEntries.Add(entry);
            }
        }

        [Fact]
        public void MyTimeShowsThePeriodByDayRefreshesWithTheWatchsDraftLoadsMoreDaysAndOpensADay()
        {
            // With four look steps, Look(screen, 4) is the list before any change, Look(screen, 3)
            // after the watch draft and refresh, Look(screen, 2) after loading more days, and the
            // plain Look is the day page opened from the calendar.
            var screen = Drive("look", "watch add 1.5 hours drafted lease review for Acme", "refresh", "look",
                "tap LOAD MORE", "look", "tap Calendar", "tap Yesterday", "look");
            var first = Look(screen, 4);
            Assert.Contains("TODAY | 00:30 | 00:30", first);
            Assert.Contains("YESTERDAY | 01:30 | 01:30", first);
            // Days are listed newest first, so today's draft appears above yesterday's entry.
            Assert.True(first.IndexOf("Title search", StringComparison.Ordinal) < first.IndexOf("Reviewed supply agreement", StringComparison.Ordinal));
            Assert.DoesNotContain("Board meeting preparation", first); // ten days ago: before the period
            Assert.Contains("DRAFT | drafted lease review for Acme | 01:30", Look(screen, 3));
            // Today's total grows from the seeded 00:30 by the watch's 1.5 hours: 00:30 + 01:30 =
            // 02:00.
            Assert.Contains("TODAY | 02:00 | 02:00", Look(screen, 3));
            // Exactly one copy on the server shows the refresh sent the watch draft once.
            Assert.Equal(1.5m, Assert.Single(Server("drafted lease review for Acme")).WorkHours);
            Assert.Contains("General Advice | Board meeting preparation | 03:00", Look(screen, 2));
            var day = Look(screen);
            Assert.Contains("[TimeEntriesPage]", day);
            Assert.Contains("Reviewed supply agreement", day);
            Assert.DoesNotContain("Title search", day);
        }

        [Fact]
        public void AddingAnEntryShowsWhatTheMatterStillNeedsThenSubmitsIt()
        {
            // The first Submit comes before any matter is picked and only raises the matter
            // prompt; the second has matter, date, hours and description but no task and is
            // refused; the third, after Pleadings is picked, is sent.
            var screen = Drive("tap ButtonAddTime", "tap Submit", "tap OK",
                "tap Matter", "type 1 acme", "tap Search all matters", "tap Patent Litigation", "tap Work date | Today", $"type date {Day(10)}", "tap Done",
                "tap Hours | 00:00", "tap 2", "tap 3", "tap 5", "tap 2", "tap Done", "type Write Drafted the motion",
                "tap Submit", "look", "tap OK", "tap Task", "tap Pleadings", "tap Submit", "look");
            Assert.Contains("Please select a matter before continuing.", screen);
            Assert.Contains("Task | Pleadings - Drafting and filing pleadings", Last(screen, "tap Pleadings"));
            Assert.Contains("Task Cannot Be Empty", Look(screen, 2));
            Assert.Contains("SUBMITTED | 1000-002: Patent Litigation | Drafted the motion | 01:30", Look(screen)); // before the period: under Older Entries
            var added = Assert.Single(Server("Drafted the motion")); // nothing was sent while the task was missing
            // The server keeps the submitted entry with status Saved, which the list labels
            // SUBMITTED, and the task picked as Pleadings is stored as selection L210.
            Assert.Equal(("1000-002", "L210", 1.5m, "Saved", Day(10)), (added.MatterId, added.SelectionId0, added.WorkHours, added.Metadata.Status, added.WorkDate));
        }

        [Fact]
        public void EditingAnEntrySendsItsNewValues()
        {
            var screen = Drive("tap 6", "tap Hours | 00:30", "tap 2", "tap 3", "tap 7", "tap 2", "tap Done",
                "type Write Title search and report", "tap Save", "look");
            Assert.Contains("DRAFT | 2000-001: Property Purchase | Title search and report | 01:50", Look(screen));
            var edited = Assert.Single(Server("Title search and report"));
            // Hours are a decimal fraction, so the 01:50 on screen is checked in minutes: 110 / 60
            // ≈ 1.8333 hours, times 60 and rounded, gives 110.
            Assert.Equal((110m, "Draft"), (Math.Round(edited.WorkHours * 60), edited.Metadata.Status));
            // No entry keeps the old description, so the edit changed the existing entry rather
            // than adding one.
            Assert.Empty(Server("Title search"));
        }

        [Fact]
        public void DuplicatingSelectedEntriesAndOneEntry()
        {
            var screen = Drive("tap 7", "tap Duplicate (1)", "tap Yesterday", "tap DUPLICATE", "look", "tap OK",
                "swipe Reviewed left", "tap Duplicate & Edit", "tap Work date | Yesterday", "tap Today", "tap Submit", "look");
            Assert.Contains("1 Timecards duplicated", Look(screen, 2));
            var calendar = Last(screen, "tap Duplicate (1)");
            // Only the text before the next echoed step ("\n> ") is searched, so day buttons from
            // later screens are not counted; each match captures the number on one calendar day
            // button.
            var days = System.Text.RegularExpressions.Regex.Matches(calendar.Substring(0, calendar.IndexOf("\n> ", StringComparison.Ordinal)), @"\] button (\d+)\n").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal(0, days.Count % 7); // the month in whole weeks, its last day among them
            Assert.Contains(DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month).ToString(), days);
            // Each entry now exists on two days: the selected one copied to yesterday, and the
            // swiped one copied by Duplicate & Edit to today.
            Assert.Equal(new[] { Day(0), Day(1) }, Server("Title search").Select(t => t.WorkDate).OrderByDescending(d => d));
            Assert.Equal(new[] { Day(0), Day(1) }, Server("Reviewed supply agreement").Select(t => t.WorkDate).OrderByDescending(d => d));
            var today = Look(screen);
            // Cutting at the YESTERDAY header leaves only today's group, proving the copy landed
            // under today.
            today = today.Substring(0, today.IndexOf("YESTERDAY", StringComparison.Ordinal));
            Assert.Contains("Reviewed supply agreement", today);
        }

        [Fact]
        public void DeletingOneEntryAsksFirstAndDeletingSelectedOnesTakesOnlyDrafts()
        {
            // A second draft dated yesterday gives the multi-select a draft to delete next to the
            // submitted Reviewed supply agreement.
            Stored("Second draft", "Draft", 1);
            var screen = Drive("swipe Title left", "tap Delete", "tap NO", "look",
                "swipe Title left", "tap Delete", "tap YES", "look",
                "tap 7", "tap 9", "look", "tap Delete (1)", "tap DELETE", "tap OK", "look");
            // Look 4 follows the NO answer and Look 3 the YES answer, so the entry survives the
            // first prompt and is gone after the second.
            Assert.Contains("Title search", Look(screen, 4));
            Assert.DoesNotContain("Title search", Look(screen, 3));
            Assert.Contains("| Delete (1)", Look(screen, 2)); // a draft and a submitted entry selected
            Assert.DoesNotContain("Second draft", Look(screen));
            Assert.Empty(Server("Title search"));
            Assert.Empty(Server("Second draft"));
            // The submitted entry selected alongside the draft is kept on the server.
            Assert.Single(Server("Reviewed supply agreement"));
        }

        [Fact]
        public void SubmittingOneEntrySelectedDraftsAndAllDrafts()
        {
            // Two extra drafts from yesterday give the selected-submit and the Submit Drafts menu
            // item drafts to work on.
            Stored("Research memo", "Draft", 1);
            Stored("Client letter", "Draft", 1);
            var screen = Drive("tap 6", "toggle 9", "tap Submit",
                "tap 11", "tap Submit (1)", "tap YES", "look", "tap OK",
                "menu", "tap Submit Drafts", "look", "tap YES", "tap OK", "look");
            Assert.Contains("1 Timecards successfully submitted", Look(screen, 3));
            Assert.Contains("You are about to submit 1 drafts", Look(screen, 2)); // the submitted entries are not counted
            Assert.DoesNotContain("DRAFT", Look(screen));
            // Every entry ends with server status Saved, the same status as the one that was
            // already submitted.
            foreach (var description in new[] { "Title search", "Research memo", "Client letter", "Reviewed supply agreement" })
                Assert.Equal("Saved", Assert.Single(Server(description)).Metadata.Status);
        }

        [Fact]
        public void ReleasingSelectedEntriesAndTimeUpToAChosenDay()
        {
            // The Action step stores a submitted entry for today after the first release, so the
            // ranged release has a today entry it must leave alone.
            var screen = Drive("tap 11", "tap Release (1)", "tap YES", "look", "tap OK",
                (Action)(() => Stored("Call today", "Saved", 0)),
                "menu", "tap Release Time", "tap Everything except today's time", "tap Done", "look", "tap OK", "wait 1.5", "look");
            Assert.Contains("1 Timecard(s) released", Look(screen, 3));
            Assert.Contains("Your time cards have been released", Look(screen, 2));
            Assert.Contains(Look(screen).Split('\n'), l => l.Contains("FINAL") && l.Contains("Strategy call with client")); // My Time reloaded (a second on Android)
            // The selected entry and the one from two days ago become Final, while the one stored
            // today stays Saved.
            Assert.Equal("Final", Assert.Single(Server("Reviewed supply agreement")).Metadata.Status);
            Assert.Equal("Final", Assert.Single(Server("Strategy call with client")).Metadata.Status);
            Assert.Equal("Saved", Assert.Single(Server("Call today")).Metadata.Status);
            Assert.Equal("Draft", Assert.Single(Server("Title search")).Metadata.Status); // drafts are never released
        }

        [Fact]
        public void ReleasingLastWeekOrOlderKeepsThisWeeksFirstDay()
        {
            // DayOfWeek as an int counts days since Sunday, so on a Wednesday weekStart is 3: the
            // first entry is dated this Sunday, three days ago, and the second the Saturday
            // before, four days ago.
            var weekStart = (int)DateTime.Today.DayOfWeek; // the week starts on Sunday (the default)
            Stored("Call this week", "Saved", weekStart);
            Stored("Call last week", "Saved", weekStart + 1);
            Drive("menu", "tap Release Time", "tap Everything from last week or older", "tap Done", "look", "tap OK");
            // The week's first day stays Saved while the day before it is released.
            Assert.Equal("Saved", Assert.Single(Server("Call this week")).Metadata.Status);
            Assert.Equal("Final", Assert.Single(Server("Call last week")).Metadata.Status);
        }

        [Fact]
        public void FilteringShowsTheChosenStatusUntilTheNotificationBarClearsItAndSaysAtOnceWhenNothingMatches()
        {
            // Looks counted back: 4 with the Drafts filter applied, 3 after the notification
            // check, 2 after Clear, and the last with the Released filter. The check runs through
            // DevicePlatform.Ui.Invoke so it reaches the screen on the device's UI thread.
            var screen = Drive("tap ButtonFilterTimecards", "tap Status | All", "tap Drafts", "tap Done", "look",
                // the notification service checks the filter every five minutes; here the check runs at once
                (Action)(() => DevicePlatform.Ui.Invoke(() => new NotificationTemplate_FILTER_ENGAGED().CheckStatus())),
                "look", "tap Clear", "look", "tap ButtonFilterTimecards", "tap Status | All", "tap Released |", "tap Done", "look", "tap Clear filter");
            Assert.Contains("Title search", Look(screen, 4));
            Assert.DoesNotContain("Reviewed supply agreement", Look(screen, 4));
            Assert.Contains("Filters are active", Look(screen, 3));
            Assert.Contains("Reviewed supply agreement", Look(screen, 2));
            Assert.DoesNotContain("Filters are active", Look(screen, 2));
            Assert.Contains("Filter did not return any results", Look(screen)); // nothing released in the period
        }

        [Fact]
        public void ChoosingACategoryColourSetsItOnTheServerAndChoosingItAgainClearsIt()
        {
            // Filled by the Action step between the two Admin taps, so it records the server's
            // CategoryId after the first choice and before the second clears it.
            int? chosen = null;
            var screen = Drive("tap 6", "tap 7", "look", "tap Admin", "look", (Action)(() => chosen = Assert.Single(Server("Title search")).CategoryId),
                "tap 7", "tap Admin", "look");
            Assert.Contains("Client work", Look(screen, 3));
            Assert.Contains("| Admin", Look(screen, 2));
            // Admin is stored as category id 2.
            Assert.Equal(2, chosen);
            Assert.Contains("| None | Description", Look(screen));
            Assert.Null(Assert.Single(Server("Title search")).CategoryId);
        }

        [Fact]
        public void EntriesSavedOfflineAreQueuedAndSentWhenTheConnectionReturns()
        {
            // New entries start on the last used matter (offline, matters can't be searched).
            lock (_server.State.Sync) _server.State.Subscriptions[0].Properties["ITK.DefaultToLastUsedMatter"] = "true";
            // The same three descriptions are checked on the screen while offline and on the
            // server after reconnecting.
            var descriptions = new[] { "Title search offline", "First offline", "Second offline" };
            // Starts true so the assertion fails if the Action step never runs; the step
            // overwrites it while the network is still off.
            var sentWhileOffline = true;
            var screen = Drive("tap 6", "network off", "type Write Title search offline", "toggle 10", "tap Save",
                "type Write First offline", "tap Submit", "type Write Second offline", "toggle 10", "tap Submit", "look",
                (Action)(() => sentWhileOffline = descriptions.Any(d => Server(d).Any())),
                "network on", "look", "tap OK", "look");
            // Look 3 is the list taken while still offline.
            Assert.All(descriptions, d => Assert.Contains(d, Look(screen, 3))); // kept on the phone
            Assert.False(sentWhileOffline);
            Assert.Contains("Your internet connection is back", Look(screen, 2));
            Assert.All(descriptions, d => Assert.Single(Server(d)));
        }

        [Fact]
        public void ANewEntrysTimerDoesNotStartOffline()
        {
            // The timer is started after the network goes off, so its save fails and OK dismisses
            // the message before the network returns.
            var screen = Drive("tap ButtonAddTime", "network off", "type Write Timer offline", "tap Start timer", "look", "tap OK", "network on");
            Assert.Contains("This Entry was not saved", Look(screen)); // the request fails as on a phone
            // Nothing reached the server, so no partly saved entry remains.
            Assert.Empty(Server("Timer offline"));
        }
    }
}
