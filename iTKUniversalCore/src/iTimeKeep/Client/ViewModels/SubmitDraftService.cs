/*
 * Submits a time entry. Templates are only updated through the timer service. Ordinary entries are
 * marked as non-draft, checked against matter constraints and then OCG rules, and saved. A pending
 * server operation or a null from either validation step ends the submit with a null result.
 * Saving goes to the sync manager, keyed by TimeEntryId, when there is no internet, and to the
 * time entries service otherwise. Each dependency is injected or resolved from Factory when null.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.SDK.v3;
using iTimeKeep;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.OCG;
using Newtonsoft.Json.Linq;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
    public class SubmitDraftService : ISubmitDraftService
    {
        private readonly IValidateService _validateService;
        private readonly ITimerService _timerService;
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly IConnectivityService _connectivityService;
        private readonly ISyncManager _syncManager;

        public SubmitDraftService(ITimerService timerService = null,
            ITimeEntriesService timeEntriesService = null,
            IConnectivityService connectivityService = null,
            ISyncManager syncManager = null,
            IValidateService validateService = null)
        {
            this._timerService = timerService ?? Factory.Resolve<ITimerService>();
            this._timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            this._connectivityService = connectivityService ?? Factory.Resolve<IConnectivityService>();
            this._syncManager = syncManager ?? Factory.Resolve<ISyncManager>();
            this._validateService = validateService ?? Factory.Resolve<IValidateService>();
        }

        /// <summary>
        /// executeInBackground defaults to false here and reaches only the non-template path,
        /// because SubmitTemplate takes no such flag.
        /// </summary>
        public Task<TimeEntryModel> Submit(TimeEntryModel timeEntry, bool executeInBackground = false)
        {
            if (timeEntry.IsTemplate)
            {
                return SubmitTemplate(timeEntry);
            }
            else
            {
                return SubmitTimeEntry(timeEntry, executeInBackground);
            }
        }

        private Task<TimeEntryModel> SubmitTemplate(TimeEntryModel timeEntry)
        {
            return _timerService.UpdateTemplate(timeEntry).FireAndReturn(timeEntry);
        }

        private async Task<TimeEntryModel> SubmitTimeEntry(TimeEntryModel timeEntry, bool executeInBackground = true)
        {
            // Both flags are set before the pending check, so they stay changed on the entry even
            // when the submit returns null.
            timeEntry.ToBeSavedAsDraft = false;
            timeEntry.ForceSave = true;

            // A null result tells the caller that nothing was submitted because a server operation
            // is still pending for this entry.
            if (timeEntry.HasServerOperationPending)
            {
                return null;
            }

            // Check issues found before saving the timer.
            timeEntry = await ValidateTimeCardForMatterConstraints(timeEntry);

            if (timeEntry == null) return null;

            timeEntry = await ValidateOCG(timeEntry);

            if (timeEntry == null) return null;

            return await SaveTimeCard(timeEntry, executeInBackground);
        }

        private async Task<TimeEntryModel> ValidateTimeCardForMatterConstraints(TimeEntryModel timeEntryModel)
        {
            var result = await _validateService.ValidateMatterConstraints(timeEntryModel);
            return result;
        }

        
        private async Task<TimeEntryModel> ValidateOCG(TimeEntryModel timeEntryModel)
        {
            var result = await _validateService.ValidateOcg(timeEntryModel);
            return result;
        }

        /// <summary>
        /// When offline, the entry is queued with the sync manager and executeInBackgound is not
        /// used.
        /// </summary>
        private Task<TimeEntryModel> SaveTimeCard(TimeEntryModel timeEntryModel, bool executeInBackgound = true)
        {
            if (!_connectivityService.HasInternet())
            {
                return _syncManager.Insert(timeEntryModel.TimeEntryId, timeEntryModel);
            }
            return _timeEntriesService.AddTimeEntryOrSubmit(timeEntryModel, executeInBackgound);
        }
    }
}
