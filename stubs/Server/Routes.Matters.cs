using System;
using System.Collections.Generic;
using System.Linq;
using ElvaVik.iTimeKeep.SDK.v3.Models;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Settings.iTimeKeepSettings;

namespace iTimeKeep.Stubs.Server
{
    // Matters (and the actor's temporary matters), their constraints and code lists, smart teams,
    // and the check of an entry against its matter's constraints.
    public sealed partial class Routes
    {
        const int SuggestionCount = 10;

        void AddMatterRoutes()
        {
            Add("matters/suggestions", Suggestions);
            Add("matters/search", SearchMatters);
            Add("matters/getbyid", c => (c.Body<List<string>>() ?? new List<string>()).Select(id => VisibleMatter(c, id)).Where(m => m != null).ToList());
            Add("matters/constraints/getbyid", c => (c.Body<List<string>>() ?? new List<string>()).Select(id => Constraints(c, id) ?? throw NotFound("Matter", id)).ToList());
            Add("selections/getbyid", c => (c.Body<List<string>>() ?? new List<string>())
                .Select(id => c.Subscription.SelectionLists.FirstOrDefault(l => l.SelectionListId == id)).Where(l => l != null).ToList());

            Add("matters/tempmatters/getmatters", c => TempMatters(c).ToList());
            Add("matters/tempmatters/add", AddTempMatter);
            Add("matters/tempmatters/update", c =>
            {
                var request = c.Body<Request_UpdateTemporaryMatter>() ?? new Request_UpdateTemporaryMatter();
                var matter = TempMatters(c).FirstOrDefault(m => m.MatterId == request.TempMatterId) ?? throw NotFound("Temporary matter", request.TempMatterId);
                if (string.IsNullOrWhiteSpace(request.TempMatterName))
                    throw Fault("FAILED", "Name missing", "A temporary matter needs a name.");
                matter.MatterName = matter.MatterLabel = matter.ClientName = request.TempMatterName.Trim();
                return matter;
            });
            Add("matters/tempmatters/delete", c =>
            {
                var matter = TempMatters(c).FirstOrDefault(m => m.MatterId == c.Body<string>()) ?? throw NotFound("Temporary matter", c.Body<string>());
                c.Subscription.Matters.Remove(matter);
                c.Subscription.TempMatterOwners.Remove(matter.MatterId);
                return new Empty();
            });

            Add("smartteams/getparticipants", c => (c.Body<List<string>>() ?? new List<string>()).Select(id => new Response_GetSmartTeamParticipants
            {
                MatterId = id,
                Users = c.Subscription.TimeEntries.Where(t => string.Equals(t.MatterId, id, StringComparison.OrdinalIgnoreCase) && t.OwnerUserId != c.Actor.UserId)
                    .Select(t => t.OwnerUserId).Distinct().Select(u => _state.FindUser(u)).Where(u => u != null)
                    .Select(u => new UserSummaryExtended { UserId = u.UserId, UserName = u.Email, FirstName = u.FirstName, LastName = u.LastName }).ToList()
            }).ToList());
            Add("smartteams/addparticipants", AddParticipants);
            Add("smartteams/gettimecardhistory", c =>
            {
                var entry = OwnEntry(c, c.Body<string>());
                return c.Subscription.SmartTeams.TryGetValue(entry.TimeEntryId, out var team) ? team
                    : new Response_SmartTeamHistory { Participants = new List<UserSummary>(), CreatedByUser = Summary(entry.OwnerUserId), CreatedOn = StandInState.ParseUtc(entry.Metadata.CreatedOn) ?? DateTime.UtcNow };
            });
        }

        IEnumerable<Matter> TempMatters(Call c)
        {
            return c.Subscription.Matters.Where(m => m.Temporary && c.Subscription.TempMatterOwners.TryGetValue(m.MatterId, out var owner) && owner == c.Actor.UserId);
        }

        // Matters the actor may use: every regular matter and the actor's own temporary ones.
        IEnumerable<Matter> VisibleMatters(Call c) => c.Subscription.Matters.Where(m => !m.Temporary).Concat(TempMatters(c));

