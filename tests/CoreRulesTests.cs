/*
 * Tests core client rules without a device: the navigation queue's order and its suspend and
 * replay, conversion between the time-entry model and the contract record, record strings that
 * must not follow the current culture, hour rounding by firm option, matter-constraint validation,
 * and offline sync queueing. The Matters helper fills a MatterService's constraint cache directly,
 * so rounding, validation and conversion find a matter's constraints with no server call. Several
 * tests pass one PropertyService to both that helper and the service under test, so a property set
 * partway through a test is seen by both. The Splat locator and the current culture are
 * process-wide, so the tests that change them put them back in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using Splat;
using Xunit;

namespace iTimeKeep.Tests
{
    public class CoreRulesTests
    {
        /// <summary>
        /// Navigation item that adds its Name to the shared Ran list on every invoke and calls next
        /// only while CallsNext returns true, so a test can see which steps ran, in what order, and
        /// make one step hold the queue.
        /// </summary>
        class Step : INavigationItem
        {
            public string Name { get; set; }
            /// <summary>
            /// Ran has no default and must be set before Invoke. The test gives every Step the same
            /// list, so the order across steps is kept in one place.
            /// </summary>
            public List<string> Ran;
            public Func<bool> CallsNext = () => true;
            /// <summary>
            /// The name is recorded before CallsNext is asked, so a step that holds still shows up
            /// in Ran.
            /// </summary>
            public Task Invoke(Func<Task> next) { Ran.Add(Name); return CallsNext() ? next() : Task.CompletedTask; }
        }

        [Fact]
        public async Task NavigationRunsInOrderStopsAtAStepThatHoldsAndReplaysARequestHeldWhileSuspended()
        {
            var ran = new List<string>();
            var bRuns = 0;
            // B's CallsNext increments bRuns before it compares. The first run sees 1, which is
            // not greater than 1, so B holds. The replayed run sees 2 and goes on, so B holds
            // exactly once.
            var queue = new NavigationQueueManager()
                .RegisterNavigationItem(() => new Step { Name = "A", Ran = ran })
                .RegisterNavigationItem(() => new Step { Name = "B", Ran = ran, CallsNext = () => ++bRuns > 1 })
                .RegisterNavigationItem(() => new Step { Name = "C", Ran = ran });

            await queue.NavigateNext();
            Assert.Equal(new[] { "A", "B" }, ran); // B did not call next: C waits, B stays at the head
            // A step that holds leaves navigation counted as started until the queue runs through.
            Assert.True(queue.IsNavigationStarted);

            queue.SuspendNavigation();
            await queue.ResumeNavigation(); // nothing was asked for while suspended: nothing runs
            Assert.Equal(new[] { "A", "B" }, ran);

            // Suspending before asking makes the next NavigateNext a held request instead of a
            // run.
            queue.SuspendNavigation();
            await queue.NavigateNext(); // held
            Assert.Equal(new[] { "A", "B" }, ran);
            await queue.ResumeNavigation(); // replayed: B is built again, now calls next, and C follows
            Assert.Equal(new[] { "A", "B", "B", "C" }, ran);
            // Once C calls next and no items are left, the queue is expected to report that it is
            // no longer started.
            Assert.False(queue.IsNavigationStarted);
        }

        /// <summary>
        /// Builds a MatterService on the given PropertyService and puts each constraint into its
        /// MatterConstraints cache under its MatterId, so code under test finds the constraints
        /// without loading them.
        /// </summary>
        static MatterService Matters(PropertyService props, params MatterConstraints[] constraints)
        {
            var matters = new MatterService(null, null, null, props);
            foreach (var c in constraints)
                matters.MatterConstraints.AddOrUpdate(c.MatterId, c); // the cache LoadMatterConstraints fills from the server
            return matters;
        }

        /// <summary>
        /// Every member does nothing, so anything sent during conversion is dropped and no
        /// subscriber is ever called.
        /// </summary>
        class Messages : IMessengerService // the app's is MessagingCenter (iTimeKeep); a new id is announced through it
        {
            public void Send<TSender>(TSender sender, string message) where TSender : class { }
            public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class { }
            public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class { }
        }

        [Fact]
        public void TimeEntryConvertsToAndFromTheContractRecord()
        {
            var matters = Matters(new PropertyService(), new MatterConstraints { MatterId = "M-1" });
            // NewFromEntry builds its model from the registry.
            Locator.CurrentMutable.RegisterConstant<IMatterService>(matters);
            Locator.CurrentMutable.RegisterConstant<IMessengerService>(new Messages());
            // Locator registrations are process-wide, so they are removed in finally even when an
            // assertion fails. Otherwise other tests would resolve this matter service.
            try
            {
                // SelectionId1 is left unset on the record, and the model is expected to read it
                // back as an empty string.
                var record = new TimeEntry { TimeEntryId = "TE-7", MatterId = "M-1", WorkDate = "2024-03-05", WorkHours = 1.75m, SelectionId0 = "A100", SelectionId3 = "L210", WorkDescription = "Drafted brief" };
                record.Metadata.Status = "Final";
                record.Metadata.ReadOnlyFields = new List<string> { "WorkHours" };
                // 90000 ms of accumulated timer time is expected to pass through both ways
                // unchanged.
                record.Metadata.TimerAccumulatedMilliseconds = 90000;
                // The start string has millisecond precision. The .120 part must become 120 ms on
                // the model and come back as three digits in the record.
                record.Metadata.TimerStartingTime = "2024-03-05T13:05:09.120";

                var model = TimeEntryModel.NewFromEntry(record);
                Assert.Equal(new DateTime(2024, 3, 5), model.WorkDateAsDate);
                Assert.Equal(1.75m, model.WorkHours);
                Assert.Equal(("A100", "L210", ""), (model.SelectionId0, model.SelectionId3, model.SelectionId1));
                Assert.Equal(90000, model.TimerAccumulatedMilliseconds);
                Assert.Equal(new DateTime(2024, 3, 5, 13, 5, 9, 120), model.TimerStartingTime);
                Assert.Equal("FinalEditable", model.Status); // final with read-only fields: editable in the app
                // Listing WorkHours in ReadOnlyFields is expected to disable the hours field on
                // the model.
                Assert.False(model.IsWorkHoursEnabled);

                var back = TimeEntryModel.ToEntry(model);
                Assert.Equal("2024-03-05", back.WorkDate);
                Assert.Equal(1.75m, back.WorkHours);
                Assert.Equal(("A100", "L210", "M-1", "TE-7"), (back.SelectionId0, back.SelectionId3, back.MatterId, back.TimeEntryId));
                Assert.Equal("Final", back.Metadata.Status); // the client-only status goes back as Final
                Assert.Equal(90000, back.Metadata.TimerAccumulatedMilliseconds);
                Assert.Equal("2024-03-05T13:05:09.120", back.Metadata.TimerStartingTime);

                model.SetTimer(5000); // paused timer: no start time
                // A paused timer is written as an empty start string. Reading that record back
                // gives a null start time, not a default DateTime.
                Assert.Equal("", TimeEntryModel.ToEntry(model).Metadata.TimerStartingTime);
                Assert.Null(TimeEntryModel.NewFromEntry(TimeEntryModel.ToEntry(model)).TimerStartingTime);
            }
            finally
            {
                Locator.CurrentMutable.UnregisterCurrent<IMatterService>();
                Locator.CurrentMutable.UnregisterCurrent<IMessengerService>();
            }
        }

        [Fact]
        public void TheRecordsDateAndTimerStringsDoNotDependOnThePhonesCulture()
        {
            var matters = Matters(new PropertyService(), new MatterConstraints { MatterId = "M-1" });
            // The model is built directly rather than through NewFromEntry, so no locator
            // registration is needed for this test.
            var model = new TimeEntryModel(null, null, matters, null, null) { MatterId = "M-1", WorkDateAsDate = new DateTime(2024, 3, 5) };
            // Zero accumulated time with a start time makes a running timer, so the record must
            // carry a start string.
            model.SetTimer(0, new DateTime(2024, 3, 5, 13, 5, 9, 120));
            // The current culture is saved so finally can put it back, because the property
            // applies to the whole thread.
            var phone = CultureInfo.CurrentCulture;
            try
            {
                // da-DK formats dates in another order from the record's fixed form. th-TH uses
                // the Thai Buddhist calendar by default, which would shift the year. A
                // culture-sensitive format would fail for either one.
                foreach (var culture in new[] { "da-DK", "th-TH" })
                {
                    CultureInfo.CurrentCulture = new CultureInfo(culture); // the app applies the device's culture at start
                    var record = TimeEntryModel.ToEntry(model);
                    Assert.Equal(("2024-03-05", "2024-03-05T13:05:09.120"), (record.WorkDate, record.Metadata.TimerStartingTime));
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = phone;
            }
        }

        [Fact]
        public void WorkHoursAreRoundedByTheFirmOptionToTheMattersQuarterOrTenthHours()
        {
            var props = new PropertyService();
            var rounding = new RoundingService(props, Matters(props,
                new MatterConstraints { MatterId = "Q", Force4thsOfHour = true },
                new MatterConstraints { MatterId = "T", Force10thsOfHour = true }));
            // hours is passed by ref, so TryRounding rewrites it in place. A null matterId passes
            // no Matter at all. A false return fails the assertion instead of handing back
            // unrounded hours.
            decimal Round(decimal hours, string matterId)
            {
                Assert.True(rounding.TryRounding(ref hours, matterId == null ? null : new Matter { MatterId = matterId }));
                return hours;
            }

            // No option set: always round up.
            Assert.Equal(1.5m, Round(1.3m, "Q"));
            // 1.21 on the tenth-hour matter goes up to 1.3.
            Assert.Equal(1.3m, Round(1.21m, "T"));
            // 1.231 goes up to 1.24.
            Assert.Equal(1.24m, Round(1.231m, "unknown")); // no constraints known: hundredths
            Assert.Equal(0.01m, Round(0.004m, null)); // no matter: only the 0.01 floor
            // A value already on a hundredth, such as 1.3, is left as it is.
            Assert.Equal(1.3m, Round(1.3m, null));

            // The option is read from the shared PropertyService on each call, so setting it here
            // changes the next results without rebuilding the service. Nearest rounding: 1.3 is
            // 0.05 from 1.25 and 0.2 from 1.5, so the result is 1.25. 1.24 goes to 1.2.
            props.Set("ITK.RoundingSettings.RoundingOption", "NEARESTUNITROUNDING");
            Assert.Equal(1.25m, Round(1.3m, "Q"));
            Assert.Equal(1.2m, Round(1.24m, "T"));

            // Always down: 0.6 drops to 0.5. 0.2 would drop to 0, so it is lifted to one quarter.
            props.Set("ITK.RoundingSettings.RoundingOption", "NEVERZEROALWAYSDOWNROUNDING");
            Assert.Equal(0.5m, Round(0.6m, "Q"));
            Assert.Equal(0.25m, Round(0.2m, "Q")); // down to zero is lifted to one step
            // Input that is exactly zero stays zero. The lift applies only to a positive value
            // that rounds down to zero.
            Assert.Equal(0m, Round(0m, "Q"));

            // Nearest but never zero: 0.04 is nearest to 0.0, so it is lifted to one tenth. 0.7 is
            // 0.05 from 0.75 and 0.2 from 0.5, so the result is 0.75.
            props.Set("ITK.RoundingSettings.RoundingOption", "NEVERZERONEARESTUNITROUNDING");
            Assert.Equal(0.1m, Round(0.04m, "T"));
            Assert.Equal(0.75m, Round(0.7m, "Q"));
        }

        [Fact]
        public async Task MatterValidationGivesAnErrorIssueForAMissingCodeOrHoursOutOfRangeAndNoneForACompleteEntry()
        {
            var props = new PropertyService();
            // Selection0 is enabled, required and labelled "Activity" on list "ACT", and negative
            // hours are not allowed. The issue texts below are built from these settings.
            var matters = Matters(props, new MatterConstraints
            {
                MatterId = "M-1",
                AllowNegativeWorkHours = false,
                Selection0 = new SelectionList { Enabled = true, Required = true, SelectionLabel = "Activity", SelectionListId = "ACT" }
            });
            // The only valid code is A100. The list is stored in SmartSelectionLists under its
            // list id, so validation can check an entered code against it.
            var codes = new SelectionListItems { SelectionListId = "ACT" };
            codes.SelectionItems.Add(new SelectionListItem { SelectionId = "A100", SelectionLabel = "A100", SelectionDescription = "Review" });
            matters.SmartSelectionLists.AddOrUpdate("ACT", new SmartSelectionList(codes, props));
            var validate = new ValidateService(matters);

            // A new entry is built for every call, with a description always set, so only the code
            // and the hours differ between the cases.
            async Task<List<TimeCardIssue>> Issues(string code, decimal hours)
            {
                var entry = new TimeEntryModel(null, null, matters, props, null) { MatterId = "M-1", WorkHours = hours, WorkDescription = "Call" };
                entry.SelectionId0 = code;
                return (await validate.ValidateMatterConstraints(entry)).TimeCardIssues;
            }

            // Assert.Single also proves that an empty required code produces no second issue
            // beside the missing-code error.
            var missing = Assert.Single(await Issues("", 1.5m));
            Assert.Equal((Severity.Error, IssueType.Matter, "Activity Cannot Be Empty"), (missing.Severity, missing.Type, missing.Label));
            // 24.25 is just above the 24-hour limit.
            var tooLong = Assert.Single(await Issues("A100", 24.25m));
            Assert.Equal((Severity.Error, "Work Hours may not exceed 24 hours"), (tooLong.Severity, tooLong.Message));
            var negative = Assert.Single(await Issues("A100", -1m));
            Assert.Equal((Severity.Error, "Work Hours Cannot Be Negative"), (negative.Severity, negative.Message));
            // Z999 is not in the ACT list, so the code is reported as invalid rather than missing.
            var unknownCode = Assert.Single(await Issues("Z999", 1.5m));
            Assert.Equal((Severity.Error, "Activity Is Invalid"), (unknownCode.Severity, unknownCode.Label));
            // Exactly 24 hours gives no issue, so the limit includes 24.
            Assert.Empty(await Issues("A100", 24m));
        }

        public class Note { public string Text { get; set; } }

        /// <summary>
        /// Each online operation is recorded as "verb text" and the input is returned.
        /// NoConnectionExecution returns the item and records nothing, so work done offline never
        /// shows in Sent.
        /// </summary>
        class NoteSync : SyncService<Note>
        {
            public readonly List<string> Sent = new List<string>();
            public NoteSync(ICacheService cache) : base(cache) { }
            public override int SyncPriority => 1;
            public override Task<Note> Insert(Note input) { Sent.Add("insert " + input.Text); return Task.FromResult(input); }
            public override Task<Note> Update(Note input) { Sent.Add("update " + input.Text); return Task.FromResult(input); }
            public override Task<Note> Delete(Note input) { Sent.Add("delete " + input.Text); return Task.FromResult(input); }
            public override Task<Note> NoConnectionExecution(SyncItem<Note> input) => Task.FromResult(input.Item);
        }

        /// <summary>
        /// NetworkAccess can be set by the test, and ConnectivityChanged ignores every handler. No
        /// change event ever fires, so a change is seen only when the service reads NetworkAccess
        /// again.
        /// </summary>
        class Network : IConnectivityEssentialsWrapperService
        {
            public ConnectivityType NetworkAccess { get; set; }
            public event EventHandler<ConnectivityTypeChangedEventArgs> ConnectivityChanged { add { } remove { } }
        }

        [Fact]
        public async Task ChangesMadeOfflineAreQueuedOnePerKeyAndSentWhenSyncRunsOnline()
        {
            var network = new Network { NetworkAccess = ConnectivityType.NoConnection };
            var connectivity = new ConnectivityService(null, network);
            var cache = new CacheService(connectivity);
            var notes = new NoteSync(cache);
            var sync = new SyncManager(cache, new FullTimeKeepLogger(), connectivity).RegisterSyncService(notes);

            // Even offline, Insert hands back the note it was given.
            Assert.Equal("v1", (await sync.Insert("LOCAL-1", new Note { Text = "v1" })).Text);
            Assert.True(await sync.IsSomethingPendingToSync());
            await sync.Update("LOCAL-1", new Note { Text = "v2" }); // folds into the queued insert
            await sync.Insert("LOCAL-2", new Note { Text = "gone" });
            await sync.Delete("LOCAL-2", new Note { Text = "gone" }); // cancels the queued insert
            // Nothing reaches NoteSync while offline.
            Assert.Empty(notes.Sent);

            Assert.False(await sync.SyncPendingItems()); // still offline: nothing sent, all kept
            Assert.Empty(notes.Sent);

            // No change event fires, so the next sync call is the first to see the connection.
            network.NetworkAccess = ConnectivityType.Connection;
            Assert.True(await sync.SyncPendingItems());
            // Only one insert is sent, carrying v2. The update of LOCAL-1 folded into its insert,
            // and LOCAL-2's insert and delete cancelled each other, so nothing is sent for
            // LOCAL-2.
            Assert.Equal(new[] { "insert v2" }, notes.Sent);
            Assert.False(await sync.IsSomethingPendingToSync());

            await sync.Update("TE-9", new Note { Text = "v3" }); // online: sent at once, nothing left queued
            Assert.Equal(new[] { "insert v2", "update v3" }, notes.Sent);
            Assert.False(await sync.IsSomethingPendingToSync());
        }
    }
}
