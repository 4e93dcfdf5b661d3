/*
 * Each public operation builds a new call context stamped with the current UTC time and this
 * client's app identifier and API key, creates a new ServiceWrapper_OCGManagement for the stored
 * base URL, wraps its payload with WebServices.Utils.InitializeServiceRequest and awaits the call.
 * The only instance state is three strings set in the constructor and not changed afterwards, so
 * operations need no particular call order. Before sending, timecards whose codes are null get an
 * empty list, which changes the caller's objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices.v3;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Livestream;
using iTimeKeepContracts.v3.Extensions;
using iTimeKeepContracts.v3.OCG;

namespace ElvaVik.iTimeKeep.SDK.v3
{
    /// <summary>
    /// The iTimeKeep client library methods allow us to talk to the iTimeKeep web services without raw HTTP POST calls.
    /// These are the main functionality (methods) of the client.
    /// Multiple callers can share the same instance of this object, since all operations should work on any thread.
    /// </summary>


    public class OCGClient
    {
        /// <summary>
        /// Copied into APICaller on every request by CreateServiceCallContextForOCG.
        /// </summary>
        private string APIKey { get; set; }
        private string AppIdentifier { get; set; }
        /// <summary>
        /// Comes from options?.GetOcgUrl(), so it is null when no options object is passed.
        /// </summary>
        private string OCGBaseURL { get; set; }


        /// <summary>
        /// Sample usage for tests.
        /// </summary>
        public static async Task SampleUsage_1()
        {
            var client = new OCGClient("your API token goes here", "your app id");
            // The single-timecard overload gives this empty timecard an empty codes list before
            // sending it.
            await client.ValidateTimecard(new iTimeKeepContracts.v3.Livestream.TimecardData());
            await client.RenameTimecard("current", "new");
        }

        /// <summary>
        /// Constructs a new instance of a OCG client. (usually by the client application)
        /// </summary>
        public OCGClient(string api_key, string app_identifier, OCGClientOptions options = null)
        {
            APIKey = api_key;
            AppIdentifier = app_identifier;
            OCGBaseURL = options?.GetOcgUrl();
        }

        /// <summary>
        /// A blank or whitespace location is treated as PRODUCTION, and any key missing from
        /// OCGLocations also falls back to the PRODUCTION entry; for example "QA" has no entry, so
        /// the production URL is returned.
        /// </summary>
        private string GetOCGBaseURL(string forThisLocation)
        {
            if (String.IsNullOrWhiteSpace(forThisLocation))
                forThisLocation = WellKnownLocations.PRODUCTION;

            // String keys are compared with ordinal, case-sensitive ==, so "production" in lower
            // case does not match and takes the fallback below.
            var baseUrl = OCGLocations.Where(l => l.Key == forThisLocation).Select(l => l.Value).FirstOrDefault();
            if (baseUrl != null)
                return baseUrl;

            // First() throws if the PRODUCTION entry is ever removed from the table.
            return OCGLocations.Where(l => l.Key == WellKnownLocations.PRODUCTION).Select(l => l.Value).First();
        }


        /// <summary>
        /// Shared by all instances; readonly fixes only the reference, and several location keys
        /// map to the same URL.
        /// </summary>
        public static readonly Dictionary<string, string> OCGLocations = new Dictionary<string, string>
        {
            // PRODUCTION Services
            { WellKnownLocations.PRODUCTION, "https://ocgliveapi.example/" },
            // Development Services
            { WellKnownLocations.DEVELOPMENT, " https://devocgliveapi.example/" },
            // Staging Services
            { WellKnownLocations.STAGING, "https://stagingocgliveapi.example/" },
            // Test Services
            { WellKnownLocations.TEST, " https://devocgliveapi.example/" },
            // Local Dev Services
            { WellKnownLocations.LOCAL_DANI, " https://devocgliveapi.example/" },
            { WellKnownLocations.LOCAL_ED, " https://devocgliveapi.example/" },
            { WellKnownLocations.LOCAL_KIM, " https://devocgliveapi.example/" },
            { WellKnownLocations.LOCAL, " https://devocgliveapi.example/" },
        };

        /// <summary>
        /// The service takes a list, so the timecard is sent as a one-element list and only the
        /// first result is returned, or null when the response list is null or empty.
        /// </summary>
        public async Task<ServiceResponse<TimecardValidationResult>> ValidateTimecard(TimecardData timecard)
        {
            var serviceCallContext = CreateServiceCallContextForOCG();
            var confidenceClient = new ServiceWrapper_OCGManagement(OCGBaseURL);
            timecard.codes = timecard.codes ?? new List<TimecardCode>();
            var response = await confidenceClient.ValidateTimecard(WebServices.Utils.InitializeServiceRequest(serviceCallContext, new List<TimecardData> { timecard }));
            return new ServiceResponse<TimecardValidationResult>
            {
                Status = response.Status,
                Response = response.Response?.FirstOrDefault(),
            };
        }

        /// <summary>
        /// Results are passed back as received; a null list throws inside the Where call before any
        /// request is made.
        /// </summary>
        public async Task<ServiceResponse<List<TimecardValidationResult>>> ValidateTimecard(List<TimecardData> timecards)
        {
            var serviceCallContext = CreateServiceCallContextForOCG();
            var confidenceClient = new ServiceWrapper_OCGManagement(OCGBaseURL);
            foreach (var timecard in timecards.Where(timecard => timecard.codes == null))
            {
                timecard.codes = new List<TimecardCode>();
            }

            var response = await confidenceClient.ValidateTimecard(WebServices.Utils.InitializeServiceRequest(serviceCallContext, timecards));
            return new ServiceResponse<List<TimecardValidationResult>>
            {
                Status = response.Status,
                Response = response.Response,
            };
        }

        /// <summary>
        /// Both ids are sent as given in a RenameInfo; the reply carries only status.
        /// </summary>
        public async Task<ServiceResponse<Empty>> RenameTimecard(string id_current, string id_new)
        {
            var serviceCallContext = CreateServiceCallContextForOCG();
            var confidenceClient = new ServiceWrapper_OCGManagement(OCGBaseURL);
            var response = await confidenceClient.RenameTimecard(WebServices.Utils.InitializeServiceRequest(serviceCallContext, new iTimeKeepContracts.v3.OCG.RenameInfo { id_current = id_current, id_new = id_new }));
            return new ServiceResponse<Empty>
            {
                Status = response.Status,
                Response = response.Response,
            };
        }

        /// <summary>
        /// The aliased timecard object is sent unchanged, and only the status and empty response
        /// come back.
        /// </summary>
        public async Task<ServiceResponse<Empty>> AliasTimecard (timecard_aliased ta)
        {
            var serviceCallContext = CreateServiceCallContextForOCG();
            var confidenceClient = new ServiceWrapper_OCGManagement(OCGBaseURL);
            var response = await confidenceClient.AliasTimecard(WebServices.Utils.InitializeServiceRequest(serviceCallContext, ta));
            return new ServiceResponse<Empty>
            {
                Status = response.Status,
                Response = response.Response,
            };

        }

        /// <summary>
        /// Built per call so each request carries the time it was made, formatted as
        /// yyyy-MM-ddTHH:mm:ss.fff with the local standard offset.
        /// </summary>
        private ServiceCallContext CreateServiceCallContextForOCG()
        {
            return new ServiceCallContext
            {
                CallerUTCTime = Utils.CreateDateTimeWithTimeZone(DateTime.UtcNow),
                APICaller = { AppIdentifier = AppIdentifier, APIToken = APIKey },
            };
        }


        /// <summary>
        /// Only the status of the diagnostic call is returned; any response body is discarded.
        /// </summary>
        public async Task<GenericError> DiagnosticTimeCard(TimecardData timeCard)
        {
            var serviceCallContext = CreateServiceCallContextForOCG();
            var confidenceClient = new ServiceWrapper_OCGManagement(OCGBaseURL);
            if (timeCard.codes == null)
                timeCard.codes = new List<TimecardCode>();

            var req = WebServices.Utils.InitializeServiceRequest(serviceCallContext,
                new List<TimecardData> { timeCard });
            var res = await confidenceClient.DiagnosticTimeCard(req);

            return res.Status;
        }

        public async Task<ServiceResponse<List<Models.OcgViolation>>> ViolationIndicators(List<string> timeEntryIds)
        {
            var serviceCallContext = CreateServiceCallContextForOCG();
            var confidenceClient = new ServiceWrapper_OCGManagement(OCGBaseURL);
            // Returns null rather than a ServiceResponse when no ids are given, without contacting
            // the service, so callers must check for null.
            if (timeEntryIds.IsNullOrEmpty())
                return null;
            var request = WebServices.Utils.InitializeServiceRequest(serviceCallContext, timeEntryIds);
            // The wrapper's response is returned directly, with no copying of status or body.
            var response = await confidenceClient.ViolationIndicators(request);
            return response;

        }

        /// <summary>
        /// For efficiency, we suggest you create once and re-use the OCGClientOptions instance.
        /// </summary>
        public class OCGClientOptions
        {
            /// <summary>
            /// These settings reach the client only through the options?.GetOcgUrl() call in the
            /// constructor.
            /// </summary>
            public string Environment { get; set; }
            public iTimeKeep.Region Region { get; set; }
            public string BaseUrl { get; set; }
        }
    }
}
