/*
 * Keeps the device's cache of time entries and matters in step with the server. Lookups go first
 * to the time card manager's TimeEntries and the matter service's Matters, and the web API is
 * called only on a miss or a forced refresh. ForceRefreshTimeEntry fetches one entry and hands it
 * to ForceRefreshTimeEntryWithNewData, which adds, refreshes in place or removes the cached model.
 * NewTimeCardReceivedFromWatch chains the startup-load check, EnsureTimeEntryIsCached and pushing
 * an edit view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;
using iTK_UniversalCore.ViewModels;
using Newtonsoft.Json;

namespace iTK_UniversalCore.Controllers
{
    public class TimeEntryController
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly IMatterService _matterService;
        private readonly ITimeCardManager _timeCardManager;
        private readonly ILoadCoordinator _loadCoordinator;
        private readonly IViewManager _viewManager;
        private readonly ITelemetry _telemetry;

        /// <summary>
        /// Every service argument left null is resolved from Factory, so a caller can override any
        /// subset of dependencies and a bare new TimeEntryController() resolves all seven.
        /// </summary>
        public TimeEntryController(
            ITelemetry telemetry = null,
            IViewManager viewManager = null,
            ILoadCoordinator loadCoordinator = null,
            ITimeCardManager timeCardManager = null,
            IMatterService matterService = null,
            ISystemNotificationService systemNotificationService = null,
            IAlvatiaWebApiService alvatiaWebApiService = null)

        {
            this._telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            this._viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            this._loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            this._timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            this._systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            this._alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            this._matterService = matterService ?? Factory.Resolve<IMatterService>();
        }

        /// <summary>
        /// Ensures that a timeEntry (given its Id) is cached on the device. This is useful for scenario when launching the app from a Notification
        /// for which we don't know the exact state of the Timecards that are cached locally.
        /// </summary>
        /// <param name="timeEntryId"></param>
        /// <returns></returns>
        public async Task<GenericError> EnsureTimeEntryIsCached(string timeEntryId)
        {
            // The network is only touched on a cache miss; a cached entry returns OK immediately
            // without checking the server for a newer version.
            TimeEntryModel theTimeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(timeEntryId);
            if (theTimeEntry == null)
            {
                Request_GetTimeEntriesById request = new Request_GetTimeEntriesById();
                request.TimeEntryIds = new List<string> {timeEntryId};
                // Asking for matter information lets the matters referenced by the entry be added
                // to the matter service at the end of this block.
                request.IncludeMatterInformation = true;
                ServiceResponse<Response_GetTimeEntries> response = await this._alvatiaWebApiService.GetTimeEntriesById(request);
                // On a service error the cache is left untouched and the error status is returned
                // to the caller.
                if (response.Status.IsError())
                {
                    return response.Status;
                }

                // If the server's list lacks this id, nothing is cached but OK is still returned,
                // so callers must re-read the cache rather than assume the entry is present.
                var remoteTimeEntry = response.Response.TheTimeEntries.FirstOrDefault(t => t.TimeEntryId == timeEntryId);
                if (remoteTimeEntry != null)
                {
                    theTimeEntry = TimeEntryModel.NewFromEntry(remoteTimeEntry);
                    // The freshly fetched server copy is recorded as the model's last committed
                    // state.
                    theTimeEntry.LatestCommittedChanges = remoteTimeEntry;
                    _timeCardManager.TimeEntries.Add(theTimeEntry);
                }

                // Matters are added even when no matching entry came back.
                _matterService.AddMatterRange(response.Response.TheMatters);
            }

            return Utils.CreateOKResponse();
        }

        public async Task ForceRefreshTimeEntry(string timeEntryId)
        {
            Request_GetTimeEntriesById request = new Request_GetTimeEntriesById();
            request.TimeEntryIds = new List<string> { timeEntryId };
            request.IncludeMatterInformation = true;
            ServiceResponse<Response_GetTimeEntries> response = await this._alvatiaWebApiService.GetTimeEntriesById(request);
            if (response.Status.IsError())
            {
                // Errors are swallowed here: the cache keeps whatever it had and the caller gets
                // no status.
                return;
            }
            // A null result (entry absent on the server) makes ForceRefreshTimeEntryWithNewData
            // drop the entry from the cache.
            TimeEntry theRemoteTimeEntry = response.Response.TheTimeEntries.FirstOrDefault(t => t.TimeEntryId == timeEntryId);
            await this.ForceRefreshTimeEntryWithNewData(timeEntryId, theRemoteTimeEntry);

            _matterService.AddMatterRange(response.Response.TheMatters);
        }

        /// <summary>
        /// Runs synchronously and returns a completed task; a null entry means the server no longer
        /// has it.
        /// </summary>
        public Task ForceRefreshTimeEntryWithNewData(string timeEntryId, TimeEntry theLatestVersionOfEntry)
        {
            if (theLatestVersionOfEntry == null)
            {
                _timeCardManager.TimeEntries.Remove(timeEntryId);
                return Task.CompletedTask;
            }

            var existingEntry = _timeCardManager.TimeEntries.GetValueOrDefault(timeEntryId);
            if (existingEntry == null)
            {
                // A new model is added without touching CurrentTimerId, even if that entry's timer
                // is running.
                _timeCardManager.TimeEntries.Add(TimeEntryModel.NewFromEntry(theLatestVersionOfEntry));
            }
            else
            {
                // The existing model is updated in place so views already bound to it keep their
                // reference.
                existingEntry.TimeEntry.RefreshEntryWithNewDataAndNotify(theLatestVersionOfEntry, false);

                // This temporary model is built only to read IsTimerRunning from the server data.
                // CurrentTimerId is set when a timer runs but never cleared here.
                var remoteTimeEntry = TimeEntryModel.NewFromEntry(theLatestVersionOfEntry);

                if (remoteTimeEntry.IsTimerRunning)
                {
                    _timeCardManager.CurrentTimerId = timeEntryId;
                }
            }
            return Task.CompletedTask;
        }

        public async Task<GenericError> EnsureMatterIsCached(string matterId)
        {
            Matter theMatter = _matterService.Matters.GetValueOrDefault(matterId);
            if (theMatter == null)
            {
                ServiceResponse<List<Matter>> response = await this._alvatiaWebApiService.GetMattersInformation(new List<string> { matterId });
                // Unlike EnsureTimeEntryIsCached, the status is reported to the system
                // notification service before the error check, so failures are surfaced to it as
                // well as returned.
                this._systemNotificationService.RegisterServiceResponse(response.Status);
                if (response.Status.IsError())
                {
                    return response.Status;
                }
                _matterService.AddMatterRange(response.Response);
            }

            return Utils.CreateOKResponse();
        }

        /// <summary>
        /// Handle the time card edit received from the watch
        /// </summary>
        /// <param name="timeEntryId"></param>
        public async Task<GenericError> NewTimeCardReceivedFromWatch(string timeEntryId)
        {
            GenericError result = Utils.CreateOKResponse();
            try
            {
                // All five of these loads must have finished before a watch edit can be shown.
                List<LoadCoordinator.LoadType> requiredLoadsForStartup = new List<LoadCoordinator.LoadType>()
                {
                    LoadCoordinator.LoadType.PlatformServices,
                    LoadCoordinator.LoadType.Subscription,
                    LoadCoordinator.LoadType.Properties,
                    LoadCoordinator.LoadType.MatterSuggestions,
                    LoadCoordinator.LoadType.GlobalInformation,
                };
                // If startup is still loading, the watch edit is dropped and OK is returned, not
                // an error.
                if (!this._loadCoordinator.AreAllLoaded(requiredLoadsForStartup))
                {
                    return result;
                }

                result = await this.EnsureTimeEntryIsCached(timeEntryId);
                if (result.IsError())
                {
                    return result;
                }

                // Re-read from the cache because EnsureTimeEntryIsCached returns OK even when the
                // server did not return the entry.
                TimeEntryModel theTimeEntry = this._timeCardManager.TimeEntries.GetValueOrDefaultEntry(timeEntryId);
                
                if (theTimeEntry != null)
                {
                    await _viewManager.PushView(new EditTimeViewModel(theTimeEntry, false, null, null, null));                    
                }
            }
            catch (Exception exception)
            {
                // Any exception, including from PushView, is sent to telemetry and turned into a
                // FAILED error instead of escaping.
                this._telemetry.TrackException(exception);
                result = Utils.CreateError("FAILED", "Unexpected Error", exception.Message);
            }

            return result;
        }
    }
}
