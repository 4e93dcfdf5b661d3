/*
 * Creates a quick timer by forwarding an optional date, null included, to the time entries
 * service, which is injected or resolved from Factory when the constructor receives null.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
    public class QuickTimerService : IQuickTimerService
    {
        private readonly ITimeEntriesService _timeEntriesService;

        public QuickTimerService(ITimeEntriesService timeEntriesService = null)
        {
            this._timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
        }

        public async Task<TimeEntryModel> CreateQuickTimer(DateTime? dateTime = null)
        {
            return await _timeEntriesService.CreateQuickTimer(dateTime);
        }
    }
}
