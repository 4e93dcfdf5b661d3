/*
 * Adds a single extra string, tk_id_tb, to the UserSummary fields.
 */
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class UserSummaryWithLocalId : UserSummary
    {
        public string tk_id_tb { get; set; }
    }
}
