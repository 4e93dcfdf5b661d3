/*
 * Request model naming a timecard by id and the integer ids of users to add to its smart team.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class Request_AddSmartTeamParticipants
    {
        public string timecardId { get; set; }
        public List<int> UserIds { get; set; }
    }
}
