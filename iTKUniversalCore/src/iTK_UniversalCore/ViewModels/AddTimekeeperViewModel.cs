/*
 * Searches principals by text and fills Principals, then sends a delegate-access request through
 * IDelegationManager after a yes/no confirmation. SearchCommand, RequestAccessCommand and the
 * inherited BackCommand are synchronized together through CommandMonitor.Synchronize_Single, so a
 * search, a request and leaving the view run one at a time. On a successful request the view pops
 * itself, and the callback is awaited after that.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Lets an assistant find a timekeeper (delegates/searchprincipals) and ask to act for them
    /// (delegates/request). The timekeeper approves the request on their side (My Assistants).
    /// </summary>
    public class AddTimekeeperViewModel : ViewModelBase
    {
        readonly MyTimekeepersViewModel.UserSelectedHandler _callWhenRequested;
        readonly IDelegationManager _delegationManager;
        readonly IAlvatiaWebApiService _alvatiaWebApiService;

        /// <summary>
        /// callWhenRequested is awaited after a request was sent and this view was closed.
        /// </summary>
        public AddTimekeeperViewModel(MyTimekeepersViewModel.UserSelectedHandler callWhenRequested, IDelegationManager delegationManager = null, IAlvatiaWebApiService alvatiaWebApiService = null) : base("AddTimekeeper")
        {
            _callWhenRequested = callWhenRequested;
            // Services not passed in are resolved from Factory.
            _delegationManager = delegationManager ?? Factory.Resolve<IDelegationManager>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();

            Principals = new ObservableCollection<UserSummary>();

            SearchCommand = new AsyncCommand(SearchHandler, nameof(SearchCommand), this);
            RequestAccessCommand = new AsyncCommand<UserSummary>(RequestAccessHandler, nameof(RequestAccessCommand), this);
            CommandMonitor.Synchronize_Single(new List<ICommandSync> { SearchCommand, RequestAccessCommand, BackCommand });
        }

        public AsyncCommand SearchCommand { get; private set; }
        public AsyncCommand<UserSummary> RequestAccessCommand { get; private set; }

        public ObservableCollection<UserSummary> Principals { get; private set; }

        string _searchText = "";
        public string SearchText
        {
            get => _searchText;
            set => SetValue(ref _searchText, value);
        }

        /// <summary>
        /// Sent to the timekeeper with the request.
        /// </summary>
        string _message = "";
        public string Message
        {
            get => _message;
            set => SetValue(ref _message, value);
        }

        bool _noResults;
        public bool NoResults
        {
            get => _noResults;
            set => SetValue(ref _noResults, value);
        }

        async Task SearchHandler()
        {
            // Null or whitespace-only text starts no search, and Principals keeps the previous
            // results.
            var text = SearchText?.Trim();
            if (string.IsNullOrEmpty(text))
                return;

            RequestBusyIndicator(true, "Searching");
            var result = await _alvatiaWebApiService.SearchPrincipals(new Request_Search { Text = text });
            RequestBusyIndicator(false);
            // On an error the popup is shown, and Principals and NoResults stay as they were.
            if (result.Status.IsError())
            {
                await ModalFactory.PopupIfError(result.Status, ViewManager);
                return;
            }

            Principals.Clear();
            // A null Response counts as no matches, so NoResults becomes true.
            foreach (var p in result.Response ?? new List<UserSummary>())
                Principals.Add(p);
            NoResults = Principals.Count == 0;
        }

        async Task RequestAccessHandler(UserSummary principal)
        {
            if (principal == null)
                return;

            // Nothing is sent until the user confirms. A null Message is sent as an empty string.
            await ViewManager.OpenModalView(ModalFactory.YesNo("Request Access?",
                "Ask " + principal.FirstName + " " + principal.LastName + " to let you view and edit their timecards?",
                async () =>
                {
                    // The busy indicator goes to whichever view model is on top when the
                    // confirmation runs, which need not be this one.
                    ViewManager.TopViewModel().RequestBusyIndicator(true, "Sending Request");
                    GenericError error = await _delegationManager.RequestDelegateAccess(principal, Message ?? "");
                    ViewManager.TopViewModel().RequestBusyIndicator(false);
                    if (error.IsError())
                    {
                        await ModalFactory.PopupIfError(error, ViewManager);
                        return;
                    }
                    // On an error the method returns before this, so the view stays open for
                    // another try. On success the view is popped before the callback, so the
                    // callback runs with the previous screen on top.
                    await ViewManager.PopView(this);
                    if (_callWhenRequested != null)
                        await _callWhenRequested(principal);
                }));
        }
    }
}
