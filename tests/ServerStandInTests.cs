using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;
using iTimeKeep.Stubs.Server;
using iTimeKeepContracts.v3;
using Xunit;
using SdkUtils = ElvaVik.iTimeKeep.SDK.v3.Utils;

namespace iTimeKeep.Tests
{
    /// <summary>
    /// One server stand-in, started in this process on a free port, for the tests of this class.
    /// </summary>
    public sealed class ServerStandInFixture : IAsyncLifetime
    {
        public ServerStandIn Server { get; private set; }

        public Task InitializeAsync()
        {
            Server = ServerStandIn.Start(0);
            return Task.CompletedTask;
        }

        public Task DisposeAsync()
        {
            return Server.StopAsync();
        }
    }

    /// <summary>
    /// Sends every request of the app's web client to the stand-in: scheme, host and port are
    /// replaced, the path is kept (as the platform's handler does for the app).
    /// </summary>
    public sealed class ToStandInHandler : DelegatingHandler
    {
        /// <summary>
        /// Only the scheme, host and port of this address are used; its path plays no part in the
        /// rewrite.
        /// </summary>
        readonly Uri _target;

        public ToStandInHandler(string baseUrl)
            : base(new HttpClientHandler())
        {
            _target = new Uri(baseUrl);
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = _target.Scheme, Host = _target.Host, Port = _target.Port }.Uri;
            return base.SendAsync(request, cancellationToken);
        }
    }

    /// <summary>
    /// The app's own web client (iTimeKeepAccount, iTimeKeepClient_Private) against the stand-in.
    /// </summary>
    public class ServerStandInTests : IClassFixture<ServerStandInFixture>
    {
        const string Timekeeper = "alex.morgan@lawfirm.example";
        const string Password = "Timekeeper#1";

        readonly ServerStandInFixture _fixture;

        public ServerStandInTests(ServerStandInFixture fixture)
        {
            _fixture = fixture;
        }

        iTimeKeepClient_Private Client(string userName = Timekeeper, string password = Password)
        {
            // Each call builds a new account, so a client never reuses another test's sign-in; the
            // handler goes to the account so every request it makes is redirected.
            var account = new iTimeKeepAccount("iTimeKeep.Tests", new AccountCredentials { UserName = userName, Password = password }, null, new ToStandInHandler(_fixture.Server.BaseUrl));
            return new iTimeKeepClient_Private(account);
        }

        static string Today()
        {
            // The SDK's own date-only formatter is used so WorkDate has the same form the client
            // sends for any other entry.
            return SdkUtils.FormatDateOnly(DateTime.Today);
        }

        [Fact]
        public async Task SignInGivesATokenTheClientAccepts()
        {
            var account = new iTimeKeepAccount("iTimeKeep.Tests", new AccountCredentials { UserName = Timekeeper, Password = Password }, null, new ToStandInHandler(_fixture.Server.BaseUrl));

            // The JWT checks below require the token's validity window to cover the present
            // moment.
            var status = await account.EnsureUserAuthenticated();

            Assert.Equal("OK", status.ErrorCode);
            Assert.False(account.JWT.IsExpiredOrWillExpireSoon());
            Assert.False(account.JWT.IsNotYetValid());
        }

        [Fact]
        public async Task WrongPasswordIsAnsweredBadLogin()
        {
            var client = Client(password: "not-the-password");

            // The wrong password shows up on the first call that needs sign-in, and comes back as
            // BAD_LOGIN in the result's status, since the test reads the result instead of
            // catching an exception.
            var result = await client.LoadUserSubscriptions();

            Assert.Equal("BAD_LOGIN", result.Status.ErrorCode);
            Assert.False(string.IsNullOrWhiteSpace(result.Status.ErrorDescription));
        }

        [Fact]
        public async Task SubscriptionsListTheTimekeepersFirm()
        {
            var result = await Client().LoadUserSubscriptions();

            Assert.Equal("OK", result.Status.ErrorCode);
            var firm = Assert.Single(result.Response);
            Assert.True(firm.Subscription.IsAvailable);
            Assert.Contains("Timekeeper", firm.Permissions);
            Assert.Equal(Timekeeper, firm.User.Email);
            Assert.EndsWith("/", firm.Subscription.ServiceURLs.Single(u => u.Name == "ITK_BaseURL_REST").Value);
        }

        [Fact]
        public async Task AddedTimeEntryIsReadBack()
        {
            var client = Client();
            // The client is initialized with its default subscription before any entry call, as in
            // the timer test below.
            Assert.Equal("OK", (await client.InitializeWithDefaultSubscription()).ErrorCode);

            var added = await client.AddTimeEntry(new Request_TimeEntryChange
            {
                Entry = new TimeEntry { MatterId = "1000-001", WorkDate = Today(), WorkHours = 1.2m, WorkDescription = "Drafted the reply brief" },
                Submit = true
            });
            Assert.Equal("OK", added.Status.ErrorCode);
            var id = added.Response.ChangedTimeEntry.TimeEntryId;

            var read = await client.GetTimeEntriesById(new Request_GetTimeEntriesById { TimeEntryIds = new List<string> { id } });

            Assert.Equal("OK", read.Status.ErrorCode);
            var entry = Assert.Single(read.Response.TheTimeEntries);
            Assert.Equal("Drafted the reply brief", entry.WorkDescription);
            Assert.Equal(1.2m, entry.WorkHours);
            // Submit = true on the add is what makes the stored entry read back as Saved; the
            // response also carries the entry's matter in TheMatters.
            Assert.Equal("Saved", entry.Metadata.Status);
            Assert.Contains(read.Response.TheMatters, m => m.MatterId == "1000-001");
        }

        [Fact]
        public async Task StartingATimerStopsTheRunningOneAndStoppingAccumulatesTime()
        {
            var client = Client();
            await client.InitializeWithDefaultSubscription();
            // Drafts are added without Submit and without hours, so any time they hold comes from
            // the timers.
            async Task<TimeEntry> Draft(string text) => (await client.AddTimeEntry(new Request_TimeEntryChange
            {
                Entry = new TimeEntry { MatterId = "2000-001", WorkDate = Today(), WorkDescription = text }
            })).Response.ChangedTimeEntry;
            TimerInfo Timer(TimeEntry entry) => new TimerInfo
            {
                TimeEntryInfo = new TimeEntryVersion { TimeEntryId = entry.TimeEntryId, VersionId = entry.Metadata.VersionId },
                StartingTimeUTC = SdkUtils.FormatUTCDateTime(DateTime.UtcNow)
            };
            var first = await Draft("Reviewed closing documents");
            var second = await Draft("Called the seller's counsel");

            await client.StartTimer(Timer(first));
            // Each timer runs for about 50 ms; the asserts require only 40, leaving margin for
            // timer resolution.
            await Task.Delay(50);
            var started = await client.StartTimer(Timer(second));
            await Task.Delay(50);
            var stopped = await client.StopTimer(new TimeEntryVersion { TimeEntryId = second.TimeEntryId, VersionId = second.Metadata.VersionId });

            Assert.Equal("OK", started.Status.ErrorCode);
            // Starting the second timer returns the first one as StoppedTimer, with the time it
            // ran before being stopped.
            Assert.Equal(first.TimeEntryId, started.Response.StoppedTimer.TimeEntryInfo.TimeEntryId);
            Assert.True(started.Response.StoppedTimer.AccumulatedMilliseconds >= 40);
            Assert.Equal("OK", stopped.Status.ErrorCode);
            // A stopped timer reports an empty start time but keeps its accumulated milliseconds.
            Assert.Equal("", stopped.Response.StartingTimeUTC);
            Assert.True(stopped.Response.AccumulatedMilliseconds >= 40);
        }
    }
}
