/*
 * Plain data holders for activity records tied to time entries. Neither class derives from
 * iTimeKeepBase or defines a constructor, so their strings start null and their Guid and DateTime
 * members take their default values.
 */
using System;

namespace iTimeKeepContracts.v3
{
    public class TimeEntryHummingbirdExtensions
    {
        public Guid ActivityId { get; set; }

        public int? TimecardId { get; set; }

        public string GlobalTimecardId { get; set; }

        public string ActivityType { get; set; }

        public DateTime ActivityStartTime { get; set; }

        public DateTime ActivityEndTime { get; set; }

        public bool Ignore { get; set; }

        public int Userid { get; set; }
    }

    public class DiscardedHummingbirdActivity
    {
        public Guid ActivityId { get; set; }

        public string ActivityType { get; set; }

        public DateTime ActivityStartTime { get; set; }

        public DateTime ActivityEndTime { get; set; }
    }
}
