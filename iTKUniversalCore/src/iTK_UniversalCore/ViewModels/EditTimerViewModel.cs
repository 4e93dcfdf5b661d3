using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Edits a timer from the timers screen on the time entry page. A timer template is saved
    /// through the timer service without validation; the timers screen is told about every change.
    /// </summary>
    public class EditTimerViewModel : EditTimeViewModel
    {
        private readonly ITimerService _timerService;

        public EditTimerViewModel(TimeEntryModel timer, ITimerService timerService = null) : base(timer)
        {
            _timerService = timerService ?? Factory.Resolve<ITimerService>();
        }

        protected override async Task<bool> SaveTimeEntry()
        {
            if (!CurrentTimeEntry.IsTemplate)
                return await base.SaveTimeEntry();

            await _timerService.UpdateTemplate(CurrentTimeEntry);
            return true;
        }

        protected override void NotifyEntryChanged()
        {
            base.NotifyEntryChanged();
            _messengerService.Send(CurrentTimeEntry, "RefreshTimer");
            _messengerService.Send(CurrentTimeEntry, "UpdateSortFilter");
        }

        protected override void NotifyEntryDeleted()
        {
            base.NotifyEntryDeleted();
            _messengerService.Send(CurrentTimeEntry, "RemoveTimer");
        }
    }
}
