using System;

namespace iTimeKeep.Client
{
    public class StoredTimer
    {
        public StoredTimer()
        {
            // Set to the creation time in UTC, so any later time math against LastStop must also
            // use UTC.
            LastStop = DateTime.UtcNow;
            // A new timer starts with zero accumulated time and has not run yet.
            Status = TimerStatus.DidNotStart;
        }

        /// <summary>
        /// Number of Milliseconds when the timer is running.
        /// This does not include the time between the stop and restart of the timer.
        /// </summary>
        public double AccumlatedMilliseconds { get; set; }

        /// <summary>
        /// The last time the timer stopped
        /// </summary>
        public DateTime LastStop { get; set; }

        /// <summary>
        /// Current Status for the Timer
        /// </summary>
        public TimerStatus Status { get; set; }
    }
}
