/*
 * Loads the user's subscriptions, picks the one whose id matches the vault's stored subscription
 * id, and makes it the selected subscription. A missing match yields BAD_LOGIN and an unavailable
 * database yields NO_BC, both before anything is selected or saved. After selection the
 * application controller persists local information and server location, and a REST base URL is
 * recorded if none is known yet.
 */
using ElvaVik.iTimeKeep.WebServices;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTK_UniversalCore.Controllers;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore
{
    public class PropertySubscription : IProperty
    {
        readonly IApplicationController _applicationController;
        readonly IVaultService _vaultService;
        readonly ISubscriptionService _subscriptionService;

        /// <summary>
        /// Any null argument is resolved from the factory.
        /// </summary>
        public PropertySubscription(IVaultService vaultService = null, IApplicationController applicationController = null, ISubscriptionService subscriptionService = null)
        {
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _applicationController = applicationController ?? Factory.Resolve<IApplicationController>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
        }

        public async System.Threading.Tasks.Task<GenericError> LoadProperty()
        {
            this.Log().Debug($"Loading properties for {LoadCoordinator.LoadType.Subscription}");
            
            var subscriptionResponse = await _subscriptionService.LoadSubscriptionsAsync();
            if (iTimeKeepUtils.IsError(subscriptionResponse.Status)) return subscriptionResponse.Status;

            // FirstOrDefault takes the first match if several subscriptions share the id.
            var subscription = subscriptionResponse.Response.FirstOrDefault(s => s.Subscription.SubscriptionId == _vaultService.SubscriptionId);
            if (subscription == null)
            {
                return Utils.CreateError("BAD_LOGIN","Invalid Account Information", "Your account information is not valid. Please run iTimekeep and make sure your account information is correct.");
            }

            if (!subscription.Subscription.IsAvailable)
            {
                return Utils.CreateError("NO_BC","Database Unavailable", "Your database is currently unavailable, please contact your iTimekeep administrator for help.");
            }
            _subscriptionService.SelectSubscription(subscription);
            
            // These saves run after SelectSubscription, so they happen only on the success path.
            _applicationController.SaveLocallyStoredInformation();
            _applicationController.SaveServerLocation();

            // An existing value is kept; only a null or empty setting is filled from the service's
            // current URL.
            if (string.IsNullOrEmpty(SettingsApp.Current().LatestKnownSubscriptionResturl))
            {
                SettingsApp.Current().LatestKnownSubscriptionResturl = _subscriptionService.ItkBaseUrlRest;
            }
            
            return Utils.CreateOKResponse();
        }
    }
}
