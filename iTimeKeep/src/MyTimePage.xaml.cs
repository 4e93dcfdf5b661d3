/*
 * Code-behind for a time-entries page that turns view-model, helper and messenger events into UI
 * changes: a notification badge, a time-score header, a filter indicator and a sliding
 * multi-select action bar. Handlers for the view model, the home page's menu state and the
 * time-score helper are attached in OnAppearing and detached in OnDisappearing. The menu-refresh
 * subscription lasts from construction until Dispose. When a change to the grouped entries leaves
 * an active filter with nothing to show, an action sheet offers three ways out, and the chosen
 * label is matched against the same string constants. Reloads go through the view model, either by
 * notifying that entries changed or by awaiting its refresh handler while pull-to-refresh is
 * disabled.
 */
namespace iTimeKeep
{
    using iTimeKeep.Client;
    using iTimeKeep.Client.Services;
    using iTimeKeep.Client.ViewModels;
    using iTK_UniversalCore;
    using static iTK_UniversalCore.ApplicationModel;
    using iTK_UniversalCore.ViewModels;
    using Microcharts;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlFilePath("Pages/TimeEntries/Views/MyTimePage.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
    {
        /// <summary>
        /// These services are resolved only by the constructor that takes a view model, so the page
        /// must be built through it before any handler or Dispose uses them.
        /// </summary>
        private readonly IWearableSecureStorage wearableSecureStorage;
        private readonly ICrossDialog crossDialog;
        private readonly IMessengerService _messengerService;
        private readonly IFilterTimeCardsService _filterTimeCardsService;

        /// <summary>
        /// The filter active property.
        /// </summary>
        public static readonly BindableProperty FilterActiveProperty =
            BindableProperty.Create(nameof(FilterActive), typeof(bool), typeof(MyTimePage));

        /// <summary>
        /// Builds only the XAML tree; no services are resolved and no messages are subscribed.
        /// </summary>
        public MyTimePage()
        {
            this.InitializeComponent();
        }

        public MyTimePage(MyTimeViewModel vm) : base(vm)
        {
            InitializeComponent();

            this.wearableSecureStorage = Factory.Resolve<IWearableSecureStorage>();
            this.crossDialog = Factory.Resolve<ICrossDialog>();
            this._filterTimeCardsService = Factory.Resolve<IFilterTimeCardsService>();

            this._messengerService = Factory.Resolve<IMessengerService>();
            // This subscription is not removed in OnDisappearing, only in Dispose, so a
            // menu-triggered reload still reaches the page while it is hidden.
            this._messengerService.Subscribe<string>(this, "REFRESH_ENTRIES_FROM_MENU", async (sender) =>
            {
                await this.ForcePageReload();
            });
        }

        /// <summary>
        /// On iOS the base loading waits half a second; being async void, the caller returns before
        /// base.View_Loaded runs.
        /// </summary>
        public async override void View_Loaded(object sender, EventArgs e)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                await Task.Delay(500);
            }

            base.View_Loaded(sender, e);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // Like the other handlers this one is detached in OnDisappearing.
            NavHelper.GetHomePage().IsPresentedChanged += HomePagePresentedChanged;

            Model.TheTimescoreRefreshHelper.PropertyChanged += TheTimescoreRefreshHelper_PropertyChanged;

            // Any non-empty payload requests a reload, while a null or empty one only ends the
            // edit; for example "saved" reloads the entries and "" does not.
            this._messengerService.Subscribe<string>(this, "EDIT_DISSMISED", (sender) => {
                this.EditTimeEntryDismissed(!String.IsNullOrEmpty(sender));
            });

            this.IsGestureEnabled = true;

            // The header is blanked here, and the time-score handler checks the same flag, so no
            // score is written while it stays false.
            if (!this.ViewModel.TimeScoreEnabled)
            {
               this.messageBottomControl.HeaderText = string.Empty;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // A bottom sheet left open is closed so it is not showing when the page returns.
            if (this.messageBottomControl.IsDisplayed)
            {
                this.messageBottomControl.IsDisplayed = false;
            }

            this.ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

            // After a sign-out MainPage is no longer the home page, so there is none to detach from.
            var homePage = NavHelper.GetHomePage();
            if (homePage != null)
                homePage.IsPresentedChanged -= HomePagePresentedChanged;

            Model.TheTimescoreRefreshHelper.PropertyChanged -= TheTimescoreRefreshHelper_PropertyChanged;
        }

        /// <summary>
        /// Property names other than these three are ignored; async void lets the event handler
        /// await the filter check.
        /// </summary>
        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.ViewModel.CurrentNotification):

                    this.CurrentNotificationChangeBadge();
                    break;

                case nameof(this.ViewModel.WorkDateGroups):
                    await this.FilterIndicators();
                    break;

                case nameof(this.ViewModel.SelectionMode):