        Matter VisibleMatter(Call c, string matterId) => VisibleMatters(c).FirstOrDefault(m => string.Equals(m.MatterId, matterId, StringComparison.OrdinalIgnoreCase));

        MatterConstraints Constraints(Call c, string matterId)
        {
            var matter = VisibleMatter(c, matterId);
            if (matter == null)
                return null;
            return c.Subscription.Constraints.FirstOrDefault(k => string.Equals(k.MatterId, matter.MatterId, StringComparison.OrdinalIgnoreCase))
                ?? new MatterConstraints { MatterId = matter.MatterId };
        }

        // The matters the actor used last (newest entry first), topped up with other matters.
        object Suggestions(Call c)
        {
            var recent = Own(c).Where(t => !string.IsNullOrWhiteSpace(t.MatterId))
                .OrderByDescending(t => t.Metadata.CreatedOn, StringComparer.Ordinal)
                .Select(t => VisibleMatter(c, t.MatterId)).Where(m => m != null);
            return recent.Concat(VisibleMatters(c)).Distinct().Take(SuggestionCount).ToList();
        }

        // Every word of the text must be in the matter's or client's id, label, name or description.
        object SearchMatters(Call c)
        {
            var words = (c.Body<Request_Search>()?.Text ?? "").Split(new[] { ' ', ',', '-' }, StringSplitOptions.RemoveEmptyEntries);
            return VisibleMatters(c)
                .Where(m => words.All(w => string.Join(" ", m.MatterId, m.MatterLabel, m.MatterName, m.MatterDescription, m.ClientId, m.ClientLabel, m.ClientName)
                    .Contains(w, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(m => m.ClientName, StringComparer.OrdinalIgnoreCase).ThenBy(m => m.MatterName, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        object AddTempMatter(Call c)
        {
            var name = (c.Body<string>() ?? "").Trim();
            if (name.Length == 0)
                throw Fault("FAILED", "Name missing", "A temporary matter needs a name.");
            var matter = new Matter { MatterId = "TEMP-" + _state.NewId(), MatterName = name, MatterLabel = name, ClientName = name, Temporary = true };
            c.Subscription.Matters.Add(matter);
            c.Subscription.TempMatterOwners[matter.MatterId] = c.Actor.UserId;
            return matter;
        }

        // Adds users of the subscription to the time entry's smart team (its participants).
        object AddParticipants(Call c)
        {
            var request = c.Body<Request_AddSmartTeamParticipants>() ?? new Request_AddSmartTeamParticipants();
            var entry = OwnEntry(c, request.timecardId);
            if (!c.Subscription.SmartTeams.TryGetValue(entry.TimeEntryId, out var team))
                c.Subscription.SmartTeams[entry.TimeEntryId] = team = new Response_SmartTeamHistory { Participants = new List<UserSummary>(), CreatedByUser = c.Caller.ToSummary(), CreatedOn = DateTime.UtcNow };
            return (request.UserIds ?? new List<int>()).Select(userId =>
            {
                if (c.Subscription.Member(userId) == null || userId == entry.OwnerUserId)
                    return new Response_AddSmartTeamParticipants { UserId = userId, Status = new GenericError { ErrorCode = "FAILED", ErrorLabel = "Not added", ErrorDescription = "This user cannot join the time entry." } };
                if (team.Participants.All(p => p.UserId != userId))
                    team.Participants.Add(Summary(userId));
                return new Response_AddSmartTeamParticipants { UserId = userId, Status = new GenericError() };
            }).ToList();
        }

        // Checks an entry against its matter's constraints; complete = a real entry (not a draft or
        // a template), so required fields must be there. Null when all is well, else the problems
        // for a person to read.
        GenericError Validate(Call c, TimeEntry entry, bool complete)
        {
            var problems = new List<string>();
            var workDate = StandInState.ParseDate(entry.WorkDate);
            if (complete && string.IsNullOrWhiteSpace(entry.MatterId))
                problems.Add("A matter is required.");
            if (complete && workDate == null)
                problems.Add("A valid work date is required.");
            if (Math.Abs(entry.WorkHours) > 24)
                problems.Add("Work hours cannot be more than 24 for one day.");

            var constraints = string.IsNullOrWhiteSpace(entry.MatterId) ? null : Constraints(c, entry.MatterId);
            if (!string.IsNullOrWhiteSpace(entry.MatterId) && constraints == null)
                problems.Add("Matter '" + entry.MatterId + "' does not exist.");
            if (constraints != null)
            {
                if (!constraints.AllowNegativeWorkHours && entry.WorkHours < 0)
                    problems.Add("Negative work hours are not allowed on this matter.");
                if (complete && !constraints.AllowZeroWorkHours && entry.WorkHours == 0)
                    problems.Add("Work hours are required on this matter.");
                if (constraints.Force10thsOfHour && entry.WorkHours * 10 != decimal.Truncate(entry.WorkHours * 10))
                    problems.Add("Work hours must be in tenths of an hour on this matter.");
                if (constraints.Force4thsOfHour && entry.WorkHours * 4 != decimal.Truncate(entry.WorkHours * 4))
                    problems.Add("Work hours must be in quarters of an hour on this matter.");
                if (complete && !constraints.AllowEmptyDescription && string.IsNullOrWhiteSpace(entry.WorkDescription))
                    problems.Add("A description is required on this matter.");
                if (workDate != null && (string.CompareOrdinal(entry.WorkDate, constraints.MinimumAllowedWorkDate ?? "") < 0 || string.CompareOrdinal(entry.WorkDate, constraints.MaximumAllowedWorkDate ?? "9999") > 0))
                    problems.Add("The work date is outside the dates allowed on this matter.");
                if (workDate != null && !constraints.AllowFutureWorkDates && workDate > DateTime.Today)
                    problems.Add("Time cannot be entered for a future date on this matter.");
                for (int i = 0; i < 10; i++)
                {
                    var list = (SelectionList)typeof(MatterConstraints).GetProperty("Selection" + i).GetValue(constraints);
                    var code = (string)typeof(TimeEntry).GetProperty("SelectionId" + i).GetValue(entry);
                    if (list == null || !list.Enabled)
                        continue;
                    var items = c.Subscription.SelectionLists.FirstOrDefault(l => l.SelectionListId == list.SelectionListId);
                    if (complete && list.Required && string.IsNullOrWhiteSpace(code))
                        problems.Add(list.SelectionLabel + " is required on this matter.");
                    else if (!string.IsNullOrWhiteSpace(code) && items != null && items.SelectionItems.All(s => s.SelectionId != code))
                        problems.Add("'" + code + "' is not a valid " + list.SelectionLabel + ".");
                }
            }
            return problems.Count == 0 ? null : new GenericError { ErrorCode = "VALIDATION", ErrorLabel = "Time entry not saved", ErrorDescription = string.Join(" ", problems) };
        }

        // Fills SelectionIdN_Display with the labels of the codes from the matter's code lists.
        void FillDisplay(Call c, TimeEntry entry)
        {
            var constraints = string.IsNullOrWhiteSpace(entry.MatterId) ? null : Constraints(c, entry.MatterId);
            if (constraints == null)
                return;
            for (int i = 0; i < 10; i++)
            {
                var list = (SelectionList)typeof(MatterConstraints).GetProperty("Selection" + i).GetValue(constraints);
                var code = (string)typeof(TimeEntry).GetProperty("SelectionId" + i).GetValue(entry);
                var item = c.Subscription.SelectionLists.FirstOrDefault(l => l.SelectionListId == list?.SelectionListId)?.SelectionItems.FirstOrDefault(s => s.SelectionId == code);
                if (item != null)
                    typeof(TimeEntry).GetProperty("SelectionId" + i + "_Display").SetValue(entry, item.SelectionLabel);
            }
        }
    }
}
