/*
 * Builds the matter filter screen for time cards. On construction it collects the distinct matter
 * IDs in the time card manager's entries, looks each one up in the matter service, and marks the
 * ones already in the filter service's matter set as selected. Toggling a matter or editing
 * FilterText writes straight through to the shared filter service, so the service holds the live
 * filter state and this view model mirrors it. Applying stores the average position of the
 * selected matters, pops this view and then invokes the change callback. Clearing resets the text,
 * the service filters and every item's selection.
 */
using System;
using System.Linq;
using iTimeKeep.Client.ViewModels;
using System.Threading.Tasks;
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore.ViewModels
{
    public class BaseFilterViewModel : ViewModelBase
    {
        /// <summary>
        /// Invoked only after the view has been popped in ApplyFiltersHandler; it may be null,
        /// hence the null-conditional call.
        /// </summary>
        protected readonly Action _callWhenFilterChanged;

        protected readonly ITimeCardManager _timeCardManager;
        protected readonly IMatterService _matterService;
        protected readonly IFilterTimeCardsService _filterTimeCardsService;

        public BaseFilterViewModel(Action callWhenFilterChanged,
                                   IFilterTimeCardsService filterTimeCardsService = null,
                                   ITimeCardManager timeCardManager = null,
                                   IMatterService matterService = null) : base("FilterTimecards")
        {
            _callWhenFilterChanged = callWhenFilterChanged;

            // Each dependency falls back to the client factory when it is not injected, so callers
            // only pass the ones they want to replace.
            _filterTimeCardsService = filterTimeCardsService ?? iTimeKeep.Client.Factory.Resolve<IFilterTimeCardsService>();
            _matterService = matterService ?? iTimeKeep.Client.Factory.Resolve<IMatterService>();
            _timeCardManager = timeCardManager ?? iTimeKeep.Client.Factory.Resolve<ITimeCardManager>();

            ApplyFiltersCommand = new AsyncCommand(ApplyFiltersHandler, "ApplyFiltersCommand", this, true);
            ClearAllFiltersCommand = new AsyncCommand(ClearAllFiltersHandler, "ClearAllFiltersCommand", this, true);
            ToggleMatterFilterCommand = new AsyncCommand<SelectableFilterItem<Matter>>(ToggleMatterFilterHandler, "ToggleMatterFilterCommand", this, true);

            CommandMonitor.Synchronize_Single(new List<ICommandSync> { ApplyFiltersCommand, ClearAllFiltersCommand });

            // Going through the setter also sends the text back to SetTextFilter, so the screen
            // opens with the filter text it had before.
            FilterText = _filterTimeCardsService.FilterText;
            // Must run after the services are resolved because it reads the time card manager, the
            // matter service and the current filter set.
            AssignMattersForFilter();
        }

        #region Apply Filter Functionality
        public AsyncCommand ApplyFiltersCommand { get; private set; }

        private async Task ApplyFiltersHandler()
        {
            // RelativePosition values start at 1. For example, selected positions 1 and 4 give
            // 2.5, and with nothing selected the average stays 0 because Average would throw on an
            // empty list.
            var selectedMatterRelativePositions =
                 _filteredMatters.Where(m => m.Selected).Select(m => m.RelativePosition).ToList();
            double avg = 0;
            if (selectedMatterRelativePositions.Count > 0)
            {
                avg = selectedMatterRelativePositions.Average();
            }
            _filterTimeCardsService.LatestMatterFilterAveragePosition = avg;

            // The view is removed before the callback runs, so the callback sees the filter screen
            // already closed.
            await ViewManager.PopView(this);
            _callWhenFilterChanged?.Invoke();
        }
        #endregion

        #region Clear Filters Functionality
        public AsyncCommand ClearAllFiltersCommand { get; private set; }

        protected virtual async Task ClearAllFiltersHandler()
        {
            // Goes through the setter, so SetTextFilter receives the empty text before
            // ClearAllFilters runs.
            FilterText = string.Empty;
            _filterTimeCardsService.ClearAllFilters();
            foreach (var filteredMatter in _filteredMatters)
            {
                filteredMatter.Selected = false;
            }
            // Raised because only the items' Selected flags changed, not the list instance, so
            // bindings need to re-read the list.
            OnPropertyChanged("FilteredMatters");
        }
        #endregion

        #region Toggle Matter Filter Functionality
        public AsyncCommand<SelectableFilterItem<Matter>> ToggleMatterFilterCommand { get; private set; }

        private async Task ToggleMatterFilterHandler(SelectableFilterItem<Matter> theMatter)
        {
            var id = theMatter.Item.MatterId;

            // Deselecting removes the ID directly from the service's FilterMatters, while
            // selecting goes through IncludeMatter; in both cases the item's flag is flipped to
            // match.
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
        }
        #endregion

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                this.SetValue(ref _filterText, value);
                _filterTimeCardsService.SetTextFilter(_filterText);
            }
        }

        private List<SelectableFilterItem<Matter>> _filteredMatters;
        public List<SelectableFilterItem<Matter>> FilteredMatters
        {
            get => _filteredMatters;
        }

        private void AssignMattersForFilter()
        {
            _filteredMatters = new List<SelectableFilterItem<Matter>>();

            // Blank or whitespace matter IDs are dropped and duplicates collapse, so each matter
            // appears once however many entries use it.
            var matterIDs = _timeCardManager.TimeEntries.Where(t => !string.IsNullOrWhiteSpace(t.MatterId)).Select(t => t.MatterId).Distinct().ToList();
            // The position counts every distinct ID, including IDs the matter service doesn't
            // know, so gaps can appear: for IDs A, B, C with B unknown, A gets 1 and C gets 3.
            int i = 1;
            foreach (var matterID in matterIDs)
            {
                var selected = _filterTimeCardsService.FilterMatters.Contains(matterID);
                var matter = _matterService.Matters.GetValueOrDefault(matterID);
                if (matter != null)
                    _filteredMatters.Add(new SelectableFilterItem<Matter>(matter) { Selected = selected, RelativePosition = i });
                i++;
            }
        }
    }
}
