/*
 * Reports whether a given time entry is locked.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_BatchStatus : iTimeKeepBase
    {
        public string TimeEntryId { get; set; }
        public bool Locked { get; set; }
    }
}
