/*
 * Holds one matter: its client, grouping, location and billing details as strings, plus two flags.
 * The constructor sets most strings to empty. A new Matter is billable and not temporary until
 * told otherwise.
 */
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class Matter : iTimeKeepBase
    {
        public string MatterId { get; set; }
        public string MatterLabel { get; set; }
        public string MatterName { get; set; }
        public string MatterDescription { get; set; }
        public string ClientId { get; set; }
        public string ClientLabel { get; set; }
        public string ClientName { get; set; }
        public string LocationName { get; set; }
        public string PracticeArea { get; set; }
        public bool Billable { get; set; }
        public string BillingTimekeeper { get; set; }
        public string Biller { get; set; }
        public string ClientGroup { get; set; }
        public string MatterGroup { get; set; }
        public string BillCurrency { get; set; }
        public bool Temporary { get; set; }

        public Matter()
        {
            MatterId = "";
            MatterLabel = "";
            MatterName = "";
            MatterDescription = "";
            ClientId = "";
            ClientLabel = "";
            ClientName = "";
            LocationName = "";
            PracticeArea = "";
            // Billable defaults to true, the opposite of a bool's default. Code that builds a
            // Matter and never sets Billable gets a billable one.
            Billable = true;
            ClientGroup = "";
            MatterGroup = "";
            BillCurrency = "";
            Temporary = false;
        }
    }
}
