/*
 * Holds the filter screen for the timecard list: the status and time-period pickers, severity
 * toggles for OCG violations, and per-matter toggles. Every handler writes the user's choice
 * straight into the shared filter-timecards service. The display properties (selected label,
 * selected period, severity list) are then rebuilt or reset from that service. The constructor
 * reads the service's current status and period names to set the initial labels, so those names
 * must already match one of the options here. Applying pops the view and then invokes the change
 * callback passed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Splat;
using iTimeKeepContracts.v3;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore.ViewModels
{
    public static class FilterHelper
    {
        /// <summary>
        /// A new list is built on every call, so callers get fresh option objects each time. "ALL"
        /// stays first, which is what clear-all relies on when it resets the label.
        /// </summary>
        public static List<TimeCardStatusOption> GetTimeCardStatusOptions()
        {
            return new List<TimeCardStatusOption>()
            {
                new TimeCardStatusOption("ALL", "All", ""),
                new TimeCardStatusOption("ERRORS", "Errors", "Red"),
                new TimeCardStatusOption("DRAFTS", "Drafts", "Blue"),
                new TimeCardStatusOption("DRAFTS_WITHOUT_MATTER", "Drafts (without a matter)", "Blue"),
                new TimeCardStatusOption("SUBMITTED", "Unreleased (Submitted)", ""),
                new TimeCardStatusOption("FINAL", "Released", ""),
                new TimeCardStatusOption("TIMERS", "Timers", "")
            };
        }
    }

    /// <summary>
    /// Name is the key sent to the filter service, Label is the text shown, and BallIcon names an
    /// icon colour; it is empty for options without one.
    /// </summary>
    public class TimeCardStatusOption
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string BallIcon { get; set; }

        public TimeCardStatusOption(string name, string label, string ballIcon)
        {
            this.Name = name;
            this.Label = label;
            this.BallIcon = ballIcon;
        }
    }

    public class OcgViolationFilterItem
    {
        public Severity Severity { get; set; }
        public string Description { get; set; }
    }

    public class FilterTimecardsViewModel : BaseFilterViewModel
    {
        #region 'Surfaced Commands'
        public AsyncCommand<TimeCardStatusOption> TimeCardStatusSelectedCommand { get; private set; }
        /// <summary>
        /// The label goes to the view and the Name goes to the service, so the two stay paired for
        /// the same option; the status section's collapse flag is then cleared.
        /// </summary>
        Task TimeCardStatusSelectedHandler(TimeCardStatusOption arg)
        {
            this.TimerStatusSelected = arg.Label;
            this._filterTimeCardsService.SetTimeCardStatusFilter(arg.Name);
            this.TimeCardStatusCollapse = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The average RelativePosition of the selected matters is stored for the caller to use.
        /// For example, selected positions 2 and 5 give 3.5. With nothing selected, the guard
        /// leaves 0.0, because Average() throws on an empty sequence.
        /// </summary>
        async Task ApplyFiltersHandler()
        {
            var positions = FilteredMatters.Where(m => m.Selected).Select(m => m.RelativePosition).ToList();
            var averagePosition = 0.0;
            if (positions.Count > 0)
                averagePosition = positions.Average();
            _filterTimeCardsService.LatestMatterFilterAveragePosition = averagePosition;

            // The view is popped before the callback runs, so the caller's refresh happens once
            // this screen is gone.
            await ViewManager.PopView(this);
            _callWhenFilterChanged?.Invoke();
        }

        public AsyncCommand ClearAllFiltersCommand { get; private set; }
        /// <summary>
        /// Resets both the service filters and this view model's own display state, which is not
        /// derived from the service automatically.
        /// </summary>
        Task ClearAllFiltersHandler()
        {
            this.FilterText = String.Empty;
            this._filterTimeCardsService.ClearAllFilters();
            
            foreach (var matter in this.FilteredMatters)
                matter.Selected = false;
            // First() relies on "All" being the first entry in both option lists.
            this.TimerStatusSelected = this.TimecardStatusOptions.First().Label;
            this.TimePeriodSelected = this.TimePeriodOptions.First().Value;
            
            // Raising these names makes bindings re-read the getters; OcgViolationItems rebuilds
            // its Selected flags from the service's set.
            OnPropertyChanged("OcgViolationItems");
            OnPropertyChanged("FilteredMatters");

            return Task.CompletedTask;
        }

        public AsyncCommand<SelectableFilterItem<Matter>> ToggleMatterFilterCommand { get; private set; }
        /// <summary>
        /// The current Selected flag decides the direction. A selected matter is removed from the
        /// service's FilterMatters, and an unselected one is added through IncludeMatter. The
        /// item's flag is then flipped to match.
        /// </summary>
        Task ToggleMatterFilterHandler(SelectableFilterItem<Matter> theMatter)
        {
            var id = theMatter.Item.MatterId;
            if (theMatter.Selected)
            {
                _filterTimeCardsService.FilterMatters.Remove(id);
                theMatter.Selected = false;
            }
            else
            {
                _filterTimeCardsService.IncludeMatter(id);
                theMatter.Selected = true;
            }

            OnPropertyChanged("FilteredMatters");

            return Task.CompletedTask;
        }

        public IAsyncCommand<NameValuePair> TimePeriodSelectedCommand { get; private set; }
        Task TimePeriodSelectedHandler(NameValuePair arg)
        {
            // The display Value goes to the view and the Name key goes to the service, as with the
            // status picker.
            this.TimePeriodSelected = arg.Value;
            this._filterTimeCardsService.SetTimePeriodFilter(arg.Name);
            this.TimePeriodCollapse = false;
            return Task.CompletedTask;
        }

        public AsyncCommand<SelectableFilterItem<OcgViolationFilterItem>> ToggleOcgViolationFilterCommand { get; private set; }
        /// <summary>
        /// Only the service's severity set changes here; arg.Selected is left alone. Raising
        /// OcgViolationItems rebuilds the list, and the new items take Selected from membership in
        /// that set.
        /// </summary>
        Task ToggleOcgViolationFilterHandler(SelectableFilterItem<OcgViolationFilterItem> arg)
        {
            if (!arg.Selected)
                _filterTimeCardsService.OcgViolationToFilter.Add(arg.Item.Severity);
            else
                _filterTimeCardsService.OcgViolationToFilter.Remove(arg.Item.Severity);

            OnPropertyChanged("OcgViolationItems");

            return Task.CompletedTask;
        }
        #endregion

        #region 'Notification Properties'
        string _TimerStatusSelected;
        public string TimerStatusSelected
        {
            get => _TimerStatusSelected;
            set => this.SetValue(ref _TimerStatusSelected, value);
        }

        string _TimePeriodSelected;
        public string TimePeriodSelected
        {
            get => _TimePeriodSelected;
            set => this.SetValue(ref _TimePeriodSelected, value);
        }

        /// <summary>
        /// A new list is returned on each get, so lookups must match by Name or Value rather than
        /// by object reference.
        /// </summary>
        public List<NameValuePair> TimePeriodOptions
        {
            get => new List<NameValuePair>()
            {
                new NameValuePair() { Name = "ALL",      Value = "All"          },
                new NameValuePair() { Name = "TODAY",    Value = "Today"        },
                new NameValuePair() { Name = "LAST7",    Value = "Last 7 Days"  },
                new NameValuePair() { Name = "LAST14",   Value = "Last 14 Days" }
            };
        }
        #endregion

        bool _timePeriodCollapse;
        public bool TimePeriodCollapse
        {
            get => _timePeriodCollapse;
            set => SetValue(ref _timePeriodCollapse, value);
        }

        bool _timeCardStatusCollapse;
        public bool TimeCardStatusCollapse
        {
            get => _timeCardStatusCollapse;
            set => SetValue(ref _timeCardStatusCollapse, value);
        }

        public List<TimeCardStatusOption> TimecardStatusOptions
        {
            get => FilterHelper.GetTimeCardStatusOptions();
        }
        
        /// <summary>
        /// Three items are built on each get, in the order Error, Warning, Info. Each item is
        /// marked Selected when its severity is in the service's OcgViolationToFilter, so the list
        /// always mirrors the service.
        /// </summary>
        public List<SelectableFilterItem<OcgViolationFilterItem>> OcgViolationItems
        {
            get
            {
                List<SelectableFilterItem<OcgViolationFilterItem>> core = new List<SelectableFilterItem<OcgViolationFilterItem>>();

                core.Add(new SelectableFilterItem<OcgViolationFilterItem>(new OcgViolationFilterItem() { Severity = Severity.Error, Description = Severity.Error.ToString() }) { Selected = this._filterTimeCardsService.OcgViolationToFilter.Contains(Severity.Error) });
                core.Add(new SelectableFilterItem<OcgViolationFilterItem>(new OcgViolationFilterItem() { Severity = Severity.Warning, Description = Severity.Warning.ToString() }) { Selected = this._filterTimeCardsService.OcgViolationToFilter.Contains(Severity.Warning) });
                core.Add(new SelectableFilterItem<OcgViolationFilterItem>(new OcgViolationFilterItem() { Severity = Severity.Info, Description = Severity.Info.ToString() }) { Selected = this._filterTimeCardsService.OcgViolationToFilter.Contains(Severity.Info) });
                
                return core;
            }
        }

        public FilterTimecardsViewModel(Action callWhenFilterChanged)
            : base(callWhenFilterChanged, null, null, null)
        {
            #region Setting up 'Surfaced Commands'
            //View Callable:
            TimeCardStatusSelectedCommand = new AsyncCommand<TimeCardStatusOption>(TimeCardStatusSelectedHandler, nameof(TimeCardStatusSelectedCommand), this, true);
            TimePeriodSelectedCommand = new AsyncCommand<NameValuePair>(TimePeriodSelectedHandler, nameof(TimePeriodSelectedCommand), this, true);
            ToggleOcgViolationFilterCommand = new AsyncCommand<SelectableFilterItem<OcgViolationFilterItem>>(ToggleOcgViolationFilterHandler, nameof(ToggleOcgViolationFilterCommand), this, true);
            ToggleMatterFilterCommand = new AsyncCommand<SelectableFilterItem<Matter>>(ToggleMatterFilterHandler, nameof(ToggleMatterFilterCommand), this);
            ClearAllFiltersCommand = new AsyncCommand(ClearAllFiltersHandler, nameof(ClearAllFiltersCommand), this, false);
            #endregion

            // First() throws InvalidOperationException if the service's stored status or period
            // name matches no option. The names are compared with case-sensitive string Equals.
            var status = this.TimecardStatusOptions.First(x => x.Name.Equals(this._filterTimeCardsService.TimeCardStatusSelected));
            var period = this.TimePeriodOptions.First(x => x.Name.Equals(this._filterTimeCardsService.TimePeriodSelected));

            this.TimerStatusSelected = status.Label;
            this.TimePeriodSelected = period.Value;
        }
    }
}
