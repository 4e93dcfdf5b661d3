/*
 * Lets the user switch the colour theme, change the PIN and open the debug information screen,
 * each through its own AsyncCommand built in the constructor. Each service is taken from the
 * constructor or, when null, resolved from Factory. The current theme is read from the property
 * service once, at construction. A theme change goes through an action sheet and then the theme
 * service, and ThemeSelected follows only after that call returns.
 */
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Settings screen: colour theme, change PIN and debug information.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        readonly IThemeService _themeService;
        readonly IPropertyService _propertyService;
        readonly IUserService _userService;
        readonly ICrossDialog _crossDialog;

        /// <summary>
        /// The themes the app's resources define (Keys); the stored value is one of these names.
        /// </summary>
        public static readonly string[] Themes = { Keys.SytezaTheme, Keys.AlvatiaTheme, Keys.DawnTheme, Keys.AquaTheme };

        /// <summary>
        /// Each optional service lets a caller supply its own instance; a null argument falls back
        /// to Factory.Resolve.
        /// </summary>
        public SettingsViewModel(IThemeService themeService = null, IPropertyService propertyService = null, IUserService userService = null, ICrossDialog crossDialog = null) : base("Settings")
        {
            _themeService = themeService ?? Factory.Resolve<IThemeService>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _userService = userService ?? Factory.Resolve<IUserService>();
            _crossDialog = crossDialog ?? Factory.Resolve<ICrossDialog>();

            ChangeThemeCommand = new AsyncCommand(ChangeThemeHandler, nameof(ChangeThemeCommand), this);
            ChangePinCommand = new AsyncCommand(ChangePinHandler, nameof(ChangePinCommand), this, true);
            DebugInfoCommand = new AsyncCommand(DebugInfoHandler, nameof(DebugInfoCommand), this, true);

            // Read only here, so a theme stored elsewhere after construction is not picked up
            // until a new SettingsViewModel is made.
            ThemeSelected = _propertyService.Theme();
        }

        public AsyncCommand ChangeThemeCommand { get; private set; }
        public AsyncCommand ChangePinCommand { get; private set; }
        public AsyncCommand DebugInfoCommand { get; private set; }

        string _themeSelected;
        public string ThemeSelected
        {
            get => _themeSelected;
            set => SetValue(ref _themeSelected, value);
        }

        /// <summary>
        /// Read from the user service on every access; nothing here raises a change notification
        /// for it.
        /// </summary>
        public bool CanChangePin => _userService.CanChangePin;

        /// <summary>
        /// Lets the user pick one of the themes; ThemeService stores it on the device, sends it to
        /// the server and notifies the app.
        /// </summary>
        async Task ChangeThemeHandler()
        {
            // The current theme is passed as the highlighted choice; whatever comes back that is
            // not one of Themes, such as the cancel text or null, is rejected by the next check.
            var selected = await _crossDialog.DisplayActionSheet("Theme", "Cancel", null, ThemeSelected, Themes);
            // Choosing the theme already in use returns early, so no service call is made for a
            // change that would do nothing.
            if (!Themes.Contains(selected) || selected == ThemeSelected)
                return;

            await ExecuteWithPossibleError(async () =>
            {
                await _themeService.ChangeTheme(selected);
                // Set only after ChangeTheme returns, so a failed change leaves the previous theme
                // showing.
                ThemeSelected = selected;
            }, "The theme could not be changed");
        }

        async Task ChangePinHandler()
        {
            // Checked again here, so the command does nothing when the user service does not allow
            // a PIN change.
            if (!CanChangePin)
                return;
            await ViewManager.PushView(new ChangePinViewModel(UserPINViewModel.WizardTypes.Change));
        }

        async Task DebugInfoHandler()
        {
            await ViewManager.PushView(new DebugInfoViewModel());
        }
    }
}
