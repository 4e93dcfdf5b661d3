/*
 * Ends a running timer and turns its elapsed time into work hours on a saved entry. Every end
 * first awaits the timer stop, then computes hours from the accumulated running milliseconds, or
 * from start and end times when that setting is on, rounds them for the matter, and zeroes the
 * timer. A normal entry is then saved as a draft and a refresh message is sent; a template is
 * instead copied into a new draft, its own timer is reset, and it is removed from the time card
 * collection. EndTimerAndSubmit submits whatever EndTimer returns, and EndTimerWithValidation may
 * stop at validation issues before ending anything.
 */
using System;
using System.Threading.Tasks;

using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

using JetBrains.Annotations;

using Splat;

namespace iTimeKeep.Client.ViewModels
{
    /// <summary>
    /// Used for ending a timer.
    /// </summary>
    public class EndTimerService : IEndTimerService
    {
        private readonly ITimeCardManager _timeCardManager;
        private readonly ISubmitDraftService _submitDraftService;
        private readonly IPropertyService _propertyService;
        private readonly IValidateService _validateService;
        private readonly IMessengerService _messengerService;
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly IResetTimerService _resetTimerService;
        private readonly ITimerController _timerController;
        private readonly IRoundingService _roundingService;
        private readonly IDuplicateEntryService _duplicateEntryService;
        public EndTimerService(
            ITimerController timerController = null,
            IRoundingService roundingService = null,
            IDuplicateEntryService duplicateEntryService = null,
            IResetTimerService resetTimerService = null,
            ITimeEntriesService timeEntriesService = null,
            IMessengerService messengerService = null,
            IValidateService validateService = null,
            IPropertyService propertyService = null,            
            ISubmitDraftService submitDraftService = null,
            ITimeCardManager timeCardManager = null)
        {
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            _resetTimerService = resetTimerService ?? Factory.Resolve<IResetTimerService>();            
            _timerController = timerController ?? Factory.Resolve<ITimerController>();            
            _roundingService = roundingService ?? Factory.Resolve<IRoundingService>();            
            _duplicateEntryService = duplicateEntryService ?? Factory.Resolve<IDuplicateEntryService>();

            _validateService = validateService ?? Factory.Resolve<IValidateService>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _submitDraftService = submitDraftService ?? Factory.Resolve<ISubmitDraftService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
        }

        [UsedImplicitly]
        public Task<TimeEntryModel> EndTimer(TimeEntryModel timeEntryModel)
        {
            if (!timeEntryModel.IsTemplate)
            {
                return EndTimeEntry(timeEntryModel);
            }

            return EndTimerTemplate(timeEntryModel);
        }

        [UsedImplicitly]
        public async Task EndTimerAndSubmit(TimeEntryModel timeEntryModel)
        {
            // For a template this is the new duplicated draft, not the template that was passed
            // in.
            var draft = await EndTimer(timeEntryModel);

            await _submitDraftService.Submit(draft, true);

            // When the submitted draft is a different entry, the original id is removed from the
            // time card collection after the submit.
            if (draft.TimeEntryId != timeEntryModel.TimeEntryId)
            {
                _timeCardManager.TimeEntries.Remove(timeEntryModel.TimeEntryId);
            }
        }

        [UsedImplicitly]
        public async Task<TimeEntryModel> EndTimerWithValidation(TimeEntryModel timeEntryModel)
        {
            // Validation runs only when draft validation is forced; otherwise the timer is ended
            // directly.
            if (_propertyService.ForceDraftValidation())
            {
                timeEntryModel = await _validateService.ValidateMatterConstraints(timeEntryModel, true);
                if (timeEntryModel.TimeCardIssues.IsNotNullOrEmpty())
                {
                    // With matter issues the timer stop is started without awaiting it, and the
                    // entry comes back carrying its issues without being ended or saved.
                    _timerController.StopTimerAsync(timeEntryModel).FireAndForgetWithErrors();
                    return timeEntryModel;
                }
            }

            timeEntryModel = await EndTimer(timeEntryModel);
            return timeEntryModel;
        }

