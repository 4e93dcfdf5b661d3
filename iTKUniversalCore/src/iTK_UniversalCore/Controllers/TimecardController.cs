/*
 * Sends create, update, delete and submit operations for time entries to the server while changing
 * local state first, so the UI reacts before the reply arrives. Each public operation opens with
 * the inherited InitiateTimecardOperation, returning OK without any request when it refuses, and
 * closes with FinishTimecardOperation on the response status. Between them it calls the web API,
 * reports the status to the system notification service and branches on the error code. On
 * BAD_CONNECTION most operations roll local changes back and throw ApiCallException, skipping
 * FinishTimecardOperation. On RESYNC or OK they adopt the server's copy of the entry, using a new
 * TimeEntryController to cache the matters and entries it refers to.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ElvaVik.iTimeKeep.WebServices;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Code;

namespace iTK_UniversalCore.Controllers
{
    public class TimecardController : PendingServerTimecardOperationController
    {
        private readonly IMatterService _matterService;
        private readonly IMessengerService _messengerService;
        private readonly ISmartTeamService _smartTeamService;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly ITelemetry _telemetry;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IPropertyService _property;
        private readonly IWearableSecureStorage _wearableSecureStorage;

        /// <summary>
        /// The base controller receives two nulls; each service argument left null here is resolved
        /// from Factory.
        /// </summary>
        public TimecardController(
            ITimeCardManager timeCardManager = null,
            ITelemetry telemetry = null,
            ISystemNotificationService systemNotificationService = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            ISmartTeamService smartTeamService = null,
            IMessengerService messengerService = null,
            IPropertyService property = null,
            IWearableSecureStorage wearableSecureStorage = null,
            IMatterService matterService = null) : base(null, null)
        {
            this._timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            this._telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            this._systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
            this._alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            this._smartTeamService = smartTeamService ?? Factory.Resolve<ISmartTeamService>();
            this._messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            this._property = property ?? Factory.Resolve<IPropertyService>();
            this._wearableSecureStorage = wearableSecureStorage ?? Factory.Resolve<IWearableSecureStorage>();
            this._matterService = matterService ?? Factory.Resolve<IMatterService>();
        }

        /// <summary>
        /// Retry is offered only when a status was stored and it is an error: no status gives
        /// false, OK gives false, FAILED gives true.
        /// </summary>
        public override bool CanRetry()
        {
            if (this.ServerResponseStatus == null) return false;

            if (!this.ServerResponseStatus.IsError()) return false;

            return true;
        }

        public async Task<GenericError> AddNewTimecardAsync(TimeEntryModel theEntry, bool submit, bool inTimerMode)
        {
            // A refused operation reports OK, so callers cannot tell it apart from a successful
            // save.
            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }

            // Timer mode never submits, so the entry is always kept as a draft when a timer
            // starts.
            if (inTimerMode)
            {
                submit = false;
            }

            Request_TimeEntryChange request = new Request_TimeEntryChange();
            request.Entry = TimeEntryModel.ToEntry(theEntry);
            request.Submit = submit;
            request.InTimerMode = inTimerMode;
            request.Profile = ProfileHelper.CreateTimecardProfile(theEntry);

            // This preserving change is meant to ensure that we can leave the state of this app
            // as it was before we try to save this time entry, in case the time entry can't be saved.
            // Additionally, it renders the client more responsive by making the UI update immediately.
            DateTime whenTimerStarted = DateTime.UtcNow;
            // A locally generated id lets the entry be keyed into TimeEntries before the server
            // assigns a real one; the local id is later passed to AddParticipants next to the
            // server id.
            if (string.IsNullOrWhiteSpace(theEntry.TimeEntryId))
            {
                theEntry.TimeEntryId = theEntry.GenerateLocalTimeEntryId();
            }
            if (!submit)
            {
                theEntry.ToBeSavedAsDraft = true;
            }

            // The ContainsKey check prevents adding the same entry twice when an earlier attempt
            // already put it in the cache.
            if (!this.TimeCardManager.TimeEntries.ContainsKey(theEntry.TimeEntryId))
            {
                this.TimeCardManager.TimeEntries.Add(theEntry);
            }
            if (inTimerMode)
            {
                // The currently running timer's entry is preserved before the new timer starts, so
                // RestorePreservedEntries can put it back if the request cannot reach the server.
                this.PreserveTimeEntryStatus(_timeCardManager.CurrentTimerId);
                theEntry.StartTimer(whenTimerStarted);
            }

            theEntry.RequestRefreshTimerButtons();

            // The stopwatch times the API call and status registration; its milliseconds travel
            // with ApiCallException.
            Stopwatch watch = new Stopwatch();
            watch.Start();

            ServiceResponse<Response_TimeEntryChange> response = await _alvatiaWebApiService.AddTimeEntry(request);

            _systemNotificationService.RegisterServiceResponse(response.Status);
            watch.Stop();

            switch (response.Status.ErrorCode)
            {
                case "BAD_CONNECTION":
                    // The entry stays in TimeEntries after this rollback, with its timer stopped
                    // and the save-error fields below set so the UI can show why it was not saved.
                    theEntry.StopTimer(whenTimerStarted);
                    this.RestorePreservedEntries();
                    theEntry.SaveErrorInformationErrorCode = response.Status.ErrorCode;
                    theEntry.SaveErrorInformationErrorLabel = "This Entry was not saved";
                    theEntry.SaveErrorInformationErrorDescription = "Your time entry could not be saved. Please make sure you have a working internet connection and then try again";

                    // Throwing here skips the timer-button refresh and FinishTimecardOperation at
                    // the end of the method.
                    throw new ApiCallException(new GenericError()
                    {
                        ErrorCode = "Error",
                        ErrorLabel = theEntry.SaveErrorInformationErrorLabel,
                        ErrorDescription = theEntry.SaveErrorInformationErrorDescription,
                        InternalError = response.Status?.InternalError
                    }, watch.ElapsedMilliseconds);

                case "FAILED":
                    // A FAILED reply keeps the optimistic local state and only records a debug
                    // event holding the response, the entry and both flags.
                    this.ServiceResponseErrorDebugInfo = ExternalEventLogHelper.CreateEvent("Received a FAILED service response", ExternalEventLogHelper.EventLevel.Error, "AddNewTimecardAsync")
                        .AddObject("ServerResponse", response)
                        .AddObject("Timecard", TimeEntryModel.ToEntry(theEntry))
                        .AddProperty("submit", iTimeKeepUtils.BooleanToGlobalString(submit))
                        .AddProperty("inTimerMode", iTimeKeepUtils.BooleanToGlobalString(inTimerMode));
                    break;

                case "OK":
                    // With no entry in the reply, the merge and telemetry are skipped but the
                    // stopped-timer sync below still runs.
                    TimeEntry theAddedEntry = iTimeKeepUtils.ObtainTimeEntryFromServerResponse(response?.Response?.ChangedTimeEntry);
                    if (theAddedEntry != null)
                    {
                        if (_property.AllowSmartTeamCreation())
                        {
                            // Adding smart team participants runs in the background so the save
                            // does not wait for it; failures go to FireAndForgetWithErrors instead
                            // of this method.
                            async Task AddAsync()
                            {
                                await _smartTeamService.AddParticipants(theAddedEntry.TimeEntryId, theEntry.TimeEntryId);
                                _messengerService.Send("RefreshSmartTeamInfo", "RefreshSmartTeamInfo");
                            };
                            Task.Run(AddAsync).FireAndForgetWithErrors();
                        }
                        // The server's version replaces the local draft, including its id, after
                        // the participant task has been started.
                        theEntry.RefreshEntryWithNewDataAndNotify(theAddedEntry, true);
                        theEntry.ClearFeaturesUsed();
                        _messengerService.Send(theEntry, "RefreshStatsInCalendar");
                        _messengerService.Send("RefreshSmartTeamInfo", "RefreshSmartTeamInfo");

                        // The edit duration is passed in seconds; a non-submitted entry is
                        // reported as a draft, and the previous work hours are zero because the
                        // entry is new.
                        TrackCustomEvents.TimecardChanged(this._telemetry, "Create", theEntry, (theEntry.LastEditEndTime - theEntry.LastEditStartTime).TotalSeconds, !submit, inTimerMode, 0);

                        this.QueueRefreshIfNeeded(theEntry);
                        this.RefreshTimescoreIfNeeded();
                    }

                    // If there was previously an active timer which was substituted by this new Non-draft entry,
                    // ensure that the server timer info is synchronized with the client one.
                    if (!string.IsNullOrWhiteSpace(response?.Response?.StoppedTimer?.TimeEntryInfo?.TimeEntryId))
                    {
                        TimeEntryController controller = new TimeEntryController();
                        await controller.EnsureTimeEntryIsCached(response.Response.StoppedTimer.TimeEntryInfo.TimeEntryId);
                        TimeEntryModel timerEntry = this.TimeCardManager.TimeEntries.GetValueOrDefaultEntry(response.Response.StoppedTimer.TimeEntryInfo.TimeEntryId);
                        timerEntry?.SetTimer(response.Response.StoppedTimer.AccumulatedMilliseconds, null);
                    }

                    break;
            }

            // Timer buttons are refreshed again so they reflect the server outcome; error codes
            // without a case above reach this point with the entry unchanged.
            theEntry.RequestRefreshTimerButtons();
            return this.FinishTimecardOperation(response.Status);
        }

        public async Task<GenericError> DeleteTimeEntryAsync(TimeEntryModel theEntry)
        {
            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }

            // Optimistically delete the time entry
            TimeEntryModel locallyDeletedEntry = this.TimeCardManager.TimeEntries.GetValueOrDefaultEntry(theEntry.TimeEntryId);
            this.TimeCardManager.TimeEntries.Remove(theEntry.TimeEntryId);

            var response = await this._alvatiaWebApiService.DeleteTimeEntry(TimeEntryModel.ToEntry(theEntry));
            this._systemNotificationService.RegisterServiceResponse(response.Status);
            // The entry carried by the reply is used only by the RESYNC branch.
            TimeEntry theDeletedEntry = iTimeKeepUtils.ObtainTimeEntryFromServerResponse(response.Response);

            switch (response.Status.ErrorCode)
            {
                case "BAD_CONNECTION":
                    // On a lost connection the entry is re-added, preserved entries are restored,
                    // and an exception with zero elapsed time is thrown.
                    this.TimeCardManager.TimeEntries.Add(locallyDeletedEntry);
                    this.RestorePreservedEntries();
                    throw new ApiCallException(new GenericError()
                    {
                        ErrorCode = "Error",
                        ErrorLabel = "Connection Failed",
                        ErrorDescription = "The entry could not be deleted. Please make sure you have a working internet connection and then try again",
                        InternalError = response.Status.InternalError
                    }, 0);
                case "BAD_LOGIN":
                case "NOT_AUTHORIZED":
                case "NO_BACKEND":
                case "NO_BC":
                case "NO_USER_MAP":
                case "FAILED":
                case "READ_ONLY":
                    // All those Cases require to Restore the state ("undelete the entry in the client")
                    this.TimeCardManager.TimeEntries.Add(locallyDeletedEntry);
                    break;

                case "RESYNC":
                    // The TimeEntry was modified in some way, and therefore we need to Undo our optimistic delete --and refresh with the new entry.
                    if (theDeletedEntry == null)
                    {
                        // With no server copy to merge, the optimistic delete stands and the entry
                        // stays out of the cache.
                        break;
                    }
                    TimeEntryController controller = new TimeEntryController();
                    // The matter is cached before the entry is refreshed and re-added, so the
                    // restored entry's matter can be found locally.
                    await controller.EnsureMatterIsCached(theDeletedEntry.MatterId);

                    locallyDeletedEntry.RefreshEntryWithNewDataAndNotify(theDeletedEntry, false);
                    this.TimeCardManager.TimeEntries.Add(locallyDeletedEntry);
                    break;

                case "OK":
                    TrackCustomEvents.TimecardChanged(this._telemetry, "Delete", theEntry, 0, false, false, 0);
                    this.RefreshTimescoreIfNeeded();
                    // The deletion is also written to wearable storage with a Deleted status.
                    _wearableSecureStorage.SaveTimeEntryDeletedInApp(
                        new ModifiedTimeEntryModel
                        {
                            TimeEntryId = theEntry.TimeEntryId,
                            TimeEntryStatus = TimerStatus.Deleted
                        });
                    break;
            }

            return this.FinishTimecardOperation(response.Status);
        }

        public async Task<GenericError> SubmitIncompleteTimeEntry(TimeEntryModel theEntry)
        {
            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }

            // The entry shows Saving while the request is in flight; only the BAD_CONNECTION
            // branch calls RestorePreservedEntries.
            theEntry.Status = "Saving";

            // The submit request names the entry by id and version rather than sending its
            // contents.
            TimeEntryVersion request = new TimeEntryVersion();
            request.TimeEntryId = theEntry.TimeEntryId;
            request.VersionId = theEntry.VersionId;

            var response = await this._alvatiaWebApiService.SubmitIncompleteTimeEntry(request);
            this._systemNotificationService.RegisterServiceResponse(response.Status);

            switch (response.Status.ErrorCode)
            {
                case "BAD_CONNECTION":
                    this.RestorePreservedEntries();

                    throw new ApiCallException(new GenericError()
                    {
                        ErrorCode = "Error",
                        ErrorLabel = "Connection Failed",
                        ErrorDescription = "The entry could not be deleted. Please make sure you have a working internet connection and then try again",
                        InternalError = response.Status.InternalError
                    }, 0);
                case "FAILED":
                    // FAILED records a debug event and leaves the entry as it is.
                    this.ServiceResponseErrorDebugInfo = ExternalEventLogHelper.CreateEvent("Received a FAILED service response", ExternalEventLogHelper.EventLevel.Error, "SubmitIncompleteTimeEntry")
                        .AddObject("ServerResponse", response)
                        .AddObject("Timecard", TimeEntryModel.ToEntry(theEntry));
                    break;

                // RESYNC and OK are handled alike: the server's version, with its matter cached
                // first, replaces the local entry.
                case "RESYNC":
                case "OK":
                    TimeEntry theSubmittedEntry = iTimeKeepUtils.ObtainTimeEntryFromServerResponse(response.Response);
                    if (theSubmittedEntry != null)
                    {
                        TimeEntryController controller = new TimeEntryController();
                        await controller.EnsureMatterIsCached(theSubmittedEntry.MatterId);
                        theEntry.RefreshEntryWithNewDataAndNotify(theSubmittedEntry, false);

                        TrackCustomEvents.TimecardChanged(this._telemetry, "Submit", theEntry, 0, false, false, 0);

                        this.QueueRefreshIfNeeded(theEntry);
                        this.RefreshTimescoreIfNeeded();
                    }
                    break;
            }

            return this.FinishTimecardOperation(response.Status);
        }

        /// <summary>
        /// Unlike SubmitIncompleteTimeEntry, no local status is set and the reply is not merged; a
        /// connection failure returns its status instead of throwing.
        /// </summary>
        public async Task<GenericError> SubmitTimeCardIncompleteIgnoringServerFeedback(TimeEntryModel theEntry)
        {
            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }
            TimeEntryVersion request = new TimeEntryVersion();
            request.TimeEntryId = theEntry.TimeEntryId;
            request.VersionId = theEntry.VersionId;

            ServiceResponse<TimeEntry> response = await _alvatiaWebApiService.SubmitIncompleteTimeEntry(request);
            this._systemNotificationService.RegisterServiceResponse(response.Status);

            switch (response.Status.ErrorCode)
            {
                case "OK":
                    this.QueueRefreshIfNeeded(theEntry);
                    break;
            }

            return this.FinishTimecardOperation(response.Status);
        }

        public async Task<GenericError> UpdateTimecardAsync(TimeEntryModel theEntry, bool submit)
        {
            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }

            Request_TimeEntryChange request = new Request_TimeEntryChange();
            request.Entry = TimeEntryModel.ToEntry(theEntry);
            // Submitting only applies to drafts: submit true with Status Saved sends Submit false.
            request.Submit = submit && theEntry.Status == "Draft";
            request.InTimerMode = theEntry.IsInTimerMode;
            request.Profile = ProfileHelper.CreateTimecardProfile(theEntry);

            // A request is sent only for uncommitted changes, a pending forced save, an earlier
            // save error, or a draft being submitted; otherwise OK is returned without contacting
            // the server.
            bool shouldSaveUpdate = false;
            if (theEntry.HasUncommittedChanges) { shouldSaveUpdate = true; }
            if (theEntry.ForceSave) { shouldSaveUpdate = true; }
            if (theEntry.Status == "SaveError") { shouldSaveUpdate = true; }
            if (theEntry.Status == "Draft" && request.Submit) { shouldSaveUpdate = true; }

            GenericError responseStatus = Utils.CreateOKResponse();
            if (shouldSaveUpdate)
            {

                Stopwatch watch = new Stopwatch();
                watch.Start();

                ServiceResponse<Response_TimeEntryChange> response = await _alvatiaWebApiService.UpdateTimeEntry(request);

                this._systemNotificationService.RegisterServiceResponse(response.Status);
                responseStatus = response.Status;
                TimeEntry theUpdatedEntry = iTimeKeepUtils.ObtainTimeEntryFromServerResponse(response?.Response?.ChangedTimeEntry);

                watch.Stop();

                switch (response.Status.ErrorCode)
                {
                    case "BAD_CONNECTION":
                        // ForceSave makes the next call resend even if the entry then reports no
                        // uncommitted changes.
                        theEntry.ForceSave = true;
                        throw new ApiCallException(new GenericError()
                        {
                            ErrorCode = "Error",
                            ErrorLabel = "Changes Not Saved",
                            ErrorDescription = "Your changes could not be saved. Please make sure you have a working internet connection and then try again",
                            InternalError = response.Status.InternalError
                        }, watch.ElapsedMilliseconds);

                    case "FAILED":
                        this.ServiceResponseErrorDebugInfo = ExternalEventLogHelper.CreateEvent("Received a FAILED service response", ExternalEventLogHelper.EventLevel.Error, "UpdateTimecardAsync")
                            .AddObject("ServerResponse", response)
                            .AddObject("Timecard", TimeEntryModel.ToEntry(theEntry))
                            .AddProperty("submit", iTimeKeepUtils.BooleanToGlobalString(submit));
                        break;

                    case "UPDATE_FAILED":
                        if (response?.Response?.UpdateErrorInformation != null)
                        {
                            theEntry.SaveErrorInformationErrorCode = response.Response.UpdateErrorInformation.ErrorCode;
                            theEntry.SaveErrorInformationErrorLabel = response.Response.UpdateErrorInformation.ErrorLabel;
                            theEntry.SaveErrorInformationErrorDescription = response.Response.UpdateErrorInformation.ErrorDescription;
                            // responseStatus points to the same object as response.Status, so
                            // copying the server's label and description here changes what this
                            // method returns.
                            response.Status.ErrorLabel = response.Response.UpdateErrorInformation.ErrorLabel;
                            response.Status.ErrorDescription = response.Response.UpdateErrorInformation.ErrorDescription;
                        }
                        break;

                    case "RESYNC":
                        if (theUpdatedEntry != null)
                        {
                            TimeEntryController controller = new TimeEntryController();
                            await controller.EnsureMatterIsCached(theUpdatedEntry.MatterId);
                            theEntry.RefreshEntryWithNewDataAndNotify(theUpdatedEntry, false);
                        }
                        else
                        {
                            // RESYNC without a server copy removes the entry from the local cache.
                            this.TimeCardManager.TimeEntries.Remove(theEntry.TimeEntryId);
                        }
                        break;

                    case "OK":
                        if (theUpdatedEntry != null)
                        {
                            // The committed work hours are read before the refresh so telemetry
                            // receives the value from before this update; zero when there was no
                            // committed copy.
                            decimal previousWorkHours = theEntry.LatestCommittedChanges?.WorkHours ?? 0;
                            theEntry.RefreshEntryWithNewDataAndNotify(theUpdatedEntry, false);
                            theEntry.ClearFeaturesUsed();
                            theEntry.CreatedFrom = "MyTimeItemEdited";

                            TrackCustomEvents.TimecardChanged(this._telemetry, "Update", theEntry, (theEntry.LastEditEndTime - theEntry.LastEditStartTime).TotalSeconds, false, false, previousWorkHours);

                            this.QueueRefreshIfNeeded(theEntry);
                            this.RefreshTimescoreIfNeeded();
                            this._messengerService.Send(theEntry, "RefreshStatsInCalendar");
                        }
                        break;
                }
            }

            return this.FinishTimecardOperation(responseStatus);
        }

        public async Task<GenericError> UpdateSavedTimecardSYNC(TimeEntryModel theEntry)
        {
            // Only entries with Status Saved are accepted; they are updated without submitting.
            if (theEntry.Status != "Saved")
            {
                return Utils.CreateError("GenericError", "Internal Error", "This method can only be used to submit Saved timecards. Please contact customer support.");
            }

            var response = await this.UpdateTimecardAsync(theEntry, false);

            return response;
        }

        /// <summary>
        /// Attempts to switch matter ids for a given timecard
        /// </summary>
        /// <param name="oldMatterId"></param>
        /// <param name="newMatterId"></param>
        /// <returns></returns>
        public async Task SwitchMattersInTimeCards(string oldMatterId, string newMatterId)
        {
            // Where is deferred, so TimeEntries is enumerated while the loop below updates
            // entries.
            var entries = _timeCardManager.TimeEntries.Where(x => x.MatterId.Equals(oldMatterId));
            foreach (var entry in entries)
            {
                // The current state is stored as the committed baseline before the matter changes.
                entry.LatestCommittedChanges = TimeEntryModel.ToEntry(entry);
                entry.MatterId = newMatterId;
                // Selection codes are recomputed for the new matter before the entry is saved.
                await _matterService.SetMatterSelectionCodes(entry);
                // Updates run one at a time and their statuses are ignored; a BAD_CONNECTION
                // exception from UpdateTimecardAsync ends the loop with later entries unswitched.
                await this.UpdateTimecardAsync(entry, false);
            }
        }
    }
}
