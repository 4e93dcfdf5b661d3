using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Services;
using iTimeKeep.DeviceStandIn;
using iTimeKeep.PhoneStandIn;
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
        public static Application Run(string serverAddress, string storageFolder, TextReader input, TextWriter output)
        {
            if (storageFolder != null)
                Xamarin.Essentials.DeviceStorage.Folder = storageFolder;
            DevicePlatform.Init(storageFolder);
            DevicePlatform.PopupStack = () => PopupNavigation.Instance.PopupStack.ToList<Page>();
            DevicePlatform.PopPopupAsync = () => PopupNavigation.Instance.PopAsync();

            PhoneServices.RegisterAll();
            Factory.RegisterLazySingleton<IViewManager>(() => new DeviceViewManager());
            Factory.RegisterLazySingleton<ITelemetry>(() => new TelemetryNOOP());
            Factory.RegisterLazySingleton<ICryptography>(() => new Cryptography());
            Factory.RegisterLazySingleton<ISecureStorage>(() => new SecureStorageForms(new LegacySecureStorage()));
            Factory.RegisterLazySingleton<IAddTimeWidgetService>(() => new AddTimeWidgetService());
            Factory.RegisterLazySingleton<IHttpMessageHandlerService>(() => new ServerAddressHandlerService(serverAddress));

            return DevicePlatform.Run(() => new App(), input, output);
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
    /// (all under .example) to the given server address instead.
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

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                if (request.RequestUri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
                {
                    request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = _server.Scheme, Host = _server.Host, Port = _server.Port }.Uri;
                }
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
