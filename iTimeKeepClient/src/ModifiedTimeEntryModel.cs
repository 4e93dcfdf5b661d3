/*
 * Pairs a time entry's id with its timer status.
 */
namespace iTimeKeep.Client
{
    public class ModifiedTimeEntryModel
    {
        public string TimeEntryId { get; set; }

        public TimerStatus TimeEntryStatus { get; set; }
    }

}
