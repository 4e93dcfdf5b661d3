/*
 * Holds the current time card filter and tests each TimeEntryModel against it. Selection codes
 * such as "DRAFTS" or "LAST7" are turned into lists of status names and formatted dates plus two
 * flags, while callers add matters and OCG severities to their public lists directly.
 * MeetsFilterCriteria checks each active criterion in turn and rejects an entry on its first miss,
 * then applies the free-text search. A code the switches do not list, including "ALL", leaves the
 * matching list empty, which means no restriction.
 */
using iTimeKeep.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore
{
    public class FilterTimeCardsService : IFilterTimeCardsService
    {
        /// <summary>
        /// The raw selection codes are kept for TimeCardStatusSelected and TimePeriodSelected; both
        /// start as "ALL".
        /// </summary>
        private string _timeCardStatusSelected;
        private string _timePeriodSelected;
        private bool _onlyDraftsWithoutMatter;
        private bool _onlyTimers;

        public List<string> FilterTimeCardStatuses { get; } = new List<string>();

        public List<string> FilterTimePeriods { get; } = new List<string>();

        public List<string> FilterMatters { get; } = new List<string>();

        public List<Severity> OcgViolationToFilter { get; } = new List<Severity>();

        public FilterTimeCardsService()
        {
            _timeCardStatusSelected = "ALL";
            _timePeriodSelected = "ALL";
        }

        public void SetTextFilter(string text)
        {
            FilterText = text;
        }

        public void SetTimeCardStatusFilter(string status)
        {
            // The list and both flags are reset first, so a new status never keeps constraints
            // from the previous one.
            FilterTimeCardStatuses.Clear();
            _timeCardStatusSelected = status;
            _onlyDraftsWithoutMatter = false;
            _onlyTimers = false;
            switch (status)
            {
                case "DRAFTS":FilterTimeCardStatuses.Add("Draft"); break;
                // Keeps the Draft status and also sets a flag that makes MeetsFilterCriteria
                // reject drafts that already have a matter.
                case "DRAFTS_WITHOUT_MATTER":
                    FilterTimeCardStatuses.Add("Draft");
                    _onlyDraftsWithoutMatter = true;
                    break;
                case "SUBMITTED":
                    FilterTimeCardStatuses.Add("Saved");
                    FilterTimeCardStatuses.Add("SavePending");
                    FilterTimeCardStatuses.Add("Saving");
                    break;
                case "ERRORS": FilterTimeCardStatuses.Add("SaveError"); break;
                // TIMERS adds no status, which is why IsFilterActive checks _onlyTimers
                // separately, while the drafts flag always comes with a status.
                case "TIMERS": _onlyTimers = true; break;
                case "FINAL":
                    FilterTimeCardStatuses.Add("Final");
                    FilterTimeCardStatuses.Add("FinalEditable");
                    break;
            }
        }

        public string TimeCardStatusSelected
        {
            get { return _timeCardStatusSelected; }
        }

        public string TimePeriodSelected
        {
            get { return _timePeriodSelected; }
        }

        public void SetTimePeriodFilter(string timePeriod)
        {
            FilterTimePeriods.Clear();
            _timePeriodSelected = timePeriod;
            switch (timePeriod)
            {
                case "TODAY":
                    // Dates are stored as strings from iTimeKeepUtils.FormatDateOnly and are
                    // matched against TimeEntryModel.WorkDate by exact string equality.
                    FilterTimePeriods.Add(iTimeKeepUtils.FormatDateOnly(DateTime.Now));
                    break;
                case "LAST7":
                    // i runs 0, -1, ..., -6, giving seven dates that end today; LAST14 below gives
                    // fourteen.
                    for (int i = 0; i > -7; i--)
                    {
                        FilterTimePeriods.Add(iTimeKeepUtils.FormatDateOnly(DateTime.Now.AddDays(i)));
                    }
                    break;
                case "LAST14":
                    for (int i = 0; i > -14; i--)
                    {
                        FilterTimePeriods.Add(iTimeKeepUtils.FormatDateOnly(DateTime.Now.AddDays(i)));
                    }
                    break;
            }
        }

        public bool IsFilterActive()
        {
            return !string.IsNullOrEmpty(FilterText) ||
                    FilterTimeCardStatuses.Any() ||
                    FilterTimePeriods.Any() ||
                    FilterMatters.Any() ||
                    OcgViolationToFilter.Any() ||
                    _onlyTimers;
        }

        public void ClearAllFilters()
        {
            FilterText = null;
            // "ALL" matches no case in either switch, so both lists and both flags are cleared and
            // the selections read "ALL" again.
            this.SetTimePeriodFilter("ALL");
            this.SetTimeCardStatusFilter("ALL");
            FilterMatters.Clear();
            OcgViolationToFilter.Clear();
        }

        public void IncludeMatter(string matterId)
        {
            // A matter already in the list is not added twice.
            if (!FilterMatters.Contains(matterId))
            {
                FilterMatters.Add(matterId);
            }
        }

        public string FilterText { get; private set; }

        public double LatestMatterFilterAveragePosition { get; set; }

        public bool MeetsFilterCriteria(TimeEntryModel theEntry)
        {
            if (FilterTimeCardStatuses.Any())
            {
                if (!FilterTimeCardStatuses.Contains(theEntry.Status))
                {
                    return false;
                }
            }

            // With this flag set, the status list holds only Draft, so every entry that reaches
            // here is a draft; one with a non-blank MatterId is rejected.
            if (this._onlyDraftsWithoutMatter)
            {
                if (theEntry.Status == "Draft" && !string.IsNullOrWhiteSpace(theEntry.MatterId))
                {
                    return false;
                }
            }

            if (this._onlyTimers)
            {
                if (!theEntry.IsInTimerMode)
                {
                    return false;
                }
            }

            if (FilterTimePeriods.Any())
            {
                if (!FilterTimePeriods.Contains(theEntry.WorkDate))
                {
                    return false;
                }
            }

            if (FilterMatters.Any())
            {
                if (!FilterMatters.Contains(theEntry.MatterId))
                {
                    return false;
                }
            }

            // Together these two checks require at least one OCG issue whose severity is in
            // OcgViolationToFilter; for example, with one severity selected, an entry with no OCG
            // issue, or whose OCG issues all have other severities, is rejected.
            if (OcgViolationToFilter.Any())
            {
                if (theEntry.TimeCardIssues.All(x => x.Type != IssueType.OCG))
                {
                    return false;
                }
            }
            if (OcgViolationToFilter.Any())
            {
                if (theEntry.TimeCardIssues.Any(x => x.Type == IssueType.OCG))
                {
                    var violationFound = theEntry.TimeCardIssues.Any(x => x.Type == IssueType.OCG && OcgViolationToFilter.Contains(x.Severity));
                    if (!violationFound)
                    {
                        return false;
                    }
                }
            }

            // With no text, every entry that passed the checks above matches.
            if (String.IsNullOrEmpty(this.FilterText)) { return true; }

            // The text is searched case-insensitively in the current culture across matter label,
            // matter name, client label, client name, work description and timer alias, and the
            // first hit returns true; only the alias is null-checked before it is searched.
            if (theEntry.TheMatter.MatterLabel.IndexOf(this.FilterText, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (theEntry.TheMatter.MatterName.IndexOf(this.FilterText, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (theEntry.TheMatter.ClientLabel.IndexOf(this.FilterText, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (theEntry.TheMatter.ClientName.IndexOf(this.FilterText, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (theEntry.WorkDescription.IndexOf(this.FilterText, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return true;
            }
            if (theEntry.TimerTemplateAlias.IsNotNullOrEmpty() && theEntry.TimerTemplateAlias.IndexOf(this.FilterText, 0, StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                return true;
            }

            return false;
        }

    }
}