                    this.AnimationOfMultiSelection();
                    break;

            }
        }

        /// <summary>
        /// Moves the multi-select bar over 250 ms: to Y 100 when selection mode ends and to Y -30
        /// when it starts.
        /// </summary>
        private Task AnimationOfMultiSelection()
        {
            if (!this.ViewModel.SelectionMode)
            {
               return this.gridMultiSelectActions.TranslateTo(0, 100, 250);
            }

            return this.gridMultiSelectActions.TranslateTo(0, -30, 250);
        }

        private async Task FilterIndicators()
        {
            // The flag is refreshed on every WorkDateGroups change, and the action sheet appears
            // only outside selection mode with an active filter and zero groups.
            this.FilterActive = this._filterTimeCardsService.IsFilterActive();

            if (!this.ViewModel.SelectionMode && this.FilterActive)
            {

                if (!this.ViewModel.WorkDateGroups.Any())
                {
                    var result = await this.crossDialog.DisplayActionSheet(FILTER_NO_RESULTS_TITLE, "CANCEL", null, string.Empty, new string[] {
                        DIFFERENT_FILTER,
                        CLEAR_FILTER,
                        LOAD_MORE_DAYS
                    }, EnumSelectionIndicatorsOrientation.DisableIndicatorOrientation);

                    // A returned value other than the three option labels matches no case in
                    // ActionSheetNoResultWithFilter and has no effect.
                    this.ActionSheetNoResultWithFilter(result);
                }
            }
        }

        private void CurrentNotificationChangeBadge()
        {
            // The badge is a presence flag, not a count: 1 for a notification with a non-empty
            // label, otherwise 0.
            if (!String.IsNullOrEmpty(this.ViewModel.CurrentNotification.Label))
            {
                this.messageBottomControl.Badge = 1;
            }
            else
            {

                this.messageBottomControl.Badge = 0;
            }
        }

        #region Time Score
        private void TheTimescoreRefreshHelper_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Timescore updates the header, and only while time score is enabled.
            if (e.PropertyName == nameof(Model.TheTimescoreRefreshHelper.Timescore) && this.ViewModel.TimeScoreEnabled)
            {
                this.messageBottomControl.HeaderText = $"Today's time score: {Model.TheTimescoreRefreshHelper.Timescore.Default("-")}";
            }
        }
        #endregion

        #region Bottom Sheet Notifications
        private void OnClickOverlayHandler(object sender, EventArgs e)
        {
            this.messageBottomControl.IsDisplayed = false;
        }
        #endregion

        #region home page menu change listener
        private void HomePagePresentedChanged(object sender, EventArgs e)
        {
            // The shadow box follows the home page menu: visible while the menu is presented,
            // hidden once it closes.
            this.boxViewShadow.IsVisible = NavHelper.GetHomePage().IsPresented;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Backed by FilterActiveProperty so XAML bindings see the value FilterIndicators sets.
        /// </summary>
        public bool FilterActive
        {
            get { return (bool)this.GetValue(FilterActiveProperty); }
            set { this.SetValue(FilterActiveProperty, value); }
        }

        #endregion

        #region Private Methods

        private void RefreshDataInCaseOfChange()
        {
            // When the list stored under this key has any entries, the page reloads and then calls
            // the storage clear method.
            if (this.wearableSecureStorage.GetTimeEntries<ModifiedTimeEntryModel>("TimeEntriesToRefresh").IsNotNullOrEmpty())
            {
                this.RefreshPageWithoutPull(true);
                this.wearableSecureStorage.ClearTimeEntriesCreatedInExternalApp();
            }
        }

        private void EditTimeEntryDismissed(bool reload)
        {
            // Acts only when the view manager reports this page's view-model type as the one being
            // navigated from; the subscription is then dropped, so later dismissals are ignored
            // until OnAppearing subscribes again.
            if (this.ViewModel.GetType() == this.ViewModel.ViewManager.NavigatingFrom())
            {
                this._messengerService.Unsubscribe<string>(this, "EDIT_DISSMISED");

                this.RefreshPageWithoutPull(reload);
            }
        }

        private void RefreshPageWithoutPull(bool reload)
        {
            // A false value makes this call a no-op.
            if (reload)
            {
                this.ViewModel.NotifyTimeEntriesChanged();
            }
        }

        private async Task ForcePageReload()
        {
            // Pull-to-refresh is disabled and its IsRefreshing binding removed during the forced
            // refresh; afterwards only IsEnabled is turned back on.
            this.RemovePullToRefreshBinding();

            // On Android the refresh starts after a one-second wait.
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                await Task.Delay(1000);
            }

            await this.ViewModel.RefreshDataHandler();

            this.EnablePullToRefresh();
        }

        private void RemovePullToRefreshBinding()
        {
            this.refreshView.IsEnabled = false;
            this.refreshView.RemoveBinding(ListView.IsRefreshingProperty);
        }

        private void EnablePullToRefresh()
        {
            this.refreshView.IsEnabled = true;
        }

        public override void Dispose()
        {
            // Also removes the menu-refresh subscription that OnDisappearing leaves in place.
            this._messengerService.Unsubscribe<string>(this, "EDIT_DISSMISED");
            this._messengerService.Unsubscribe<string>(this, "REFRESH_ENTRIES_FROM_MENU");

            base.Dispose();
        }

        private void ActionSheetNoResultWithFilter(string option)
        {
            // Each option's commands run with a null parameter; clearing the filters is followed
            // by a reload so the unfiltered entries appear.
            switch (option)
            {
                case DIFFERENT_FILTER:

                    this.ViewModel.FilterTimecardsCommand.Execute(null);

                    break;
                case CLEAR_FILTER:

                    this._filterTimeCardsService.ClearAllFilters();
                    this.RefreshPageWithoutPull(true);

                    break;
                case LOAD_MORE_DAYS:
                    this.ViewModel.LoadMoreTimecardsCommand.Execute(null);
                    break;
            }
        }

        #endregion
        /// <summary>
        /// These labels are both shown in the action sheet and matched in
        /// ActionSheetNoResultWithFilter, so editing one text changes both sides.
        /// </summary>
        private const string FILTER_NO_RESULTS_TITLE = "Filter did not return any results";
        private const string DIFFERENT_FILTER = "Try a different filter";
        private const string CLEAR_FILTER = "Clear filter";
        private const string LOAD_MORE_DAYS = "Load more days";
    }
}
