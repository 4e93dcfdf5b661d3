/*
 * Tracks the state of a request sent to the server, with a status value and an in-progress flag
 * that both raise change notifications. The timecard subclass snapshots an entry before the
 * request so its local state can be put back if the server rejects the change. The expected order
 * is InitiateTimecardOperation, then the server call, then RestorePreservedEntries if needed, then
 * FinishTimecardOperation. Finish clears the snapshots, so any restore has to happen before it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using iTimeKeepContracts;
using iTimeKeepContracts.v3;
using System.Threading.Tasks;
using System.Net.Http;
using ElvaVik.iTimeKeep.WebServices;
using Client = iTimeKeep.Client;
using ItkCode = iTK_UniversalCore.Code;

namespace iTK_UniversalCore.Controllers
{
    public abstract class PendingServerOperationController : ObservableObject
    {
        private iTimeKeepContracts.v3.GenericError _ServerResponse;
        public iTimeKeepContracts.v3.GenericError ServerResponseStatus {
            get { return _ServerResponse; }
            set {
                // Notification is raised only when the value actually changes, so assigning the
                // same status twice does not notify again.
                if (value != _ServerResponse)
                {
                    _ServerResponse = value;
                    OnPropertyChanged("ServerResponseStatus");
                }
            }
        }
        /// <summary>
        /// A null status means no response has been received yet, and "OK" means success. Any other
        /// code, such as "BAD_LOGIN", counts as a server error.
        /// </summary>
        public bool IsServerError {
            get {
                if (ServerResponseStatus == null)
                    return false;

                if (ServerResponseStatus.ErrorCode == "OK")
                    return false;

                return true;
            }
        }
        /// <summary>
        /// By default an operation cannot be retried and Retry does nothing; subclasses override
        /// both together.
        /// </summary>
        public virtual bool CanRetry()
        {
            return false;
        }
        public virtual Task Retry()
        {
            return Task.CompletedTask;
        }

        public ItkCode.ExternalEventEntry ServiceResponseErrorDebugInfo { get; set; }

        private bool _isOperationInProgress = false;

        public bool IsOperationInProgress
        {
            get { return _isOperationInProgress; }
            set
            {
                if (value != _isOperationInProgress)
                {
                    _isOperationInProgress = value;
                    OnPropertyChanged();
                }
            }
        }
    }

    public abstract class PendingServerTimecardOperationController : PendingServerOperationController
    {
        protected readonly Client.ViewModels.ITimeCardManager TimeCardManager;
        private readonly Client.ViewModels.IRefreshTimeCardManager _refreshTimeCardManager;
        /// <summary>
        /// Snapshots taken by PreserveTimeEntryStatus, keyed by TimeEntryId. Each is a plain
        /// TimeEntry made with ToEntry.
        /// </summary>
        protected readonly CustomConcurrentDictionary<string, TimeEntry> preservedEntries = new CustomConcurrentDictionary<string, TimeEntry>();

        public PendingServerTimecardOperationController(Client.ViewModels.ITimeCardManager timeCardManager = null, Client.ViewModels.IRefreshTimeCardManager refreshTimeCardManager = null)
        {
            TimeCardManager = timeCardManager ?? iTimeKeep.Client.Factory.Resolve<Client.ViewModels.ITimeCardManager>();
            _refreshTimeCardManager = refreshTimeCardManager ?? iTimeKeep.Client.Factory.Resolve<Client.ViewModels.IRefreshTimeCardManager>();

        }

        /// <summary>
        /// Refuses with false when the entry already has an operation pending, so one entry never
        /// runs two operations at once. On success the entry points back to this controller and its
        /// state is snapshotted.
        /// </summary>
        public bool InitiateTimecardOperation(TimeEntryModel theEntry)
        {
            if (theEntry.HasServerOperationPending)
                return false;
            theEntry.PendingOperation = this;
            IsOperationInProgress = true;
            PreserveTimeEntryStatus(theEntry.TimeEntryId);
            return true;
        }

        /// <summary>
        /// Returns the status it was given, so callers can end with return
        /// FinishTimecardOperation(status).
        /// </summary>
        public GenericError FinishTimecardOperation(GenericError operationStatus)
        {
            ServerResponseStatus = operationStatus;
            IsOperationInProgress = false;
            preservedEntries.Clear();
            return operationStatus;
        }

        public void QueueRefreshIfNeeded(TimeEntryModel theEntry)
        {

            // A "Saving" status means the server accepted the change but has not finished it.
            // Refreshes are queued at the listed intervals so the final state is picked up later.
            if (theEntry.Status == "Saving")
            {
                // Responses can return without saving because the activity is being processed asynchronously
                // The notification scheduler can refresh the timecard if needed
                _refreshTimeCardManager.QueueRefreshForTimecard(
                    theEntry.TimeEntryId,
                    new List<int>() { 5, 10, 30 }
                );
            }
        }

        protected void RefreshTimescoreIfNeeded()
        {
            // The daily stats refresh is fire-and-forget, so this method returns before the
            // refresh finishes.
            ApplicationModel.Model.TheTimescoreRefreshHelper.RefreshDailyStats().FireAndForgetWithErrors();
        }

        protected void PreserveTimeEntryStatus(string timeEntryId)
        {
            // An id not found in the time card leaves no snapshot, and a later restore for it does
            // nothing.
            TimeEntryModel theEntry = TimeCardManager.TimeEntries.GetValueOrDefaultEntry(timeEntryId);

            if (theEntry != null)
            {
                preservedEntries.AddOrUpdate(timeEntryId, TimeEntryModel.ToEntry(theEntry));
            }
        }
        protected void RestoreTimeEntryStatus(string timeEntryId)
        {
            var savedEntry = preservedEntries.GetValueOrDefault(timeEntryId, null);
            if (savedEntry == null)
                return;
            TimeEntryModel theEntry = TimeCardManager.TimeEntries.GetValueOrDefaultEntry(timeEntryId);
            // The entry is restored only if it is still in the time card.
            if (theEntry != null)
            {
                theEntry.RefreshEntryWithNewDataAndNotify(savedEntry, false);
            }
        }
        protected void RestorePreservedEntries()
        {
            // Each preserved id is restored in turn; ids with no matching entry are skipped.
            foreach (string key in preservedEntries.AllKeys())
            {
                RestoreTimeEntryStatus(key);
            }
        }
    }
}
