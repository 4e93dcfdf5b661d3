/*
 * Resets a time entry's timer by stopping it if it is running, resetting it through the timer
 * controller, zeroing its hours and saving it. Templates are saved through UpdateTemplate with
 * today's date, and other entries through AddTimeEntryOrSubmit with background execution off.
 * After the save, template entries are removed from the time card manager's TimeEntries.
 */
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;
using System;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels
{
    public class ResetTimerService : IResetTimerService
    {
        private readonly ITimeCardManager _timeCardManager;
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly ITimerService _timerService;
        private readonly ITimerController _timerController;

        public ResetTimerService(ITimerController timerController = null,
            ITimerService timerService = null,
            ITimeEntriesService timeEntriesService = null,
            ITimeCardManager timeCardManager = null)
        {
            this._timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            this._timerService = timerService ?? Factory.Resolve<ITimerService>();
            this._timerController = timerController ?? Factory.Resolve<ITimerController>();
            this._timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
        }

        public async Task ResetTimer(TimeEntryModel theEntry)
        {
            // StopTimerAsync is awaited before ResetTimerAsync, so the two controller calls never
            // overlap on the same entry.
            if (theEntry.IsTimerRunning)
            {
                await _timerController.StopTimerAsync(theEntry);
            }

            await _timerController.ResetTimerAsync(theEntry);

            await UpdateTimer(theEntry);

            // The removal by TimeEntryId runs only after UpdateTemplate has finished saving the
            // zeroed template.
            if (theEntry.IsTemplate)
            {
                _timeCardManager.TimeEntries.Remove(theEntry.TimeEntryId);
            }
        }

        private async Task UpdateTimer(TimeEntryModel timer)
        {
            // Hours are zeroed and ForceSave is set before branching, so both save paths see the
            // cleared entry.
            timer.WorkHours = decimal.Zero;
            timer.ForceSave = true;
            if (timer.IsTemplate)
            {
                timer.WorkDateAsDate = DateTime.Today;
                await _timerService.UpdateTemplate(timer);
            }
            else
            {
                await _timeEntriesService.AddTimeEntryOrSubmit(timer, false);
            }
        }
    }
}
