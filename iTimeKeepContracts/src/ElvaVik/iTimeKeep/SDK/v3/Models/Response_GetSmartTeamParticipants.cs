/*
 * Carries a matter id with an extended summary for each user; the constructor leaves both unset.
 */
using iTimeKeepContracts.v3;
using System.Collections.Generic;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class Response_GetSmartTeamParticipants
    {
        public string MatterId { get; set; }

        public List<UserSummaryExtended> Users { get; set; }

        public Response_GetSmartTeamParticipants()
        {

        }
    }
}
