/*
 * Holds one client's identity for the iTimeKeep authentication service and turns it into
 * authenticated service calls. The constructor fixes the app identifier, environment, region and
 * two base URLs, and it copies the credentials. The device, subscription and principal-user
 * setters change what each call context carries, and they drop the cached JWT when the token holds
 * the matching claim. EnsureUserAuthenticated reuses the cached token while it is valid. Otherwise
 * it authenticates through SSO with a bearer token from BearerTokenProvider, or through the legacy
 * endpoint with the stored credentials, and it caches the returned token on success. Every service
 * method builds a fresh proxy and a fresh call context for each request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Extensions;
using System.Net.Http;
using Newtonsoft.Json;

namespace ElvaVik.iTimeKeep.SDK.v3.iTimeKeep
{
    public class iTimeKeepAccount
    {
        /// <summary>
        /// The keys are environment names of the kind held in Environment, such as the default
        /// PRODUCTION. LOCAL and LOCAL (Dev C) map to the same address.
        /// </summary>
        [Obsolete("Use method GetBaseUrl(useLegacy: true) instead")]
        public static readonly Dictionary<string, string> ServerLocations = new Dictionary<string, string>
        {
            { "PRODUCTION", "https://services.timecloud.example/sso/services/" },
            { "PRODUCTIONUK", "https://uk.timecloud.example/sso/services/" },
            { "PRODUCTIONAPA", "https://au.timecloud.example/sso/services/" },
            { "STAGING", "https://stage.timecloud.example/sso/services/" },
            { "DEVELOPMENT", "https://dev.timecloud.example/sso/services/" },
            { "DEVELOPMENTUK", "https://devuk.timecloud.example/sso/services/" },
            { "TEST", "https://test.timecloud.example/sso/services/" },
            { "QA", "https://qa.timecloud.example/sso/services/" },
            { "LOCAL (Dev A)", "https://workstation-a.example/sso/services/" },
            { "LOCAL (Dev B)", "https://workstation-b.example/sso/services/" },
            { "LOCAL (Dev C)", "https://workstation-c.example/sso/services/" },
            { "LOCAL", "https://workstation-c.example/sso/services/" }
        };
        /// <summary>
        /// Assigned from iTimeKeepClient.ServerLocations when the type initializes, so both names
        /// refer to that same dictionary instance.
        /// </summary>
        [Obsolete("Use method GetBaseUrl(useLegacy: false) instead")]
        public static readonly Dictionary<string, string> ServerLocations_Legacy = iTimeKeepClient.ServerLocations;

        /// <summary>
        /// Every option is optional: a null Region falls back to the enum default, and a null or
        /// empty Environment falls back to PRODUCTION.
        /// </summary>
        public class AccountOptions
        {
            public Region? Region { get; set; }
            public string Environment { get; set; }
            public string DeviceId { get; set; }
        }

        /// <summary>
        /// The identity properties below have private setters, so only the constructor and the Set
        /// methods change them.
        /// </summary>
        public string AppIdentifier { get; private set; }
        /// <summary>
        /// Cached token from the last successful authentication. It is null until then, and null
        /// again after ForceTokenExpiration.
        /// </summary>
        public QuickJWT JWT { get; private set; }
        public int SubscriptionId { get; private set; }
        public int PrincipalUserId { get; private set; }

        public AccountCredentials Credentials { get; private set; }

        public string DeviceId { get; private set; }

        public string Environment { get; private set; }

        public Region Region { get; private set; }

        protected string BaseURL { get; set; }

        protected string BaseURL_Legacy { get; set; }

        /// <summary>
        /// Read each time a proxy is created, so toggling it affects only calls made afterwards.
        /// </summary>
        public bool SimulateNoInternet { get; set; }

        /// <summary>
        /// True only when Credentials is non-null and its token has at least one non-whitespace
        /// character.
        /// </summary>
        public bool HasAuthenticationToken => !string.IsNullOrWhiteSpace(Credentials?.AuthenticationToken);

        /// <summary>
        /// Will provide the bearer token of the user.
        /// </summary>
        public Func<Task<string>> BearerTokenProvider { get; set; }

        /// <summary>
        /// Environment and Region are assigned before the two base URLs are computed. No shown
        /// method recomputes the URLs later.
        /// </summary>
        public iTimeKeepAccount(string app_identifier, AccountCredentials credentials = null, AccountOptions options = null, HttpMessageHandler messageHandler = null)
        {
            options = options ?? new AccountOptions();
            AppIdentifier = app_identifier;
            // Passing null credentials still leaves Credentials as an empty, non-null object.
            SetCredentials(credentials);
            DeviceId = options.DeviceId;
            Environment = string.IsNullOrEmpty(options.Environment) ? "PRODUCTION" : options.Environment;
            Region = options.Region.GetValueOrDefault();
            BaseURL = GetBaseUrl(useLegacy: false);
            BaseURL_Legacy = GetBaseUrl(useLegacy: true);

            // Target HttpMessageHandler has been passed (eg. in unit testing) => setup HttpClientFactory
            HttpClientFactory.InitHandler(messageHandler);
        }

        /// <summary>
        /// Constructs the base URL based on the account's Environment.  A custom environment is defined by creating a key
        /// containing the 'env' name in iTimeKeepClient.ServerLocations(_Legacy) and then by setting AccountOptions.Environment = env at login.
        /// </summary>
        public string GetBaseUrl(bool useLegacy)
        {
            // Legacy requests go to the rest/services path and SSO-era requests go to the
            // sso/services path. The constructor computes both once and stores them in
            // BaseURL_Legacy and BaseURL.
            return this.BuildBaseUrl(useLegacy ? "rest/services" : "sso/services");
        }

        public void SetCredentials(AccountCredentials credentials)
        {
            // Null becomes an empty AccountCredentials, which is why CreateServiceCallContext can
            // read Credentials without a null check.
            credentials = credentials ?? new AccountCredentials();
            // The JSON round-trip stores a separate copy, so later changes to the caller's object
            // do not reach Credentials.
            Credentials = JsonConvert.DeserializeObject<AccountCredentials>(JsonConvert.SerializeObject(credentials));
            // New credentials invalidate any cached token, so the next EnsureUserAuthenticated
            // call goes back to the server.
            ForceTokenExpiration();
        }

        public void SetDeviceId(string deviceId)
        {
            // Setting the same value again does nothing and keeps the cached token.
            if (DeviceId != deviceId)
            {
                DeviceId = deviceId;
                // The token is dropped only when it carries a device-id claim, because only then
                // does it encode the old device.
                if (JWT != null && JWT.Claims.ContainsKey("http://schemas.timecloud.example/deviceid"))
                    ForceTokenExpiration();
            }
        }

        public void SetActiveSubscription(int subscriptionId)
        {
            // Same pattern as SetDeviceId: the change is ignored when unchanged, and the token is
            // cleared only if it holds the target-subscription claim.
            if (SubscriptionId != subscriptionId)
            {
                SubscriptionId = subscriptionId;
                if (JWT != null && JWT.Claims.ContainsKey("http://schemas.timecloud.example/targetsubscriptionid"))
                    ForceTokenExpiration();
            }
        }

        public void SetPrincipalUser(int userId)
        {
            // Same pattern: the token is cleared only if it holds the target-user claim.
            if (PrincipalUserId != userId)
            {
                PrincipalUserId = userId;
                if (JWT != null && JWT.Claims.ContainsKey("http://schemas.timecloud.example/targetuserid"))
                    ForceTokenExpiration();
            }
        }

        /// <summary>
        /// Alias for EnsureUserAuthenticated
        /// </summary>
        public virtual async Task<GenericError> AuthenticateUser()
        {
            return await EnsureUserAuthenticated();
        }

        public void ForceTokenExpiration()
        {
            // With JWT null, ValidJWTTokenPresent returns false, so the next
            // EnsureUserAuthenticated call re-authenticates.
            JWT = null;
        }

        public virtual async Task<ServiceResponse<SignInInfo>> GetSignInInformation(string emailAddress)
        {
            // Uses the non-legacy base URL and a context carrying only the user name, with no
            // password or token.
            var service = GetServiceProxy(BaseURL, SimulateNoInternet);
            var context = CreateServiceCallContext();
            return await service.GetSignInInformation(Utils.InitializeServiceRequest(context, emailAddress));
        }

        public virtual async Task<ServiceResponse<Response_GetSamlAuthnRequest>> GetSamlAuthnRequest(Request_GetSamlAuthnRequest request)
        {
            var service = GetServiceProxy(BaseURL, SimulateNoInternet);
            var context = CreateServiceCallContext();
            return await service.GetSamlAuthnRequest(Utils.InitializeServiceRequest(context, request));
        }

        public virtual async Task<GenericError> EnsureUserAuthenticated()
        {
            // Short-circuits without any network call while the cached token passes
            // ValidJWTTokenPresent.
            if (ValidJWTTokenPresent())
                return Utils.CreateOKResponse();

            // requiresCredentials: true copies the password and the authentication token into the
            // context.
            ServiceCallContext context = CreateServiceCallContext(requiresCredentials: true);
            var request = Utils.InitializeServiceRequest<Empty>(context, new Empty());

            // SSO authentication -> A provider must be supplied before otherwise this fails
            ServiceResponse<string> response = null;
            // A configured provider selects SSO against BaseURL. The provider is awaited on every
            // authentication that is not short-circuited.
            if (this.BearerTokenProvider != null)
            {
                var service = GetServiceProxy(BaseURL, SimulateNoInternet);
                var bearerToken = await BearerTokenProvider();
                // The token is set on this proxy instance only, since GetServiceProxy builds a new
                // proxy for every call.
                service.SSOAccessToken = bearerToken;
                response = await service.AuthenticateSSO(request);
            }
            else
            {
                // "Traditional" authentication
                var service = GetServiceProxy(BaseURL_Legacy, SimulateNoInternet);
                response = await service.Authenticate(request); 
            }

            // On an error status the JWT is left unchanged, so an expired token stays cached and
            // the next call tries again.
            if (!Utils.IsError(response.Status))
                JWT = new QuickJWT(response.Response);

            return response.Status;
        }

        public virtual async Task<GenericError> EnsureUserAuthenticatedWithoutAuthCredentials()
        {
            if (ValidJWTTokenPresent()) return Utils.CreateOKResponse();

            // Same flow as EnsureUserAuthenticated, but the context carries only the user name,
            // without the password or authentication token.
            ServiceCallContext context = CreateServiceCallContext(requiresCredentials: false);
            var request = Utils.InitializeServiceRequest<Empty>(context, new Empty());

            // SSO authentication -> A provider must be supplied before otherwise this fails
            ServiceResponse<string> response = null;
            if (this.BearerTokenProvider != null)
            {
                var service = GetServiceProxy(BaseURL, SimulateNoInternet);
                var bearerToken = await BearerTokenProvider();
                service.SSOAccessToken = bearerToken;
                response = await service.AuthenticateSSO(request);
            }
            else
            {
                // "Traditional" authentication
                var service = GetServiceProxy(BaseURL_Legacy, SimulateNoInternet);
                response = await service.Authenticate(request);
            }

            if (!Utils.IsError(response.Status))
                JWT = new QuickJWT(response.Response);

            return response.Status;
        }

        public virtual async Task<ServiceResponse<Response_ForgotPassword>> ForgotPassword(Request_ForgotPassword request)
        {
            var service = GetServiceProxy(BaseURL_Legacy, SimulateNoInternet);
            var context = CreateServiceCallContext();
            // This overrides any SubscriptionId that CreateServiceCallContext copied in, because
            // it runs after the context is built.
            context.TargetSubscriptionId = 0; // this api don't like tenant information
            return await service.ForgotPassword(Utils.InitializeServiceRequest<Request_ForgotPassword>(context, request));
        }

        public virtual async Task<ServiceResponse<string>> GetRegionDataCenter(string emailAddress)
        {
            var service = GetServiceProxy(BaseURL_Legacy, SimulateNoInternet);
            var context = CreateServiceCallContext();
            var response = await service.GetRegionDataCenter(Utils.InitializeServiceRequest(context, emailAddress));
            // Reset runs after the response arrives, whatever its status. If the awaited call
            // throws, Reset is not reached.
            HttpClientFactory.Reset();
            return response;
        }

        protected virtual ServiceWrapper_AuthenticationManagement GetServiceProxy(string baseURL, bool noInternet = false)
        {
            // Virtual so a subclass can substitute the wrapper. Each call returns a new instance.
            return new ServiceWrapper_AuthenticationManagement(baseURL, noInternet);
        }

        private bool ValidJWTTokenPresent()
        {
            if (JWT == null)
                return false;

            // A token inside the 120 (2 * 60) margin of its expiry counts as invalid, so it is
            // refreshed ahead of time.
            if (JWT.IsExpiredOrWillExpireSoon(2 * 60))
                return false;

            // A token whose validity has not started is also rejected, which forces a fresh
            // authentication.
            if (JWT.IsNotYetValid())
                return false;

            return true;
        }

        protected ServiceCallContext CreateServiceCallContext(bool requiresCredentials = false)
        {
            var context = new ServiceCallContext();
            // The user name is always sent; the password and token are added only on request.
            context.Credentials.UserName = this.Credentials.UserName;

            if (requiresCredentials)
            {
                context.Credentials.Password = this.Credentials.Password;
                context.Credentials.AuthenticationToken = this.Credentials.AuthenticationToken;
            }

            // With zero or a negative value the context keeps its default target subscription.
            if (SubscriptionId > 0)
                context.TargetSubscriptionId = SubscriptionId;

            context.CallerUTCTime = Utils.CreateDateTimeWithTimeZone(DateTime.UtcNow);
            // Each context gets a new GUID trace id, so two calls never share one.
            context.ServiceCallTraceId = Utils.GUIDToString(Guid.NewGuid());

            context.APICaller.DeviceId = DeviceId;
            context.APICaller.AppIdentifier = AppIdentifier;
            context.APICaller.Realm = "itk";

            // Unlike the subscription, the target user is always set, even when PrincipalUserId is
            // still zero.
            context.TargetUserId = PrincipalUserId;

            return context;
        }
    }
}
