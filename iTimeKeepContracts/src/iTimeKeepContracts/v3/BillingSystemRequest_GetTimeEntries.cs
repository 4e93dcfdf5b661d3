using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class BillingSystemRequest_GetTimeEntries : iTimeKeepBase
    {
        /// <summary>
        /// IncludeMatterInformation defaults to true, so callers must clear it on purpose to avoid
        /// extra matter loads.
        /// </summary>
        public BillingSystemRequest_GetTimeEntries()
        {
            Period = new TimePeriod();
            IncludeMatterInformation = true;
            // The extra id lists start empty, so by default only the entries within Period are
            // requested.
            IncludeTheseExtraMatters = new List<string>();
            IncludeTheseExtraTimeEntries = new List<string>();

        }

        public TimePeriod Period { get; set; }
        public bool IncludeMatterInformation { get; set; }          // Should matter matching the timecards be returned?  This is for convenience only and involes more document loads which could increase costs.
        public List<string> IncludeTheseExtraMatters { get; set; }
        public List<string> IncludeTheseExtraTimeEntries { get; set; }

    }
}
