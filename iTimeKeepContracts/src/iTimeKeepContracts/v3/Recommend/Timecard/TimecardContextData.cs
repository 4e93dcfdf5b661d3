/*
 * Context data for a timecard: its id, matter id and work description.
 */
namespace iTimeKeepContracts.v3.Recommend.Timecard
{
    public class TimecardContextData
    {
        public string TimecardId { get; set; }
        public string MatterId { get; set; }
        public string WorkDescription { get; set; }
    }
}
