/*
 * Records a matter id and when it was last used; both strings start empty.
 */
namespace iTimeKeepContracts.v3
{
    public class RecentMatterInfo : iTimeKeepBase
    {
        public RecentMatterInfo()
        {
            MatterId = "";
            LastUsedUTCDateTime = "";
        }

        public string MatterId { get; set; }
        public string LastUsedUTCDateTime { get; set; }
    }
}
