/*
 * Carries the old and new ids of a time entry whose id changed.
 */
namespace iTK_UniversalCore
{
    public class TimeEntryIdChangedMessage
    {
        public string OldTimeEntryId { get; set; }

        public string NewTimeEntryId { get; set; }
    }
}
