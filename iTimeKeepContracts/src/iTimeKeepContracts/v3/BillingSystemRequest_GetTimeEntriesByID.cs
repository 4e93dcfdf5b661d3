using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class BillingSystemRequest_GetTimeEntriesById : iTimeKeepBase
    {
        /// <summary>
        /// Matter information is requested by default; the id list starts empty rather than null.
        /// </summary>
        public BillingSystemRequest_GetTimeEntriesById()
        {
            TimeEntryIds = new List<string>();
            IncludeMatterInformation = true;
        }

        public bool IncludeMatterInformation { get; set; }          // Should matter matching the timecards be returned?  This is for convenience only and involes more document loads which could increase costs.
        public List<string> TimeEntryIds { get; set; }
    }
}
