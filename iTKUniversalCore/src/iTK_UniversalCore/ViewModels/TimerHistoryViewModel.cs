/*
 * Loads the timer history of one time entry when the view appears and lets the user revert the
 * timer to a chosen history item. The history service is either passed in or resolved from the
 * factory. The loaded groups go into the bindable TimerHistoryItems property. The revert command
 * opens a confirmation modal, and its callback calls the service with the item id and the stored
 * entry version, then pops this view.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    public class TimerHistoryViewModel : ViewModelBase
    {
        private readonly ITimerHistoryService _timerHistoryService;
        private readonly TimeEntryVersion _timeEntryVersion;

        public TimerHistoryViewModel(TimeEntryVersion timeEntryVersion,
            ITimerHistoryService timerHistoryService = null)
            : base("TimerHistory")
        {
            _timeEntryVersion = timeEntryVersion;
            // A null service falls back to the factory-registered implementation, so callers can
            // supply only the time entry version.
            _timerHistoryService = timerHistoryService ?? Factory.Resolve<ITimerHistoryService>();

            RevertTimerHistoryCommand =
                new AsyncCommand<TimerHistoryItem>(RevertTimerHistoryHandler, "TimerRestored", this);
        }

        IEnumerable<GroupedTimerHistoryItems> _timerHistoryItems;
        public IEnumerable<GroupedTimerHistoryItems> TimerHistoryItems
        {
            get => _timerHistoryItems;
            set => SetValue(ref _timerHistoryItems, value);
        }

        public AsyncCommand<TimerHistoryItem> RevertTimerHistoryCommand { get; private set; }
        
        protected override async Task OnViewLoaded()
        {
            await base.OnViewLoaded();
            RequestBusyIndicator(true, "Loading...");

            // The fetch goes through ExecuteWithPossibleError with its own message, and the result
            // is assigned to the bindable property.
            TimerHistoryItems = await ExecuteWithPossibleError(() =>
                _timerHistoryService.GetTimerHistory(_timeEntryVersion.TimeEntryId), "Error loading timer history");
            
            
            EventTracker.TrackEvent(new TelemetryEventData("TimerHistoryRequested"));
        }

        private async Task RevertTimerHistoryHandler(TimerHistoryItem arg)
        {
            // The revert work is passed as the modal's callback, so nothing is reverted until that
            // callback runs.
            await ViewManager.OpenModalView(ModalFactory.TwoButtons("Revert",
                $"Are you sure you want to set the timer back to {arg.RegisteredTime.ToGroupDateFormat()} at {arg.RegisteredTime.ToString("h:mm tt")}",
                "Yes", "No", () => ExecuteWithPossibleError(async () =>
                {
                    RequestBusyIndicator(true, "Reverting...");

                    await _timerHistoryService.RevertTimerHistoryTo(arg.Id, _timeEntryVersion);
                     
                    RequestBusyIndicator(false, "");

                    // The view is popped only after the awaited revert returns inside the error
                    // wrapper.
                    await ViewManager.PopView(this);
                }, "Error reverting back your timer")));
        }
    }
}
