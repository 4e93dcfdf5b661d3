/*
 * Runs the timer actions on a timecard: start, stop, reset and nudge. Each action first changes
 * the TimeEntryModel locally so the UI shows it at once, then sends the change to the web API and
 * reconciles the entry with the server's answer. Each server call sits between
 * InitiateTimecardOperation and FinishTimecardOperation from the base controller. The status codes
 * are handled alike in all three server paths: roll back and throw on a bad connection, record
 * debug info on FAILED, reload the entry on READ_ONLY or RESYNC, and adopt the server's timer
 * values on OK.
 */
namespace iTK_UniversalCore.Controllers
{
    using ElvaVik.iTimeKeep.WebServices;
    using Code = iTK_UniversalCore.Code;
    using iTimeKeep.Client;
    using iTimeKeep.Client.Services;
    using iTimeKeep.Client.ViewModels;
    using iTimeKeepContracts.v3;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    public class TimerController : PendingServerTimecardOperationController, ITimerController
    {
        private readonly ITimeCardManager _timeCardManager;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISystemNotificationService _systemNotificationService;
        private readonly ITelemetry _telemetry;
        /// <summary>
        /// Any dependency passed as null is resolved from iTimeKeep.Client.Factory, so callers may
        /// supply only some of them.
        /// </summary>
        public TimerController(ITelemetry telemetry = null, ISystemNotificationService systemNotificationService = null, IAlvatiaWebApiService alvatiaWebApiService = null, ITimeCardManager timeCardManager = null) : base(null, null)
        {
            _telemetry = telemetry ?? iTimeKeep.Client.Factory.Resolve<ITelemetry>();
            _systemNotificationService = systemNotificationService ?? iTimeKeep.Client.Factory.Resolve<ISystemNotificationService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? iTimeKeep.Client.Factory.Resolve<IAlvatiaWebApiService>();
            _timeCardManager = timeCardManager ?? iTimeKeep.Client.Factory.Resolve<ITimeCardManager>();
        }

        public async Task<GenericError> ResetTimerAsync(TimeEntryModel theEntry)
        {
            // Reports a nudge of 0 minutes to telemetry before the reset, whichever branch
            // follows.
            TrackCustomEvents.TimerNudged(_telemetry, 0);
            GenericError response;
            if (theEntry.IsTemplate)
            {// if it is a template, this resets the Timer to zero and displays no timer timestamp.
                response = await SetTimerValueAsync(theEntry, 0);
            }
            else
            {// if it is a saved timecard, the Timer will be reset to zero and the timestamp is reset to when the Timer Reset occurred.
                // A saved timecard is set to 1 ms rather than 0. Both values go through
                // SetTimerValueAsync, which also moves an existing start time to the current time.
                response = await SetTimerValueAsync(theEntry, 1);
            }

            return response;
        }
        public async Task<GenericError> NudgeTimerAsync(TimeEntryModel theEntry, int nudgeAmountInMilliseconds)
        {
            // A zero nudge returns OK without touching the entry, the server or telemetry.
            if (nudgeAmountInMilliseconds == 0)
            {
                return Utils.CreateOKResponse();
            }

            // The nudge may be negative. For example, a 300000 ms total with a nudge of -600000
            // gives -300000, which SetTimerValueLocally clamps to 0.
            int newAccumulatedMilliseconds = (int)theEntry.TotalTimerRunningTimeInMs + nudgeAmountInMilliseconds;
            var ret = await SetTimerValueAsync(theEntry, newAccumulatedMilliseconds);
            // Telemetry gets whole minutes by integer division, truncated toward zero: 90000 ms
            // reports 1 and -30000 ms reports 0.
            TrackCustomEvents.TimerNudged(_telemetry, nudgeAmountInMilliseconds / 60 / 1000);
            return ret;
        }

        public void SetTimerValueLocally(TimeEntryModel theEntry, int totalTimerAccumulatedMilliseconds)
        {
            DateTime nowTime = DateTime.UtcNow;
            // Negative totals are clamped to 0 before they reach the entry.
            if (totalTimerAccumulatedMilliseconds < 0)
            {
                totalTimerAccumulatedMilliseconds = 0;
            }

            // A timer that has a start time is re-anchored to now, so the new total counts from
            // this moment. An entry without a start time keeps it null.
            DateTime? newTimerTime = theEntry.TimerStartingTime;
            if (newTimerTime.HasValue)
            {
                newTimerTime = nowTime;
            }

            theEntry.SetTimer(totalTimerAccumulatedMilliseconds, newTimerTime);
            theEntry.WorkHours = 0;
            theEntry.RequestRefreshTimerButtons();
            theEntry.RegisterFeatureUsed("TimerNudge");
        }

        // I'm using <totalTimerAccumulatedMilliseconds> as the value to be set as the accumulated timer value (the name is currently
        // wrong (because it was designed for the nudge call), but this call is also useful to set a given value, which is what
        // I'm using it for right now)
        private async Task<GenericError> SetTimerValueAsync(TimeEntryModel theEntry, int totalTimerAccumulatedMilliseconds)
        {
            // Entries that are not timers are left unchanged and reported as OK.
            if (!theEntry.IsTimer)
            {
                return Utils.CreateOKResponse();
            }

            // When the base controller does not begin the operation, nothing changes and OK is
            // returned, so the caller sees the same result as a success.
            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }

            // The local change is applied before the server call, so the new value shows while the
            // request is pending.
            this.SetTimerValueLocally(theEntry, totalTimerAccumulatedMilliseconds);

            // Now send the message to the backend
            TimerInfo info = new TimerInfo();
            info.TimeEntryInfo.TimeEntryId = theEntry.TimeEntryId;
            info.TimeEntryInfo.VersionId = theEntry.VersionId;
            // The clamp is repeated here because SetTimerValueLocally changed only its own copy of
            // the parameter. The server therefore gets the same non-negative total the entry
            // holds.
            info.AccumulatedMilliseconds = Math.Max(0, totalTimerAccumulatedMilliseconds);
            // A timer with no start time is sent as an empty string.
            info.StartingTimeUTC = theEntry.TimerStartingTime.HasValue ? iTimeKeepUtils.FormatUTCDateTime(theEntry.TimerStartingTime.Value) : "";

            ServiceResponse<TimerInfo> response = await _alvatiaWebApiService.SetTimer(info);
            _systemNotificationService.RegisterServiceResponse(response.Status);
            // Any code not listed falls through to the button refresh and FinishTimecardOperation.
            switch (response.Status.ErrorCode)
            {
                case Code.WellKnownNotifications.Errors.BAD_CONNECTION:
                    // On a bad connection, preserved entries are restored and the method throws,
                    // so FinishTimecardOperation is not reached. The elapsed time passed is 0
                    // because this method keeps no stopwatch.
                    RestorePreservedEntries();
                    throw new ApiCallException(new GenericError { ErrorCode = "Error", ErrorLabel = "Connection Failed", ErrorDescription = "The operation could not be completed. Please make sure you have a working internet connection and then try again", InternalError = response.Status.InternalError }, 0);

                case Code.WellKnownNotifications.Errors.FAILED:
                    // A FAILED response does not throw. The event, holding the full response and
                    // the serialized timecard, is kept in ServiceResponseErrorDebugInfo, and the
                    // status still goes to FinishTimecardOperation.
                    this.ServiceResponseErrorDebugInfo = Code.ExternalEventLogHelper.CreateEvent("Received a FAILED service response", Code.ExternalEventLogHelper.EventLevel.Error, callingMethodName: "SetTimerValueAsync")
                        .AddObject("ServerResponse", response)
                        .AddObject("Timecard", TimeEntryModel.ToEntry(theEntry));
                    break;

                case Code.WellKnownNotifications.Errors.READ_ONLY:
                case "RESYNC":
                    // READ_ONLY and RESYNC both drop the local change by reloading the entry from
                    // the server.
                    var timeEntryController = new TimeEntryController();
                    await timeEntryController.ForceRefreshTimeEntry(theEntry.TimeEntryId);
                    break;

                case "OK":
                    {
                        // On OK, the server's accumulated milliseconds and start time overwrite
                        // the values set locally.
                        theEntry.SetTimer(response.Response.AccumulatedMilliseconds, iTimeKeepUtils.ParseNullableUTCDateTime(response.Response.StartingTimeUTC));
                        break;
                    }
            }

            theEntry.RequestRefreshTimerButtons();

            return this.FinishTimecardOperation(response.Status);
        }

