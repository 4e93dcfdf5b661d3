using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.DeviceStandIn;
using iTimeKeep.Stubs.Server;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// The timer jobs as a user does them on My Time, a day's list and the Timers page, from the
    /// start program's host, against the server stand-in (seeded with the template "Internal
    /// meeting" on matter 9000-001 Administration). Each asserts what the screen and the server show.
    /// </summary>
    public class TimerJobsTests : AppJobTests
    {
        /// <summary>Signs Alex in on a new device, runs the steps, returns the whole screen text.</summary>
        string Drive(params object[] steps) => Run(NewDevice(), SignIn.Concat(steps));

        /// <summary>
        /// Filters the first subscription's entries and copies the matches into a list while the
        /// lock is held, so callers can inspect the result after the lock is released without
        /// racing the app's requests.
        /// </summary>
        List<TimeEntry> Server(Func<TimeEntry, bool> which)
        {
            lock (_server.State.Sync)
                return _server.State.Subscriptions[0].TimeEntries.Where(which).ToList();
        }

        /// <summary>
        /// Single throws when no entry or more than one entry has this description, so the
        /// descriptions a test relies on must be unique on the server.
        /// </summary>
        TimeEntry Server(string description) => Server(t => t.WorkDescription == description).Single();

        /// <summary>
        /// A timer counts as running only while its metadata carries a start time; a paused or
        /// never-started timer has an empty or null value here.
        /// </summary>
        static bool Running(TimeEntry t) => !string.IsNullOrEmpty(t.Metadata.TimerStartingTime);

        /// <summary>A draft of Alex's with a timer, stored on the server (as another device would have stored it).</summary>
        void StoredTimer(string description, int daysAgo, int accumulatedMs, bool running = false)
        {
            // User 1001 is the signed-in Alex, so the app lists this draft as one of his; the work
            // date uses the invariant culture so it reads the same on any machine, and a daysAgo
            // of 1 gives yesterday's date.
            var entry = new TimeEntry
            {
                OwnerUserId = 1001, MatterId = "1000-001", WorkDate = DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                WorkDescription = description
            };
            // The id is taken and the entry added under one lock, so no app request can add an
            // entry between NewId and Add.
            lock (_server.State.Sync)
            {
                entry.TimeEntryId = _server.State.NewId();
                entry.Metadata.Status = "Draft";
                entry.Metadata.VersionId = "1";
                entry.Metadata.SubscriptionId = 501;
                entry.Metadata.CreatedOn = StandInState.NowUtc();
                entry.Metadata.TimerAccumulatedMilliseconds = accumulatedMs;
                // A running timer's start is set five minutes back, so it carries about five
                // minutes beyond accumulatedMs; a paused one gets an empty start, which Running
                // reads as not running.
                entry.Metadata.TimerStartingTime = running ? StandInState.FormatUtc(DateTime.UtcNow.AddMinutes(-5)) : "";
                _server.State.Subscriptions[0].TimeEntries.Add(entry);
            }
        }

        [Fact]
        public void MyTimeResumesAndPausesAnEntrysTimerAndANewTimerStopsTheRunningOne()
        {
            StoredTimer("Contract review", 0, 60000);
            // The Action runs after the second resume and checks that the server holds the timer
            // as running before the quick timer is started.
            var screen = Drive("tap ButtonResumeTimer", "wait 2", "look", "tap ButtonPauseTimer", "look",
                "tap ButtonResumeTimer", (Action)(() => Assert.True(Running(Server("Contract review")))), "tap ButtonQuickTimer", "wait 1", "look");
            // The stored 60000 ms shows as 0:01:00; after the two-second wait the row must read
            // between 0:01:01 and 0:01:09.
            Assert.Matches(@"Contract review \|[^|]*\| 0:01:0[1-9]", Look(screen, 3)); // counting on from its minute
            Assert.Contains("ButtonResumeTimer", Look(screen, 2));
            Assert.Contains("Tap to edit this Timecard", Look(screen)); // the quick timer's row
            var review = Server("Contract review");
            Assert.False(Running(review)); // stopped by the server when the quick timer started
            // The range is the stored minute plus the seconds of both runs, with room for slow
            // steps.
            Assert.InRange(review.Metadata.TimerAccumulatedMilliseconds, 61000, 75000); // both runs added to its minute
            Assert.Single(Server(Running));
        }

        /// <summary>
        /// Queried afresh on every read, so each use sees the template's current server values.
        /// </summary>
        TimeEntry Template => Server(t => t.Metadata.Status == "Template" && t.WorkDescription == "Internal meeting").Single();

        [Fact]
        public void DaysListResumesAndPausesAnEntrysTimer()
        {
            StoredTimer("Research memo", 0, 30000);
            var screen = Drive("tap Calendar", "tap Today", "tap ButtonResumeTimer", "wait 2", "look",
                (Action)(() => Assert.True(Running(Server("Research memo")))), "tap ButtonPauseTimer", "look");
            Assert.Contains("[TimeEntriesPage]", Look(screen));
            // The stored 30000 ms is 0:00:30, so after the two-second wait the row must read
            // 0:00:31 to 0:00:39.
            Assert.Matches(@"Research memo \|[^|]*\| 0:00:3[1-9]", Look(screen, 2));
            Assert.Contains("ButtonResumeTimer", Look(screen));
            var memo = Server("Research memo");
            Assert.False(Running(memo));
            Assert.InRange(memo.Metadata.TimerAccumulatedMilliseconds, 31000, 45000);
        }

        [Fact]
        public void QuickTimerStartsANewTimerOnTheTimersPageButNotOffline()
        {
            // The Action checks the first quick timer reached the server; with the network off,
            // the second START NEW TIMER must be refused, and OK dismisses that message.
            var screen = Drive("menu", "tap Timers", "tap START NEW TIMER", "look", (Action)(() => Assert.Single(Server(Running))),
                "tap Pause", "network off", "tap START NEW TIMER", "look", "tap OK", "network on");
            Assert.Contains("[TimersPage]", Look(screen, 2));
            Assert.Contains(". | . | .", Look(screen, 2)); // the new timer, selected and running
            Assert.Contains("This action cannot be executed offline", Look(screen));
            // Only the first quick timer has run in this test, so it is the only draft with
            // accumulated time; Single fails if the refused offline tap stored a second one.
            var quick = Server(t => t.Metadata.Status == "Draft" && t.Metadata.TimerAccumulatedMilliseconds > 0).Single(); // paused at the end
            // A null matter is compared as an empty string, so the quick timer must have no matter
            // and today's date.
            Assert.Equal(("Draft", "", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)), (quick.Metadata.Status, quick.MatterId ?? "", quick.WorkDate));
        }

        [Fact]
        public void LongRunningTimerNoticeOpensTheTimerWhichEndsIntoItsHours()
        {
            StoredTimer("Deposition prep", 1, 0, running: true); // started yesterday, still running
            // CheckStatus is called on the UI thread through DevicePlatform.Ui.Invoke, between the
            // two looks whose screens are compared below.
            var screen = Drive("look",
                // What the notification service checks every five minutes.
                (Action)(() => DevicePlatform.Ui.Invoke(() => new NotificationTemplate_TIMER_LONG_RUNNING().CheckStatus())),
                "look", "tap Show Me", "look", "tap End timer", "look");
            // The notice must be absent before the check and present after it.
            Assert.DoesNotContain("Did you forget to stop a timer?", Look(screen, 4));
            Assert.Contains("Did you forget to stop a timer?", Look(screen, 3));
            Assert.Contains("[EditTimePage]", Look(screen, 2));
            Assert.Contains("[MyTimePage]", Look(screen));
            var prep = Server("Deposition prep");
            Assert.False(Running(prep));
            // Ending the timer clears its accumulated time and books the run as hours: five
            // minutes is about 0.083 hours, inside 0.05 to 0.2.
            Assert.Equal(0, prep.Metadata.TimerAccumulatedMilliseconds);
            Assert.InRange(prep.WorkHours, 0.05m, 0.2m); // its five minutes, now hours
        }

        [Fact]
        public void TimersPageRunsPausesResumesAndEndsATemplateIntoANewEntry()
        {
            // The Action after Pause checks the server holds the template as paused before it is
            // selected again and stopped.
            var screen = Drive("menu", "tap Timers", "tap 4", "look", "tap Pause",
                (Action)(() => Assert.False(Running(Template))), "tap 4", "tap Stop", "look");
            var running = Look(screen, 2);
            Assert.Contains("Administration", running);
            Assert.Contains("Internal meeting", running);
            // Stopping the template yields a new draft carrying its matter 9000-001 and today's
            // date, while the template itself goes back to zero.
            var ended = Server(t => t.Metadata.Status == "Draft" && t.WorkDescription == "Internal meeting").Single();
            Assert.Equal(("9000-001", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)), (ended.MatterId, ended.WorkDate));
            Assert.True(ended.WorkHours > 0);
            Assert.False(Running(ended));
            Assert.Equal(0, Template.Metadata.TimerAccumulatedMilliseconds); // the template is ready again
        }

        [Fact]
        public void TemplatesAreDuplicatedEditedOrderedByHandResetAndDeleted()
        {
            // Ten minutes are put on the template so that the later Reset Timers step has time to
            // clear.
            lock (_server.State.Sync)
                Template.Metadata.TimerAccumulatedMilliseconds = 600000;
            string copyId = null;
            // The drag moves the row at 6 two places up; the Action then expects the user's timer
            // order to start with that copy, ahead of the template and the other copy.
            var screen = Drive("menu", "tap Timers", "tap ButtonMenu", "tap Duplicate", "tap 4", "tap Duplicate", "look",
                "type Write Client call", "tap 7", "tap Client work", "tap Save", // with a timer category
                "tap ButtonMenu", "tap Duplicate", "tap 4", "tap Duplicate", "type Write Court filing", "tap Save",
                "tap ButtonMenu", "tap Manual sort", "drag 6 -2", "tap Done", // the last copy two places up
                (Action)(() =>
                {
                    copyId = Server("Court filing").TimeEntryId;
                    lock (_server.State.Sync)
                        Assert.Equal(new[] { copyId, Template.TimeEntryId, Server("Client call").TimeEntryId }, _server.State.Subscriptions[0].TimerOrder[1001]);
                }),
                "tap ButtonMenu", "tap Reset Timers", "tap 4", "tap Reset", // only the template with time can be reset
                "tap ButtonMenu", "tap Delete Timers", "tap 4", "tap Delete", "look", "tap DELETE",
                "tap 5", "tap Edit", "type 9 Client call notes", "tap Save"); // the copy's description in the page header
            Assert.Contains("Edit timer [EditTimePage]", Look(screen, 2));
            Assert.Contains("You are about to delete 1 entries", Look(screen));
            Assert.Equal(0, Template.Metadata.TimerAccumulatedMilliseconds);
            // The Court filing copy, first in the order, is the one selected at 4 and deleted.
            Assert.Empty(Server(t => t.TimeEntryId == copyId)); // the copy, first in the row, is gone
            // The category chosen on the first save must survive the later edit of the
            // description.
            Assert.Equal(1, Server("Client call notes").CategoryId); // its category kept through both saves
        }

        [Fact]
        public void ADuplicatedTimerStartsWithoutTheHoursOfItsSource()
        {
            StoredTimer("Lease redline", 0, 90000);
            var source = Server("Lease redline");
            // Hours are put on the source so the copy can be checked for starting with none.
            lock (_server.State.Sync)
                source.WorkHours = 1.5m;
            var screen = Drive("menu", "tap Timers", "tap ButtonMenu", "tap Duplicate", "tap 5", "tap Duplicate", "look");
            Assert.Contains("Edit timer [EditTimePage]", Look(screen));
            var copy = Assert.Single(Server(t => t.WorkDescription == "Lease redline" && t.TimeEntryId != source.TimeEntryId));
            Assert.Equal(0m, copy.WorkHours); // not booked a second time
        }

        [Fact]
        public void ACancelledSortSheetKeepsTheChosenSort()
        {
            // Descending by matter name places General Advice above Administration, so this timer
            // ends up above the template.
            StoredTimer("Lease redline", 0, 60000); // on General Advice: before the template's Administration by matter name descending
            var screen = Drive("menu", "tap Timers", "tap ButtonMenu", "tap Sort by", "tap Matter name (descending)",
                "tap ButtonMenu", "tap Sort by", "tap CANCEL", "look");
            // Row 4 still shows the 60000 ms timer after the sheet is cancelled, so the earlier
            // choice stands.
            Assert.Matches(@"\[4\] tap: [^|\n]+ \| 00:01", Look(screen)); // the timer still above the template
            // The chosen sort is kept on the server as a user property with the value MatterName.
            lock (_server.State.Sync)
                Assert.Equal("MatterName", _server.State.Subscriptions[0].Property(1001, "ITK.TimerTemplateOrder"));
        }

        [Fact]
        public void ATimerOnlyPausedForMissingFieldsStaysOnTheTimersPage()
        {
            StoredTimer("", 0, 60000);
            var timer = Server("");
            lock (_server.State.Sync)
            {
                // A CreatedOn of 18:00 local time today, converted to UTC, puts this timer first
                // on My Time so that tap 5 reaches it there.
                timer.MatterId = "1000-002"; // its matter asks for a description
                timer.Metadata.CreatedOn = StandInState.FormatUtc(DateTime.Today.AddHours(18).ToUniversalTime()); // first on My Time
                // With forced draft validation, stopping the timer checks its mandatory fields and
                // refuses to end it while its description is empty.
                _server.State.Subscriptions[0].Properties["ITK.ForceDraftValidation"] = "true";
            }
            // Opening and leaving the edit page first makes the app load the matter's rules before
            // the timer is stopped.
            var screen = Drive("tap 5", "back", // its edit page loads the matter's rules
                "menu", "tap Timers", "tap 5", "tap Stop", "look", "tap OK", "look");
            Assert.Contains("Complete mandatory fields", Look(screen, 2));
            // After OK the timer is only paused, still at 00:01, at row 5 below the template.
            Assert.Matches(@"\[5\] tap: [^|\n]+ \| 00:01", Look(screen)); // paused, still listed below the template
        }

        [Fact]
        public void EditPageShowsEndTimerOnStartAndTheTimerHistoryRevertsTheTimer()
        {
            // The start, pause, resume and pause produce four history records; the revert picks an
            // earlier record and confirms it.
            var screen = Drive("tap 6", "tap Start timer", "look", "tap Pause timer", "tap Resume timer", "wait 2", "tap Pause timer",
                "tap Timer history", "look", "hold 3", "tap Revert to this point", "tap YES", "tap Cancel", "look");
            Assert.Contains("End timer", Look(screen, 3)); // at once, not on the page's next opening
            Assert.Matches(@"Timer paused[^\n]*\n.*Timer resumed[^\n]*\n.*Timer paused[^\n]*\n.*Timer started", Look(screen, 2));
            var search = Server("Title search");
            List<TimerHistory> history;
            lock (_server.State.Sync)
                history = _server.State.Subscriptions[0].TimerHistory[search.TimeEntryId];
            // Record 0 is the start and record 1 the first pause; the revert adds a last record
            // naming the restored record's id.
            Assert.Equal("restore to history " + history[1].HistoryId, history.Last().TimerActionValue);
            Assert.Equal(history[1].AccumulatedMilliseconds, search.Metadata.TimerAccumulatedMilliseconds); // back to the first pause
            // The screen row must show the restored milliseconds in the same timer format the app
            // uses.
            Assert.Matches(@"Title search \|[^|]*\| " + ((long)search.Metadata.TimerAccumulatedMilliseconds).ToTimerFormatFromMilliseconds(), Look(screen));
        }

        [Fact]
        public void MenusMissingTimeAsksForADailyGoalAsTheCalendarDoes()
        {
            // Clearing the daily goal first makes Missing Time find no goal and ask for one.
            var screen = Drive("menu", "tap Daily Goal", "tap Clear", "tap Done", "menu", "tap Missing Time", "look");
            Assert.Contains("To find missing time you must setup a daily goal", Look(screen));
        }

        [Fact]
        public void TimerResumedOfflineIsSentWhenTheConnectionReturns()
        {
            StoredTimer("Lease redline", 0, 90000);
            // While offline, the Action checks that the server still holds the timer as paused,
            // since the resume could not be sent.
            var screen = Drive("network off", "tap ButtonResumeTimer", "wait 2", "look",
                (Action)(() => Assert.False(Running(Server("Lease redline")))), "network on", "look", "tap OK", "wait 1");
            // The stored 90000 ms is 0:01:30, so after two seconds the phone must show 0:01:31 to
            // 0:01:39.
            Assert.Matches(@"Lease redline \|[^|]*\| 0:01:3[1-9]", Look(screen, 2)); // running on the phone
            Assert.Contains("Your internet connection is back", Look(screen));
            var lease = Server("Lease redline");
            Assert.True(Running(lease));
            // The accumulated time stays 90000 once the resume is sent; the time run since then is
            // carried by the start time, which is why Running now holds.
            Assert.Equal(90000, lease.Metadata.TimerAccumulatedMilliseconds); // counting on from where the phone started it
        }
    }
}
