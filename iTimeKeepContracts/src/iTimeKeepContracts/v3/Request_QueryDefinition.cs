/*
 * Carries a query definition string alongside a variation name.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_QueryDefinition : iTimeKeepBase
    {
        public string Variation { get; set; }

        public string QueryDefinition { get; set; }
    }
}
