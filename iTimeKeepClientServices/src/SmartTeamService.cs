namespace iTimeKeep.Client.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Splat;

    /// <summary>
    /// Caches per-matter teams and per-time-card participant info in memory until participants are
    /// sent to the server or the service is disposed. The dictionaries have no locking, so callers
    /// must not use one instance from several threads at once.
    /// </summary>
    public class SmartTeamService : ISmartTeamService, IDisposable, IEnableLogger
    {
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly ITelemetry _telemetry;
        private readonly Dictionary<string, SmartTeamInfo> _smartTeamsInfo = new Dictionary<string, SmartTeamInfo>();
        private readonly Dictionary<string, SmartTeam> _teamsByMatter = new Dictionary<string, SmartTeam>();

        public SmartTeamService(IAlvatiaWebApiService alvatiaWebApiService = null, ISubscriptionService subscriptionService = null, ITelemetry telemetry = null)
        {
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
        }

        public async Task<List<iTimeKeepContracts.v3.UserSummaryExtended>> GetAvailableUsersForMatter(string matterId)
        {
            // A cached matter is served without a server call, so team changes on the server are
            // not seen until Dispose clears the cache.
            if (_teamsByMatter.ContainsKey(matterId))
            {
                return _teamsByMatter[matterId].Team;
            }

            var views = await GetTeamForMatters(new List<string>() { matterId });

            if (views.IsNotNullOrEmpty())
            {
                // Checked again because another call may have filled the entry while this one
                // awaited the server.
                if (!_teamsByMatter.ContainsKey(matterId))
                {
                    _teamsByMatter.Add(matterId, views.FirstOrDefault());
                }

                // views is known to be non-empty here, so this always returns the first team's
                // list; that list can still be null.
                return views.IsNullOrEmpty() ? null : views.FirstOrDefault().Team;
            }

            return null;
        }

        /// <summary>
        /// Replaces the cached participant list for the time card; nothing is sent to the server
        /// until AddParticipants runs.
        /// </summary>
        public async Task AddParticipantsCache(string timeCardId, string matterId, List<Participant> participants)
        {
            // A missing time card or matter id leaves the cache untouched, even if participants
            // were passed.
            if (string.IsNullOrEmpty(timeCardId) || string.IsNullOrEmpty(matterId))
            {
                return;
            }

            var smartTeamInfo = await GetSmartTeamInfo(timeCardId);

            // If the information we had was added or deleted by someone else, let's replace it
            smartTeamInfo.Participants.Clear();

            // An empty or null list clears CreatedBy, so the next non-empty list records the
            // current user as creator again.
            if (participants.IsNullOrEmpty())
            {
                smartTeamInfo.CreatedBy = null;
            }
            else
            {
                // The creator and creation date are set only once, so later edits by other users
                // keep the first creator.
                if (smartTeamInfo.CreatedBy == null)
                {
                    smartTeamInfo.CreatedBy = new iTimeKeepContracts.v3.UserSummary()
                    {
                        FirstName = _subscriptionService.CurrentSubscriptionInfo.User.FirstName,
                        LastName = _subscriptionService.CurrentSubscriptionInfo.User.LastName,
                        UserId = _subscriptionService.CurrentSubscriptionInfo.User.UserId,
                        UserName = _subscriptionService.CurrentSubscriptionInfo.User.Email
                    };
                    smartTeamInfo.CreatedDateTime = DateTime.Today;
                }

                // Add New Participants
                smartTeamInfo.Participants.AddRange(participants);
            }
        }

        /// <summary>
        /// Loads a time card's info once and caches it; later calls return the same object, so
        /// changes made to it go into the cache.
        /// </summary>
        public async Task<SmartTeamInfo> GetSmartTeamInfo(string timeCardId)
        {
            if (_smartTeamsInfo.ContainsKey(timeCardId))
            {
                return _smartTeamsInfo[timeCardId];
            }

            var smartTeamInfo = await _alvatiaWebApiService.GetSmartTeamInfo(timeCardId);

            // A missing server record becomes an empty info object, so callers always get non-null
            // Participants.
            if (smartTeamInfo == null)
            {
                smartTeamInfo = new SmartTeamInfo();
            }

            if (smartTeamInfo.Participants == null)
            {
                smartTeamInfo.Participants = new List<Participant>();
            }

            if (!_smartTeamsInfo.ContainsKey(timeCardId))
            {
                _smartTeamsInfo.Add(timeCardId, smartTeamInfo);
            }

            return smartTeamInfo;
        }

        /// <summary>
        /// oldTimeCardId is the temporary key used before the time card was saved; its cached info
        /// is moved to the new id first.
        /// </summary>
        public async Task AddParticipants(string timeCardId, string oldTimeCardId = "")
        {
            ChangeTimeEntryId(timeCardId, oldTimeCardId);

            if (!_smartTeamsInfo.ContainsKey(timeCardId))
            {
                return;
            }

            // Check if there is cached information related to participants for this timecard
            var smartTeamInfo = _smartTeamsInfo[timeCardId];

            if (smartTeamInfo == null)
            {
                return;
            }

            // Nothing is posted unless at least one participant is enabled.
            if (smartTeamInfo.Participants.IsNullOrEmpty())
            {
                return;
            }

            if (!smartTeamInfo.Participants.Any(x => x.Enabled))
            {
                return;
            }

            await _alvatiaWebApiService.AddParticipants(timeCardId, smartTeamInfo);

            // The telemetry count includes enabled participants only.
            _telemetry.TimecardParticipantsAdded(smartTeamInfo.Participants.Count(x => x.Enabled));

            // The entry is removed only after a successful post, so if AddParticipants throws, the
            // cache is kept for a retry.
            _smartTeamsInfo.Remove(timeCardId);
        }

        private Task<IEnumerable<SmartTeam>> GetTeamForMatters(List<string> matterId)
        {
            return _alvatiaWebApiService.GetTeamForMatters(matterId);
        }

        private void ChangeTimeEntryId(string newTimeEntryId, string oldTimeEntryId)
        {
            // We only attempt to add participants if the time entry has an id
            // If the time entry does not have Id, It is most likely because this is an editing manual time entry
            // or the timer time entry is running.
            if (string.IsNullOrEmpty(oldTimeEntryId))
            {
                return;
            }

            // We only attempt to add participants if the time entry has an id
            // If the time entry does not have Id, It is most likely because this is an editing manual time entry
            // or the timer time entry is running.
            if (string.IsNullOrEmpty(newTimeEntryId))
            {
                return;
            }

            // First let's move the timer key with the new time entry id.
            if (!_smartTeamsInfo.ContainsKey(oldTimeEntryId))
            {
                return;
            }

            var timerTempTeam = _smartTeamsInfo[oldTimeEntryId];

            if (timerTempTeam == null)
            {
                return;
            }

            // Move the temp timer info into the saved timer info
            _smartTeamsInfo.Remove(oldTimeEntryId);

            // Move the value
            if (!_smartTeamsInfo.ContainsKey(newTimeEntryId))
            {
                _smartTeamsInfo.Add(newTimeEntryId, timerTempTeam);
            }
        }

        /// <summary>
        /// True when the matter has team members who could still be added: none are added yet, or
        /// some remain besides those added, the current user and the creator.
        /// </summary>
        public async Task<bool> SmartTeamsAvailable(string timeCardId, string matterId)
        {
            var team = await GetAvailableUsersForMatter(matterId);

            if (team.IsNullOrEmpty())
            {
                return false;
            }

            var smartTeamInfo = await GetSmartTeamInfo(timeCardId);

            // With no participants or no creator recorded, every team member is still available.
            if (smartTeamInfo.Participants.IsNullOrEmpty() || smartTeamInfo.CreatedBy == null)
            {
                return true;
            }

            var potentialMembers = team.Select(x => x.UserId).ToList();
            // remove any already added users from the list
            potentialMembers.RemoveAll(x => smartTeamInfo.Participants.Select(y => y.User.UserId).Contains(x));
            // remove me
            potentialMembers.Remove(_subscriptionService.CurrentSubscriptionInfo.User.UserId);
            // Uses the cached entry for timeCardId, which GetSmartTeamInfo has just filled, and
            // CreatedBy is non-null at this point.
            potentialMembers.Remove(_smartTeamsInfo[timeCardId].CreatedBy.UserId);

            return potentialMembers.Any();
        }

        /// <summary>
        /// Clears both caches, so any participants not yet posted are lost.
        /// </summary>
        public void Dispose()
        {
            _smartTeamsInfo.Clear();
            _teamsByMatter.Clear();
        }
    }
}
