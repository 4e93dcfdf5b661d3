using System;
using iTimeKeepContracts.v3;
using Splat;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
namespace iTK_UniversalCore
{
    /// <summary>
    /// <see cref="DraftedTimeEntry"/> represent what the end-user edits, which includes work description and total time
    /// </summary>
    public class DraftedTimeEntry
    {
        /// <summary>
        /// New drafts start as DidNotStart.
        /// </summary>
        public DraftedTimeEntry()
        {
            Status = TimerStatus.DidNotStart;
        }

        public string Id { get; set; }

        public string Description { get; set; }

        /// <value>The worked time hours.</value>
        public decimal WorkHours { get; set; }

        public TimerStatus Status { get; set; }

        /// <summary>
        /// Returns the equivalent billing time entry
        /// </summary>
        public TimeEntry ToTimeEntry()
        {
            return new TimeEntry
            {
                WorkHours = WorkHours,
                Metadata = new TimeEntryMetadata { CreatedOn = iTimeKeepUtils.FormatUTCDateTime(DateTime.UtcNow) },
                WorkDate = iTimeKeepUtils.FormatDateOnly(DateTime.Today),
                WorkDescription = Description
            };
        }

        public override string ToString()
        {
            return string.Format("[DraftedTimeEntry: Description={0}, WorkedTimeHours={1}]", Description, WorkHours);
        }
    }
}
