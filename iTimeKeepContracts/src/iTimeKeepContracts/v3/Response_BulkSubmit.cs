/*
 * Per-entry bulk submit outcome: the entry id, a locked flag and a failure reason.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_BulkSubmit : iTimeKeepBase
    {
        public string TimeEntryId { get; set; }
        public bool Locked { get; set; }
        public string FailReason { get; set; }
    }
}
