/*
 * Backs the side menu. The constructor resolves services, falling back to Factory when none are
 * passed, and reads user and permission flags once. OnViewLoaded loads principals and pending
 * delegate requests before it builds the timekeeper label and subscribes to theme and avatar
 * messages, and Dispose removes those subscriptions. A menu tap arrives as a string key through
 * MenuOptionNavigationCommmand, which closes the menu, refreshes the offline flag and dispatches
 * to a handler that mostly pushes a view through ViewManager. Closing the menu and disabling input
 * both act on the home page returned by NavHelper.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;
using iTK_UniversalCore.Code;
using iTK_UniversalCore.Controllers;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class MenuViewModel : ViewModelBaseSubmitTimeCards
    {
        /// <summary>
        /// Its argument is the option key matched by the switch in MenuOptionNavigation; an unknown
        /// key does nothing after the menu closes.
        /// </summary>
        public IAsyncCommand<string> MenuOptionNavigationCommmand { get; private set; }
        public IAsyncCommand CloseMenuCommand { get; private set; }
        readonly IMessengerService _messengerService;
        readonly ILoadCoordinator _loadCoordinator;
        readonly ICultureService _cultureService;
        readonly IWebService _webService;
        readonly IDelegationManager _delegationManager;
        readonly IPropertyService _property;
        readonly IUserService _userService;

        /// <summary>
        /// Read from the delegation manager on each get, unlike the flags below, which are copied
        /// once in the constructor.
        /// </summary>
        public bool CanActAsPrincipal => _delegationManager.CanActAsPrincipal;

        string _avatarUrl;
        public string AvatarUrl
        {
            get => _avatarUrl;
            set => SetValue(ref _avatarUrl, value);
        }

        string _UserFullName;
        public string UserFullName
        {
            get => _UserFullName;
            set => SetValue(ref _UserFullName, value);
        }

        string _UserName;
        public string UserName
        {
            get => _UserName;
            set => SetValue(ref _UserName, value);
        }

        string _MyTimeKeeper;
        public string MyTimeKeeper
        {
            get => _MyTimeKeeper;
            set => SetValue(ref _MyTimeKeeper, value);
        }

        bool _CanReleaseTime;
        public bool CanReleaseTime
        {
            get => _CanReleaseTime;
            set => SetValue(ref _CanReleaseTime, value);
        }

        bool _CanSubmitAll;
        public bool CanSubmitAll
        {
            get => _CanSubmitAll;
            set => SetValue(ref _CanSubmitAll, value);
        }

        bool _CanActAsDelegate;
        public bool CanActAsDelegate
        {
            get => _CanActAsDelegate;
            set => SetValue(ref _CanActAsDelegate, value);
        }

        bool _shortCutsOptionVisible;
        public bool ShortCutsOptionVisible
        {
            get => _shortCutsOptionVisible;
            set => SetValue(ref _shortCutsOptionVisible, value);
        }

        bool _allowTemporaryMatters;
        public bool AllowTemporaryMatters
        {
            get => _allowTemporaryMatters;
            set => SetValue(ref _allowTemporaryMatters, value);
        }

        string _themeSelected;
        public string ThemeSelected
        {
            get => _themeSelected;
            set => SetValue(ref _themeSelected, value);
        }

        bool _enabledTimers;
        public bool EnabledTimers
        {
            get => _enabledTimers;
            set => SetValue(ref _enabledTimers, value);
        }


        /// <summary>
        /// Every service parameter is optional so callers can inject their own, and a null one is
        /// resolved from Factory. The subscription and vault services are used only here, to fill
        /// the name fields, and are not kept.
        /// </summary>
        public MenuViewModel(
            IUserService userService = null,
            IPropertyService property = null,
            IDelegationManager delegationManager = null,
            IWebService webService = null,
            IVaultService vaultService = null,
            ISubscriptionService subscriptionService = null,
            ICultureService cultureService = null,
            ILoadCoordinator loadCoordinator = null,
            IMessengerService messengerService = null) : base("MenuViewModel")
        {
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            _cultureService = cultureService ?? Factory.Resolve<ICultureService>();
            _userService = userService ?? Factory.Resolve<IUserService>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _webService = webService ?? Factory.Resolve<IWebService>();
            var subscription = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            var vault = vaultService ?? Factory.Resolve<IVaultService>();

            MenuOptionNavigationCommmand = new AsyncCommand<string>(
                async (arg) => { await this.MenuOptionNavigation(arg); },
                "MenuOptionNavigationCommmand",
                this);

            CloseMenuCommand = new AsyncCommand(
                async () => { await this.CloseMenuHandler(); },
                 "CloseMenuCommand",
                 this);

            // These flags are snapshots taken at construction, so later changes to settings or
            // properties are not picked up. AvatarUrl and ThemeSelected are the exceptions,
            // because the message subscriptions in OnViewLoaded keep them updated.
            CanReleaseTime = SettingsApp.Current().GlobalInfo.SystemAllowsTimeEntryRelease;
           

            CanSubmitAll = _property.AllowBulkDraftSubmit();
            // Joined with a single space, so first name A and last name B give "A B".
            UserFullName = subscription.CurrentSubscriptionInfo.User.FirstName + " " + subscription.CurrentSubscriptionInfo.User.LastName;
            UserName = vault.UserName;
            ShortCutsOptionVisible = _property.IsMyShortcutsSectionEnabled();
            CanActAsDelegate = _delegationManager.CanActAsDelegate;
            AllowTemporaryMatters = _property.AllowTemporaryMatters();

            AvatarUrl = _property.AvatarUrl();
            EnabledTimers = _property.EnabledTimers();
        }

        protected override async Task OnViewLoaded()
        {
            // Offline is refreshed here and again on every menu tap, because connectivity can
            // change while the menu stays loaded.
            Offline = !Factory.Resolve<IConnectivityService>().HasInternet();
            // Both loads are awaited in order before the label is built, because the label reads
            // AllPrincipals and DelegateRequestsSentForApproval.
            await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.Principals);
            await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.PendingDelegateRequests);

            // A PrincipalUserId of 0 means no principal is selected, so the label sums up the
            // delegation state instead. Pending requests come first, so two unanswered requests
            // give "Pending approval (2)"; otherwise the label depends on whether any principals
            // exist. With a principal selected, the label shows that principal's first and last
            // name.
            if (_delegationManager.PrincipalUserId == 0)
            {
                if (_delegationManager.DelegateRequestsSentForApproval.Any())
                    MyTimeKeeper = $"Pending approval ({_delegationManager.DelegateRequestsSentForApproval.Count})";
                else
                    MyTimeKeeper = _delegationManager.AllPrincipals.Any() ? "My Timekeepers" : "No timekeepers";
            }
            else
                MyTimeKeeper = $"{_delegationManager.CurrentPrincipal.FirstName} {_delegationManager.CurrentPrincipal.LastName}";

            ThemeSelected = _property.Theme();

            // These keys must match the ones in Dispose, which unsubscribes by the same message
            // type and key.
            _messengerService.Subscribe<ThemeColorChangeMessage>(this, "ThemeColorChanged", message =>
            {
                ThemeSelected = message.NewTheme;
            });

            _messengerService.Subscribe<AvatarChangedMessage>(this, "AvatarChanged", message =>
            {
                AvatarUrl = message.AvatarUrl;
            });
        }

        async Task MenuOptionNavigation(string arg)
        {
            // The menu closes before anything else, so it is hidden even when the option is then
            // refused offline or the key is unknown.
            CloseMenu();

            Offline = !Factory.Resolve<IConnectivityService>().HasInternet();

            if (Offline)
            {
                // Only temporary matters and shortcuts stay reachable offline; any other key,
                // including an unknown one, shows the offline dialog and returns.
                if (arg != "TemporaryMatters" && arg != "MyShortcuts")
                {
                    await ViewManager.OpenModalView(ModalFactory.Ok("Offline", "This section is not accessible offline"));
                    return;
                }
            }

            switch (arg)
            {
                case "SupportVideo":

                    _webService.OpenUrl(_property.TutorialVideoUrl());
                    break;
                case "SupportContact":

                    await ContactSupport();
                    break;
                case "Support":
                    await ViewManager.PushView(new SupportMenuViewModel());
                    break;
                case "AddTime":
                    await AddTimecardHandler();
                    break;
                case "ReleaseTime":
                    await ReleasePeriodHandler();
                    break;
                case "CalendarView":
                    await ShowMonthlyBreakdownHandler();
                    break;
                case "MissingTime":
                    await ShowMonthlyBreakdownHandler(true);
                    break;
                case "Reporting":
                    TrackCustomEvents.StatsLoaded(EventTracker);
                    await ViewManager.PushView(new ReportsViewModel(_cultureService.GetDeviceCulture()));
                    break;
                case "Settings":
                    await ViewManager.PushView(new SettingsViewModel());
                    break;
                case "MyAssistants":
                    await ViewManager.PushView(new MyAssistantsViewModel());
                    break;
                case "MyTimekeepers":
                    await ChangeTimekeeperHandler();
                    break;
                case "Profile":
                    await EditUserProfileHandler();
                    break;
                case "DailyGoal":
                    await ChangeDailyGoalHandler();
                    break;
                case "SubmitAll":
                    // The home page is disabled while the submit runs so no other input reaches
                    // it, and it is enabled again once SubmitHandler returns.
                    DisableHomePage(true);
                    await SubmitHandler();
                    DisableHomePage(false);
                    break;
                case "MyShortcuts":
                    await ViewManager.PushView(new ShortCutsViewModel());
                    break;
                case "TemporaryMatters":
                    await ViewManager.PushView(new TemporaryMattersViewModel());
                    break;
                case "TimersPage":
                    await ViewManager.PushView(new TimersViewModel());
                    break;
                default:
                    break;
            }
        }

        Task CloseMenuHandler()
        {
            CloseMenu();
            return Task.CompletedTask;
        }

        void CloseMenu()
        {
            var page = NavHelper.GetHomePage();
            // Only a page whose MasterBehavior is not SplitOnLandscape has its pane hidden; when
            // no home page is found, nothing happens.
            if (page != null && page.MasterBehavior != MasterBehavior.SplitOnLandscape)
                page.IsPresented = false;
        }

        public async Task AddTimecardHandler()
        {
            // New entries always start with Status "Draft"; ToBeSavedAsDraft follows the user's
            // default-to-draft property.
            var timecard = new TimeEntryModel
            {
                ToBeSavedAsDraft = _property.DefaultNewEntriesToDraft(),
                Status = "Draft"
            };
            // The matter provider is added before the work-date provider, and SetDefaultValues
            // fills the new entry before it is passed to EditTimeViewModel.
            TimecardDefaultValueProviderCollection.Create()
                .Add(Factory.Resolve<DefaultMatterProvider>())
                .Add(Factory.Resolve<DefaultWorkDateProvider>())
                .SetDefaultValues(timecard);

            await ViewManager.PushView(new EditTimeViewModel(timecard));
        }

        async Task ReleasePeriodHandler()
        {
            await ViewManager.PushView(new ReleaseTimeViewModel());
        }

        public async Task ShowMonthlyBreakdownHandler(bool isMissingTime = false)
        {
            // isMissingTime is true only for the "MissingTime" key; "CalendarView" uses the
            // default of false.
            await ViewManager.ShowMonthlyBreakdownHandler(isMissingTime);
        }

        async Task EditUserProfileHandler()
        {
            await ViewManager.PushView(new UserProfileViewModel());
        }

        async Task ChangeTimekeeperHandler()
        {
            // PrincipalSelected is passed as the callback that the timekeeper list calls with the
            // chosen user.
            var timekeeper = new MyTimekeepersViewModel(PrincipalSelected, false);
            await ViewManager.PushView(timekeeper);
        }

        /// <summary>
        /// The switch is awaited before RestartApp, so the restart begins only after the delegation
        /// manager holds the new principal.
        /// </summary>
        public async Task PrincipalSelected(UserSummary selectedUser)
        {
            await _delegationManager.SwitchPrincipal(selectedUser);
            await Navigation.RestartApp(false);
        }

        async Task ChangeDailyGoalHandler()
        {
            // The picker starts at the current DailyWorkHours, and DailyGoalChanged is the
            // callback that receives the chosen value.
            var hourView = new SelectValueViewModel(
                SelectSettingsUtils.FromWorkHours(
                    _userService.DailyWorkHours,
                    "Daily Goal",
                    DailyGoalChanged
                    ));
            await ViewManager.PushView(hourView);
        }

        Task DailyGoalChanged(decimal selectedValue)
        {
            // Picking the current value skips the service call, so choosing 8 when DailyWorkHours
            // is already 8 returns a completed task. Any other value is saved through
            // SetDailyWorkHours.
            if (selectedValue == _userService.DailyWorkHours)
                return Task.FromResult(0);
            return _userService.SetDailyWorkHours(selectedValue);
        }

        async Task ContactSupport()
        {
            // The button texts also serve as the identifiers for the answer, so the phone text is
            // built once here and compared below.
            var buttons = new[]
            {
                "Call "+ _property.SupportPhone(),
                "Open Ticket"
            };
            // Cancel, or any answer that matches neither button, leaves the method without taking
            // any action.
            var response = await Factory.Resolve<ICrossDialog>().DisplayActionSheet("Contact Support", "Cancel", null, String.Empty, buttons);
            if (response == buttons[0])
            {
                Factory.Resolve<IDeviceService>().Call(_property.SupportPhone());
            }
            if (response == buttons[1])
            {
                var supportViewModel = new SubmitSupportTicketViewModel();
                await ViewManager.PushView(supportViewModel);
            }
        }

        void DisableHomePage(bool disable)
        {
            var page = NavHelper.GetHomePage();
            if (page != null)
                page.IsEnabled = !disable;
        }

        /// <summary>
        /// Removes the two message subscriptions made in OnViewLoaded, under the same types and
        /// keys, after the base disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _messengerService.Unsubscribe<ThemeColorChangeMessage>(this, "ThemeColorChanged");
            _messengerService.Unsubscribe<AvatarChangedMessage>(this, "AvatarChanged");
        }

    }
}
