/*
 * Lets the user pick one subscription from a list sorted by subscription name. The list is seeded
 * from a preloaded set and can be reloaded through the subscription service. Picking a
 * subscription checks its availability and the user's permissions, then selects it in the service,
 * saves local data and the server location, stores the user id in the vault and finally awaits the
 * callback the caller supplied. NavigateSelectSubscription either picks the single available
 * subscription at once or pushes this view.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Controllers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace iTK_UniversalCore.ViewModels
{
    public class SelectSubscriptionViewModel : ViewModelBase
    {
        private readonly ISubscriptionService _subscriptionService;
        private readonly ITimeKeepLogger _logger;
        private readonly IApplicationController _applicationController;
        private readonly IVaultService _vaultService;
        /// <summary>
        /// Callback awaited after a subscription has been accepted and stored.
        /// </summary>
        public delegate Task SelectionMade(SubscriptionUserProfile profile);

        public ObservableCollection<SubscriptionUserProfile> AllSubscriptions { get; private set; } = new ObservableCollection<SubscriptionUserProfile>();

        private SelectionMade CallWhenSelected { get; set; }
        /// <summary>
        /// Services left null are resolved from Factory, so callers can pass their own instead.
        /// </summary>
        public SelectSubscriptionViewModel(List<SubscriptionUserProfile> preloadedSubscriptions, SelectionMade callWhenSelected,
                                                ISubscriptionService subscriptionService = null,
                                                ITimeKeepLogger logger = null,
                                                IApplicationController applicationController = null,
                                                IVaultService vaultService = null)
            : base("SelectSubscription")
        {
            CallWhenSelected = callWhenSelected;
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>() ;
            _logger = logger ?? Factory.Resolve<ITimeKeepLogger>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            RefreshCommand = new AsyncCommand(RefreshHandler, nameof(RefreshCommand), this);
            SelectSubscriptionCommand = new AsyncCommand<SubscriptionUserProfile>(SelectSubscriptionHandler, nameof(SelectSubscriptionCommand), this);
            // Registers the refresh, select and back commands together with
            // CommandMonitor.Synchronize_Single.
            CommandMonitor.Synchronize_Single(new List<ICommandSync> { RefreshCommand, SelectSubscriptionCommand, BackCommand });

            // A null list leaves the collection empty until RefreshCommand runs.
            if (preloadedSubscriptions != null)
            {
                AllSubscriptions.Clear();
                foreach (var item in preloadedSubscriptions
                                        .OrderBy(s => s.Subscription.SubscriptionName))
                {
                    AllSubscriptions.Add(item);
                }
            }
        }

        public AsyncCommand RefreshCommand { get; private set; }
        public AsyncCommand<SubscriptionUserProfile> SelectSubscriptionCommand { get; private set; }


        async Task RefreshHandler()
        {
            RequestBusyIndicator(true, "Refreshing Subscriptions");
            _ = new ApplicationController();
            var allSubscriptions = await _subscriptionService.LoadSubscriptionsAsync();
            // The busy indicator is cleared right after the load, before the status is checked.
            RequestBusyIndicator(false);
            // On error only the popup is shown, and the current list is kept.
            if (allSubscriptions.Status.IsError())
            {
                await ModalFactory.PopupIfError(allSubscriptions.Status, ViewManager);
                return;
            }
            // Clearing and re-adding keeps the same ObservableCollection instance that the view is
            // bound to.
            AllSubscriptions.Clear();
            foreach (var item in allSubscriptions.Response
                                    .OrderBy(s => s.Subscription.SubscriptionName))
            {
                AllSubscriptions.Add(item);
            }

        }

        async Task SelectSubscriptionHandler(SubscriptionUserProfile theSubscription)
        {
            RequestBusyIndicator(true, "Selecting subscription");
            // A rejected selection ends here, with only the busy indicator cleared.
            if (await SubscriptionAllowToSelection(theSubscription) )
            {
                _subscriptionService.SelectSubscription(theSubscription);
                _applicationController.SaveLocallyStoredInformation();
                _applicationController.SaveServerLocation();
                StoreDataToVault(theSubscription);

                // The caller's callback runs last, after the selection and the local saves.
                await CallWhenSelected(theSubscription);
            }

            RequestBusyIndicator(false);
        }

        async Task<bool> SubscriptionAllowToSelection(SubscriptionUserProfile theSubscription)
        {
            if (theSubscription == null)
            {
                return false; // software error revert
            }

            // An unavailable subscription is refused without any message.
            if (theSubscription.Subscription.IsAvailable ==  false)
            {
                return false; // The subscription has expired, we continue updating the available subscriptions
            }

            // Only a failed permission check shows a modal before refusing.
            if (!PermissionsUtils.CanAllowAccessWithMyPermissions(theSubscription.Permissions))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Invalid user role", "Only Timekeepers and Assistants are permitted within iTimekeep mobile. In other case, please use the iTimekeep web application."));
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// This method store values in vault that represent critical data needed when the app is started in background
        /// </summary>
        /// <param name="theSubscription"></param>
        void StoreDataToVault(SubscriptionUserProfile theSubscription)
        {
            _vaultService.UserId = theSubscription.User.UserId;
        }
        public async Task NavigateSelectSubscription()
        {
            // The loaded list is tracked before deciding how to select.
            TrackCustomEvents.SubscriptionsLoaded(EventTracker, AllSubscriptions);

            if (CanSelectSubscriptionAutomatically()) // Just to avoid waiting for refresh we choose the unique subscription.
            {
                SelectSubscriptionCommand.Execute(AllSubscriptions[0]);
            }
            else
            {
                await ViewManager.PushView(this);
            }
        }

        bool CanSelectSubscriptionAutomatically()
        {
            if (_logger.ForceSubscriptionPick)
            {
                return false;
            }
            // Automatic selection needs exactly one subscription, and that one must be available;
            // the logger's ForceSubscriptionPick flag turns it off.
            return AllSubscriptions.Count == 1 && AllSubscriptions[0].Subscription.IsAvailable;
        }

        protected override async Task<bool> OnViewClosing()
        {
            // The closing result is whatever ViewManager.ForceSelectSubscription returns.
            return await ViewManager.ForceSelectSubscription();
        }
    }
}
