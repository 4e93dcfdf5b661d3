/*
 * Tests deep links both through the running app and handler by handler. Most tests start the app
 * on the text screen with this instance's device folder. They either hand a link in at start or
 * send `link <id> <url>` commands after signing in, then read the resulting screens with Last and
 * Look. One test swaps the registered IViewManager for a recorder to see which view model each
 * link pushes, and restores the device view manager before asserting. The last test calls each
 * handler's ValidateLink directly and captures, through a recording messenger, the reason sent
 * when a link is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.DeviceStandIn;
using iTimeKeep.Start;
using iTK_UniversalCore;
using iTK_UniversalCore.Manager;
using iTK_UniversalCore.ViewModels;
using Xunit;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// Links handed to the app as its platform does (the start's --link and the text screen's
    /// `link`), against the server stand-in; then the links' own rules.
    /// </summary>
    public class DeepLinkTests : AppJobTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a new device folder, and
        /// every Drive call within one test reuses it.
        /// </summary>
        readonly string _storage = NewDevice();

        /// <summary>
        /// Popups are closed before the base disposal, so a popup left open by this test does not
        /// appear in a later test's screens.
        /// </summary>
        public override Task DisposeAsync()
        {
            ClosePopups();
            return base.DisposeAsync();
        }

        // A started phone shows no popup of an earlier app.
        static void ClosePopups()
        {
            // Closing runs only after the platform is initialized, and it runs on the UI thread
            // through DevicePlatform.Ui.
            if (DevicePlatform.IsInitialized)
                DevicePlatform.Ui.Invoke(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
        }

        /// <summary>
        /// Clears popups, then runs the commands on this test's device. link is the start link, or
        /// null for a normal start.
        /// </summary>
        string Drive(string link, params string[] commands)
        {
            ClosePopups();
            return Run(_storage, commands, link);
        }

        /// <summary>
        /// Takes the first entry with this description from the server's first subscription. First
        /// throws if there is no match, which fails the test early.
        /// </summary>
        string EntryId(string description) => _server.State.Subscriptions[0].TimeEntries.First(t => t.WorkDescription == description).TimeEntryId;

        [Fact]
        public void StartWithAnEditLinkOpensTheEntryAfterSignIn()
        {
            // The link is handed in at start, before sign-in. The editor is expected to appear
            // only after the sign-in commands have run.
            var screen = Last(Drive("639925164490494319 https://links.example/edit?id=" + EntryId("Board meeting preparation"), SignIn.Append("look").ToArray()), "look");
            Assert.Contains("[EditTimePage]", screen);
            Assert.Contains("Board meeting preparation", screen);
        }

        [Fact]
        public void MyTimeLinkFiltersTheListAndEditLinksOpenTheEntryOrAreAnswered()
        {
            // After sign-in, four links arrive as commands: a filtered My Time, a calendar date,
            // an edit of an existing entry, and an edit of id 999999.
            var screen = Drive(null, SignIn.Concat(new[] { "link 639837559451102872 https://links.example/mytime?period=today&status=drafts", "look",
                "link 697384195941030880 https://links.example/calendar?date=20240131", "link 639925164490494319 https://links.example/edit?id=" + EntryId("Board meeting preparation"), "look",
                "link 639925164490494319 https://links.example/edit?id=999999", "wait 1" }).ToArray());
            var filtered = Look(screen, 2);
            Assert.Contains("[MyTimePage]", filtered);
            Assert.Contains("Title search", filtered);
            // The drafts filter is expected to leave this entry out of the list.
            Assert.DoesNotContain("Reviewed supply agreement", filtered);
            Assert.Contains("[TimeEntriesPage]", Last(screen, "link 697384195941030880"));
            Assert.Matches(@"\[EditTimePage\][^>]*Board meeting preparation", Look(screen));
            Assert.Contains("You don't have permissions to edit the Time Entry: 999999", Last(screen, "wait 1"));
        }

        [Fact]
        public void ALinkOpenedWhileThePinIsAskedOnReturnGoesToMyTimeAfterThePin()
        {
            // The verification timeout is set to zero seconds, so the PIN is expected to be asked
            // when the link brings the app back.
            _server.State.Subscriptions[0].SetProperty(1001, "ITK.ITK_UserVerificationTimeoutInSeconds", "0");
            // The four numbered taps enter the PIN that the sign-in set.
            var screen = Drive(null, SignIn.Concat(new[] { "menu", "tap Calendar",
                "link 639837559451102872 https://links.example/mytime?period=today&status=drafts", "look", "tap 1", "tap 2", "tap 3", "tap 4", "look" }).ToArray());
            // The PIN page must come before My Time. The link is carried out only after the PIN.
            Assert.Contains("[UserPINPage]", Look(screen, 2));
            var filtered = Look(screen);
            Assert.Contains("[MyTimePage]", filtered);
            Assert.Contains("Title search", filtered);
            Assert.DoesNotContain("Reviewed supply agreement", filtered);
        }

        [Fact]
        public void SubmitDraftsLinkSubmitsTheDraftsFromMyTime()
        {
            // The property enables bulk draft submit. Without it, the link is not expected to
            // offer the submit prompt.
            _server.State.Subscriptions[0].Properties["iTK.V1Compatibility.AllowBulkDraftSubmit"] = "true";
            // YES confirms the submit prompt and OK closes the result.
            var screen = Drive(null, SignIn.Concat(new[] { "link 698127283101221170 https://links.example/submit-drafts", "tap YES", "tap OK", "look" }).ToArray());
            Assert.Contains("You are about to submit 1 drafts", Last(screen, "link"));
            // The draft is expected to show as submitted under today.
            Assert.Matches(@"TODAY[^#]*SUBMITTED \| 2000-001: Property Purchase \| Title search", Last(screen, "look"));
        }

        [Fact]
        public void WidgetLinkOpensTheEditorAndThenGoesOnToMyTime()
        {
            // Only the first 13 sign-in commands are run before the widget link's editor is
            // checked. Cancel and NOT NOW then lead to My Time.
            var screen = Drive("itimekeep://widget-add-time", SignIn.Take(13).Concat(new[] { "look", "tap Cancel", "tap NOT NOW", "look" }).ToArray());
            Assert.Contains("Add Time [EditTimePage]", Look(screen, 2));
            Assert.DoesNotContain("Loading", Look(screen, 2));
            Assert.Contains("[MyTimePage]", Look(screen));
        }

        /// <summary>Records what a link pushes instead of showing it.</summary>
        class Pushes : DeviceViewManager
        {
            public readonly List<ViewModelBase> Pushed = new List<ViewModelBase>();
            public override Task PushView(ViewModelBase vm) { Pushed.Add(vm); return Task.CompletedTask; }
        }

        [Fact]
        public async Task LinksToTheOtherScreensLandOnTheirViewModels()
        {
            Drive(null, SignIn);
            var pushes = new Pushes();
            // The recorder replaces the view manager, so every push made by a link lands in
            // Pushed.
            Factory.Register<IViewManager>(() => pushes);
            var manager = new DeepLinkingManager(); // with the app's registrations, as MyTime's
            // The pushed types are compared in order with the dictionary's values, which enumerate
            // in the same order as its keys. So each link must push exactly one view model, and
            // the expected one.
            var links = new Dictionary<string, Type>
            {
                ["695196908436581206 https://links.example/settings"] = typeof(SettingsViewModel),
                ["695640072993632276 https://links.example/dashboard?periodmode=month&period=current"] = typeof(ReportsViewModel),
                ["695938345700410768 https://links.example/calendar"] = typeof(MonthlyStatsSimpleNonBillableViewModel),
                ["696990217953648540 https://links.example/missingtime?period=week"] = typeof(CalendarFilteredViewModel),
                ["697111728811402011 https://links.example/score"] = typeof(TimeScoreReportsViewModel),
                ["697679291077234255 https://links.example/releasetime"] = typeof(ReleaseTimeViewModel),
                ["697384195941030880 https://links.example/calendar?date=20240131"] = typeof(TimeEntriesViewModel),
                ["698517768010176550 https://links.example/my-assistants"] = typeof(MyAssistantsViewModel),
                ["726060198011906284 https://links.example/shortcuts"] = typeof(ShortCutsViewModel),
                ["761242003912730381 https://links.example/tempmatters"] = typeof(TemporaryMattersViewModel),
            };
            foreach (var link in links.Keys)
                await DevicePlatform.Ui.Invoke(() => manager.Execute(AppHost.LinkOf(link)));
            // The device view manager is registered again before the assertion, so a failing
            // assertion does not leave the recorder in place.
            Factory.RegisterLazySingleton<IViewManager>(() => new DeviceViewManager());
            Assert.Equal(links.Values, pushes.Pushed.Select(vm => vm.GetType()));
        }

        /// <summary>
        /// Records the Reason of each MessageInvalidLink sent. Any other sender adds null, which
        /// would show up in the comparison.
        /// </summary>
        class Messages : IMessengerService
        {
            public readonly List<string> Reasons = new List<string>();
            public void Send<TSender>(TSender sender, string message) where TSender : class => Reasons.Add((sender as MessageInvalidLink)?.Reason);
            public void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class { }
            public void Unsubscribe<TSender>(object subscriber, string message) where TSender : class { }
        }

        /// <summary>
        /// Builds a DeepLink from the id and URL and blocks until ValidateLink finishes.
        /// </summary>
        static bool Valid(IDeepLink handler, string id, string url) =>
            handler.ValidateLink(new DeepLink { Id = id, Link = new Uri(url) }).GetAwaiter().GetResult();

        [Fact]
        public void LinksAreCheckedByIdUrlAndQuery()
        {
            var myTime = new MyTimeDeepLink();
            Assert.True(Valid(myTime, "639837559451102872", "https://links.example/mytime?period=last7&status=errors"));
            Assert.False(Valid(myTime, "702548564056466022", "https://links.example/mytime")); // another id
            Assert.False(Valid(myTime, "639837559451102872", "https://links.example/mytime?period=TODAY")); // values are lower case
            Assert.False(Valid(myTime, "639837559451102872", "https://links.example/mytime?sort=date")); // unknown key
            Assert.False(Valid(myTime, "639837559451102872", "https://links.example/other"));

            var dashboard = new DashboardDeepLink();
            // period must match periodmode: This_Week passes with week, fails with month, and a
            // missing period fails too.
            Assert.True(Valid(dashboard, "695640072993632276", "https://links.example/d?periodmode=week&period=This_Week"));
            Assert.False(Valid(dashboard, "695640072993632276", "https://links.example/d?periodmode=month&period=This_Week"));
            Assert.False(Valid(dashboard, "695640072993632276", "https://links.example/d?periodmode=month"));

            Assert.True(Valid(new MissingTimeDeepLink(), "696990217953648540", "https://links.example/m?period=yesterday"));
            // Missing-time values are lower case as well.
            Assert.False(Valid(new MissingTimeDeepLink(), "696990217953648540", "https://links.example/m?period=Week"));

            var calendar = new CalendarWithDateDeepLink();
            // Parse takes eight digits, year then month then day, and returns null for any other
            // form.
            Assert.Equal(new DateTime(2024, 1, 31), calendar.Parse("20240131"));
            Assert.Null(calendar.Parse("2024-01-31"));
            // Day-first digits fail to parse, so the link is refused.
            Assert.False(Valid(calendar, "697384195941030880", "https://links.example/c?date=31012024"));

            var messages = new Messages();
            // The recording messenger is passed in, so refusals can be read from Reasons.
            var release = new ReleaseTimeDeepLink(messengerService: messages);
            // Release permission is read from GlobalInfo when the link is validated.
            SettingsApp.Current().GlobalInfo = new iTimeKeepContracts.v3.GlobalInformation { SystemAllowsTimeEntryRelease = true };
            Assert.True(Valid(release, "697679291077234255", "https://links.example/releasetime"));
            Assert.False(Valid(release, "697679291077234255", "https://links.example/releasetime/")); // the URL must be equal
            SettingsApp.Current().GlobalInfo = new iTimeKeepContracts.v3.GlobalInformation { SystemAllowsTimeEntryRelease = false };
            Assert.False(Valid(release, "697679291077234255", "https://links.example/releasetime"));
            // Only one reason is recorded. The trailing-slash refusal sent no message, and the
            // permission refusal did.
            Assert.Equal(new[] { "You don't have permissions to release Time Entries" }, messages.Reasons);
        }
    }
}
