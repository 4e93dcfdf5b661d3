using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Services;
using iTimeKeep.DeviceStandIn;
using iTimeKeep.PhoneStandIn;
using iTK_UniversalCore;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace iTimeKeep.Start
{
    /// <summary>
    /// Does what the phone's platform project does: puts the device in place, registers the
    /// services the platform provides, creates App, starts it and hands the screen to the text screen.
    /// </summary>
    public static class AppHost
    {
        /// <summary>link ("[ID] URL", as the platform's link service hands it over: the link's id and URL) is
        /// the link the app is opened with; the text screen's `link` opens one while the app runs.</summary>
        public static Application Run(string serverAddress, string storageFolder, TextReader input, TextWriter output, string link = null)
        {
            if (storageFolder != null)
                Xamarin.Essentials.DeviceStorage.Folder = storageFolder;
            DevicePlatform.Init(storageFolder);
            DevicePlatform.PopupStack = () => PopupNavigation.Instance.PopupStack.ToList<Page>();
            DevicePlatform.PopPopupAsync = () => PopupNavigation.Instance.PopAsync();
            // The platform's touch effect (iTimeKeep.Effects.TouchEffect) reports presses and releases.
            DevicePlatform.Touch = v => v.Effects.OfType<Effects.TouchEffect>().FirstOrDefault() is Effects.TouchEffect t
                ? pressed => t.OnTouchAction(v, new TouchActionEventArgs(1, pressed ? TouchActionType.Pressed : TouchActionType.Released, Point.Zero, pressed))
                : (Action<bool>)null;

            PhoneServices.RegisterAll();
            Factory.RegisterLazySingleton<IViewManager>(() => new DeviceViewManager());
            Factory.RegisterLazySingleton<ITelemetry>(() => new TelemetryNOOP());
            Factory.RegisterLazySingleton<ICryptography>(() => new Cryptography());
            Factory.RegisterLazySingleton<ISecureStorage>(() => new SecureStorageForms(new LegacySecureStorage()));
            Factory.RegisterLazySingleton<IAddTimeWidgetService>(() => new AddTimeWidgetService());
            Factory.RegisterLazySingleton<IHttpMessageHandlerService>(() => new ServerAddressHandlerService(serverAddress));
            // The platform's web views load their pages through the same handler.
            DevicePlatform.WebHandler = () => Factory.Resolve<IHttpMessageHandlerService>().GetCustomHttpMessageHandler();

            DevicePlatform.OpenLink = text =>
            {
                var opened = LinkOf(text);
                DevicePlatform.Ui.Invoke(() => Application.Current.SendSleep());
                DevicePlatform.WaitSettled();
                DevicePlatform.Ui.Invoke(() => { SettingsApp.Current().Link = opened; Application.Current.SendResume(); });
            };
            DevicePlatform.Watch = Watch;
            return DevicePlatform.Run(() =>
            {
                // A phone starts the app in a new process: the app's own singletons from an app run before in this one go.
                foreach (var type in new[] { typeof(ApplicationModel), typeof(SettingsApp), typeof(SettingsUser) })
                    type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).Single(f => f.FieldType == type).SetValue(null, null);
                // The platform stores the link before App starts; a running app gets it on coming back from the background.
                SettingsApp.Current().Link = link == null ? null : LinkOf(link);
                return new App();
            }, input, output);
        }

        /// <summary>The paired watch: the app's own watch client, with the settings the phone stored for it, adds an entry
        /// from the text (`add TEXT`) or reads today's figures (`stats`); returns what came back.</summary>
        static string Watch(string command)
        {
            var watch = new Watch_iTimeKeepServices(Factory.Resolve<IWearableSecureStorage>());
            if (command == "stats")
            {
                var stats = watch.GetWatchData().GetAwaiter().GetResult();
                return stats.Status.IsError() ? stats.Status.ErrorCode + " " + stats.Status.ErrorDescription
                    : $"today {stats.Response.WorkHours_TodayTotal} h billable, daily goal {stats.Response.WorkHours_DailyGoal} h";
            }
            if (!command.StartsWith("add ")) throw new ArgumentException("watch add TEXT | watch stats");
            var added = watch.AddTimeEntryFromTextAsync(command.Substring(4)).GetAwaiter().GetResult();
            return added.Status.IsError() ? added.Status.ErrorCode + " " + added.Status.ErrorDescription
                : $"{added.Response.ChangedTimeEntry.Metadata.Status} {added.Response.ChangedTimeEntry.WorkHours} h: {added.Response.ChangedTimeEntry.WorkDescription}";
        }

        /// <summary>"[ID] URL" as a DeepLink; the add-time widget's URL alone is the widget's link.</summary>
        public static DeepLink LinkOf(string text)
        {
            var parts = text.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1 && parts[0].StartsWith(AddTimerDeepLink.WidgetAddTimeUrl))
                return DeepLinkExtensions.GenerateWidgetAddTimeLink();
            var url = new Uri(parts[parts.Length - 1].Trim(), UriKind.Absolute);
            return new DeepLink { Id = parts.Length > 1 ? parts[0] : null, Link = url, Title = text, Referral = "Link" };
        }
    }

    /// <summary>
    /// The platform's view manager: a popup is dismissed by closing the open popups.
    /// </summary>
    public class DeviceViewManager : FormsViewManager
    {
        protected override void DissmisPopUp()
        {
            PopupNavigation.Instance.PopAllAsync();
        }
    }

    /// <summary>
    /// Hands the app an HTTP handler that sends the requests for the hosts the code names
    /// (all under .example) to the given server address instead, and fails them while the device has no network.
    /// </summary>
    public class ServerAddressHandlerService : IHttpMessageHandlerService
    {
        private readonly Uri _server;

        public ServerAddressHandlerService(string serverAddress)
        {
            _server = new Uri(serverAddress);
        }

        public HttpMessageHandler GetCustomHttpMessageHandler()
        {
            return new RedirectingHandler(_server);
        }

        private class RedirectingHandler : DelegatingHandler
        {
            private readonly Uri _server;

            public RedirectingHandler(Uri server) : base(new HttpClientHandler())
            {
                _server = server;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (request.RequestUri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
                {
                    request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = _server.Scheme, Host = _server.Host, Port = _server.Port }.Uri;
                }
                // With no network a phone's requests fail.
                if (Xamarin.Essentials.Connectivity.NetworkAccess != Xamarin.Essentials.NetworkAccess.Internet)
                    throw new HttpRequestException("Network is unreachable");
                // The screen waits for answers the app is waiting on.
                Interlocked.Increment(ref DevicePlatform.RequestsInFlight);
                try { return await base.SendAsync(request, cancellationToken); }
                finally { Interlocked.Decrement(ref DevicePlatform.RequestsInFlight); }
            }
        }
    }
}
