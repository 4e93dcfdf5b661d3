/*
 * Runs a server-side matter search for a given text, sorts and wraps the results, and lets the
 * user narrow them locally with a filter before picking one. OnViewLoaded starts the search
 * without awaiting it and seeds FilterText with the same text, while the search command reruns it
 * with whatever the filter box now holds. RunSearch resets the status flags, calls the web API,
 * sorts the response by the configured sort field and refills _searchResults, which SearchResults
 * filters on every read. Selecting a matter stores it in the matter service, pops this view and
 * then hands the matter to the caller's callback.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Core;

namespace iTK_UniversalCore.ViewModels
{
    public class MatterSearchResultsViewModel : ViewModelBase
    {
        /// <summary>
        /// Supplied by the opener and invoked with the chosen matter only after this view has been
        /// popped.
        /// </summary>
        SelectMatterViewModel.MatterSelectedHandler _callWhenMatterSelected;

        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IPropertyService _property;
        private readonly IMatterService _matterService;

        public MatterSearchResultsViewModel(string searchText,
            SelectMatterViewModel.MatterSelectedHandler callWhenMatterSelected,
            IPropertyService property = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IMatterService matterService = null)
            : base("MatterSearchResults")
        {
            // Injected services win; a null argument falls back to the factory.
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();

            SearchCommand = new AsyncCommand(SearchHandler, "SearchCommand", this, false);
            SelectMatterCommand = new AsyncCommand<SearcheableMatter>(SelectMatterHandler, "SelectMatterCommand", this, false);

            _searchText = searchText;
            _callWhenMatterSelected = callWhenMatterSelected;
        }

        public AsyncCommand<SearcheableMatter> SelectMatterCommand { get; private set; }
        public IAsyncCommand SearchCommand { get; private set; }

        string _searchText = "";
        ObservableCollection<SearcheableMatter> _searchResults = new ObservableCollection<SearcheableMatter>();

        /// <summary>
        /// Nothing is cached: every read filters the whole list by _filterText and keeps only items
        /// with MeetsFilterCriteria, so changes to the list or the filter must raise a
        /// SearchResults notification.
        /// </summary>
        public IEnumerable<SearcheableMatter> SearchResults => _searchResults?.FilterMatters(_filterText).Where(x => x.MeetsFilterCriteria);

        string _filterText;

        /// <summary>
        /// Reset at the start of each search and set only after a successful response, so
        /// NoSearchResults stays false while searching or after an error.
        /// </summary>
        bool searchFinished = false;

        bool _noResultsMeetFilterCriteria = false;

        public string FilterText
        {
            get
            {
                return _filterText;
            }
            set
            {
                SetValue(ref _filterText, value.ForceStraightApostrophe());
                OnPropertyChanged("SearchResults");
            }

        }

        public bool NoSearchResults
        {
            get
            {
                // True only when a search has succeeded and returned zero matters; an empty
                // filtered list does not count.
                return searchFinished && _searchResults.Count == 0;
            }
            // The assigned value is ignored; the setter only raises the change notification.
            set
            {
                OnPropertyChanged("NoSearchResults");
            }
        }

        public bool NoResultsMeetFilterCriteria
        {
            get
            {
                // Suppressed while NoSearchResults is true, so the two empty-state messages never
                // show together.
                return !NoSearchResults && _noResultsMeetFilterCriteria;
            }
            set
            {
                if (_noResultsMeetFilterCriteria != value)
                {
                    _noResultsMeetFilterCriteria = value;
                    OnPropertyChanged("NoResultsMeetFilterCriteria");
                }
            }
        }

        /// <summary>
        /// Nulls sort before everything: x null and y not null gives -1. The sort key is read from
        /// the property service on each comparison and compared culture-aware, ignoring case.
        /// </summary>
        int MatterSorting(Matter x, Matter y)
        {
            if (x == null && y == null)
                return 0;
            if (y == null)
                return 1;
            if (x == null)
                return -1;

            var sortBy = _property.MatterSearchSort();

            var firstElement = x.DetermineEffectiveContent_Sort(sortBy);
            var secondElement = y.DetermineEffectiveContent_Sort(sortBy);

            return string.Compare(firstElement, secondElement, StringComparison.CurrentCultureIgnoreCase);
        }


        protected override Task OnViewLoaded()
        {
            // Not awaited, so FilterText is set at once while the search is still running.
            RunSearch(_searchText).FireAndForgetWithErrors();
            FilterText = _searchText;

            return Task.CompletedTask;
        }


        async Task RunSearch(string searchText)
        {
            // Flags are cleared first so no empty-state message shows during the request.
            searchFinished = false;
            NoSearchResults = false;
            NoResultsMeetFilterCriteria = false;

            RequestBusyIndicator(true, "Searching");

            var request = await SearchMatters(searchText);


            // if response is an error, dont do anything

            if (!iTimeKeepUtils.IsError(request.Status))
            {

                // Sorted in place before wrapping, so _searchResults holds matters in the
                // configured order.
                request.Response.Sort(MatterSorting);
         

                // Only reached on success; an error leaves the previous results visible.
                _searchResults.Clear();

                foreach (Matter theMatter in request.Response)
                {
                    _searchResults.Add(new SearcheableMatter(theMatter, false));
                }



                searchFinished = true;
                NoSearchResults = false;
                // The reported count is the filtered count, not the raw response size.
                TrackCustomEvents.SearchCompleted(EventTracker, "Matter", searchText, SearchResults.Count());
            }

            // Raised on both the success and error paths, and the busy indicator is cleared before
            // any error popup.
            OnPropertyChanged("SearchResults");
            RequestBusyIndicator(false);

            await ModalFactory.PopupIfError(request.Status, ViewManager);
        }

        Task SearchHandler()
        {
            // Searches with the current filter text, not the text this view was opened with.
            RunSearch(FilterText).FireAndForgetWithErrors();

            return Task.CompletedTask;
        }


        public async Task<ServiceResponse<List<Matter>>> SearchMatters(string searchText)
        {
            return await _alvatiaWebApiService.SearchMatters(
                new Request_Search()
                {
                    Text = searchText
                });
        }

        async Task SelectMatterHandler(SearcheableMatter theMatter)
        {
            if (theMatter == null)
                return;

            // Cached by MatterId before the view closes, so the caller can find the matter in the
            // service.
            _matterService.Matters.AddOrUpdate(theMatter.TheMatter.MatterId, theMatter.TheMatter);

            await ViewManager.PopView(this);

            TrackCustomEvents.MatterSelected(EventTracker, "FromSearchResults");

            // Not awaited; errors go through FireAndForgetWithErrors.
            _callWhenMatterSelected.Invoke(theMatter).FireAndForgetWithErrors();

          
        }
    }
}
