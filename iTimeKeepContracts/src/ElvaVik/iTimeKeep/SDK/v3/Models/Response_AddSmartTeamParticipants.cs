/*
 * Per-user result model that pairs a user id with the GenericError status reported for that user.
 */
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class Response_AddSmartTeamParticipants
    {
        public int UserId { get; set; }
        public iTimeKeepContracts.v3.GenericError Status { get; set; }
    }
}
