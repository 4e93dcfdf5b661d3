/*
 * Wraps authenticated calls to a remote time-entry web service behind one client built on an
 * account. The constructor derives a base service URL from the account, and SetActiveSubscription
 * can later swap in a subscription-specific URL and subscription id. Each service method first
 * makes sure the account is authenticated and, on failure, returns that error status with an empty
 * payload without calling the service. Otherwise it builds a fresh proxy and a call context
 * carrying the account's token, subscription and device data. Callers normally run
 * InitializeWithDefaultSubscription first so that later calls target the user's first
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Extensions;

namespace ElvaVik.iTimeKeep.SDK.v3.iTimeKeep
{
    public class iTimeKeepClient
    {
        #region Static location information

        /// <summary>
        /// Maps location keys to service base URLs; keys are matched by exact, case-sensitive
        /// string equality in GetITKBaseURL.
        /// </summary>
        [Obsolete("Use the iTimeKeepAccount extension method GetBaseUrl('rest/services') instead")]
        public static readonly Dictionary<string, string> ServerLocations = new Dictionary<string, string>
        {
            ["PRODUCTION"] = "https://services.cloud.example/rest/services/",
            ["PRODUCTIONUK"] = "https://uk.cloud.example/rest/services/",
            ["PRODUCTIONAPA"] = "https://apa.cloud.example/rest/services/",
            ["STAGING"] = "https://stage.cloud.example/rest/services/",
            ["DEVELOPMENT"] = "https://dev.cloud.example/rest/services/",
            ["DEVELOPMENTUK"] = "https://devuk.cloud.example/rest/services/",
            ["TEST"] = "https://test.cloud.example/rest/services/",
            ["QA"] = "https://qa.cloud.example/rest/services/",
            ["LOCAL (Dev1)"] = "https://devbox1.example/rest/services/",
            ["LOCAL (Dev2)"] = "https://devbox2.example/rest/services/",
            ["LOCAL (Dev3)"] = "https://devbox3.example/rest/services/",
            ["LOCAL"] = "https://devbox3.example/rest/services/"
        };

        /// <summary>
        /// Resolves a location key to a base URL, falling back to the PRODUCTION entry whenever the
        /// key is blank or unknown.
        /// </summary>
        [Obsolete("Use the iTimeKeepAccount extension method BuildBaseUrl('rest/services') instead")]
        public static string GetITKBaseURL(string forThisLocation)
        {
            // A null, empty or whitespace key is treated as PRODUCTION.
            if (string.IsNullOrWhiteSpace(forThisLocation))
            {
                forThisLocation = "PRODUCTION";
            }
            // For an unknown key such as "Production" (wrong case), FirstOrDefault yields null and
            // the ?? falls through to the PRODUCTION value.
            return ServerLocations.Where((l) => (l.Key == forThisLocation)).Select((l) => (l.Value)).FirstOrDefault() ??
                    ServerLocations.Where((l) => (l.Key == "PRODUCTION")).Select((l) => (l.Value)).First();
        }
        #endregion Static location information

        /// <summary>
        /// Both URLs start out equal, so subscription-scoped calls work against the account's base
        /// URL until a subscription with its own URL is activated.
        /// </summary>
        public iTimeKeepClient(iTimeKeepAccount account)
        {
            Account = account;
            ITKBaseURL = account.BuildBaseUrl("rest/services");
            ITKBaseURL_ForSubscription = ITKBaseURL;
        }

        /// <summary>
        /// Account-level base URL, used for listing subscriptions and as the fallback when a
        /// subscription supplies no URL of its own.
        /// </summary>
        protected string ITKBaseURL { get; set; }
        /// <summary>
        /// URL used by every subscription-scoped call; it is replaced by SetActiveSubscription.
        /// </summary>
        protected string ITKBaseURL_ForSubscription { get; set; }
        protected iTimeKeepAccount Account { get; private set; }
        /// <summary>
        /// Passed to every proxy as its noInternet flag.
        /// </summary>
        public bool SimulateNoInternet { get; set; }

        /// <summary>
        /// Shows the required order of use: construct with an account, activate the default
        /// subscription, then add an entry with Submit set. It builds its own client rather than
        /// using this instance.
        /// </summary>
        public async Task SampleUsage_AddTimecard()
        {
            var client = new iTimeKeepClient(new iTimeKeepAccount("SampleTimeLoader.sample.example",
              new AccountCredentials() { UserName = "(your iTimeKeep username)", Password = "(your iTimeKeep password)" }, null, null));
            await client.InitializeWithDefaultSubscription();
            var result = await client.AddTimeEntry(new Request_TimeEntryChange()
            {
                Entry = new TimeEntry
                {
                    MatterId = "004322-0000123",
                    WorkDate = "2017-10-23",
                    WorkHours = 12.3m,
                    WorkDescription = "This is a sample timecard"
                },
                Submit = true,
            });
        }

        /// <summary>
        /// A null profile leaves the current subscription and URL unchanged.
        /// </summary>
        public void SetActiveSubscription(SubscriptionUserProfile subscription)
        {
            if (subscription == null)
            {
                return;
            }

            // Takes the service URL named "ITK_BaseURL_REST"; if none is listed, null is passed on
            // and the overload falls back to the account base URL.
            SetActiveSubscription(subscription.Subscription.SubscriptionId,
                subscription.Subscription.ServiceURLs.FirstOrDefault((p) => (p.Name == "ITK_BaseURL_REST"))?.Value);
        }

        /// <summary>
        /// Records the subscription id on the account, which CreateServiceCallContext later reads,
        /// and picks the URL for subscription-scoped calls.
        /// </summary>
        public void SetActiveSubscription(int subscriptionId, string SubscriptionITKBaseURL = null)
        {
            Account.SetActiveSubscription(subscriptionId);
            // A blank URL means the subscription has no dedicated endpoint, so the account base
            // URL is used.
            if (string.IsNullOrWhiteSpace(SubscriptionITKBaseURL))
            {
                SubscriptionITKBaseURL = ITKBaseURL;
            }
            ITKBaseURL_ForSubscription = SubscriptionITKBaseURL;
        }

        /// <summary>
        /// Activates the first subscription returned; with an empty list FirstOrDefault yields null
        /// and nothing changes. The status is returned either way.
        /// </summary>
        public virtual async Task<GenericError> InitializeWithDefaultSubscription()
        {
            var result = await LoadUserSubscriptions();
            if (!WebServices.Utils.IsError(result.Status))
            {
                SetActiveSubscription(result.Response.FirstOrDefault());
            }
            return result.Status;
        }

        /// <summary>
        /// Queries the account base URL rather than the subscription URL, because the subscription
        /// URL is only known after this call.
        /// </summary>
        public virtual async Task<ServiceResponse<List<SubscriptionUserProfile>>> LoadUserSubscriptions()
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(List<SubscriptionUserProfile>), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(false);
            // Overrides any active subscription id set by CreateServiceCallContext so the query is
            // not scoped to one subscription.
            context.TargetSubscriptionId = 0;
            return await proxy.GetUserAndSubscriptionInformation(WebServices.Utils.InitializeServiceRequest(context, new Empty()));
        }

        /// <summary>
        /// Subscription-scoped calls below share one shape: authenticate, build a proxy for the
        /// subscription URL, and send a context that targets the principal user when one is set.
        /// </summary>
        public virtual async Task<ServiceResponse<Response_TimeEntryChange>> AddTimeEntry(Request_TimeEntryChange newEntry)
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                // On an authentication error the caller gets a response whose payload is null and
                // whose status is that error.
                return WebServices.Utils.InitializeServiceResponse(default(Response_TimeEntryChange), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            return await proxy.AddTimeEntry(WebServices.Utils.InitializeServiceRequest(context, newEntry));
        }

        public virtual async Task<ServiceResponse<List<Matter>>> SearchMatters(Request_Search request)
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(List<Matter>), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            return await proxy.SearchMatters(WebServices.Utils.InitializeServiceRequest(context, request));
        }

        public virtual async Task<ServiceResponse<List<Matter>>> GetMattersInformation(List<string> matterIds)
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(List<Matter>), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            return await proxy.GetMattersInformation(WebServices.Utils.InitializeServiceRequest(context, matterIds));
        }

        public virtual async Task<ServiceResponse<List<Matter>>> GetMatterSuggestions()
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(List<Matter>), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            return await proxy.GetMatterSuggestions(WebServices.Utils.InitializeServiceRequest(context, new Empty()));
        }

        public virtual async Task<ServiceResponse<GlobalInformation>> GetGlobalInformation()
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(GlobalInformation), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            return await proxy.GetGlobalInformation(WebServices.Utils.InitializeServiceRequest(context, new Empty()));
        }

        /// <summary>
        /// After a successful call, each returned constraint record is normalised before being
        /// handed back.
        /// </summary>
        public virtual async Task<ServiceResponse<List<MatterConstraints>>> GetMatterConstraints(List<string> matterIds)
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(List<MatterConstraints>), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            var result = await proxy.GetMatterConstraints(WebServices.Utils.InitializeServiceRequest(context, matterIds));
            if (!WebServices.Utils.IsError(result.Status))
            {
                foreach (var constraints in result.Response)
                {
                    // When both rounding flags arrive set they conflict, so both are cleared:
                    // Force10thsOfHour=true and Force4thsOfHour=true become false and false,
                    // leaving no rounding rule.
                    if (constraints.Force10thsOfHour && constraints.Force4thsOfHour)
                    {
                        constraints.Force10thsOfHour = false;
                        constraints.Force4thsOfHour = false;
                    }
                    // A missing minimum date becomes the earliest representable date, so an unset
                    // bound never restricts work dates.
                    if (string.IsNullOrWhiteSpace(constraints.MinimumAllowedWorkDate))
                    {
                        constraints.MinimumAllowedWorkDate = Utils.FormatDateOnly(DateTime.MinValue);
                    }
                    // Likewise a missing maximum becomes the latest representable date, giving an
                    // open-ended range.
                    if (string.IsNullOrWhiteSpace(constraints.MaximumAllowedWorkDate))
                    {
                        constraints.MaximumAllowedWorkDate = Utils.FormatDateOnly(DateTime.MaxValue);
                    }
                }
            }
            return result;
        }

        public virtual async Task<ServiceResponse<List<SelectionListItems>>> GetSelectionListsItems(List<string> listIds)
        {
            var authStatus = await Account.EnsureUserAuthenticated();
            if (WebServices.Utils.IsError(authStatus))
            {
                return WebServices.Utils.InitializeServiceResponse(default(List<SelectionListItems>), authStatus);
            }
            var proxy = GetServiceProxy(ITKBaseURL_ForSubscription, noInternet: SimulateNoInternet);
            var context = CreateServiceCallContext(forPrincipal: true);
            return await proxy.GetSelectionListsItems(WebServices.Utils.InitializeServiceRequest(context, listIds));
        }

        /// <summary>
        /// Creates a new proxy on every call; subclasses can override it to supply a different
        /// wrapper.
        /// </summary>
        protected virtual ServiceWrapper_TimeEntryManagement GetServiceProxy(string baseURL, bool noInternet = false)
        {
            return new ServiceWrapper_TimeEntryManagement(baseURL, noInternet);
        }

        /// <summary>
        /// Builds the per-call context; forPrincipal decides whether the call acts for the
        /// account's principal user.
        /// </summary>
        protected ServiceCallContext CreateServiceCallContext(bool forPrincipal)
        {
            var context = new ServiceCallContext();
            context.Credentials.UserName = this.Account.Credentials.UserName;
            // Only the token is sent for authentication; the password field is deliberately left
            // blank.
            context.Credentials.Password = "";
            // Null when the account holds no JWT.
            context.Credentials.AuthenticationToken = Account.JWT?.Token;

            // A subscription id of zero or less leaves the target subscription at its default.
            if (Account.SubscriptionId > 0)
            {
                context.TargetSubscriptionId = (this.Account.SubscriptionId);
            }
            context.CallerUTCTime = Utils.CreateDateTimeWithTimeZone(DateTime.UtcNow);
            // A new GUID per call gives every request its own trace id.
            context.ServiceCallTraceId = Utils.GUIDToString(Guid.NewGuid());
            context.APICaller.DeviceId = this.Account.DeviceId;
            context.APICaller.AppIdentifier = this.Account.AppIdentifier;
            context.APICaller.Realm = "itk";

            // A principal user id of 0 means none is set, so no target user is sent.
            if (forPrincipal && Account.PrincipalUserId != 0)
            {
                context.TargetUserId = Account.PrincipalUserId;
            }
            return context;
        }
    }
}
