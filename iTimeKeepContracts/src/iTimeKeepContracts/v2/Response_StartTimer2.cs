/*
 * Defines the response shapes for starting a timer. Response_StartTimer2 pairs a StartedTimerInfo
 * with a StoppedTimerInfo, while Response_StartTimerOnNewDraft returns a full v3 TimeEntry for the
 * started side. Every constructor sets strings to empty text, counters to zero and nested objects
 * to fresh instances, so a new response has no null members.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeepContracts.v2
{
    public class StartedTimerInfo
    {
        public string TimeEntryId { get; set; }
        /// <summary>
        /// Held as a string, so its time format depends entirely on whoever fills it.
        /// </summary>
        public string TimerStartingTime { get; set; }
        /// <summary>
        /// An int of milliseconds tops out at 2,147,483,647, about 24.8 days of accumulated time.
        /// </summary>
        public int TimerAccumulatedMilliseconds { get; set; }

        public StartedTimerInfo()
        {
            TimeEntryId = "";
            TimerStartingTime = "";
            TimerAccumulatedMilliseconds = 0;
        }
    }

    public class StoppedTimerInfo
    {
        public string TimeEntryId { get; set; }
        public int TimerAccumulatedMilliseconds { get; set; }

        public StoppedTimerInfo()
        {
            TimeEntryId = "";
            TimerAccumulatedMilliseconds = 0;
        }
    }

    public class Response_StartTimerOnNewDraft
    {
        public TimeEntry StartedTimer { get; set; }

        public StoppedTimerInfo StoppedTimer { get; set; }

        public Response_StartTimerOnNewDraft()
        {
            StartedTimer = new TimeEntry();
            StoppedTimer = new StoppedTimerInfo();
        }
    }

    public class Response_StartTimer2
    {
        public StartedTimerInfo StartedTimer { get; set; }

        public StoppedTimerInfo StoppedTimer { get; set; }

        public Response_StartTimer2()
        {
            StartedTimer = new StartedTimerInfo();
            StoppedTimer = new StoppedTimerInfo();
        }
    }
}
