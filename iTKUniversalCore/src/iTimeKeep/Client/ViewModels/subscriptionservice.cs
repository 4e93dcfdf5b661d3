/*
 * Tracks the user's selected subscription and exposes values read from that subscription's service
 * URL list. SelectSubscription stores the profile. When the profile is non-null, it also pushes
 * the subscription id to the vault service, records the REST base URL in app settings and hands
 * the profile to the web API service. The URL and legacy getters read through
 * CurrentSubscriptionInfo, which returns DummyDatabinding.theUserAndSubscriptionInfo until a
 * profile is selected. LoadSubscriptionsAsync fetches the user's subscriptions and may prepare
 * device registration renewal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public class SubscriptionService : ISubscriptionService
    {
        readonly IAlvatiaWebApiService _alvatiaWebApiService;
        readonly IVaultService _vaultService;
        readonly IDeviceRegistrationService _deviceRegistrationService;

        SubscriptionUserProfile _currentSubscriptionInfo;

        /// <summary>
        /// Any dependency left null is resolved from Factory, so callers may pass only the ones
        /// they want to replace.
        /// </summary>
        public SubscriptionService(
            IDeviceRegistrationService deviceRegistrationService = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IVaultService vaultService = null)
        {
            _deviceRegistrationService = deviceRegistrationService ?? Factory.Resolve<IDeviceRegistrationService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
        }

        public void SelectSubscription(SubscriptionUserProfile theSubscription)
        {
            _currentSubscriptionInfo = theSubscription;
            // Passing null clears the selection, so the getters fall back to the dummy profile,
            // while the vault id, saved URL and web API's active subscription keep their earlier
            // values.
            if (theSubscription != null)
            {
                _vaultService.SubscriptionId = theSubscription.Subscription.SubscriptionId;
                // The field is assigned first, so ItkBaseUrlRest reads the URLs of the newly
                // selected subscription rather than the previous one.
                SettingsApp.Current().LatestKnownSubscriptionResturl = ItkBaseUrlRest;
                _alvatiaWebApiService.SetActiveSubscription(theSubscription);
            }
        }

        public SubscriptionUserProfile CurrentSubscriptionInfo
        {
            get { return _currentSubscriptionInfo ?? DummyDatabinding.theUserAndSubscriptionInfo; }
        }

        public bool IsLegacySubscription()
        {
            // Only the first entry named "Legacy" counts; no such entry means not legacy,
            // otherwise its value is parsed by BooleanFromGlobalString.
            var isLegacy = CurrentSubscriptionInfo.Subscription.ServiceURLs.FirstOrDefault(s => (s.Name == "Legacy"));
            return isLegacy != null && iTimeKeepUtils.BooleanFromGlobalString(isLegacy.Value);
        }

        public string ItkBaseUrlRest
        {
            get
            {
                var serviceUrl = CurrentSubscriptionInfo.Subscription.ServiceURLs.FirstOrDefault(p => p.Name == "ITK_BaseURL_REST");
                // A missing entry yields an empty string rather than null.
                return serviceUrl != null ? serviceUrl.Value : "";
            }
        }

        public async Task<ServiceResponse<List<SubscriptionUserProfile>>> LoadSubscriptionsAsync()
        {
            var v = await _alvatiaWebApiService.LoadUserSubscriptions();
            // Renewal is prepared only when a token was held and the server still answered
            // BAD_LOGIN; the response is returned unchanged either way.
            if (_alvatiaWebApiService.HasAuthenticationToken && v.Status.ErrorCode == "BAD_LOGIN")
            {
                _deviceRegistrationService.PrepareToAutoRenewDeviceRegistration();
            }
            return v;
        }
    }
}
