/*
 * Publishes Livestream events and caches what is needed to post them straight to EventGrid. The
 * constructor fixes the API key, app identifier and base URL. PublishEvents fills in blank event
 * fields and then, depending on the PersistentClient option, either sends the list through the
 * Livestream service wrapper or posts it directly to the intake URL. The direct path needs intake
 * information (URL, headers and a validity window), which is fetched through the service and
 * reused until it nears expiry. LivestreamClient_Private reuses the same call context and proxy
 * setup to look up user profiles.
 */
using ElvaVik.iTimeKeep.SDK.v3.iTimeKeep;
using ElvaVik.iTimeKeep.WebServices;
using ElvaVik.iTimeKeep.WebServices.v3;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Livestream;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ElvaVik.iTimeKeep.SDK.v3.Livestream
{
    public class LivestreamClient
    {
        /// <summary>
        /// Used twice: as the default api_key stamped on events and as the APIToken in every
        /// service call context.
        /// </summary>
        private string APIKey { get; set; }

        /// <summary>
        /// Used as the default source of events and as the AppIdentifier in every service call
        /// context.
        /// </summary>
        private string AppIdentifier { get; set; }

        /// <summary>
        /// Resolved once in the constructor. Read by the assisted publish, the intake information
        /// fetch and the private subclass.
        /// </summary>
        protected string LivestreamBaseURL { get; set; }

        /// <summary>
        /// When true, PublishEvents posts directly to EventGrid instead of going through the
        /// Livestream service.
        /// </summary>
        private bool PersistentClient { get; set; }

        private bool LocalDevelopment { get; set; }

        /// <summary>
        /// Every member is optional. A blank Environment resolves to PRODUCTION and a null Region
        /// resolves to US when the URL is computed.
        /// </summary>
        public class LivestreamClientOptions
        {
            public string Environment { get; set; }
            public bool PersistentClient { get; set; }

            public ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.Region? Region { get; set; }

            public LivestreamClientOptions() { }
        }
        /// <summary>
        /// A null options argument is replaced by a default instance, so a client built with only a
        /// key and app id targets the PRODUCTION, US URL.
        /// </summary>
        public LivestreamClient(string api_key, string app_identifier, LivestreamClientOptions options = null)
        {
            if (options == null)
            {
                options = new LivestreamClientOptions();
            }

            this.APIKey = api_key;
            AppIdentifier = app_identifier;

            // We compute the server URL based on the passed in environment
            LivestreamBaseURL = GetLivestreamBaseURL(options.Environment, options.Region);

            PersistentClient = options.PersistentClient;

            LocalDevelopment = IsLocalDevelopment(options.Environment);
        }

        // Given an environment/location name, this function identifies the 
        // server URL that it corresponds to.
        private string GetLivestreamBaseURL(string forThisLocation, ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.Region? region)
        {
            // If no location was specified, assume we want to interact with
            // the PRODUCTION environment
            if (string.IsNullOrWhiteSpace(forThisLocation))
            {
                forThisLocation = "PRODUCTION";
            }

            // If no region was specified, assume we want to interact with
            // the US region
            if (region == null)
            {
                region = ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.Region.US;
            }

            // The account is built with null for both leading arguments and used only to compute
            // the base URL for the chosen environment and region.
            var account = new ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.iTimeKeepAccount(
                null, 
                null,
                new ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.iTimeKeepAccount.AccountOptions
                {
                    Environment = forThisLocation,
                    Region = region,
                });

            // This creates a user/firm/server specific URL
            return account.GetBaseUrl(true);
        }

        #region Sample Usage
        public static async Task SampleUsage_1()
        {
            var client = new LivestreamClient("your API token goes here", "your app id");

            await client.PublishEvents(new List<LivestreamEventBase>());
        }
        #endregion

        /// <summary>
        /// The match is exact and case-sensitive against four names, so "local" or "LOCAL " returns
        /// false.
        /// </summary>
        private bool IsLocalDevelopment(string environment)
        {
            if (string.IsNullOrWhiteSpace(environment)) return false;

            return new List<string> { "LOCAL (DevA)", "LOCAL (DevB)", "LOCAL (DevC)", "LOCAL" }.Contains(environment);
        }

        /// <summary>
        /// Events are changed in place. Only null, empty or whitespace fields are filled, so an
        /// event whose time is "  " gets the current UTC time while a set id is kept. An empty list
        /// is still sent down the chosen path.
        /// </summary>
        public async Task<ServiceResponse<string>> PublishEvents(
            List<LivestreamEventBase> events)
        {
            // A null list throws here, before anything is published.
            foreach (var e in events)
            {
                if (string.IsNullOrWhiteSpace(e.id))
                {
                    e.id = SDK.v3.Utils.GUIDToString(Guid.NewGuid());

                }

                if (string.IsNullOrWhiteSpace(e.api_key))
                {
                    e.api_key = APIKey;
                }

                if (string.IsNullOrWhiteSpace(e.time))
                {
                    e.time = SDK.v3.Utils.FormatUTCDateTime(DateTime.UtcNow);
                }

                if (string.IsNullOrWhiteSpace(e.source))
                {
                    e.source = AppIdentifier;
                }
            }

            if (PersistentClient)
            {
                return await PublishEvents_EventGrid(events);
            }
            else
            {
                return await PublishEvents_Assisted(events);
            }
        }

        /// <summary>
        /// A new proxy and call context are created on every call. The events go out as the payload
        /// of a standard service request.
        /// </summary>
        private async Task<ServiceResponse<string>> PublishEvents_Assisted(
            List<LivestreamEventBase> events)
        {
            var callContext = CreateServiceCallContextForLivestream();

            var proxy = new ServiceWrapper_Livestream(LivestreamBaseURL, false);

            return await proxy.PublishEvents(
                WebServices.Utils.InitializeServiceRequest(
                    callContext,
                    events));
        }

        // Direct community users only
        private async Task<ServiceResponse<EventPublishingInformation>> GetEventPublishingInformation()
        {
            var callContext = CreateServiceCallContextForLivestream();

            var proxy = new ServiceWrapper_Livestream(LivestreamBaseURL, false);

            return await proxy.GetEventPublishingInformation(
                WebServices.Utils.InitializeServiceRequest(
                    callContext,
                    new Empty()));
        }

        /// <summary>
        /// Null until the first successful fetch. A failed refresh leaves the old value in place,
        /// but ValidIntakeInformationPresent keeps rejecting it once it is stale.
        /// </summary>
        private QuickEventPublishingInformation IntakeInfo { get; set; }

        /// <summary>
        /// Returns OK without a network call while the cached information is valid. Otherwise it
        /// fetches, replaces the cache only on success, and returns the fetch status either way.
        /// </summary>
        protected async Task<GenericError> CheckFreshIntakeInfo(bool includeSubscription = false, bool includeTargetUser = false)
        {
            if (ValidIntakeInformationPresent())
            {
                return WebServices.Utils.CreateOKResponse();
            }

            var intakeInfoResponse = await GetEventPublishingInformation();

            if (!WebServices.Utils.IsError(intakeInfoResponse.Status))
            {
                IntakeInfo = new QuickEventPublishingInformation(intakeInfoResponse.Response);
            }

            return intakeInfoResponse.Status;
        }

        /// <summary>
        /// Valid means now is at or after valid_from and now plus 120 seconds is not past valid_to.
        /// With valid_to at 12:00:00 and now at 11:58:30, 11:58:30 plus 120 s is 12:00:30, which is
        /// past valid_to, so a refresh is forced.
        /// </summary>
        private bool ValidIntakeInformationPresent()
        {
            if (IntakeInfo == null) return false;

            if (IntakeInfo.IsExpiredOrWillExpireSoon() || IntakeInfo.IsNotYetValid())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires fresh intake information first, because both the target URL and the extra
        /// headers come from it.
        /// </summary>
        private async Task<ServiceResponse<string>> PublishEvents_EventGrid(List<LivestreamEventBase> events)
        {
            // Make sure that the event info is loaded
            var IntakeInfoResponse = await CheckFreshIntakeInfo();
            // Nothing is posted when intake information cannot be obtained. The caller gets an
            // empty string with the fetch error status.
            if (WebServices.Utils.IsError(IntakeInfoResponse))
            {
                return WebServices.Utils.InitializeServiceResponse("", IntakeInfoResponse);
            }

            // Each event is wrapped in a grid envelope. An event named "swiped-in" in category
            // "activeuser" gets the subject "/livestream/activeuser/swiped-in", and its eventType,
            // id and eventTime are copied from the event.
            var theEvents = events.Select(e => LivestreamEvent_AzureGrid<LivestreamEventBase>.Convert(e)).ToList();

            // Make sure we are pushing the proper headers from the subscriptions
            var headersToAdd = IntakeInfo.headers.Select(a => new NameValuePair { Name = a.Key, Value = a.Value }).ToList();

            // Pushing to EventGrid is fairly simple.
            var helper = ContentHelperSimple.Create()
                .Add("", ContentHelper.QuickSerialize(theEvents));

            // We push directly to the EventGrid - there is no further processing required.
            var pushResult = await HttpClientFactory.MakeServiceRequest_WrapResponse_Safe<Empty>(
                HttpMethod.Post,
                IntakeInfo.url,
                helper,
                headersToAdd);

            // Only the push status is passed on. The Response value is always an empty string on
            // this path.
            return WebServices.Utils.InitializeServiceResponse("", pushResult.Status);
        }

        /// <summary>
        /// Stamps the current UTC time and the stored app identifier and API key. Every service
        /// call in this file builds its request from this context.
        /// </summary>
        protected ServiceCallContext CreateServiceCallContextForLivestream()
        {
            return new ServiceCallContext()
            {
                CallerUTCTime = SDK.v3.Utils.CreateDateTimeWithTimeZone(DateTime.UtcNow),
                APICaller =
                {
                    AppIdentifier = this.AppIdentifier,
                    APIToken = this.APIKey
                }
            };
        }
    }

    // Client as part of the internal team
    public class LivestreamClient_Private : LivestreamClient
    {
        public LivestreamClient_Private(string api_key, string app_identifier, LivestreamClientOptions options = null) : base(api_key, app_identifier, options)
        {
        }

        // This method requires subscribing via the internal team
        // It is NOT available to the community
        public virtual async Task<ServiceResponse<List<UserProfile>>> GetUserProfileByLocalUserId(
            List<string> localUserIds)
        {
            // Uses the same context and proxy construction as the assisted publish, against the
            // base URL resolved by the base constructor.
            var callContext = CreateServiceCallContextForLivestream();

            var proxy = new ServiceWrapper_Livestream(LivestreamBaseURL, false);

            return await proxy.GetUserProfileByLocalUserId(
                WebServices.Utils.InitializeServiceRequest(
                    callContext,
                    localUserIds));
        }


    }
}
