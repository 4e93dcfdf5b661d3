/*
 * Shows the user's approved assistants and the delegation requests they have received, and lets
 * the user remove an assistant or approve or deny a request. The constructor fills both lists from
 * whatever the delegation manager already holds. Loading the view, or running RefreshCommand,
 * forces a reload of delegates and pending requests through the load coordinator. It then rebuilds
 * both collections and raises change notifications for the derived flags. Remove, approve and deny
 * each run inside a yes/no modal and finish with the same refresh, so the lists always reflect the
 * server result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    public class MyAssistantsViewModel : ViewModelBase
    {
        /// <summary>
        /// Each service is either injected through the constructor or resolved from Factory when
        /// the argument is null, so tests can pass substitutes.
        /// </summary>
        readonly ILoadCoordinator _loadCoordinator;
        readonly IDelegationManager _delegationManager;
        readonly IRemoteNotifications _remoteNotifications;

        #region Constructors
        public MyAssistantsViewModel(IRemoteNotifications remoteNotifications = null, IDelegationManager delegationManager = null, ILoadCoordinator loadCoordinator = null) : base("MyAssistants")
        {
            _remoteNotifications = remoteNotifications == null ? Factory.Resolve<IRemoteNotifications>() : remoteNotifications;
            _delegationManager = delegationManager == null ? Factory.Resolve<IDelegationManager>() : delegationManager;
            _loadCoordinator = loadCoordinator == null ? Factory.Resolve<ILoadCoordinator>() : loadCoordinator;

            // The string name and this view model are passed to each command; the parameterized
            // commands receive the tapped list item.
            RefreshCommand = new AsyncCommand(RefreshHandler, "RefreshCommand", this);
            SelectAssistantCommand = new AsyncCommand<UserSummary>(SelectAssistantHandler, "SelectAssistantCommand", this);
            ApproveRequestCommand = new AsyncCommand<DelegationRequest>(ApproveRequestHandler, "ApproveRequestCommand", this);

            ActivateNotificationsCommand = new AsyncCommand(ActivateNotificationsHandler, "ActivateNotificationsCommand", this);

            // The commands are registered together, including the inherited BackCommand, through
            // CommandMonitor.Synchronize_Single.
            CommandMonitor.Synchronize_Single(new List<ICommandSync> { RefreshCommand, SelectAssistantCommand, ApproveRequestCommand, BackCommand, ActivateNotificationsCommand });

            // The collection must exist before GetAssistants runs, because that method starts with
            // Clear on it.
            Assistants = new ObservableCollection<UserSummary>();
            // This first fill uses only data already held by the delegation manager; the forced
            // reload happens later in OnViewLoaded.
            GetAssistants();

            PendingRequests = new ObservableCollection<DelegationRequest>();
            GetPendingRequests();
        }
        #endregion

        #region Props and vars
        public AsyncCommand RefreshCommand { get; private set; }
        public AsyncCommand<UserSummary> SelectAssistantCommand { get; private set; }
        public AsyncCommand<DelegationRequest> ApproveRequestCommand { get; private set; }
        public AsyncCommand ActivateNotificationsCommand { get; private set; }

        public ObservableCollection<UserSummary> Assistants { get; private set; }
        public ObservableCollection<DelegationRequest> PendingRequests { get; private set; }

        /// <summary>
        /// The list is rebuilt by clearing and re-adding items rather than swapping the instance,
        /// so bindings to Assistants stay attached.
        /// </summary>
        private void GetAssistants()
        {
            Assistants.Clear();
            // Delegates are sorted by last name, so "Smith" and "Adams" appear as Adams, then
            // Smith.
            foreach (UserSummary d in _delegationManager.AllDelegates.OrderBy(d => d.LastName))
                Assistants.Add(d);
        }

        private void GetPendingRequests()
        {
            PendingRequests.Clear();
            // Requests keep the order the delegation manager returns them in.
            foreach (DelegationRequest dr in _delegationManager.DelegateRequestsReceivedForApproval)
                PendingRequests.Add(dr);
        }

        /// <summary>
        /// These flags are computed from the collection counts and raise no notifications
        /// themselves; NotifySettingsChanged raises them after every reload.
        /// </summary>
        public bool HasNoAssistantsNorPendingRequests { get { return !HasAssistants && !HasPendingRequests; } }
        public bool HasAssistants { get { return Assistants.Count > 0; } }
        public bool HasPendingRequests { get { return PendingRequests.Count > 0; } }

        /// <summary>
        /// The notification widgets are enabled only while remote notifications are not yet
        /// enabled.
        /// </summary>
        public bool EnableNotificationWidgets { get { return !_remoteNotifications.AreNotificationsEnabled(); } }
        #endregion

        #region Content Props
        public string WelcomeMessage { get { return "You don't have any assistants setup yet, but the process is very simple: ask your assistant to submit a request in iTimekeep and then return to this screen to approve it."; } }
        
        public string HeaderMessage { get { return "Your assistants can create new timecards and view or edit existing timecards on your behalf."; } }

        public string ApprovedListTitle { get { return "Assistants"; } }
        public string PendingListTitle { get { return "Pending Approval"; } }
        #endregion

        #region Private methods
        private void NotifySettingsChanged()
        {
            OnPropertyChanged("HasAssistants");
            OnPropertyChanged("HasPendingRequests");
            OnPropertyChanged("HasNoAssistantsNorPendingRequests");
            OnPropertyChanged("EnableNotificationWidgets");
        }
		#endregion

		#region View Lifecycle
		protected override async Task OnViewLoaded()
        {
            await RefreshData(true);
        }
        #endregion

        #region Command handlers
        private async Task RefreshHandler()
        {
            await RefreshData(true);
        }

        private async Task ActivateNotificationsHandler()
        {
            await _remoteNotifications.RequestActivation("Get Notified", "Enable push notifications to get an alert when your approval is required", "Enable", "Not Now");
        }

        /// <summary>
        /// The busy indicator is cleared before the error check, so it is switched off on both
        /// paths. On an error a popup is shown and the collections keep their previous contents,
        /// with no change notifications raised.
        /// </summary>
        private async Task RefreshData(bool forceReload)
        {
            RequestBusyIndicator(true, "Loading");
            // Both load types are requested in one call, so either both lists are refreshed or the
            // error path is taken.
            GenericError error = await _loadCoordinator.EnsureLoad(new List<LoadCoordinator.LoadType>() { LoadCoordinator.LoadType.Delegates, LoadCoordinator.LoadType.PendingDelegateRequests }, forceReload);
            RequestBusyIndicator(false);
            if (error.IsError())
            {
				await ModalFactory.PopupIfError(error, ViewManager);
                return;
            }
            GetAssistants();
            GetPendingRequests();
            NotifySettingsChanged();
        }

        /// <summary>
        /// Null selections are ignored. Only the confirming callback revokes access. The busy
        /// indicator is set on whichever view model is on top when the callback runs, and
        /// RefreshHandler then reloads both lists.
        /// </summary>
        private async Task SelectAssistantHandler(UserSummary theAssistant)
        {
            if (theAssistant == null)
                return;
			await ViewManager.OpenModalView(ModalFactory.YesNo("Remove Assistant?", "By removing " + theAssistant.FirstName + " " + theAssistant.LastName + " from this list your assistant will no longer be able to view and edit your timecards. Would you like to remove " + theAssistant.FirstName + "?",
				async () =>
				{
					ViewManager.TopViewModel().RequestBusyIndicator(true, "Removing Assistant");
					await _delegationManager.RevokeDeletageAccess(theAssistant);
					ViewManager.TopViewModel().RequestBusyIndicator(false);
					await RefreshHandler();
				}));
		}
        /// <summary>
        /// The modal receives two callbacks. The first calls ApproveOrDenyDelegateRequest with true
        /// and the second with false, and both finish by reloading the lists.
        /// </summary>
        private async Task ApproveRequestHandler(DelegationRequest aRequest)
        {
            if (aRequest == null)
                return;
			await ViewManager.OpenModalView(ModalFactory.YesNo("Approve Assistant?", aRequest.User.FirstName + " " + aRequest.User.LastName + " will be able to view and edit your timecards. Would you like to allow this?",         
				async () =>
				{
					ViewManager.TopViewModel().RequestBusyIndicator(true, "Approving Request");
					await _delegationManager.ApproveOrDenyDelegateRequest(aRequest, true);
					ViewManager.TopViewModel().RequestBusyIndicator(false);
					await RefreshHandler();
				}, 
				async () =>
				{
					ViewManager.TopViewModel().RequestBusyIndicator(true, "Denying Request");
					await _delegationManager.ApproveOrDenyDelegateRequest(aRequest, false);
					ViewManager.TopViewModel().RequestBusyIndicator(false);
					await RefreshHandler();
				}));
            
        }
        #endregion
    }
}
