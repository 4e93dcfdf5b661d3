/*
 * Backs the user profile screen: profile fields are edited in place on the subscription's current
 * User object, while a JSON snapshot taken at construction lets SaveProfile detect edits and push
 * them to the web API when the view is popped or before a subscription switch. Location, time
 * zone, title and practice area are picked from lookup lists that EnsureLoadList fetches once and
 * caches in the matter service under a prefixed name, then shown in
 * SelectCodeWithGroupingViewModel, whose callback writes the chosen id back into the profile.
 * Avatar changes go through the media service and web API; the resulting URL is stored as a
 * property and broadcast through the messenger. Daily goal, sign-out and subscription switching
 * hand off to the user and subscription services and to app restarts.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class UserProfileViewModel : ViewModelBase
    {
        private readonly IMediaService _mediaService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IUserService _userService;
        private readonly IMatterService _matterService;
        private readonly IPropertyService _propertyService;
        private readonly IMessengerService _messengerService;
        private readonly ICrossDialog _crossDialog;

        private string _AvatarUrl;
        public string AvatarUrl { get => _AvatarUrl; set => SetValue(ref _AvatarUrl, value); }

        /// <summary>
        /// JSON snapshot of the user as it was when the screen opened; SaveProfile compares the
        /// edited profile's JSON with it (UserProfile has no value equality) and deserializes it for
        /// the change event.
        /// </summary>
        private readonly string originalUser;
        /// <summary>
        /// This holds the same object as CurrentSubscriptionInfo.User, not a clone, so every
        /// profile setter below changes the live user at once; only originalUser keeps the earlier
        /// values.
        /// </summary>
        private UserProfile CopyOfProfile;

        private bool _isDelegateOrThriveDailyGoal;
        public bool IsDelegateOrThriveDailyGoal
        {
            get
            {
                return _isDelegateOrThriveDailyGoal;
            }
            set
            {
                if (_isDelegateOrThriveDailyGoal != value)
                {
                    _isDelegateOrThriveDailyGoal = value;
                    OnPropertyChanged(nameof(IsDelegateOrThriveDailyGoal));
                }
            }
        }

        public const string PrivateListPrefix = "ITK_PrivateList_";

        /// <summary>
        /// Any null argument is resolved from Factory instead, so callers may pass only the
        /// services they want to replace.
        /// </summary>
        public UserProfileViewModel(IMatterService matterService = null, IUserService userService = null, IDelegationManager delegationManager = null, IAlvatiaWebApiService alvatiaWebApiService = null, ISubscriptionService subscriptionService = null, IMediaService mediaService = null, IPropertyService propertyService = null, IMessengerService messengerService = null, ICrossDialog crossDialog = null) : base("UserProfile")
        {
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _userService = userService ?? Factory.Resolve<IUserService>();
            // The delegation manager is read only to compute IsDelegateOrThriveDailyGoal below and
            // is not kept in a field.
            var _delegation = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _mediaService = mediaService ?? Factory.Resolve<IMediaService>();
            _crossDialog = crossDialog ?? Factory.Resolve<ICrossDialog>();

            ChangeSubscriptionCommand = new AsyncCommand(ChangeSubscriptionHandler, nameof(ChangeSubscriptionCommand), this, false);
            ChangePhoneCommand = new AsyncCommand(ChangePhoneHandler, nameof(ChangePhoneCommand), this, false);
            ChangeLocationCommand = new AsyncCommand(ChangeLocationHandler, nameof(ChangeLocationCommand), this, false);
            ChangeTimeZoneCommand = new AsyncCommand(ChangeTimeZoneHandler, nameof(ChangeTimeZoneCommand), this, false);
            ChangeTitleCommand = new AsyncCommand(ChangeTitleHandler, nameof(ChangeTitleCommand), this, false);
            ChangePracticeAreaCommand = new AsyncCommand(ChangePracticeAreaHandler, nameof(ChangePracticeAreaCommand), this, false);
            SignOutCommand = new AsyncCommand(SignOutHandler, nameof(SignOutCommand), this, false);
            ChangeDailyGoalCommand = new AsyncCommand(ChangeDailyGoalHandler, nameof(ChangeDailyGoalCommand), this, false);
            ChangeAvatarCommand = new AsyncCommand(ChangeAvatarHandler, nameof(ChangeAvatarCommand), this, false);
            DeleteAvatarCommand = new AsyncCommand(DeleteAvatarHandler, nameof(DeleteAvatarCommand), this, false);

            // make a copy of the profile for modification
            originalUser = JsonConvert.SerializeObject(_subscriptionService.CurrentSubscriptionInfo.User);
            CopyOfProfile = _subscriptionService.CurrentSubscriptionInfo.User;

            // && binds tighter than ||, so this is true for a delegate who cannot act as principal
            // (all three delegation checks must pass) or whenever IsThriveDailyGoal is set; a
            // delegate who can act as principal and is not on a Thrive goal gets false.
            IsDelegateOrThriveDailyGoal = _delegation.DelegationEnabled && _delegation.IsWorkingAsDelegate && !_delegation.CanActAsPrincipal || _userService.IsThriveDailyGoal;
            // When the current subscription is null the name is null as well.
            SubscriptionName = _subscriptionService.CurrentSubscriptionInfo.Subscription?.SubscriptionName;
            AvatarUrl = _propertyService.AvatarUrl();

        }

        public AsyncCommand ChangeSubscriptionCommand { get; private set; }
        public AsyncCommand ChangePhoneCommand { get; private set; }
        public AsyncCommand ChangeLocationCommand { get; private set; }
        public AsyncCommand ChangeTimeZoneCommand { get; private set; }
        public AsyncCommand ChangeTitleCommand { get; private set; }
        public AsyncCommand ChangePracticeAreaCommand { get; private set; }
        public AsyncCommand SignOutCommand { get; private set; }
        public AsyncCommand ChangeDailyGoalCommand { get; private set; }
        public IAsyncCommand ChangeAvatarCommand { get; private set; }
        public IAsyncCommand DeleteAvatarCommand { get; private set; }

        public string Initials
        {
            get
            {
                return CopyOfProfile.Initials;
            }
            set
            {
                CopyOfProfile.Initials = value;
                OnPropertyChanged(nameof(Initials));
            }
        }

        public string Phone
        {
            get
            {
                return CopyOfProfile.Phone;
            }
            set
            {
                CopyOfProfile.Phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        public string Location
        {
            get
            {
                return CopyOfProfile.Location.LocationName;
            }
            set
            {
                CopyOfProfile.Location.LocationName = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        public string TimeZone
        {
            get
            {
                return CopyOfProfile.TimeZone;
            }
            set
            {
                CopyOfProfile.TimeZone = value;
                OnPropertyChanged(nameof(TimeZone));
            }
        }

        public string Title
        {
            get
            {
                return CopyOfProfile.Title;
            }
            set
            {
                CopyOfProfile.Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string PracticeArea
        {
            get
            {
                return CopyOfProfile.PracticeArea;
            }
            set
            {
                CopyOfProfile.PracticeArea = value;
                OnPropertyChanged(nameof(PracticeArea));
            }
        }

        private string _SubscriptionName;
        public string SubscriptionName
        {
            get
            {
                return _SubscriptionName;
            }
            set
            {
                SetValue(ref _SubscriptionName , value);
            }
        }

        /// <summary>
        /// Built from the subscription's user on every read, and no change notification is raised
        /// for it.
        /// </summary>
        public string AccountName
        {
            get
            {
                return $"{_subscriptionService.CurrentSubscriptionInfo.User.FirstName} {_subscriptionService.CurrentSubscriptionInfo.User.LastName}";
            }
        }

        /// <summary>
        /// Zero or negative hours show "Not Set"; otherwise the value uses the fixed-point format,
        /// e.g. 7.5 becomes "7.50" under a culture with two decimal digits.
        /// </summary>
        public string DailyGoalFormatted
        {
            get
            {
                return _userService.DailyWorkHours <= 0 ? "Not Set" : _userService.DailyWorkHours.ToString("F");
            }
        }

        /// <summary>
        /// Edits are persisted only here, when the screen is left, and in
        /// ChangeSubscriptionHandler, not as each field changes.
        /// </summary>
        protected override Task ExecuteBeforePopViewHandler()
        {
            SaveProfile();
            return Task.FromResult(0);
        }

        private void SaveProfile()
        {
            // The deserialized snapshot is a separate object, so the change event receives the old
            // values even though CopyOfProfile has already been edited.
            UserProfile before = JsonConvert.DeserializeObject<UserProfile>(originalUser); // cloning
            // Comparing serialized JSON catches a change in any field without value equality; an
            // unedited profile serializes to the same text and nothing is sent.
            if (JsonConvert.SerializeObject(CopyOfProfile) != originalUser)
            {
                // The update is not awaited, so leaving the screen never waits on the network;
                // failures are left to FireAndForgetWithErrors.
                _alvatiaWebApiService.UpdateUserProfile(CopyOfProfile).FireAndForgetWithErrors();
                EventTracker.UserProfileChanged(before, CopyOfProfile);
                _subscriptionService.CurrentSubscriptionInfo.User = CopyOfProfile;
            }
        }

        private Task ChangePhoneHandler()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns the lookup list for a kind, fetching it from the web API only when the matter
        /// service has no list cached under the prefixed name; e.g. kind "Title" is cached as
        /// "ITK_PrivateList_Title".
        /// </summary>
        private async Task<SmartSelectionList> EnsureLoadList(string kind)
        {
            var listName = PrivateListName(kind);
            var list = _matterService.SmartSelectionLists.GetValueOrDefault(listName);
            if (list == null)
            {
                var response = await _alvatiaWebApiService.LoadLookupValues(kind);
                var SelectionListItems = new iTimeKeepContracts.v3.SelectionListItems() { SelectionListId = kind };
                // On an error status the item collection stays empty, and that empty list is still
                // cached below, so later calls find it and do not request again.
                if (!iTimeKeepUtils.IsError(response.Status))
                {
                    // Each lookup becomes an item with the lookup id and label and an empty
                    // description, sorted by label so the picker shows them alphabetically.
                    SelectionListItems.SelectionItems.AddRange(response.Response.Select(i => new iTimeKeepContracts.v3.SelectionListItem() { SelectionId = i.LookupId, SelectionLabel = i.LookupLabel, SelectionDescription = "" }).OrderBy(i => i.SelectionLabel));
                }
                list = new SmartSelectionList(SelectionListItems.SelectionItems.Select(t => new SmartCode_LabelOnly(t)));
                _matterService.SmartSelectionLists.AddOrUpdate(listName, list);
            }
            return list;
        }

        private string PrivateListName(string kind)
        {
            return $"{PrivateListPrefix}{kind}";
        }

        /// <summary>
        /// Builds a plain navigator with grouping by label and keyword turned off and no keyword
        /// suggestions, initialized with an empty list of strings.
        /// </summary>
        private SmartSelectionNavigator CreateNavigator(SmartSelectionList selectionList)
        {
            SmartSelectionNavigator _navigator = new SmartSelectionNavigator(selectionList, null)
            {
                EnableGroupingByLabel = false,
                EnableGroupingByKeyword = false,
                MaxKeywordSuggestions = 0
            };
            _navigator.Initialize(new System.Collections.Generic.List<string>());
            return _navigator;
        }

        private Task ChangeLocationHandler()
        {
            // The callback ignores the used smart codes and assigns the picked id through the
            // property setter, which writes it into the profile and raises PropertyChanged; the
            // current value is passed along with it.
            return OpenSelectCodeWithGroupingViewModel("Location", "Location", (selectionId, usedSmartCodes) => Location = selectionId, Location);
        }

        private Task ChangeTimeZoneHandler()
        {
            return OpenSelectCodeWithGroupingViewModel("TimeZone", "Timezone", (selectionId, usedSmartCodes) => TimeZone = selectionId, TimeZone);
        }

        private Task ChangeTitleHandler()
        {
            return OpenSelectCodeWithGroupingViewModel("Title", "Title", (selectionId, usedSmartCodes) => Title = selectionId, Title);
        }

        private Task ChangePracticeAreaHandler()
        {
            return OpenSelectCodeWithGroupingViewModel("PracticeArea", "Practice Area", (selectionId, usedSmartCodes) => PracticeArea = selectionId, PracticeArea);
        }

        /// <summary>
        /// The list must be loaded before the picker is pushed, because the navigator is built from
        /// it.
        /// </summary>
        private async Task OpenSelectCodeWithGroupingViewModel(string loadList, string selectionLabel, SelectCodeWithGroupingViewModel.SetSelection setSelection, string selectionValue, bool canClearSelection = false)
        {
            var selectionList = await EnsureLoadList(loadList);
            await ViewManager.PushView(new SelectCodeWithGroupingViewModel(selectionLabel, CreateNavigator(selectionList), setSelection, canClearSelection, selectionValue));
        }

        private async Task SignOutHandler()
        {
             // Nothing happens unless the user answers yes in the confirmation dialog.
             await ViewManager.OpenModalView(ModalFactory.YesNo("Sign Out", "This will clear your account information from the device. Do you wish to continue?", async () =>
            {
                RequestBusyIndicator(true, "Signing Out");

                // The user service is disposed before the restart, after the busy indicator is
                // raised.
                _userService.Dispose();
                await Navigation.RestartApp(true);
            }));
        }

        private async Task ChangeDailyGoalHandler()
        {
            // FromWorkHours gets the current hours and DailyGoalChanged as the callback run with
            // the picked value.
            await ViewManager.PushView(new SelectValueViewModel(SelectSettingsUtils.FromWorkHours(_userService.DailyWorkHours, "Daily Goal", DailyGoalChanged)));
        }

        /// <summary>
        /// Applies a picked daily goal: values above 24 are treated as 0 ("Not Set"), and an
        /// unchanged value returns early without tracking or saving; e.g. picking 25 with a current
        /// goal of 8 records 8 to 0 and stores 0.
        /// </summary>
        public async Task DailyGoalChanged(decimal selectedValue)
        {
            if (selectedValue > 24M) selectedValue = 0M;
            if (selectedValue == _userService.DailyWorkHours) return;
            EventTracker.DailyGoalSet(_userService.DailyWorkHours, selectedValue);
            await _userService.SetDailyWorkHours(selectedValue, true);
            // DailyGoalFormatted is computed, so it must be notified by hand once the new hours
            // are stored.
            OnPropertyChanged(nameof(DailyGoalFormatted));
        }

        /// <summary>
        /// Set while the avatar picker flow is running; while true, ProtectView returns a completed
        /// task without calling the base.
        /// </summary>
        private bool _disableProtectiveView = false;
        protected override Task ProtectView()
        {
            if (_disableProtectiveView) return Task.CompletedTask;
            return base.ProtectView();
        }
        private async Task ChangeSubscriptionHandler()
        {
            RequestBusyIndicator(true, "Loading Subscriptions");

            // Pending profile edits are saved before any path below can restart the app.
            SaveProfile();
            var response = await _subscriptionService.LoadSubscriptionsAsync();

            // The indicator is turned off before the result is inspected, so each outcome below
            // can show its own dialog.
            RequestBusyIndicator(false);

            if (iTimeKeepUtils.IsError(response.Status))
            {
                await ModalFactory.PopupIfError(response.Status, ViewManager);
                return;
            }

            // An empty list means no subscription is accessible; after the user acknowledges, the
            // app restarts with false.
            if (response.Response.Count == 0)
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Access Denied", "Your iTimekeep subscription access has been revoked. If you have any questions please contact your system administrator.", async () =>
                {
                    RequestBusyIndicator(true, "Signing Out");

                    await Navigation.RestartApp(false);
                }));
                return;
            }
            // A single subscription that is the current one leaves nothing to switch to, so only a
            // message is shown.
            if (response.Response.Count == 1 && response.Response[0].Subscription.SubscriptionId == _subscriptionService.CurrentSubscriptionInfo.Subscription.SubscriptionId)
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Cannot Switch Subscription", "You are not authorized to access any additional subscriptions. If you have any questions please contact your system administrator.", null, MessageType.Message));
                return;
            }

            var vm = new SelectSubscriptionViewModel(response.Response, SubscriptionSelected);
            await vm.NavigateSelectSubscription();
        }

        /// <summary>
        /// The chosen profile is not used here; the app restarts with false.
        /// </summary>
        private async Task SubscriptionSelected(iTimeKeepContracts.v3.SubscriptionUserProfile profile)
        {
            await Navigation.RestartApp(false);
        }

        private async Task ChangeAvatarHandler()
        {
            string string64Image = string.Empty;
            // Reset to false once the picker flow finishes, whether or not a photo was chosen.
            _disableProtectiveView = true;
            // Any answer other than Camera or Gallery, including Cancel, matches no case and only
            // resets the flag.
            var action = await _crossDialog.DisplayActionSheet("Change Avatar", "Cancel", "Cancel", string.Empty, new string[] { "Camera", "Gallery" });
            switch (action)
            {
                case "Camera":
                    await ExecuteWithPossibleError(async () =>
                    {
                        // The image is returned as a string and passed on; an empty or null result
                        // is dropped in UpdateAvatar.
                        string64Image = await _mediaService.TakePhoto();
                        await UpdateAvatar(string64Image);
                    });
                    break;
                case "Gallery":
                    await ExecuteWithPossibleError(async () =>
                    {
                        string64Image = await _mediaService.PickPhoto();
                        await UpdateAvatar(string64Image);
                    });
                    break;
            }
            // Runs after either branch has finished awaiting, so the flag is cleared once the
            // whole flow completes.
            _disableProtectiveView = false;
        }

        /// <summary>
        /// Uploads the image, stores the returned URL in the "ITK.Avatar.URL" property on the
        /// server, shows it here and broadcasts AvatarChanged so other views update; a null or
        /// empty image does nothing.
        /// </summary>
        private async Task UpdateAvatar(string string64Image)
        {
            if (string.IsNullOrEmpty(string64Image)) return;
            await ExecuteWithPossibleError(async () =>
            {
                // The flag is cleared as soon as there is an image to upload, before
                // ChangeAvatarHandler resets it.
                _disableProtectiveView = false;
                RequestBusyIndicator(true, "Uploading...");
                var url = await _alvatiaWebApiService.UploadAvatar(string64Image);
            await _propertyService.SetAndSendToServerAsync("ITK.Avatar.URL", url);
                AvatarUrl = url;
                _messengerService.Send(new AvatarChangedMessage(url), "AvatarChanged");
                // The indicator is only turned off here, after the upload, the property update and
                // the message have all run.
                RequestBusyIndicator(false);
            });
        }

        private async Task DeleteAvatarHandler()
        {
            // Runs only if the user confirms deletion.
            await ViewManager.OpenModalView(ModalFactory.YesNo("Delete Avatar", $"Are you sure you want to delete your Avatar?", async () =>
            {
                // The displayed avatar is cleared before the server calls, so the view changes
                // without waiting for them.
                AvatarUrl = string.Empty;
                await _alvatiaWebApiService.DeleteAvatar();
            await _propertyService.SetAndSendToServerAsync("ITK.Avatar.URL", String.Empty);
                // An empty URL is broadcast so that other views drop the avatar as well.
                _messengerService.Send(new AvatarChangedMessage(string.Empty), "AvatarChanged");

            }));
        }

    }


}
