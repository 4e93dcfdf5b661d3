/*
 * Groups the issues found for one time entry under its id.
 */
using System.Collections.Generic;

namespace iTK_UniversalCore
{
    public class TimeEntriesIssues
    {
        public string TimeEntryId { get; set; }
        public List<TimeCardIssue> Issues { get; set; }
    }
}
