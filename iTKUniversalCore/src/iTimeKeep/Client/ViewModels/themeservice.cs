/*
 * Applies and stores the user's colour theme. ChangeTheme compares the requested name with the
 * value saved under "Theme" in secure storage. Only if they differ does it load the theme into the
 * design service, save it, send it to the server as a property and broadcast a ThemeColorChanged
 * message. LoadInitialTheme reapplies the saved theme at start-up.
 */
using System.Threading.Tasks;
using iTimeKeep.Client.Services;

namespace iTimeKeep.Client.ViewModels
{
    public partial class ThemeService : IThemeService
    {
        readonly ISecureStorage _secureStorage;
        readonly IPropertyService _propertyService;
        readonly IMessengerService _messengerService;
        readonly IDesignService _designService;

        public ThemeService(
            ISecureStorage secureStorage = null,
            IPropertyService propertyService = null,
            IDesignService designService = null,
            IMessengerService messengerService = null
            )
        {
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _secureStorage = secureStorage ?? Factory.Resolve<ISecureStorage>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _designService = designService ?? Factory.Resolve<IDesignService>();

        }

        public async Task ChangeTheme(string theme)
        {
            // Null or empty names are ignored and nothing is loaded, saved or sent.
            if (string.IsNullOrEmpty(theme)) return;

            var newTheme = await _secureStorage.LoadInformationAsync("Theme");

            // The request is compared with the stored value, not with the design on screen: stored
            // "X" and a request for "X" runs no step at all.
            if (theme != newTheme)
            {
                // The design is loaded before the storage and server calls are awaited, so if a
                // later await throws, the new theme is already shown but may not be saved, sent or
                // announced.
                _designService.LoadTheme(theme);
                await _secureStorage.StoreInformationAsync("Theme", theme);
                await _propertyService.SetAndSendToServerAsync("Applications.UserTheme.ColorTheme", theme);
                _messengerService.Send(new ThemeColorChangeMessage(theme), "ThemeColorChanged");
            }
        }

        public async Task LoadInitialTheme()
        {
            var t = await _secureStorage.LoadInformationAsync("Theme");
            // A missing theme, or the stored value "SYTEZA", leaves the current design
            // unchanged.
            if (string.IsNullOrEmpty(t) || t.Equals("SYTEZA")) return;
            _designService.LoadTheme(t);
        }
    }
}
