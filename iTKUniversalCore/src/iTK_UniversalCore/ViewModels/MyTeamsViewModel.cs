/*
 * Holds the commands and a pull-to-refresh flag for a teams screen; its view load, refresh and
 * view-team handlers return already-completed tasks. Collection change callbacks are routed
 * through NotifyTimeEntriesChanged, which raises notifications for three time entry properties
 * only when NotifyTimeEntriesChangedEnabled is true.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    public class MyTeamsViewModel : ViewModelBase
	{
        private bool isPullingToRefresh = false;

		public MyTeamsViewModel() : base("MyTeams")
		{
			RefreshDataCommand = new AsyncCommand(RefreshDataHandler, "RefreshDataCommand", this);
			ViewTeamCommand = new AsyncCommand<ChatRoom>(ViewTeamHandler, "ViewTeamCommand", this);
		}

		/// <summary>
		/// The parameters are ignored; any change to the collection results in the same three
		/// property notifications.
		/// </summary>
		public void CollectionChanged(TimecardCollection theCollection, TimecardCollection.CollectionChangeType changeType, Dictionary<string, object> changeInfo)
		{
			NotifyTimeEntriesChanged();
		}

		/// <summary>
		/// This gate suppresses all three notifications while NotifyTimeEntriesChangedEnabled is
		/// false, its default value.
		/// </summary>
		protected void NotifyTimeEntriesChanged()
		{
			if (NotifyTimeEntriesChangedEnabled)
			{
				OnPropertyChanged("TimeEntries");
				OnPropertyChanged("WorkDateGroups");
				OnPropertyChanged("TimeEntriesAndHeadersFlat");
			}
		}
		bool NotifyTimeEntriesChangedEnabled { get; set; }

		#region View Lifecycle
		protected override Task OnViewLoaded()
		{
			return Task.CompletedTask;
		}
        #endregion

        #region Props & Variables 
        public AsyncCommand PullToRefreshCommand { get; private set; }
        public AsyncCommand RefreshDataCommand { get; private set; }
        public AsyncCommand<ChatRoom> ViewTeamCommand { get; private set; }

        public bool IsPullingToRefresh
        {
            get { return this.isPullingToRefresh; }
            // An unchanged value returns early, so bindings are notified only on a real change.
            set
            {
                if (this.isPullingToRefresh == value)
                    return;

                this.isPullingToRefresh = value;
                OnPropertyChanged("IsPullingToRefresh");
          }
        }

        #endregion

        #region Command Handlers
        public Task RefreshDataHandler()
        {
            return Task.CompletedTask;
        }

        public Task ViewTeamHandler(ChatRoom room)
        {
            return Task.CompletedTask;
        }

        #endregion
    }

}
