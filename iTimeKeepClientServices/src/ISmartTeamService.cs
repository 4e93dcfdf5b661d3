/*
 * Contract for team participants tied to a time card and matter: listing users available for a
 * matter, caching participants, reading team info and checking whether teams are available;
 * implementations must also be disposable.
 */
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    public interface ISmartTeamService : IDisposable
    {
        Task<List<UserSummaryExtended>> GetAvailableUsersForMatter(string matterId);
        Task AddParticipantsCache(string timeCardId, string matterId, List<Participant> participants);
        Task<SmartTeamInfo> GetSmartTeamInfo(string timeCardId);
        Task AddParticipants(string timeCardId, string oldTimeCardId = "");
        Task<bool> SmartTeamsAvailable(string timeCardId, string matterId);
    }
}