        public void StartTimerInLocal(TimeEntryModel timeEntryModel)
        {
            var nowTime = DateTime.UtcNow;
            // Every other running timer is stopped, each one preserved first so that
            // RestorePreservedEntries can undo the stop. The same nowTime is used for these stops
            // and the new start, so no time is lost or counted twice. The list is materialized
            // before the loop so stopping entries cannot change the sequence being enumerated.
            foreach (var otherEntry in TimeCardManager.TimeEntries.Where(t => t.IsTimerRunning).ToList())
            {
                PreserveTimeEntryStatus(otherEntry.TimeEntryId);
                otherEntry.StopTimer(nowTime);
            }

            timeEntryModel.StartTimer(nowTime);
        }

        public async Task<GenericError> StartTimerAsync(TimeEntryModel theEntry)
        {
            // Starting a timer that is already running does nothing and reports OK.
            if (theEntry.IsTimerRunning)
            {
                return Utils.CreateOKResponse();
            }

            if (!this.InitiateTimecardOperation(theEntry))
            {
                return Utils.CreateOKResponse();
            }

            this.StartTimerInLocal(theEntry);

            // A draft timecard is flagged to stay a draft when it is saved.
            if (theEntry.Status == "Draft")
            {
                theEntry.ToBeSavedAsDraft = true;
            }

            theEntry.RequestRefreshTimerButtons();

            // The request carries the accumulated total and the start time just set by
            // StartTimerInLocal.
            var info = new TimerInfo()
            {
                TimeEntryInfo = { TimeEntryId = theEntry.TimeEntryId, VersionId = theEntry.VersionId },
                AccumulatedMilliseconds = theEntry.TimerAccumulatedMilliseconds,
                StartingTimeUTC = iTimeKeepUtils.FormatUTCDateTime(theEntry.TimerStartingTime.Value)
            };

            // The stopwatch times the server call and the stopped-timer handling. On a bad
            // connection, the elapsed milliseconds are passed to ApiCallException.
            Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            ServiceResponse<Response_StartTimer> response = await _alvatiaWebApiService.StartTimer(info);
            _systemNotificationService.RegisterServiceResponse(response.Status);
            // The server may report a timer it stopped on its own side. That entry is cached if
            // needed, then gets the server's accumulated total with a null start time, so it shows
            // as stopped.
            if (response?.Response?.StoppedTimer != null)
            {
                var timeEntryController = new TimeEntryController();
                await timeEntryController.EnsureTimeEntryIsCached(response.Response.StoppedTimer.TimeEntryInfo.TimeEntryId);
                var stoppedEntry = this.TimeCardManager.TimeEntries.GetValueOrDefaultEntry(response.Response.StoppedTimer.TimeEntryInfo.TimeEntryId);
                if (stoppedEntry != null)
                {
                    stoppedEntry.SetTimer(response.Response.StoppedTimer.AccumulatedMilliseconds, startingTime: null);
                }
            }

            watch.Stop();

            switch (response.Status.ErrorCode)
            {
                case "BAD_CONNECTION":
                    RestorePreservedEntries();
                    throw new ApiCallException(new GenericError { ErrorCode = "Error", ErrorLabel = "Connection Failed", ErrorDescription = "The operation could not be completed. Please make sure you have a working internet connection and then try again", InternalError = response.Status.InternalError }, watch.ElapsedMilliseconds);

                case Code.WellKnownNotifications.Errors.FAILED:
                    this.ServiceResponseErrorDebugInfo = Code.ExternalEventLogHelper.CreateEvent("Received a FAILED service response", Code.ExternalEventLogHelper.EventLevel.Error, callingMethodName: "StartTimerAsync")
                        .AddObject("ServerResponse", response)
                        .AddObject("Timecard", TimeEntryModel.ToEntry(theEntry));
                    break;

                case Code.WellKnownNotifications.Errors.READ_ONLY:
                case "RESYNC":
                    var timeEntryController = new TimeEntryController();
                    await timeEntryController.ForceRefreshTimeEntry(theEntry.TimeEntryId);
                    break;

                case "OK":
                    {
                        // On OK, the entry takes the server's started-timer values.
                        theEntry.SetTimer(response.Response.StartedTimer.AccumulatedMilliseconds, iTimeKeepUtils.ParseNullableUTCDateTime(response.Response.StartedTimer.StartingTimeUTC));
                        break;
                    }
            }

            theEntry.RequestRefreshTimerButtons();

            return this.FinishTimecardOperation(response.Status);
        }

