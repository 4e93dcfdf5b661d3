using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// The add/edit-a-time-entry screen. With allowsContinuousMode the user may choose "save and
    /// add new", which opens a fresh entry after a save.
    /// </summary>
    public class EditTimeViewModel : EditTimeViewModelBase
    {
        private readonly ISmartTeamService _smartTeamService;
        private readonly ITimerHistoryService _timerHistoryService;

        public EditTimeViewModel(TimeEntryModel theEntry,
            bool allowsContinuousMode = false,
            ILoadCoordinator loadCoordinator = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IPropertyService property = null,
            IAbbreviationsService abbreviationsService = null,
            IMatterService matterService = null,
            ITimeCardManager timeCardManager = null,
            IOCGService ocgService = null,
            ISmartTeamService smartTeamService = null)
            : base("EditTime", theEntry, loadCoordinator, alvatiaWebApiService, property, abbreviationsService, matterService, timeCardManager, ocgService)
        {
            _smartTeamService = smartTeamService ?? Factory.Resolve<ISmartTeamService>();
            AllowsContinuousMode = allowsContinuousMode;
            StartAndEndTime = new StartAndEndTimeViewModel("StartAndEndTime", theEntry);
            DeleteCommand = new AsyncCommand(DeleteHandler, "DeleteCommand", this);
            SelectCategoryCommand = new AsyncCommand(() => ViewManager.PushView(new CategoryColorSelectorViewModel(CurrentTimeEntry)), "SelectCategoryCommand", this);
            TimerHistoryCommand = new AsyncCommand(() => ViewManager.PushView(new TimerHistoryViewModel(new TimeEntryVersion { TimeEntryId = CurrentTimeEntry.TimeEntryId, VersionId = CurrentTimeEntry.VersionId })), "TimerHistoryCommand", this);
            _timerHistoryService = Factory.Resolve<ITimerHistoryService>();
            _timerHistoryService.OnRevertTimerHistory += TimerHistoryReverted;
        }

        public AsyncCommand DeleteCommand { get; }

        /// <summary>
        /// Opens the category (colour) picker of the entry (CategoryColorControl's tap).
        /// </summary>
        public AsyncCommand SelectCategoryCommand { get; }

        /// <summary>
        /// Opens the timer history of the entry (shown for timers only).
        /// </summary>
        public AsyncCommand TimerHistoryCommand { get; }

        /// <summary>
        /// A revert in the timer history puts the entry's timer back, stopped, as the server does.
        /// </summary>
        void TimerHistoryReverted(string timeEntryId, int timeInMiliSeconds)
        {
            if (timeEntryId == CurrentTimeEntry.TimeEntryId)
                CurrentTimeEntry.SetTimer(timeInMiliSeconds);
        }

        /// <summary>
        /// Backs the start/end time control shown instead of the hours picker when the account
        /// records start and end times.
        /// </summary>
        public StartAndEndTimeViewModel StartAndEndTime { get; }

        public bool ShowStartAndEndTime => _property.StartAndEndTime();

        public bool AllowsContinuousMode { get; }

        public bool IsEditable => CurrentTimeEntry.IsEditable;

        public string SaveActionText => CurrentTimeEntry.SaveActionText;

        public bool CanDelete => !CurrentTimeEntry.NotAddedToServerYet && CurrentTimeEntry.CanBeDeleted();

        bool _smartTeamsAvailable;
        public bool SmartTeamsAvailable
        {
            get { return _smartTeamsAvailable; }
            private set { SetValue(ref _smartTeamsAvailable, value); }
        }

        protected override async Task OnViewLoaded()
        {
            await base.OnViewLoaded();
            await RefreshSmartTeamsAvailable();
        }

        protected override async Task MatterSelected(SearcheableMatter selectedMatter, TimeEntryModel originalTimeEntryValues, bool fromSuggestions = false, bool forceConstraintRefresh = false)
        {
            await base.MatterSelected(selectedMatter, originalTimeEntryValues, fromSuggestions, forceConstraintRefresh);
            await RefreshSmartTeamsAvailable();
        }

        async Task RefreshSmartTeamsAvailable()
        {
            if (Offline || string.IsNullOrWhiteSpace(CurrentTimeEntry.MatterId))
                return;

            await ExecuteWithPossibleErrorNoModal(async () =>
                SmartTeamsAvailable = await _smartTeamService.SmartTeamsAvailable(CurrentTimeEntry.TimeEntryId, CurrentTimeEntry.MatterId));
        }

        async Task DeleteHandler()
        {
            if (!CanDelete)
                return;

            await ViewManager.OpenModalView(ModalFactory.YesNo("Confirm", "Are you sure you want to delete the time entry?", ConfirmedDeleteHandler));
        }

        async Task ConfirmedDeleteHandler()
        {
            RequestBusyIndicator(true, "Deleting");
            var result = await _deleteEntryService.Delete(CurrentTimeEntry);
            RequestBusyIndicator(false);

            if (iTimeKeepUtils.IsError(result))
            {
                await ModalFactory.PopupIfError(result, ViewManager);
                return;
            }

            _saved = true;
            NotifyEntryDeleted();
            await ViewManager.PopView(this);
        }

        protected virtual void NotifyEntryDeleted()
        {
            _messengerService.Send("TIMEENTRY_DELETED", "TIMEENTRY_DELETED");
        }

        /// <summary>
        /// In continuous mode with "save and add new" chosen, the screen is replaced by an editor
        /// for a new entry on the same date, offline if this one is (it missed the connection change).
        /// </summary>
        protected override Task AfterSave()
        {
            if (!AllowsContinuousMode || !CurrentTimeEntry.SaveAndAddNew)
                return base.AfterSave();

            var next = _timeEntriesService.CreateTimeEntryModel(CurrentTimeEntry.WorkDateAsDate, CurrentTimeEntry.CreatedFrom);
            next.SaveAndAddNew = true;
            return ViewManager.ReplaceView(new EditTimeViewModel(next, true) { Offline = Offline });
        }

        public override void Dispose()
        {
            StartAndEndTime.Dispose();
            _timerHistoryService.OnRevertTimerHistory -= TimerHistoryReverted;
            base.Dispose();
        }
    }
}
