/*
 * Logs one timer action with who took it and when. StartingTimeUtc and AccumulatedMilliseconds are
 * nullable, so an entry may carry neither value.
 */
using System;

namespace iTimeKeepContracts.v3
{
    public class TimerHistory : iTimeKeepBase
    {
        public int HistoryId { get; set; }
        public string TimerAction { get; set; }
        public string TimerActionValue { get; set; }
        public DateTime? StartingTimeUtc { get; set; }
        public int? AccumulatedMilliseconds { get; set; }
        public DateTime ActionOn { get; set; }
        public int ActionBy { get; set; }

    }
}