        /// <summary>
        ///  When 'StartAndEndTime' setting is enabled, it calculates workHours based on timer start time and timer stop time,
        /// otherwise it keeps the workhours calculated from timer and later rounds it.
        /// </summary>
        public decimal CalculateWorkHoursFromTimer(TimeEntryModel timeEntryModel, decimal workHours)
        {
            // With start and end times on, the hours passed in are discarded in favour of the time
            // between start and end, before rounding.
            if (_propertyService.StartAndEndTime())
            {
                // Calc the real elapsed time.
                workHours = (decimal)timeEntryModel.SubtractStartAndEndTime().TotalHours;
            }

            // rounding the workhour fields
            if (_roundingService.TryRounding(ref workHours, timeEntryModel.TheMatter))
            {
                // Rounding succeeded, so the rounded hours are returned.
                return workHours;
            }

            // On failed rounding only a debug line is written, and the value is returned as
            // TryRounding left it.
            LogHost.Default.Debug("Workhours conversion error");

            return workHours;
        }

        private async Task<TimeEntryModel> EndTimerTemplate(TimeEntryModel timeEntryModel)
        {
            // Stopping and computing hours first means the copy made below carries the final hours
            // and a zeroed timer.
            await StopTimeEntry(timeEntryModel);

            // saving
            var newEntry = timeEntryModel.DuplicateEntry(true, "MyTimeItemDuplicated");
            // The copy is saved through the duplicate service, and its result, not the template,
            // becomes the returned draft.
            var draft = await _duplicateEntryService.DuplicateEntry(newEntry);

            // reset timer for this template
            await _resetTimerService.ResetTimer(timeEntryModel);

            // The template leaves the time card collection and its work date is moved to today.
            _timeCardManager.TimeEntries.Remove(timeEntryModel.TimeEntryId);
            timeEntryModel.WorkDateAsDate = DateTime.Today;

            return draft;
        }

        private async Task<TimeEntryModel> EndTimeEntry(TimeEntryModel timeEntryModel)
        {
            await StopTimeEntry(timeEntryModel);

            // Both flags are set before saving so the entry is stored as a draft rather than
            // submitted.
            timeEntryModel.ToBeSavedAsDraft = true;
            timeEntryModel.ForceSave = true;
           
            // The save is awaited in the foreground, so the refresh message below sends the saved
            // entry.
            var entry = await _timeEntriesService.AddTimeEntryOrSubmit(timeEntryModel, executeInBackground: false);

            _messengerService.Send(entry, "REFRESH_ENTRIES");
            return entry;
        }

        private async Task StopTimeEntry(TimeEntryModel timeEntryModel)
        {
            // The stop is awaited before the hours are computed so the running time no longer
            // grows.
            await _timerController.StopTimerAsync(timeEntryModel);
            await CalculateWorkHours(timeEntryModel);
        }

        private Task<TimeEntryModel> CalculateWorkHours(TimeEntryModel timeEntryModel)
        {
            // Calc the real elapsed time.
            timeEntryModel.WorkHours = CalculateWorkHoursFromTimer(timeEntryModel);
            // The timer is zeroed only after its time has been turned into hours.
            timeEntryModel.SetTimer(0);

            return Task.FromResult(timeEntryModel);
        }

        private decimal CalculateWorkHoursFromTimer(TimeEntryModel theEntry)
        {
            // Milliseconds become hours: 5,400,000 ms is 5,400 seconds, which is 1.5 hours before
            // rounding.
            var workHours = (decimal)TimeSpan.FromSeconds(theEntry.TotalTimerRunningTimeInMs / 1000d).TotalHours;

            return CalculateWorkHoursFromTimer(theEntry, workHours);
        }
    }
}
