/*
 * One recorded timer event, holding its elapsed milliseconds, its status and when it was
 * registered.
 */
using System;

namespace iTimeKeep.Client
{
    public class TimerHistoryItem
    {
        public string Id { get; set; }
        public TimerHistoryStatus Status { get; set; }
        public long TimeInMilliseconds { get; set; }
        /// <summary>
        /// Read-only, and recomputed from TimeInMilliseconds on every read.
        /// </summary>
        public string TimerValue { get { return TimeInMilliseconds.ToTimerFormatFromMilliseconds(); } }
        public DateTime RegisteredTime { get; set; }

        public int RevertedToTimerHistoryId { get; set; }
        public DateTime RevertedFromDate { get; set; }
    }
}
