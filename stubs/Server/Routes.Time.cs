/*
 * Serves the time-entry, timer, timer-template and stats routes against the in-memory subscription
 * state, finding entries among those owned by the call's actor and creating new ones under that
 * actor. An entry starts as a Draft, Saved or Template; submit turns a Draft into Saved, and
 * release turns Saved into Final, after which Editable refuses the routes that call it. Status and
 * field changes raise the numeric VersionId by one. Run pauses the actor's other running timers
 * before starting one, and Run and SetPaused append a TimerHistory record under the entry's id,
 * which gettimerhistory lists and restoretimerhistory reads back. Work stats sum hours per day by
 * status, and timekeeping stats grade the share of entries made within a day of the work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using iTimeKeepContracts.v3;
using iTimeKeepContracts.v3.Settings.iTimeKeepSettings;
using static iTimeKeepContracts.v3.WellKnownProperties.TimerHistoryConstants;

namespace iTimeKeep.Stubs.Server
{
    // Time entries, timers, timer templates and history, and the stats counted from the entries.
    // Entries belong to the actor: the caller, or the principal a delegate works for.
    public sealed partial class Routes
    {
        void AddTimeEntryRoutes()
        {
            Add("timecards/get", c =>
            {
                var period = c.Body<Request_GetTimeEntries>()?.Period ?? new TimePeriod();
                return WithMatters(c, Own(c).Where(t => t.Metadata.Status != TimeEntryStatus.Template && InPeriod(t.WorkDate, period.FromDate, period.ToDate)));
            });
            Add("timecards/getbyid", c =>
            {
                var ids = c.Body<Request_GetTimeEntriesById>()?.TimeEntryIds ?? new List<string>();
                return WithMatters(c, Own(c).Where(t => ids.Contains(t.TimeEntryId)));
            });
            Add("timecards/add", c => AddEntry(c, c.Body<Request_TimeEntryChange>(), false));
            Add("timecards/addbytext", c =>
            {
                // An entry from a spoken or typed text (the watch's): its leading hours, e.g. "1.5 hours", and the rest as
                // its description, stored as the actor's draft for today.
                var text = Regex.Match(c.Body<Request_TimeEntryText>()?.Text ?? "", @"^\s*(?:(\d+(?:\.\d+)?)\s*(?:hours?|hrs?|h)?\b)?\s*(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                var entry = new TimeEntry { WorkDate = StandInState.FormatDate(DateTime.Today), WorkDescription = text.Groups[2].Value.Trim() };
                if (text.Groups[1].Success)
                    entry.WorkHours = decimal.Parse(text.Groups[1].Value, CultureInfo.InvariantCulture);
                return AddEntry(c, new Request_TimeEntryChange { Entry = entry }, false);
            });
            Add("timecards/SyncAddFromOffline", c => AddEntry(c, c.Body<Request_TimeEntryChange>(), true));
            Add("timecards/update", c => UpdateEntry(c, false));
            Add("timecards/SyncUpdateFromOffline", c => UpdateEntry(c, true));
            Add("timecards/submit", SubmitEntry);
            Add("timecards/delete", c => DeleteEntry(c, c.Body<TimeEntry>()?.TimeEntryId));
            Add("timecards/release", c =>
            {
                var period = c.Body<TimePeriod>() ?? new TimePeriod();
                var count = Release(Own(c).Where(t => InPeriod(t.WorkDate, period.FromDate, period.ToDate)));
                return count + (count == 1 ? " time entry" : " time entries") + " released.";
            });
            Add("timecards/releasebyid", c => (int?)Release(Own(c).Where(t => (c.Body<List<string>>() ?? new List<string>()).Contains(t.TimeEntryId))));
            Add("timecards/settimercategory", c =>
            {
                var request = c.Body<Request_SetCategory>() ?? new Request_SetCategory();
                var entry = OwnEntry(c, request.TimeEntryId);
                if (request.CategoryId == 0) request.CategoryId = null; // the app clears with 0
                if (request.CategoryId != null && c.Subscription.TimerCategories.All(t => t.CategoryId != request.CategoryId))
                    throw NotFound("Timer category", request.CategoryId.ToString());
                entry.CategoryId = request.CategoryId;
                NextVersion(entry);
                return entry;
            });

            Add("timecards/starttimer", c =>
            {
                var request = c.Body<TimerInfo>() ?? new TimerInfo();
                var entry = Editable(OwnEntry(c, request.TimeEntryInfo?.TimeEntryId));
                var stopped = Run(c, entry, StandInState.ParseUtc(request.StartingTimeUTC) ?? DateTime.UtcNow, request.AccumulatedMilliseconds);
                return new Response_StartTimer { StartedTimer = TimerOf(entry), StoppedTimer = stopped };
            });
            Add("timecards/stoptimer", c =>
            {
                var entry = OwnEntry(c, c.Body<TimeEntryVersion>()?.TimeEntryId);
                Pause(c, entry);
                return TimerOf(entry);
            });
            Add("timecards/settimer", c =>
            {
                var request = c.Body<TimerInfo>() ?? new TimerInfo();
                var entry = Editable(OwnEntry(c, request.TimeEntryInfo?.TimeEntryId));
                var start = StandInState.ParseUtc(request.StartingTimeUTC);
                if (start != null)
                    Run(c, entry, start.Value, request.AccumulatedMilliseconds, Actions.SetTimer, Nudge(request.AccumulatedMilliseconds));
                else
                    SetPaused(c, entry, request.AccumulatedMilliseconds, Actions.SetTimer, Nudge(request.AccumulatedMilliseconds));
                return TimerOf(entry);
            });
            Add("timecards/gettimerhistory", c => new Response_GetTimerHistory { TimerHistory = History(c, OwnEntry(c, c.Body<string>())).OrderByDescending(h => h.HistoryId).ToList() });
            Add("timecards/restoretimerhistory", c =>
            {
                // Puts the timer back to the time it had at a history record, stopped.
                var request = c.Body<Request_RestoreTimer>() ?? new Request_RestoreTimer();
                var entry = Editable(OwnEntry(c, request.TimeEntryInfo?.TimeEntryId));
                var record = History(c, entry).FirstOrDefault(h => h.HistoryId == request.HistoryId) ?? throw NotFound("Timer history record", request.HistoryId.ToString(CultureInfo.InvariantCulture));
                SetPaused(c, entry, record.AccumulatedMilliseconds ?? 0, Actions.SetTimer, ActionDetail.RestoreTimer + " " + record.HistoryId.ToString(CultureInfo.InvariantCulture));
                return TimerOf(entry);
            });

            Add("timertemplates/get", GetTimers);
            Add("timertemplates/add", c => AddEntry(c, new Request_TimeEntryChange { Entry = c.Body<TimeEntry>() }, true, TimeEntryStatus.Template).ChangedTimeEntry);
            Add("timertemplates/update", UpdateTemplate);
            AddAction("timertemplates/delete", c => DeleteEntry(c, c.Body<string>()));
            AddAction("timertemplates/pin", c => Pin(c, true));
            AddAction("timertemplates/unpin", c => Pin(c, false));
            AddAction("timertemplates/setorder", c => c.Subscription.TimerOrder[c.Actor.UserId] = c.Body<Request_TimerOrder>()?.TimeEntryIds ?? new List<string>());
            Add("timertemplates/createpausedtimer", c =>
            {
                // A draft with a stopped timer, e.g. from a template.
                var entry = c.Body<TimeEntry>() ?? new TimeEntry();
                entry.Metadata.TimerStartingTime = "";
                entry.WorkDate = string.IsNullOrWhiteSpace(entry.WorkDate) ? StandInState.FormatDate(DateTime.Today) : entry.WorkDate;
                return AddEntry(c, new Request_TimeEntryChange { Entry = entry }, true).ChangedTimeEntry;
            });

            Add("stats/work/get", GetWorkStats);
            Add("stats/timekeeping/get2", GetTimekeepingStats);
        }

        IEnumerable<TimeEntry> Own(Call c) => c.Subscription.TimeEntries.Where(t => t.OwnerUserId == c.Actor.UserId);

        TimeEntry OwnEntry(Call c, string timeEntryId) => Own(c).FirstOrDefault(t => t.TimeEntryId == timeEntryId) ?? throw NotFound("Time entry", timeEntryId);

        // A released ("Final") entry can no longer change.
        static TimeEntry Editable(TimeEntry entry)
        {
            if (entry.Metadata.Status == TimeEntryStatus.Final)
                throw Fault("READ_ONLY", "Time entry released", "This time entry has been released and can no longer be changed.");
            return entry;
        }

        static bool InPeriod(string workDate, string from, string to)
        {
            return !string.IsNullOrEmpty(workDate)
                && (string.IsNullOrEmpty(from) || string.CompareOrdinal(workDate, from) >= 0)
                && (string.IsNullOrEmpty(to) || string.CompareOrdinal(workDate, to) <= 0);
        }

        static void NextVersion(TimeEntry entry)
        {
            int.TryParse(entry.Metadata.VersionId, NumberStyles.Integer, CultureInfo.InvariantCulture, out var version);
            entry.Metadata.VersionId = (version + 1).ToString(CultureInfo.InvariantCulture);
        }

        static void SetStatus(TimeEntry entry, string status)
        {
            entry.Metadata.Status = status;
            entry.Metadata.StatusDate = StandInState.NowUtc();
            NextVersion(entry);
        }

        Response_GetTimeEntries WithMatters(Call c, IEnumerable<TimeEntry> entries)
        {
            var response = new Response_GetTimeEntries { TheTimeEntries = entries.ToList() };
            response.TheMatters = response.TheTimeEntries.Select(t => VisibleMatter(c, t.MatterId)).Where(m => m != null).Distinct().ToList();
            return response;
        }

        // Stores a new entry under a new id: "Saved" with Submit (all the matter's rules apply),
        // else a "Draft"; a rule broken stores nothing. InTimerMode starts its timer, which stops
        // the actor's running one. clientTimer keeps the timer the client sends (offline, templates).
        Response_TimeEntryChange AddEntry(Call c, Request_TimeEntryChange request, bool clientTimer, string status = null)
        {
            request = request ?? new Request_TimeEntryChange();
            var entry = request.Entry ?? new TimeEntry();
            var sent = entry.Metadata;
            var localId = entry.TimeEntryId;
            status = status ?? (request.Submit && !request.InTimerMode ? TimeEntryStatus.Saved : TimeEntryStatus.Draft);
            var problems = Validate(c, entry, status == TimeEntryStatus.Saved);
            if (problems != null)
                throw Fault("FAILED", problems.ErrorLabel, problems.ErrorDescription, new Response_TimeEntryChange { ChangedTimeEntry = entry, UpdateErrorInformation = problems, StoppedTimer = null });

            entry.TimeEntryId = _state.NewId();
            entry.OwnerUserId = c.Actor.UserId;
            entry.Metadata = new TimeEntryMetadata
            {
                SubscriptionId = c.Subscription.SubscriptionId, CreatedOn = StandInState.NowUtc(), Status = status, VersionId = "1",
                TimerAccumulatedMilliseconds = Math.Max(0, sent.TimerAccumulatedMilliseconds), IntelligentTeamInfo = sent.IntelligentTeamInfo
            };
            entry.Metadata.StatusDate = entry.Metadata.CreatedOn;
            FillDisplay(c, entry);
            c.Subscription.TimeEntries.Add(entry);
            if (status == TimeEntryStatus.Draft)
                c.Subscription.CreatedAsDraft.Add(entry.TimeEntryId);

            var clientStart = clientTimer ? StandInState.ParseUtc(sent.TimerStartingTime) : null;
            var stopped = request.InTimerMode || clientStart != null ? Run(c, entry, clientStart ?? DateTime.UtcNow, entry.Metadata.TimerAccumulatedMilliseconds) : null;
            return new Response_TimeEntryChange { ChangedTimeEntry = entry, StoppedTimer = stopped, TemporaryTimecardId = string.IsNullOrWhiteSpace(localId) ? null : localId };
        }

        // Replaces the stored entry's fields as a new version. A Draft sent with Submit becomes
        // "Saved", which stops its timer. A rule broken answers UPDATE_FAILED and changes nothing.
        object UpdateEntry(Call c, bool offline)
        {
            var request = c.Body<Request_TimeEntryChange>() ?? new Request_TimeEntryChange();
            var incoming = request.Entry ?? new TimeEntry();
            var stored = Own(c).FirstOrDefault(t => t.TimeEntryId == incoming.TimeEntryId);
            if (stored == null && offline)
                return AddEntry(c, request, true);
            if (stored == null)
                throw NotFound("Time entry", incoming.TimeEntryId);
            // A template's timer run offline is synced here too; its other fields change through timertemplates/update.
            if (Editable(stored).Metadata.Status == TimeEntryStatus.Template && !offline)
                throw Fault("FAILED", "Timer template", "Timer templates are changed through timertemplates/update.");

            var status = stored.Metadata.Status == TimeEntryStatus.Draft && request.Submit && !request.InTimerMode ? TimeEntryStatus.Saved : stored.Metadata.Status;
            var problems = Validate(c, incoming, status == TimeEntryStatus.Saved);
            if (problems != null)
                throw Fault("UPDATE_FAILED", problems.ErrorLabel, problems.ErrorDescription, new Response_TimeEntryChange { ChangedTimeEntry = stored, UpdateErrorInformation = problems, StoppedTimer = null });

            var clientStart = StandInState.ParseUtc(incoming.Metadata.TimerStartingTime);
            var clientAccumulated = incoming.Metadata.TimerAccumulatedMilliseconds;
            Replace(c, stored, incoming);
            incoming.Metadata.SaveErrorInformation = new GenericError();
            if (status != incoming.Metadata.Status)
                SetStatus(incoming, status);
            else
                NextVersion(incoming);

            // The server's timer counts, except for a sync from offline: the device ran it then.
            TimerInfo stopped = null;
            if (offline && clientStart != null && status != TimeEntryStatus.Saved)
                stopped = Run(c, incoming, clientStart.Value, clientAccumulated);
            else if (offline)
                SetPaused(c, incoming, clientAccumulated, Actions.SetTimer, Nudge(clientAccumulated));
            else if (status == TimeEntryStatus.Saved && IsRunning(incoming))
            {
                Pause(c, incoming);
                stopped = TimerOf(incoming);
            }
            // Saved out of timer mode (a timer ended into its hours): the timer is cleared.
            else if (!request.InTimerMode && (IsRunning(incoming) || incoming.Metadata.TimerAccumulatedMilliseconds > 0))
                SetPaused(c, incoming, 0, Actions.SetTimer, ActionDetail.NudgeResetToZero);
            return new Response_TimeEntryChange { ChangedTimeEntry = incoming, StoppedTimer = stopped };
        }

        // The new fields take the stored entry's place; id, owner and metadata stay the server's.
        void Replace(Call c, TimeEntry stored, TimeEntry incoming)
        {
            incoming.TimeEntryId = stored.TimeEntryId;
            incoming.OwnerUserId = stored.OwnerUserId;
            incoming.Metadata = stored.Metadata;
            c.Subscription.TimeEntries[c.Subscription.TimeEntries.IndexOf(stored)] = incoming;
            FillDisplay(c, incoming);
        }

        object SubmitEntry(Call c)
        {
            var entry = Editable(OwnEntry(c, c.Body<TimeEntryVersion>()?.TimeEntryId));
            if (entry.Metadata.Status != TimeEntryStatus.Draft)
                return entry;
            var problems = Validate(c, entry, true);
            if (problems != null)
                throw Fault("FAILED", problems.ErrorLabel, problems.ErrorDescription);
            Pause(c, entry);
            SetStatus(entry, TimeEntryStatus.Saved);
            return entry;
        }

        object DeleteEntry(Call c, string timeEntryId)
        {
            var entry = Editable(OwnEntry(c, timeEntryId));
            c.Subscription.TimeEntries.Remove(entry);
            c.Subscription.PinnedTimers.Remove(entry.TimeEntryId);
            return entry;
        }

        // Saved entries become "Final" (released to the billing system); others stay as they are.
        static int Release(IEnumerable<TimeEntry> entries)
        {
            var released = entries.Where(t => t.Metadata.Status == TimeEntryStatus.Saved).ToList();
            released.ForEach(t => SetStatus(t, TimeEntryStatus.Final));
            return released.Count;
        }

        static bool IsRunning(TimeEntry entry) => !string.IsNullOrWhiteSpace(entry.Metadata.TimerStartingTime);

        static TimerInfo TimerOf(TimeEntry entry)
        {
            return new TimerInfo
            {
                TimeEntryInfo = new TimeEntryVersion { TimeEntryId = entry.TimeEntryId, VersionId = entry.Metadata.VersionId },
                StartingTimeUTC = entry.Metadata.TimerStartingTime ?? "",
                AccumulatedMilliseconds = entry.Metadata.TimerAccumulatedMilliseconds
            };
        }

        // Starts the entry's timer (recorded as its first start, or a resume, unless the action is
        // given); the actor's other running timer stops (one runs at a time) and is returned, else null.
        TimerInfo Run(Call c, TimeEntry entry, DateTime startUtc, int accumulated, string action = Actions.StartTimer, string detail = null)
        {
            TimerInfo stopped = null;
            foreach (var other in Own(c).Where(t => t != entry && IsRunning(t)).ToList())
            {
                Pause(c, other, ActionDetail.SystemStopForRunningTimer);
                stopped = TimerOf(other);
            }
            entry.Metadata.TimerStartingTime = StandInState.FormatUtc(startUtc > DateTime.UtcNow ? DateTime.UtcNow : startUtc);
            entry.Metadata.TimerAccumulatedMilliseconds = Math.Max(0, accumulated);
            Record(c, entry, action, detail ?? (accumulated > 0 && History(c, entry).Count > 0 ? ActionDetail.ResumeTimer : ActionDetail.StartNewTimer));
            return stopped;
        }

        // Stops a running timer, adding the time it ran to its accumulated milliseconds.
        void Pause(Call c, TimeEntry entry, string detail = ActionDetail.StopTimer)
        {
            var started = StandInState.ParseUtc(entry.Metadata.TimerStartingTime);
            if (started != null)
                SetPaused(c, entry, (int)Math.Min(int.MaxValue, entry.Metadata.TimerAccumulatedMilliseconds + Math.Max(0, (DateTime.UtcNow - started.Value).TotalMilliseconds)), Actions.StopTimer, detail);
        }

        void SetPaused(Call c, TimeEntry entry, int accumulated, string action, string detail)
        {
            entry.Metadata.TimerStartingTime = "";
            entry.Metadata.TimerAccumulatedMilliseconds = Math.Max(0, accumulated);
            Record(c, entry, action, detail);
        }

        // A timer set to a value is a nudge, or a reset when the value is zero.
        static string Nudge(int accumulated) => accumulated > 0 ? ActionDetail.NudgeTimer : ActionDetail.NudgeResetToZero;

        List<TimerHistory> History(Call c, TimeEntry entry)
        {
            if (!c.Subscription.TimerHistory.TryGetValue(entry.TimeEntryId, out var list))
                c.Subscription.TimerHistory[entry.TimeEntryId] = list = new List<TimerHistory>();
            return list;
        }

        // The action ("start", "stop", "set") and its detail, which the app shows ("start timer",
        // "resume", "stop", "system stop", "nudge", "reset to zero", "restore to history N").
        void Record(Call c, TimeEntry entry, string action, string detail)
        {
            History(c, entry).Add(new TimerHistory
            {
                HistoryId = int.Parse(_state.NewId(), CultureInfo.InvariantCulture), TimerAction = action,
                TimerActionValue = detail,
                StartingTimeUtc = StandInState.ParseUtc(entry.Metadata.TimerStartingTime), AccumulatedMilliseconds = entry.Metadata.TimerAccumulatedMilliseconds,
                ActionOn = DateTime.UtcNow, ActionBy = c.Caller.UserId
            });
        }

        // The actor's timer templates (pinned first, then in the order set by setorder) and the
        // period's drafts whose timer has run.
        object GetTimers(Call c)
        {
            var period = c.Body<Request_GetTimers>() ?? new Request_GetTimers();
            var order = c.Subscription.TimerOrder.TryGetValue(c.Actor.UserId, out var set) ? set : new List<string>();
            var templates = Own(c).Where(t => t.Metadata.Status == TimeEntryStatus.Template)
                .OrderBy(t => c.Subscription.PinnedTimers.Contains(t.TimeEntryId) ? 0 : 1)
                .ThenBy(t => order.Contains(t.TimeEntryId) ? order.IndexOf(t.TimeEntryId) : int.MaxValue)
                .ThenBy(t => t.Metadata.CreatedOn, StringComparer.Ordinal);
            var timers = Own(c).Where(t => t.Metadata.Status == TimeEntryStatus.Draft && (IsRunning(t) || t.Metadata.TimerAccumulatedMilliseconds > 0)
                && InPeriod(t.WorkDate, period.FromDate, period.ToDate));
            var found = WithMatters(c, templates.Concat(timers));
            return new Response_GetTimers { TheTimeEntries = found.TheTimeEntries, TheMatters = found.TheMatters };
        }

        object UpdateTemplate(Call c)
        {
            var incoming = c.Body<TimeEntry>() ?? new TimeEntry();
            var stored = OwnEntry(c, incoming.TimeEntryId);
            if (stored.Metadata.Status != TimeEntryStatus.Template)
                throw Fault("FAILED", "Not a timer template", "Time entry '" + incoming.TimeEntryId + "' is not a timer template.");
            var problems = Validate(c, incoming, false);
            if (problems != null)
                throw Fault("FAILED", problems.ErrorLabel, problems.ErrorDescription);
            Replace(c, stored, incoming);
            NextVersion(incoming);
            return incoming;
        }

        void Pin(Call c, bool pinned)
        {
            var id = OwnEntry(c, c.Body<string>()).TimeEntryId;
            if (pinned)
                c.Subscription.PinnedTimers.Add(id);
            else
                c.Subscription.PinnedTimers.Remove(id);
        }

        // Per day from FromDate to ToDate (both included): the actor's entries and hours by
        // state, and the daily goal on weekdays.
        object GetWorkStats(Call c)
        {
            var period = c.Body<TimePeriod>() ?? new TimePeriod();
            var from = StandInState.ParseDate(period.FromDate) ?? DateTime.Today;
            var to = StandInState.ParseDate(period.ToDate) ?? from;
            var stats = new WorkStats { Period = new TimePeriod { FromDate = StandInState.FormatDate(from), ToDate = StandInState.FormatDate(to) } };
            for (var day = from; day <= to; day = day.AddDays(1))
            {
                var date = StandInState.FormatDate(day);
                var entries = Own(c).Where(t => t.WorkDate == date && t.Metadata.Status != TimeEntryStatus.Template).ToList();
                decimal Hours(params string[] states) => entries.Where(t => states.Contains(t.Metadata.Status)).Sum(t => t.WorkHours);
                decimal Done(Func<TimeEntry, bool> which) => entries.Where(t => t.Metadata.Status == TimeEntryStatus.Saved || t.Metadata.Status == TimeEntryStatus.Final).Where(which).Sum(t => t.WorkHours);
                stats.TimeEntryCount.Add(entries.Count);
                bool Billable(TimeEntry t) => c.Subscription.Matter(t.MatterId)?.Billable ?? t.Billable; // the matter's flag: the app always sends true
                stats.WorkHours_Billable.Add(Done(Billable));
                stats.WorkHours_NonBillable.Add(Done(t => !Billable(t)));
                stats.WorkHours_Accountable.Add(Done(t => t.Accountable));
                stats.WorkHours_Incomplete.Add(Hours(TimeEntryStatus.Draft));
                stats.WorkHours_Error.Add(Hours(TimeEntryStatus.SaveError));
                stats.WorkHours_Goal.Add(day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday ? 0 : c.Subscription.DailyGoal(c.Actor.UserId));
                stats.WorkHours_Unreleased.Add(Hours(TimeEntryStatus.Saved));
                stats.WorkHours_Released.Add(Hours(TimeEntryStatus.Final));
            }
            return stats;
        }

        // Timekeeping health of a week, month or year from PeriodStartDate, and of its days (week),
        // weeks (month) or months (year): see Health.
        object GetTimekeepingStats(Call c)
        {
            var request = c.Body<Request_GetTimekeepingStats2>() ?? new Request_GetTimekeepingStats2();
            var start = StandInState.ParseDate(request.PeriodStartDate) ?? DateTime.Today;
            Func<DateTime, DateTime> step = request.PeriodType == PeriodTypes.Yearly ? d => d.AddMonths(1) : request.PeriodType == PeriodTypes.Monthly ? d => d.AddDays(7) : d => d.AddDays(1);
            var end = request.PeriodType == PeriodTypes.Yearly ? start.AddYears(1) : request.PeriodType == PeriodTypes.Monthly ? start.AddMonths(1) : start.AddDays(7);
            TimePeriod Period(DateTime from, DateTime until) => new TimePeriod { FromDate = StandInState.FormatDate(from), ToDate = StandInState.FormatDate(until.AddDays(-1)) };
            List<TimeEntry> Entries(TimePeriod p) => Own(c).Where(t => t.Metadata.Status != TimeEntryStatus.Template && InPeriod(t.WorkDate, p.FromDate, p.ToDate)).ToList();

            var entries = Entries(Period(start, end));
            var stats = new TimekeepingStats2
            {
                Period = Period(start, end),
                TimeEntryCount_Created = entries.Count,
                TimeEntryCount_Contemporaneous = entries.Count(t => DaysToEntry(t) <= 1),
                TimeEntryCount_UsedIncomplete = entries.Count(t => c.Subscription.CreatedAsDraft.Contains(t.TimeEntryId)),
                TimeEntryCount_UsedTimer = entries.Count(t => IsRunning(t) || t.Metadata.TimerAccumulatedMilliseconds > 0),
                PeriodAverage = Health(entries),
                SubPeriodAverage = new List<TimekeepingStatsExWithPeriod>()
            };
            for (var from = start; from < end; from = step(from))
            {
                var part = Period(from, step(from) > end ? end : step(from));
                var health = Health(Entries(part));
                stats.SubPeriodAverage.Add(new TimekeepingStatsExWithPeriod { Period = part, Timescore = health.Timescore, Velocity = health.Velocity, Granularity = health.Granularity });
            }
            return stats;
        }

        static double DaysToEntry(TimeEntry entry)
        {
            var created = StandInState.ParseUtc(entry.Metadata.CreatedOn)?.ToLocalTime().Date;
            var worked = StandInState.ParseDate(entry.WorkDate);
            return created == null || worked == null ? 0 : Math.Max(0, (created.Value - worked.Value).TotalDays);
        }

        // Timescore grades the share of entries made by the day after the work (A to D-);
        // Velocity is the mean days from work to entry; Granularity the mean hours per entry.
        static TimekeepingStatsEx Health(List<TimeEntry> entries)
        {
            if (entries.Count == 0)
                return new TimekeepingStatsEx { Timescore = "" };
            var share = entries.Count(t => DaysToEntry(t) <= 1) / (double)entries.Count;
            var grades = new[] { "A", "A-", "B+", "B", "B-", "C+", "C", "C-", "D+", "D" };
            var limits = new[] { 0.95, 0.9, 0.85, 0.8, 0.75, 0.7, 0.6, 0.5, 0.4, 0.3 };
            return new TimekeepingStatsEx
            {
                Timescore = Enumerable.Range(0, limits.Length).Where(i => share >= limits[i]).Select(i => grades[i]).FirstOrDefault() ?? "D-",
                Velocity = Math.Round((decimal)entries.Average(DaysToEntry), 2),
                Granularity = Math.Round(entries.Average(t => t.WorkHours), 2)
            };
        }
    }
}
