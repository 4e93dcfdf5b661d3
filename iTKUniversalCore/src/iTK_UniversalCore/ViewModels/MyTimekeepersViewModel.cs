/*
 * Lists the timekeepers (principals) the current user can work for, with a text filter, together
 * with the delegation requests the user has sent. Each principal is wrapped in SearcheableUser,
 * which carries a lowercased filter string and a match flag that FilterPrincipals recomputes.
 * Choosing a principal pops this view and hands the user to the constructor's callback. Adding a
 * timekeeper pushes AddTimekeeperViewModel, whose completion triggers a forced reload. When
 * MustChoose is set and a reload switches the manager into working as a delegate, the current
 * principal is passed to the callback automatically.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeepContracts.v3;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.Services;

namespace iTK_UniversalCore.ViewModels
{
    public class MyTimekeepersViewModel : ViewModelBase
    {
        /// <summary>
        /// The callback type receives the chosen principal once a selection is made.
        /// </summary>
        public delegate Task UserSelectedHandler(UserSummary selectedUser);
        private UserSelectedHandler _callWhenUserSelected;
        readonly ILoadCoordinator _loadCoordinator;
        readonly IDelegationManager _delegationManager;
        
        #region Constructors
        /// <summary>
        /// callWhenSelected is invoked without a null check in RefreshData and
        /// SelectPrincipalHandler, so callers must supply it.
        /// </summary>
        public MyTimekeepersViewModel(UserSelectedHandler callWhenSelected, bool mustChoose, IDelegationManager delegationManager = null, ILoadCoordinator loadCoordinator = null) : base("MyTimekeepers")
        {
            _loadCoordinator = loadCoordinator == null ? Factory.Resolve<ILoadCoordinator>() : loadCoordinator;
            _delegationManager = delegationManager == null ? Factory.Resolve<IDelegationManager>() : delegationManager;

            RefreshCommand = new AsyncCommand(RefreshHandler, "RefreshCommand", this);
            SelectPrincipalCommand = new AsyncCommand<SearcheableUser>(SelectPrincipalHandler, "SelectPrincipalCommand", this);
            AddTimekeeperCommand = new AsyncCommand(AddTimekeeperHandler, "AddTimekeeperCommand", this);
           
            CommandMonitor.Synchronize_Single(new List<ICommandSync> { RefreshCommand, SelectPrincipalCommand, AddTimekeeperCommand, BackCommand });

            // Unlike the collections in MyAssistantsViewModel, these stay empty until OnViewLoaded
            // fills them.
            Principals = new ObservableCollection<SearcheableUser>();
            PendingRequests = new ObservableCollection<DelegationRequest>();

            FilterText = "";

            _callWhenUserSelected = callWhenSelected;
            MustChoose = mustChoose;
        }
        #endregion

        #region Props and vars
        public AsyncCommand RefreshCommand { get; private set; }
        public AsyncCommand<SearcheableUser> SelectPrincipalCommand { get; private set; }
        public AsyncCommand AddTimekeeperCommand { get; private set; }

        /// <summary>
        /// This is re-evaluated on each read and depends on the MeetsFilterCriteria flags set by
        /// FilterPrincipals.
        /// </summary>
        public IEnumerable<SearcheableUser> FilteredPrincipals { get { return Principals.Where(m => m.MeetsFilterCriteria); } }
        public ObservableCollection<SearcheableUser> Principals { get; private set; }
        /// <summary>
        /// Rebuilding creates new wrappers whose MeetsFilterCriteria starts as true, so
        /// FilterPrincipals has to run afterwards to reapply the filter, as RefreshData does. A
        /// principal is marked current only while the manager is working as a delegate and the user
        /// ids match.
        /// </summary>
        private void GetPrincipals()
        {
            Principals.Clear();
            foreach (UserSummary p in _delegationManager.AllPrincipals)
            {
                SearcheableUser theUser = new SearcheableUser(p, SearcheableUser.DetermineEffectiveContent_Filter(p), SearcheableUser.DetermineEffectiveContent_Sort(p, ""));
                if(_delegationManager.IsWorkingAsDelegate && p.UserId == _delegationManager.CurrentPrincipal.UserId)
                {
                    theUser.IsCurrent = true;
                }
                Principals.Add(theUser);
            }
        }
        public ObservableCollection<DelegationRequest> PendingRequests { get; private set; }
        public bool MustChoose { get; set; }
        /// <summary>
        /// This gives the same result as HasTimekeepers.
        /// </summary>
        public bool ShowUserSelection { get { return Principals.Count() > 0; } }

        bool _hasNoTimekeepersNorPendingRequests = false;
        /// <summary>
        /// Unlike the other flags, this one is stored and raises its own notification through
        /// SetValue; NotifySettingsChanged recomputes it.
        /// </summary>
        public bool HasNoTimekeepersNorPendingRequests
        {
            get
            {
                return _hasNoTimekeepersNorPendingRequests;
            }
            set
            {
                SetValue(ref _hasNoTimekeepersNorPendingRequests, value);
            }
        }
        public bool HasTimekeepers { get { return Principals.Count() > 0; } }
        public bool HasPendingRequests { get { return PendingRequests.Count > 0; } }

        /// <summary>
        /// These are requests sent by this user, the counterpart of the received requests shown in
        /// MyAssistantsViewModel.
        /// </summary>
        private void GetPendingRequests()
        {
            PendingRequests.Clear();
            foreach (DelegationRequest dr in _delegationManager.DelegateRequestsSentForApproval)
                PendingRequests.Add(dr);
        }
        #endregion

        #region COntent Props
        public string WelcomeMessage { get { return "You don't have any timekeepers setup yet, but the process is very simple: add a timekeeper and wait until they approve your request."; } }
        public string HeaderMessage { get { return "You can create new timecards and view or edit existing timecards on behalf of your timekeepers."; } }

        public string ApprovedListTitle { get { return "Timekeepers"; } }
        public string PendingListTitle { get { return "Pending Approval"; } }
        #endregion

        #region Private Supporters
        private void NotifySettingsChanged()
        {
            OnPropertyChanged("ShowUserSelection");
            OnPropertyChanged("FilteredPrincipals");
            OnPropertyChanged("HasTimekeepers");
            OnPropertyChanged("HasPendingRequests");
            // This is assigned after the counts it depends on have been refreshed.
            HasNoTimekeepersNorPendingRequests = !HasTimekeepers && !HasPendingRequests;
        }
		#endregion

		#region View Lifecycle
		string _filterText = "";
        public string FilterText
        {
            get { return _filterText; }
            // Null becomes empty and the value is stored lowercased to match the lowercased filter
            // strings. Typing "Jo" stores "jo" and re-runs FilterPrincipals before
            // FilteredPrincipals is raised.
            set
            {
                if (value == null) value = "";
                if (_filterText.ToLower() != value)
                {
                    _filterText = value.ToLower();
                    OnPropertyChanged("FilterText");
                    FilterPrincipals();
                    OnPropertyChanged("FilteredPrincipals");
                }
            }
        }
        protected override async Task OnViewLoaded()
        {
            // The lists are shown from data already held before the forced reload in RefreshData
            // replaces them.
            GetPrincipals();
            GetPendingRequests();
            await RefreshData(true);
        }
        #endregion

        #region Command Handlers 
        private async Task RefreshHandler()
        {
            await RefreshData(true);
        }

        private async Task RefreshData(bool forceReload)
        {
            RequestBusyIndicator(true, "Loading");
            // This state is captured before the load so that a switch into delegate mode caused by
            // the load itself can be detected.
            bool wasWorkingAsDelegate = _delegationManager.IsWorkingAsDelegate;
            GenericError error = await _loadCoordinator.EnsureLoad(new List<LoadCoordinator.LoadType>() { LoadCoordinator.LoadType.Principals, LoadCoordinator.LoadType.PendingDelegateRequests }, forceReload);
            RequestBusyIndicator(false);
            // On error the lists keep their previous contents.
            if (error.IsError())
            {
				await ModalFactory.PopupIfError(error, ViewManager);
				return;
			}
            // Example: with MustChoose true, false before the load and true after, the callback
            // receives CurrentPrincipal, the view is popped, and the lists are not rebuilt.
            if(MustChoose && (wasWorkingAsDelegate == false && _delegationManager.IsWorkingAsDelegate == true))
            {
                await _callWhenUserSelected(_delegationManager.CurrentPrincipal);
                await ViewManager.PopView(this);
                return;
            }
            GetPrincipals();
            FilterPrincipals();
            GetPendingRequests();
            NotifySettingsChanged();
        }

        /// <summary>
        /// Null and the principal already in use (matching PrincipalUserId) are ignored. Otherwise
        /// a telemetry event is recorded and this view is popped before the callback runs, which is
        /// the reverse of the automatic path in RefreshData.
        /// </summary>
        private async Task SelectPrincipalHandler(SearcheableUser thePrincipal)
        {
            if (thePrincipal == null) 
                return;

            if(thePrincipal.TheUser.UserId == _delegationManager.PrincipalUserId)
            {
                return;
            }
            ApplicationModel.Model.Telemetry.TrackEvent(TelemetryEventData.Create("SwitchPrincipal", "Event"));
            await ViewManager.PopView(this);
            await _callWhenUserSelected(thePrincipal.TheUser);
        }

        /// <summary>
        /// DelegationRequested is handed to the pushed view model, so a sent request leads to a
        /// forced reload of this list.
        /// </summary>
        async Task AddTimekeeperHandler() { await ViewManager.PushView(new AddTimekeeperViewModel(DelegationRequested)); }
        #endregion
        #region Private Supporters
        /// <summary>
        /// An empty filter matches every principal because Contains("") is true.
        /// </summary>
        private void FilterPrincipals()
        {
            foreach (SearcheableUser dup in Principals)
                dup.MeetsFilterCriteria = dup.EffectiveContent_Filter.Contains(FilterText);
        }
        private async Task DelegationRequested(UserSummary theUser)
        {
            await RefreshData(true);
        }
        #endregion
    }

    /// <summary>
    /// Pairs a UserSummary with precomputed search strings. Only MeetsFilterCriteria raises change
    /// notifications, so IsCurrent has to be set before the wrapper is added to a bound collection.
    /// </summary>
    public class SearcheableUser : ObservableObject
    {
        #region Protpertities 
        public UserSummary TheUser { get; set; }
        public bool IsCurrent { get; set; }
        public string EffectiveContent_Filter { get; set; }
        public string EffectiveContent_Sort { get; set; }
        private bool _meetsFilterCriteria = true;
        public bool MeetsFilterCriteria
        {
            get
            {
                return _meetsFilterCriteria;
            }
            set
            {
                if (_meetsFilterCriteria != value)
                {
                    _meetsFilterCriteria = value;
                    OnPropertyChanged("MeetsFilterCriteria");
                }
            }
        }
        #endregion

        #region Constructors
        public SearcheableUser(UserSummary theUser, string effectiveContent_Filter, string effectiveContent_Sort)
        {
            TheUser = theUser;
            EffectiveContent_Filter = effectiveContent_Filter;
            EffectiveContent_Sort = effectiveContent_Sort;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// sortType does not affect the result: "John", "Smith" gives "johnsmith".
        /// </summary>
        static public string DetermineEffectiveContent_Sort(UserSummary theUser, string sortType)
        {
            return theUser.FirstName.ToLower() + theUser.LastName.ToLower();
        }

        /// <summary>
        /// "John", "Smith", "JSmith" gives "johnAsmithAjsmith". Because the separator is uppercase
        /// and FilterText is always lowercase, a filter cannot match across two name parts.
        /// </summary>
        static public string DetermineEffectiveContent_Filter(UserSummary theUser)
        {
            return theUser.FirstName.ToLower() + "A" + theUser.LastName.ToLower() + "A" + theUser.UserName.ToLower();
        }
        #endregion
    }
}
