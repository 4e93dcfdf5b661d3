/*
 * Pins or unpins a time entry's timer by passing its TimeEntryId to the timer service. The
 * constructor uses the injected timer service, or resolves one from Factory when it receives null.
 */
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public class PinTimerEntryService : IPinTimerEntryService
    {
        private readonly ITimerService _timerService;

        public PinTimerEntryService(ITimerService timerService = null)
        {
            this._timerService = timerService ?? Factory.Resolve<ITimerService>();
        }

        public Task<bool> Pin(TimeEntryModel timeEntryModel)
        {
            // Only the entry's TimeEntryId is used, and FireAndReturnBool turns the service call
            // into the Task<bool> result.
            return _timerService.PinTimer(timeEntryModel.TimeEntryId).FireAndReturnBool();
        }

        public Task<bool> UnPin(TimeEntryModel timeEntryModel)
        {
            return _timerService.UnPinTimer(timeEntryModel.TimeEntryId).FireAndReturnBool();
        }
    }
}
