/*
 * Context data for a matter: its id, name, description and client name.
 */
namespace iTimeKeepContracts.v3.Recommend.Timecard
{
    public class MatterContextData
    {
        public string MatterId { get; set; }
        public string MatterName { get; set; }
        public string MatterDescription { get; set; }
        public string ClientName { get; set; }
    }
}
