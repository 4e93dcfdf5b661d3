/*
 * Fetches a time entry's timer history from the web API, groups it by day for display, and reverts
 * the entry to one of its items. GetTimerHistory keeps the fetched items in _loadedItems, and
 * RevertTimerHistoryTo looks the reverted item up there to raise OnRevertTimerHistory with its
 * time, so GetTimerHistory must run first for the event to fire. Dispose detaches every handler of
 * that event.
 */
using iTimeKeepContracts.v3;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    /// <summary>
    /// The timer history of a time entry, grouped by day, and the revert to one of its items.
    /// </summary>
    public class TimerHistoryService : ITimerHistoryService
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private List<TimerHistoryItem> _loadedItems = new List<TimerHistoryItem>();

        public TimerHistoryService(IAlvatiaWebApiService alvatiaWebApiService = null)
        {
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
        }

        public event RevertTimerHistoryHandler OnRevertTimerHistory;

        public async Task<IEnumerable<GroupedTimerHistoryItems>> GetTimerHistory(string timeEntryId)
        {
            // A null answer becomes an empty list, so the grouping below returns no groups instead
            // of throwing.
            _loadedItems = (await _alvatiaWebApiService.GetTimerHistory(timeEntryId) ?? Enumerable.Empty<TimerHistoryItem>()).ToList();

            // Newest day first, and the newest item first within a day.
            return _loadedItems
                .OrderByDescending(x => x.RegisteredTime)
                .GroupBy(x => x.RegisteredTime.Date)
                .Select(g => g.ToGroupedTimerHistoryItems(g.Key.ToGroupDateFormat()))
                .ToList();
        }

        public async Task RevertTimerHistoryTo(string timerHistoryId, TimeEntryVersion timeEntryVersion)
        {
            await _alvatiaWebApiService.RevertTimerHistoryTo(timerHistoryId, timeEntryVersion);

            var item = _loadedItems.FirstOrDefault(x => x.Id == timerHistoryId);
            // When the id is not in the last loaded history, the server revert still happens but
            // no event is raised.
            if (item != null)
                OnRevertTimerHistory?.Invoke(timeEntryVersion.TimeEntryId, (int)item.TimeInMilliseconds);
        }

        public void Dispose()
        {
            OnRevertTimerHistory = null;
        }
    }
}
