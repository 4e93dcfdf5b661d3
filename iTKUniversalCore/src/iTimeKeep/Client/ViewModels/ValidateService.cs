/*
 * Checks a time entry against matter constraints and OCG rules and attaches any problems to it as
 * TimeCardIssue records through AddTimeCardIssuesRangeAndNotify. Both checks are skipped when
 * ValidateBeforeSave is false. OCG checks run only when OCG is enabled, configured and allowed
 * in-app, and they call the OCG SDK client. An exception in that call becomes an error response,
 * so no issues are added. Both public methods hand back the entry they were given.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3;
using iTimeKeep;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.OCG;
using Newtonsoft.Json.Linq;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
	public class ValidateService : IValidateService,IEnableLogger
	{
        private readonly IVaultService _vaultService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IDeviceService _deviceService;
	    private readonly IOCGService _ocgService;
        private readonly IMatterService _matterService;

        public ValidateService(IMatterService matterService = null,
            IOCGService ocgService = null,
            IDeviceService deviceService = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IVaultService vaultService = null)
        {
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
            _deviceService = deviceService ?? Factory.Resolve<IDeviceService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _vaultService = vaultService ?? Factory.Resolve<IVaultService>();
        }

        public async Task<TimeEntryModel> ValidateMatterConstraints(TimeEntryModel theTimeEntry,
            bool validateForceDraft = false,
            bool fromTimer = false)
        {
            // The debug line is written before the ValidateBeforeSave check, so it also appears
            // for entries that skip validation.
            this.Log().Debug($"Validating Matter constraints for time card {theTimeEntry.TimeEntryId}");
            List<TimeCardIssue> issuesFound = new List<TimeCardIssue>();

            if (!theTimeEntry.ValidateBeforeSave) return theTimeEntry;

            var result = await _matterService.ValidateTimeEntryMatterConstraints(theTimeEntry,
                validateForceDraft,
                fromTimer);

            // Only an error result adds an issue: a single Matter issue with Error severity that
            // carries the result's error label and description.
            if (result.IsError())
            {
	            var timeCardIssue = new TimeCardIssue()
	            {
		            Type = IssueType.Matter,
		            Severity = Severity.Error,
		            Label = result.ErrorLabel,
		            Message = result.ErrorDescription
	            };
		        issuesFound.Add(timeCardIssue);
	            theTimeEntry.AddTimeCardIssuesRangeAndNotify(issuesFound, IssueType.Matter);
            }
            return theTimeEntry;
        }
        
        public async Task<TimeEntryModel> ValidateOcg(TimeEntryModel theTimeEntry)
        {
	        this.Log().Debug($"Validating OCG for time card {theTimeEntry.TimeEntryId}");
	        List<TimeCardIssue> issuesFound = new List<TimeCardIssue>();

	        if (!theTimeEntry.ValidateBeforeSave)
	        {
		        return theTimeEntry;
	        }

	        // All three conditions must hold, or the entry comes back with no OCG issues added.
	        if (_ocgService.IsOCGEnabled() && _ocgService.IsOCGConfigured() && SettingsApp.Current().OcgAllowInAppValidation)
	        {
		        var sdk = _ocgService.GetOcgClient();

		        var result = await ValidateOCGFromSdk(theTimeEntry, sdk);
		        
		        if (!result.Status.IsError())
		        {
			        // Issues are read in issue_type order, and any whose converted Label is null
			        // or empty is dropped. The kept issues are then re-sorted by Severity before
			        // they are attached as OCG issues.
			        foreach (var x in result.Response.issues.OrderBy(x => x.issue_type))
			        {
				        var issue = x.ToTimeCardIssue();
				        if (!string.IsNullOrEmpty(issue.Label))
				        {
					        issuesFound.Add(issue);
				        }
			        }

			        if (issuesFound.IsNotNullOrEmpty())
			        {
				        issuesFound = issuesFound.OrderBy(x => x.Severity).ToList();
				        theTimeEntry.AddTimeCardIssuesRangeAndNotify(issuesFound, IssueType.OCG);
			        }
		        }
	        }

	        return theTimeEntry;
        }

        private async Task<ServiceResponse<TimecardValidationResult>> ValidateOCGFromSdk(TimeEntryModel theTimeEntry, OCGClient sdk)
		{
            try
            {
                return await sdk.ValidateTimecard(_ocgService.CreateOCGTimecardData(theTimeEntry));
            }
            catch (System.Exception)
            {
                // Any exception from building the timecard data or from the SDK call is caught and
                // returned as a response whose Status is a GenericError with code NOK.
                return new ServiceResponse<TimecardValidationResult>()
                {
                    Status = new GenericError()
                    {
                        ErrorCode = "NOK"
                    }
                };
            }
        }

      
	}
}