        public void StopTimerLocally(TimeEntryModel timeEntryModel)
        {
            var nowTime = DateTime.UtcNow;
            timeEntryModel.StopTimer(nowTime);   

            timeEntryModel.RequestRefreshTimerButtons();
        }

        public async Task<GenericError> StopTimerAsync(TimeEntryModel theEntry)
        {
            if (theEntry.IsInTimerMode && !theEntry.IsTimerRunning)
            {
                // the way this feature was implemented (Templates That Are Also Timers), <IsTimer> is always part of <IsInTimerMode>
                // and that means that if a Template Entry isn't running, we don't have to do anything because the if
                // made it here, it's a Template, so no more work.
                return Utils.CreateOKResponse();
            }
            else if (string.IsNullOrWhiteSpace(theEntry.TimeEntryId))
            {
                // An entry with no TimeEntryId exists only on the client, so a running timer is
                // stopped locally and no server call is made.
                if (theEntry.IsTimerRunning)
                {
                    this.StopTimerLocally(theEntry);
                }

                return Utils.CreateOKResponse();
            }
            else if (!this.InitiateTimecardOperation(theEntry))
            {
                // As in the other actions, if the operation is not begun, OK is returned and the
                // timer keeps running.
                return Utils.CreateOKResponse();
            }

            // The timer is stopped locally before the server call so the UI reacts immediately.
            this.StopTimerLocally(theEntry);
            Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Start();

            ServiceResponse<TimerInfo> response = await _alvatiaWebApiService.StopTimer(theEntry.TimeEntryId, theEntry.VersionId);
            _systemNotificationService.RegisterServiceResponse(response.Status);
            watch.Stop();

            switch (response.Status.ErrorCode)
            {
                case "BAD_CONNECTION":
                    RestorePreservedEntries();
                    throw new ApiCallException(new GenericError { ErrorCode = "Error", ErrorLabel = "Connection Failed", ErrorDescription = "The operation could not be completed. Please make sure you have a working internet connection and then try again", InternalError = response.Status.InternalError }, watch.ElapsedMilliseconds);

                case Code.WellKnownNotifications.Errors.FAILED:
                    this.ServiceResponseErrorDebugInfo = Code.ExternalEventLogHelper.CreateEvent("Received a FAILED service response", Code.ExternalEventLogHelper.EventLevel.Error, callingMethodName: "StopTimerAsync")
                        .AddObject("ServerResponse", response)
                        .AddObject("Timecard", TimeEntryModel.ToEntry(theEntry));
                    break;

                case Code.WellKnownNotifications.Errors.READ_ONLY:
                case "RESYNC":
                    var timeEntryController = new TimeEntryController();
                    await timeEntryController.ForceRefreshTimeEntry(theEntry.TimeEntryId);
                    break;

                case "OK":
                    {
                        // On OK, the server's accumulated total is adopted and the local start
                        // time is kept.
                        theEntry.SetTimer(response.Response.AccumulatedMilliseconds, theEntry.TimerStartingTime);
                        break;
                    }
            }

            theEntry.RequestRefreshTimerButtons();

            return this.FinishTimecardOperation(response.Status);
        }

    }
}
