/*
 * Submits one time entry version and can end a timer, giving the ended timer's work hours.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_BulkSubmit : iTimeKeepBase
    {
        public TimeEntryVersion TimeEntryVersion { get; set; }
        public bool EndTimer { get; set; }
        public decimal WorkHoursOfEndedTimer { get; set; }
    }
}
