/*
 * Builds timecard records for the OCG service and asks it for violation issues on each time entry.
 * Each call to GetOcgClient creates a new client from the current API key, platform name, server
 * location, vault region and base URL, so ReportOCGError and GetOcgStatus read the settings at the
 * time of the call. CreateOCGTimecardData flattens a time entry, the profile derived from it, the
 * subscription user and the effective timekeeper into one TimecardData. GetOcgStatus returns an
 * empty list when the feature is off, unconfigured or offline, or when the call fails.
 * UpdateOcgStatusTimeEntries runs it in the background and pushes the issues onto the matching
 * TimeEntryModel objects.
 */
using ElvaVik.iTimeKeep.SDK.v3;
using ElvaVik.iTimeKeep.SDK.v3.Models;
using ElvaVik.iTimeKeep.WebServices;
using Utils = ElvaVik.iTimeKeep.WebServices.Utils;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Livestream;
using iTK_UniversalCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public class OCGService : IOCGService
    {
        private readonly IPropertyService _property;
        private readonly IVaultService _vaultService;
        private readonly IConnectivityService _connectivityService;
        private readonly IDelegationManager _delegationManager;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly DeviceContext _deviceContext;
        /// <summary>
        /// Each dependency left null is resolved from Factory, so callers may pass only the
        /// dependencies they want to replace.
        /// </summary>
        public OCGService(DeviceContext deviceContext = null, IDelegationManager delegationManager = null, ISubscriptionService subscriptionService = null, IAlvatiaWebApiService alvatiaWebApiService = null, IConnectivityService connectivityService = null, IVaultService vaultService = null, IPropertyService property = null)
        {
            _property = property ?? Factory.Resolve<IPropertyService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
            _deviceContext = deviceContext ?? Factory.Resolve<DeviceContext>();
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
        }

        /// <summary>
        /// True only when the current subscription's permission list contains the exact string
        /// ocg_access; string Equals compares case-sensitively.
        /// </summary>
        public bool IsOCGEnabled()
        {
            return _subscriptionService.CurrentSubscriptionInfo.Permissions.Any((string x) => x.Equals("ocg_access"));
        }

        /// <summary>
        /// Configured means the OCG API key is not null, empty or whitespace; the key itself is not
        /// validated here.
        /// </summary>
        public bool IsOCGConfigured()
        {
            return !string.IsNullOrWhiteSpace(SettingsApp.Current().OcgApiKey);
        }

        /// <summary>
        /// Maps one entry to the payload the OCG client receives. Client and matter labels, groups,
        /// location, practice area, codes and currency come from the timecard profile built from
        /// the entry, while ids, dates, hours, billable flag and narrative come from the entry
        /// itself.
        /// </summary>
        public TimecardData CreateOCGTimecardData(TimeEntryModel theEntry)
        {
            TimecardProfile timecardProfile = ProfileHelper.CreateTimecardProfile(theEntry);
            TimecardData timecardData = new TimecardData();
            timecardData.time_id = theEntry.TimeEntryId;
            timecardData.time_created = theEntry.CreatedOn;
            // tk_id is the effective timekeeper chosen by the delegation manager, converted to a
            // string, and not necessarily the signed-in user.
            timecardData.tk_id = iTimeKeepUtils.IntegerToGlobalString(_delegationManager.DetermineEffectiveTimekeeperId());
            timecardData.work_date = theEntry.WorkDate;
            timecardData.work_hours = theEntry.WorkHours;
            timecardData.billable = iTimeKeepUtils.BooleanToGlobalString(theEntry.Billable);
            timecardData.vacation = null;
            // Without a subscription user, the tk_initials, tk_loc, tk_title and tk_area fields
            // are left unset.
            UserProfile user = _subscriptionService.CurrentSubscriptionInfo?.User;
            if (user != null)
            {
                timecardData.tk_initials = user.Initials;
                timecardData.tk_loc = user.Location.LocationName;
                // External title and practice area take precedence when they have text; see
                // CustomCoalesce.
                timecardData.tk_title = CustomCoalesce(user.Title_External, user.Title);
                timecardData.tk_area = CustomCoalesce(user.PracticeArea_External, user.PracticeArea);
            }
            timecardData.cli_id = timecardProfile.Client_Id;
            timecardData.cli_number = timecardProfile.Client_Label;
            timecardData.cli_group = timecardProfile.Client_Group;
            timecardData.mat_id = theEntry.MatterId;
            timecardData.mat_number = timecardProfile.Matter_Label;
            timecardData.mat_loc = timecardProfile.Matter_LocationName;
            timecardData.mat_area = timecardProfile.Matter_PracticeArea;
            timecardData.mat_group = timecardProfile.Matter_Group;
            timecardData.mat_billable = iTimeKeepUtils.BooleanToGlobalString(timecardProfile.Matter_IsBillable);
            timecardData.narrative = theEntry.WorkDescription;
            TimecardData timecardData2 = timecardData;
            List<TimeCode> time_Codes = timecardProfile.Time_Codes;
            // A null code list from the profile becomes an empty list, so codes is never null;
            // each code's type is mapped to a lowercase kind.
            timecardData2.codes = this.EnsureList((time_Codes == null) ? null : time_Codes.Select((TimeCode c) => new TimecardCode
            {
                name = c.Name,
                value = c.Value,
                kind = TranslateToOCGCodeType(c.TimeCodeType)
            }).ToList());
            timecardData.currency = timecardProfile.Bill_Currency;
            // Rate and fee are sent as zero rather than computed from the entry.
            timecardData.hourly_rate = 0.0m;
            timecardData.total_fee = 0.0m;
            timecardData.sourceEnvironment = _subscriptionService.CurrentSubscriptionInfo?.Subscription.SubscriptionName;
            // Entries whose id starts with LOCAL are flagged Phantom, using a case-sensitive
            // prefix check.
            timecardData.Phantom = theEntry.TimeEntryId.StartsWith("LOCAL");
            timecardData.Status = theEntry.GetTimeEntryModelStatus();
            timecardData.biller = theEntry.TheMatter?.Biller;
            timecardData.billingtimekeeper = theEntry.TheMatter?.BillingTimekeeper;
            return timecardData;
        }

        /// <summary>
        /// Sends the entry's timecard to the diagnostic endpoint. None of the enabled, configured
        /// or connectivity checks used by GetOcgStatus are applied here.
        /// </summary>
        public async Task ReportOCGError(TimeEntryModel theEntry)
        {
            await GetOcgClient().DiagnosticTimeCard(CreateOCGTimecardData(theEntry));
        }

        /// <summary>
        /// The app name is iTimeKeep. followed by the platform name, for example iTimeKeep.Android
        /// if the device context reports Android. The vault region string is converted to the SDK
        /// Region enum.
        /// </summary>
        public OCGClient GetOcgClient()
        {
            string apiKey = SettingsApp.Current().OcgApiKey;
            string appName = "iTimeKeep." + _deviceContext.PlatformName;
            OCGClient.OCGClientOptions options = new OCGClient.OCGClientOptions
            {
                Environment = _alvatiaWebApiService.CurrentServerLocationId,
                Region = _vaultService.Region.ToEnumValue<ElvaVik.iTimeKeep.SDK.v3.iTimeKeep.Region>(),
                BaseUrl = _property.OcgBaseUrl().CheckBackSlash()
            };
            return new OCGClient(apiKey, appName, options);
        }

        /// <summary>
        /// Guards run in this order: empty input, feature permission, API key, the in-app
        /// validation setting (anything but true disables it), internet, response status and empty
        /// response. Each failing guard returns the same empty list, so callers never receive null
        /// and cannot tell a failure from a result with no issues.
        /// </summary>
        public async Task<List<TimeEntriesIssues>> GetOcgStatus(List<string> timeEntries)
        {
            List<TimeEntriesIssues> ocgStatus = new List<TimeEntriesIssues>();
            if (!timeEntries.Any())
            {
                return ocgStatus;
            }
            if (!IsOCGEnabled() || !IsOCGConfigured() || SettingsApp.Current().OcgAllowInAppValidation != true)
            {
                return ocgStatus;
            }
            if (!_connectivityService.HasInternet())
            {
                return ocgStatus;
            }
            var response = await GetOcgClient().ViolationIndicators(timeEntries);
            if (Utils.IsError(response.Status))
            {
                return ocgStatus;
            }
            List<OcgViolation> response2 = response.Response;
            if (response2.IsNullOrEmpty())
            {
                return ocgStatus;
            }
            // Violations with null or empty Issues are dropped, so the result holds only entries
            // with at least one issue, keyed by the id the service returns.
            response2.ForEach(delegate (OcgViolation item)
            {
                if (item.Issues.IsNotNullOrEmpty())
                {
                    ocgStatus.Add(new TimeEntriesIssues
                    {
                        TimeEntryId = item.Id,
                        Issues = item.Issues.ToTimeCardIssues()
                    });
                }
            });
            return ocgStatus;
        }

        /// <summary>
        /// Returns s1 if it has visible text, else s2 if it has visible text, else null. For
        /// example, ("  ", "Partner") gives Partner, and ("", " ") gives null.
        /// </summary>
        private string CustomCoalesce(string s1, string s2)
        {
            if (!string.IsNullOrWhiteSpace(s1))
            {
                return s1;
            }
            if (string.IsNullOrWhiteSpace(s2))
            {
                return null;
            }
            return s2;
        }

        /// <summary>
        /// Maps the eight known type names to lowercase. Matching is exact and case-sensitive, so
        /// "task", any unknown value and null all become other.
        /// </summary>
        private string TranslateToOCGCodeType(string timeCodeType)
        {
            return timeCodeType switch
            {
                "Task" => "task",
                "Activity" => "activity",
                "Phase" => "phase",
                "Location" => "location",
                "Tax" => "tax",
                "Billable" => "billable",
                "Vacation" => "vacation",
                "Other" => "other",
                _ => "other",
            };
        }

        private List<T> EnsureList<T>(List<T> source)
        {
            if (source != null)
            {
                return source;
            }
            return new List<T>();
        }

        /// <summary>
        /// Starts the lookup on a thread-pool task and returns at once. The caller cannot await
        /// completion, and the entries change later, off the calling thread.
        /// </summary>
        public void UpdateOcgStatusTimeEntries(List<TimeEntryModel> timeEntries)
        {
            Task.Run(async delegate
            {
                (await GetOcgStatus(timeEntries.Select((TimeEntryModel x) => x.TimeEntryId).ToList())).ForEach(delegate (TimeEntriesIssues ocgResult)
                {
                    // Only results whose issues yield a violation indicator are applied. Each one
                    // is matched back to its entry by TimeEntryId, and ids not in the original
                    // list are ignored.
                    if (ocgResult.Issues.GetViolationIndicator().HasValue)
                    {
                        TimeEntryModel timeEntryModel = timeEntries.FirstOrDefault((TimeEntryModel x) => x.TimeEntryId.Equals(ocgResult.TimeEntryId));
                        if (timeEntryModel != null)
                        {
                            timeEntryModel.AddTimeCardIssuesRangeAndNotify(ocgResult.Issues, IssueType.OCG);
                        }
                    }
                });
            });
        }
    }
}
