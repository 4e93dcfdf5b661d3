/*
 * Shows locally held matter suggestions, filtered as the user types, and offers a server search,
 * creation of a temporary matter, or direct selection. Suggestions are read in the constructor
 * and, if the matter service holds no matters yet, initialized on view load and read again. Every
 * route ends by popping this view and invoking the EditTimeViewModelBase callback with the matter,
 * the stored TimeEntryModel and two flags; the third argument is true for suggestions and new
 * temporary matters and false for server search results. The search route pushes
 * MatterSearchResultsViewModel with its own handler.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Core;

namespace iTK_UniversalCore.ViewModels
{
    public class SelectMatterViewModel : ViewModelBase
    {
        /// <summary>
        /// Signature MatterSearchResultsViewModel uses to report the chosen matter back.
        /// </summary>
        public delegate Task MatterSelectedHandler(SearcheableMatter selectedMatter);

        readonly EditTimeViewModelBase.MatterSelectedHandler _callWhenMatterSelected;
        readonly TimeEntryModel _callbackData;
        readonly bool _excludeTemporaryMatters;
        private readonly IPropertyService _propertyService;
        readonly IMatterService _matterService;

        public string Title { get; private set; }
        public IAsyncCommand SearchCommand { get; private set; }
        public AsyncCommand<SearcheableMatter> SelectMatterCommand { get; private set; }
        public AsyncCommand CreateTempMatterCommand { get; private set; }

        List<SearcheableMatter> _matterSuggestions;
        public IEnumerable<SearcheableMatter> FilteredMatterSuggestions
        {
            get
            {
                // OrderByDescending on a bool puts temporary matters first: regular A followed by
                // temporary B yields B, A; the sort is stable, so the order within each group is
                // kept.
                return _matterSuggestions?.FilterMatters(_filterText)
                    .Where(x => x.MeetsFilterCriteria)
                    .OrderByDescending(x => x.IsTempMatter);

            }
        }

        /// <summary>
        /// Reads _filterText.Length, so it relies on FilterText being assigned in the constructor
        /// before any binding reads it.
        /// </summary>
        public bool ShowServerSearch => _filterText.Length >= 1;

        string _filterText;
        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                SetValue(ref _filterText, value.ForceStraightApostrophe());
                OnPropertyChanged("FilteredMatterSuggestions");
                OnPropertyChanged(nameof(ShowServerSearch));
            }

        }

        bool _allowTemporaryMatters = false;
        public bool AllowTemporaryMatters
        {
            get
            {
                return _allowTemporaryMatters;
            }
            set
            {
                SetValue(ref _allowTemporaryMatters, value);
            }
        }

        public SelectMatterViewModel(EditTimeViewModelBase.MatterSelectedHandler callWhenMatterSelected,
            TimeEntryModel callbackData,
            bool excludeTemporaryMatters = false,
            string title = "Select Matter",
            IMatterService matterService = null,
            IPropertyService propertyService = null)
            : base("SelectMatter")
        {
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            SelectMatterCommand = new AsyncCommand<SearcheableMatter>(SelectMatterHandler, "SelectMatterCommand", this);
            SearchCommand = new AsyncCommand(SearchHandler, "SearchCommand", this, false);
            CreateTempMatterCommand = new AsyncCommand(CreateTempMatterHandler, "CreateTempMatterCommand", this);

            // Assigned before anything can read ShowServerSearch.
            FilterText = "";
            _callWhenMatterSelected = callWhenMatterSelected;
            _callbackData = callbackData;
            _excludeTemporaryMatters = excludeTemporaryMatters;
            Title = title;

            // Initial list; OnViewLoaded may replace it.
            _matterSuggestions = _matterService.GetMatterSuggestions(_excludeTemporaryMatters);

        }

        protected override async Task OnViewLoaded()
        {
            // excludeTemporaryMatters overrides the property setting, so this can only be true
            // when both allow it.
            AllowTemporaryMatters = _propertyService.AllowTemporaryMatters() && !_excludeTemporaryMatters;

            // Initialization runs only when the service holds no matters; on error the popup is
            // shown but the suggestions are still re-read.
            if (!_matterService.Matters.Any())
            {
                RequestBusyIndicator(true, "Preparing Suggestions");

                var result = await _matterService.InitializeMatterSuggestions();
                RequestBusyIndicator(false);

                if (iTimeKeepUtils.IsError(result))
                {
                    await ModalFactory.PopupIfError(result, ViewManager);
                }

                _matterSuggestions = _matterService.GetMatterSuggestions(_excludeTemporaryMatters);
            }

            // Raised in every case so the list rebinds after load.
            OnPropertyChanged("FilteredMatterSuggestions");
        }

        async Task SelectMatterHandler(SearcheableMatter theMatter)
        {
            if (theMatter == null)
                return;

            TrackCustomEvents.MatterSelected(EventTracker, "FromSuggestions");

            // The view is popped before the callback, which is not awaited.
            await ViewManager.PopView(this);

            _callWhenMatterSelected.Invoke(theMatter, _callbackData, true, false).FireAndForgetWithErrors();
        }

        Task SearchHandler()
        {
            // The current filter text becomes the server search text.
            return ViewManager.PushView(new MatterSearchResultsViewModel(FilterText, 
                MatterSelectedFromSearchResultsHandler));
        }

        async Task MatterSelectedFromSearchResultsHandler(SearcheableMatter selectedMatter)
        {
            // Reached after the results view has popped itself, so this closes the selection view
            // too.
            await ViewManager.PopView(this);

            // False in the third position marks the matter as not from suggestions, the parameter
            // TempMatterBase names fromsuggestions.
            _callWhenMatterSelected.Invoke(selectedMatter, _callbackData, false, false).FireAndForgetWithErrors();
        }

        async Task CreateTempMatterHandler()
        {
            await ViewManager.PushView(new TemporaryMatterDetailViewModel(TempMatterCreated));
        }

        /// <summary>
        /// The bool is ignored; a new temporary matter is treated like a suggestion pick, including
        /// its tracking event.
        /// </summary>
        Task TempMatterCreated(SearcheableMatter arg, bool forceFormServer)
        {
            return SelectMatterHandler(arg);
        }
    }
}
