/*
 * Drives a list of timers. It loads the timers of the past seven days into a master list,
 * `_allTimers`, and builds the visible `Timers` collection from it: filter by the search text,
 * order by the chosen sort, then append one `AddEmptyTimer` row. Tapping a row starts or pauses
 * that timer, or, while a bottom-menu mode (manual order, end, duplicate, reset, delete) is on,
 * marks the row for that bulk action. Each bulk action calls a service, removes or updates rows in
 * both lists by time entry id, leaves the mode and rebuilds the view. Messenger subscriptions let
 * other views refresh, remove or reposition single timers, and `Dispose` releases them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using iTimeKeep;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Extensions;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Delete;
using iTK_UniversalCore.Code;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Keeps two timer lists in step: `_allTimers` is the source for every rebuild, and `Timers` is
    /// what the list control binds to. Most edits touch both lists, matched by time entry id.
    /// </summary>
    public class TimersViewModel : ViewModelBase
    {
        private readonly ISubscriptionService _subscriptionService;
        private readonly IDeviceService _deviceService;
        private readonly IBulkResetTimersService _bulkResetTimersService;
        private readonly ITimerService _timerService;
        private readonly IViewManager _viewManager;
        private readonly ITimeEntriesService _timeEntriesService;
        private readonly ITimerController _timerController;
        private readonly ISyncManager _syncManager;
        private readonly IMessengerService _messengerService;
        private readonly ICrossDialog _crossDialog;
        private readonly IPropertyService _property;
        private readonly ITimeCardManager _timeCardManager;
        private readonly IOCGService _ocgService;
        private readonly IEndTimerService _endTimerService;
        private readonly IDuplicateEntryService _duplicateEntryService;
        private readonly ISubmitDraftService _submitDraftService;
        private readonly IBulkDeleteService _bulkDeleteEntryService;
        /// <summary>
        /// Time entry last pushed to the editor. `SelectTimerAndRun` skips the next selection of
        /// that same entry once and then clears this field, so that selection neither starts nor
        /// pauses the timer.
        /// </summary>
        private TimeEntryModel _timerEditing;

        /// <summary>
        /// Master list of every loaded timer, in loaded or manual order. Searching never removes
        /// from it, and each sort reads from it to rebuild `Timers`.
        /// </summary>
        private List<Timer> _allTimers = new List<Timer>();
        private List<Timer> _collectionTimers = new List<Timer>();
        private Timer _timerSelected;
        /// <summary>
        /// Moves recorded during manual ordering, as (timer, target index in `Timers`). They are
        /// applied in recorded order on accept and discarded on dismiss.
        /// </summary>
        private List<Tuple<Timer, int>> _reorderTimers = new List<Tuple<Timer, int>>();
        /// <summary>
        /// Bound list: the filtered, sorted rows, plus one trailing `AddEmptyTimer` row outside the
        /// action modes. Sorting replaces the whole collection rather than moving items, which is
        /// why this property raises a change.
        /// </summary>
        private ObservableCollection<Timer> _timers = new ObservableCollection<Timer>();
        /// <summary>
        /// Counts the master list, so timers hidden by the search or by a mode are included.
        /// </summary>
        public int TotalTimers => _allTimers.Count;

        public ObservableCollection<Timer> Timers
        {
            get => _timers;
            set => SetValue(ref _timers, value);
        }

        /// <summary>
        /// The quick timer is allowed only while no bottom-menu mode is on.
        /// </summary>
        public bool AllowQuickTimerToUse => !EnabledBottomMenu;

        public Timer TimerSelected
        {
            get => _timerSelected;
            set => SetValue(ref _timerSelected, value);
        }

        private int _timerIndex;
        /// <summary>
        /// This setter raises a change on every assignment, even when the value is unchanged,
        /// unlike the `SetValue`-backed properties.
        /// </summary>
        public int TimerIndex
        {
            get => _timerIndex;
            set
            {
                _timerIndex = value;
                this.OnPropertyChanged(nameof(TimerIndex));
            }
        }

        private bool _editWorkDescriptionEnabled;
        public bool EditWorkDescriptionEnabled
        {
            get => _editWorkDescriptionEnabled;
            set => SetValue(ref _editWorkDescriptionEnabled, value);
        }

        /// <summary>
        /// Edit buffer for the selected timer's work description. It is written into the entry only
        /// when editing is switched off with a different text.
        /// </summary>
        private string _workDescriptionChanged;
        public string WorkDescriptionChanged
        {
            get => _workDescriptionChanged;
            set => SetValue(ref _workDescriptionChanged, value);
        }

        private bool _searchBoxVisibility;
        public bool SearchBoxVisibility
        {
            get => _searchBoxVisibility;
            set => SetValue(ref _searchBoxVisibility, value);
        }

        private string _searchBoxText = string.Empty;
        public string SearchBoxText
        {
            get => _searchBoxText;
            // Each change re-runs `ExecuteSort`, so the visible list is re-filtered as the text
            // changes.
            set => SetValue(ref _searchBoxText, value, ExecuteSort);
        }

        private bool _menuOpened;
        public bool MenuOpened
        {
            get => _menuOpened;
            set => SetValue(ref _menuOpened, value);
        }

        private bool _dragAndDropState = false;
        public bool DragAndDropState
        {
            get => _dragAndDropState;
            // Each mode setter refreshes `EnabledBottomMenu` and `AllowQuickTimerToUse`, which are
            // computed from the mode flags on read.
            set => SetValue(ref _dragAndDropState, value, RaisePropertiesBottomMenu);
        }

        private bool _endTimersState;
        public bool EndTimersState
        {
            get => _endTimersState;
            set => SetValue(ref _endTimersState, value, RaisePropertiesBottomMenu);
        }

        private bool _duplicateState;
        public bool DuplicateState
        {
            get => _duplicateState;
            set => SetValue(ref _duplicateState, value, RaisePropertiesBottomMenu);
        }

        private bool _deleteState;
        public bool DeleteState
        {
            get => _deleteState;
            set => SetValue(ref _deleteState, value, RaisePropertiesBottomMenu);
        }

        private bool _firstLoadCompleted;
        public bool FirstLoadCompleted
        {
            get => _firstLoadCompleted;
            set => SetValue(ref _firstLoadCompleted, value);
        }

        private bool _timeScoreEnabled;
        public bool TimeScoreEnabled
        {
            get => _timeScoreEnabled;
            set => SetValue(ref _timeScoreEnabled, value);
        }

        private bool _draftValidation;

        public bool DraftValidation
        {
            get => _draftValidation;
            set => SetValue(ref _draftValidation, value);
        }

        /// <summary>
        /// Computed over `Timers` on each read, so rows hidden by a mode or by the search are never
        /// counted.
        /// </summary>
        public int TimersCountSelected => Timers.Count(t => t.SelectTimer);
        public bool AllTimersSelected => Timers.All(t => t.SelectTimer);
        /// <summary>
        /// True when every resetable visible row is selected. With no resetable rows, `All` over
        /// the empty set returns true.
        /// </summary>
        public bool AllResetTimersSelected => Timers.Where(t => t.TimeEntry.IsResetable).All(t => t.SelectTimer);
        /// <summary>
        /// True while any of the five action modes is on. `TimerSelectedHandler` uses it to choose
        /// between running a timer and marking it for the action.
        /// </summary>
        public bool EnabledBottomMenu => DragAndDropState || EndTimersState || DuplicateState || ResetTimersState || DeleteState;

        /// <summary>
        /// The mode setters pass this as their change callback, because the two raised properties
        /// derive from the mode flags and have no setters of their own.
        /// </summary>
        private void RaisePropertiesBottomMenu()
        {
            this.OnPropertyChanged(nameof(EnabledBottomMenu));
            this.OnPropertyChanged(nameof(AllowQuickTimerToUse));
        }

        private ApplicationNotification _currentNotification;

        public ApplicationNotification CurrentNotification
        {
            get
            {
                // A stored notification is kept unless it is null or an
                // `EmptyNotificationTemplate`. In those cases a default confirmation bound to
                // `ShowMonthlyBreakdownCommand` is built and stored, so later reads return that
                // same object until a new notification arrives.
                if (_currentNotification != null && _currentNotification.GetType() != typeof(EmptyNotificationTemplate)) return _currentNotification;

                _currentNotification = new ApplicationNotification("MTD", ApplicationNotification.ApplicationNotificationLevel.Confirmation);
                _currentNotification.Label = "";
                _currentNotification.IsRaised = true;
                _currentNotification.ActionCommand = ShowMonthlyBreakdownCommand;
                _currentNotification.CommandLabel = "Calendar";
                return _currentNotification;
            }
        }

        public AsyncCommand ShowMonthlyBreakdownCommand { get; private set; }
        public IAsyncCommand<Timer> TimerSelectedCommand { get; private set; }
        public IAsyncCommand<TimeEntryModel> EditTimerCommand { get; private set; }
        public IAsyncCommand StartTimerCommand { get; private set; }
        public IAsyncCommand PauseTimerCommand { get; private set; }
        public IAsyncCommand StopTimerCommand { get; private set; }
        public IAsyncCommand RemoveSearchCommand { get; private set; }
        public IAsyncCommand QuickTimerCommand { get; private set; }
        public IAsyncCommand EnableDisableEditWorkDescriptionCommand { get; private set; }
        public IAsyncCommand CancelChangeEditWorkCommand { get; private set; }
        public IAsyncCommand ElipsisCommand { get; private set; }
        public IAsyncCommand CloseMenuCommand { get; private set; }
        public IAsyncCommand OpenSortByCommand { get; private set; }
        public IAsyncCommand OpenManualSortCommand { get; private set; }
        public IAsyncCommand OpenEndTimersCommand { get; private set; }
        public IAsyncCommand OpenDuplicateCommand { get; private set; }
        public IAsyncCommand DismissDragAndDropCommand { get; private set; }
        public IAsyncCommand AcceptDragAndDropCommand { get; private set; }
        public IAsyncCommand SelectAllTimersSelectedCommand { get; private set; }
        public IAsyncCommand SelectAllResetTimersSelectedCommand { get; private set; }
        public IAsyncCommand ClearAllTimersSelectedCommand { get; private set; }
        public IAsyncCommand ClearAllTimersResetSelectedCommand { get; private set; }
        public IAsyncCommand DismissEndTimersCommand { get; private set; }
        public IAsyncCommand<bool> EndTimersCommand { get; private set; }
        public IAsyncCommand AcceptDuplicateCommand { get; private set; }
        public IAsyncCommand DismissDuplicateCommand { get; private set; }
        public IAsyncCommand OpenDeleteCommand { get; private set; }
        public IAsyncCommand AcceptDeleteCommand { get; private set; }
        public IAsyncCommand DismissDeleteCommand { get; private set; }
        public IAsyncCommand<object> ReorderTimerCommand { get; private set; }
        public IAsyncCommand<string> SelectSortCommand { get; private set; }

        private const string ClientCodeAscending = "Client code (ascending)";
        private const string ClientCodeDescending = "Client code (descending)";
        private const string ClientNameAscending = "Client name (ascending)";
        private const string ClientNameDescending = "Client name (descending)";
        private const string MatterCodeAscending = "Matter code (ascending)";
        private const string MatterCodeDescending = "Matter code (descending)";
        private const string MatterNameAscending = "Matter name (ascending)";
        private const string MatterNameDescending = "Matter name (descending)";
        private const string RecentlyCreated = "Recently created";

        /// <summary>
        /// Labels shown in the sort sheet. They also serve as the keys for the switch statements
        /// below, so a changed label must be changed in every case that compares it.
        /// </summary>
        private List<string> _sortByOptions = new List<string>
            { ClientCodeAscending, ClientCodeDescending, ClientNameAscending, ClientNameDescending, MatterCodeAscending, MatterCodeDescending, MatterNameAscending, MatterNameDescending, RecentlyCreated };

        private CancellationTokenSource _searchCancellationTokenSource = new CancellationTokenSource();
        private Task _sortTask;
        private CancellationToken _searchCancellationToken;

        /// <summary>
        /// Every dependency is optional, and a null argument falls back to `Factory.Resolve`.
        /// `navigationService`, `telemetry`, `viewManager` and `messengerService` are also handed
        /// to the base exactly as passed, which may be null.
        /// </summary>
        public TimersViewModel(INavigationService navigationService = null,
            ITelemetry telemetry = null,
            IViewManager viewManager = null,
            IMessengerService messengerService = null,
            ITimerService timerService = null,
            ITimeEntriesService timeEntriesService = null,
            ITimerController timerController = null,
            ISyncManager syncManager = null,
            ICrossDialog crossDialog = null, 
            IPropertyService property = null,
            ITimeCardManager timeCardManager = null,
            IEndTimerService endTimerService = null, 
            IDuplicateEntryService duplicateEntryService = null,
            ISubmitDraftService submitDraftService = null,
            IBulkResetTimersService bulkResetTimersService = null,
            IBulkDeleteService bulkDeleteService = null,
            IDeviceService deviceService = null,
            IOCGService ocgService = null,
            ISubscriptionService subscriptionService = null) : base("Timers", navigationService, telemetry, viewManager, messengerService)
        {
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _timerService = timerService ?? Factory.Resolve<ITimerService>();
            _viewManager = viewManager ?? Factory.Resolve<IViewManager>();
            _timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            _timerController = timerController ?? Factory.Resolve<ITimerController>();
            _syncManager = syncManager ?? Factory.Resolve<ISyncManager>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _crossDialog = crossDialog ?? Factory.Resolve<ICrossDialog>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
            _endTimerService = endTimerService ?? Factory.Resolve<IEndTimerService>();
            _duplicateEntryService = duplicateEntryService ?? Factory.Resolve<IDuplicateEntryService>();
            _submitDraftService = submitDraftService ?? Factory.Resolve<ISubmitDraftService>();
            _bulkResetTimersService = bulkResetTimersService ?? Factory.Resolve<IBulkResetTimersService>();
            _bulkDeleteEntryService = bulkDeleteService ?? Factory.Resolve<IBulkDeleteService>();
            _deviceService = deviceService ?? Factory.Resolve<IDeviceService>();
            // Read once here, so `StopTimer` and `EndTimersHandler` use the value from
            // construction time.
            DraftValidation = _property.ForceDraftValidation();
            TimerSelectedCommand = new AsyncCommand<Timer>(TimerSelectedHandler, "TimerSelectedCommand", this, true);
            EditTimerCommand = new AsyncCommand<TimeEntryModel>(EditTimerHandler, "EditTimerCommand", this);
            StartTimerCommand = new AsyncCommand(StartTimerHandler, "StartTimerCommand", this, true);
            PauseTimerCommand = new AsyncCommand(PauseTimerHandler, "PauseTimerCommand", this, true);
            StopTimerCommand = new AsyncCommand(StopTimerHandler, "StopTimerCommand", this);
            RemoveSearchCommand = new AsyncCommand(RemoveSearchHandler, "RemoveSearchCommand", this);
            QuickTimerCommand = new AsyncCommand(QuickTimerHandler, "QuickTimerCommand", this);
            EnableDisableEditWorkDescriptionCommand = new AsyncCommand(EditWorkDescriptionHandler, "EnableDisableEditWorkDescriptionCommand", this);
            CancelChangeEditWorkCommand = new AsyncCommand(CancelChangeEditWorkHandler, "CancelChangeEditWorkCommand", this);
            ElipsisCommand = new AsyncCommand(ElipsisHandler, "ElipsisCommand", this);
            CloseMenuCommand = new AsyncCommand(CloseMenuHandler, "CloseMenuCommand", this);
            OpenSortByCommand = new AsyncCommand(OpenSortByHandler, "OpenSortByCommand", this);
            OpenManualSortCommand = new AsyncCommand(OpenManualSortHandler, "OpenManualSortCommand", this);
            OpenEndTimersCommand = new AsyncCommand(OpenEndTimersHandler, "OpenEndTimersCommand", this);
            OpenDuplicateCommand = new AsyncCommand(OpenDuplicateHandler, "OpenDuplicateCommand", this);
            OpenResetTimersCommand = new AsyncCommand(OpenResetTimersHandler, "OpenResetTimersCommand", this);
            OpenDeleteCommand = new AsyncCommand(OpenDeleteHandler, "OpenDeleteCommand", this);
            DismissResetTimersCommand = new AsyncCommand(DismissResetTimersHandler, "DismissResetTimersCommand", this);
            ResetTimersCommand = new AsyncCommand(ResetTimersHandler, "ResetTimersCommand", this);
            AcceptDragAndDropCommand = new AsyncCommand(AcceptDragAndDropHandler, "AcceptDragAndDropCommand", this);
            DismissDragAndDropCommand = new AsyncCommand(DismissDragAndDropHandler, "DismissDragAndDropCommand", this);
            SelectAllTimersSelectedCommand = new AsyncCommand(SelectAllTimersSelectedHandler, "SelectAllTimersSelectedCommand", this);
            SelectAllResetTimersSelectedCommand = new AsyncCommand(SelectAllResetTimersSelectHandler, "SelectAllResetTimersSelectedCommand", this);
            ClearAllTimersSelectedCommand = new AsyncCommand(ClearAllTimersSelectHandler, "ClearAllTimersSelectedCommand", this);
            ClearAllTimersResetSelectedCommand = new AsyncCommand(ClearAllTimersResetSelectedHandler, "ClearAllTimersResetSelectedCommand", this);
            DismissEndTimersCommand = new AsyncCommand(DismissEndTimersHandler, "DismissEndTimersCommand", this);
            EndTimersCommand = new AsyncCommand<bool>(EndTimersHandler, "EndTimersCommand", this);
            AcceptDuplicateCommand = new AsyncCommand(AcceptDuplicateHandler, "AcceptDuplicateCommand", this);
            DismissDuplicateCommand = new AsyncCommand(DismissDuplicateHandler, "DismissDuplicateCommand", this);
            AcceptDeleteCommand = new AsyncCommand(AcceptDeleteHandler, "AcceptDeleteCommand", this);
            DismissDeleteCommand = new AsyncCommand(DismissDeleteHandler, "DismissDeleteCommand", this);
            ReorderTimerCommand = new AsyncCommand<object>(ReorderTimerHandler, "ReorderTimerCommand", this);
            SelectSortCommand = new AsyncCommand<string>(SelectSortHandler, "SelectSortCommand", this);
            // Messenger hooks: `RefreshTimer` replaces one timer in place, `RemoveTimer` drops a
            // row from the visible list, `RefreshAllTimers` reloads without the busy indicator,
            // `UnSelectTimer` clears the selection, and `UpdateSortFilter` moves an edited entry
            // to its sorted position.
            _messengerService.Subscribe<TimeEntryModel>(this, "RefreshTimer", UpdateTimer);
            _messengerService.Subscribe<TimeEntryModel>(this, "RemoveTimer", RemoveTimer);
            _messengerService.Subscribe<string>(this, "RefreshAllTimers", _ => LoadTimers(false));
            _messengerService.Subscribe<string>(this, "UnSelectTimer", _ => UnselectTimer());
            _messengerService.Subscribe<TimeEntryModel>(this, "UpdateSortFilter", ReorderTimeEntryBeforeEdited);
            // `CurrentNotification` binds this command into its default notification, so this
            // command must exist before that getter builds the default.
            ShowMonthlyBreakdownCommand = new AsyncCommand(ShowMonthlyBreakdownHandler, "ShowMonthlyBreakdownCommand", this);
        }

        protected override async Task OnViewLoaded()
        {
            // Loading first means `Timers` is built before the running timer is looked up further
            // down.
            await LoadTimers();
            // Each raised notification replaces the stored one and refreshes the binding. Raising
            // an `EmptyNotificationTemplate` makes the getter fall back to the default calendar
            // notification.
            _messengerService.Subscribe<ApplicationNotification>(this, "NotificationRaised", notification =>
            {
                _currentNotification = notification;
                NotifyCurrentNotificationChanged();
            });
            TimeScoreEnabled = _property.AllowTimeScoreInformation();

            // Daily stats are refreshed only when online, without waiting for the result; errors
            // are routed through `FireAndForgetWithErrors`.
            if (!Offline)
            {
                ApplicationModel.Model.TheTimescoreRefreshHelper.RefreshDailyStats().FireAndForgetWithErrors();
            }

            // Marks the running timer as the selected row without running the start command,
            // unlike `CheckTimerRunningSelected`.
            SelectRunningTimer();
            base.OnViewLoaded();
        }

        protected override Task OnSleep()
        {
            // Closes the ellipsis menu whenever the view goes to sleep.
            MenuOpened = false;
            return base.OnSleep();
        }

        /// <summary>
        /// Fetches timers from seven days ago until now, wraps each entry in a `Timer`, updates the
        /// OCG status of their entries and rebuilds `Timers` through `ExecuteSort`. The
        /// `RefreshAllTimers` message calls this with `showNotification` false, so no busy
        /// indicator is shown then.
        /// </summary>
        private async Task LoadTimers(bool showNotification = true)
        {
            if (showNotification)
            {
                RequestBusyIndicator(true, "Loading timers", -1);
            }

            // The sort label must be set before `ExecuteSort`, because `GetOrderCriteria` and
            // `OrderCriteriaAscending` read it.
            CheckSortProperty();


            var allTimers = await _timerService.GetTimers(DateTime.Now.AddDays(-7), DateTime.Now);
            _allTimers = allTimers.Select(t => new Timer(t)).ToList();
            _ocgService.UpdateOcgStatusTimeEntries(_allTimers.Select(t => t.TimeEntry).ToList());
            ExecuteSort();
            if (showNotification)
            {
                RequestBusyIndicator(false);
            }

            // Set after the first load completes, even when the service returned no timers.
            FirstLoadCompleted = true;
        }

        private void CheckSortProperty()
        {
            // Only an empty label is filled from the stored property, so a label chosen in this
            // session survives reloads. If the stored value maps to no label, for example
            // "DragDrop", the label stays empty and the next load reads the property again.
            if (string.IsNullOrWhiteSpace(_sortBySelected))
            {
                SortBySelected = TimerTemplatePropertyToSortValue();
            }
        }

        /// <summary>
        /// Handles a row tap. The `AddEmptyTimer` row creates a quick timer. Any other row is
        /// started or paused outside the action modes, and inside a mode it is marked for that
        /// action. A null argument does nothing.
        /// </summary>
        private Task TimerSelectedHandler(Timer arg)
        {
            if (arg is AddEmptyTimer)
            {
                return QuickTimerCommand.ExecuteAsync();
            }

            if (arg != null)
            {
                if (!EnabledBottomMenu)
                {
                    return RunTimer(arg);
                }

                return SelectTimerForAction(arg);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// A past timer that is not running ignores taps. On the selected row a tap toggles: a
        /// stopped timer is started again and a running one is paused. Any other row becomes the
        /// selected, running timer.
        /// </summary>
        private Task RunTimer(Timer timer)
        {
            if (timer.TimeEntry.IsPastTimer && !timer.TimeEntry.IsTimerRunning)
            {
                return Task.CompletedTask;
            }

            if (timer.ElementSelected)
            {
                return !timer.TimeEntry.IsTimerRunning ? SelectTimerAndRun(timer) : PauseTimer(timer.TimeEntry);
            }
            
            return SelectTimerAndRun(timer, true);
        }

        /// <summary>
        /// Makes `arg` the selected timer and starts it. Order matters: the previous selection's
        /// entry is stopped locally first, then the selection moves, and only then does
        /// `StartTimerCommand` run, because `StartTimerHandler` reads `TimerSelected`.
        /// </summary>
        private async Task SelectTimerAndRun(Timer arg, bool andRun = true)
        {
            // The entry just opened for editing is skipped once, and the mark is cleared so the
            // following tap works normally.
            if (_timerEditing == arg.TimeEntry)
            {
                _timerEditing = null;
                return;
            }

            EditWorkDescriptionEnabled = false;
            WorkDescriptionChanged = string.Empty;
            // Stops the clock of the previously selected entry, if any, so the old selection does
            // not keep running locally.
            TimerSelected?.TimeEntry.StopTimer(DateTime.Now);
            SetTimerSelected(arg);
            TimerSelected.TimeEntry.RunTimer();
            // With `andRun` false only the local state changes, and nothing goes to the sync
            // manager or the service.
            if(andRun) await StartTimerCommand.ExecuteAsync();
        }

        /// <summary>
        /// Finds the first running timer in the rebuilt list and selects it again. `runTimer`
        /// defaults to true, so after every sort the start command runs once more for that timer.
        /// </summary>
        private void CheckTimerRunningSelected(bool runTimer = true)
        {
            var timer = Timers.FirstOrDefault(t => t.TimeEntry.IsTimerRunning);

            if (timer == null)
            {
                return;
            }

            SelectTimerAndRun(timer, runTimer);
        }

        /// <summary>
        /// Like `CheckTimerRunningSelected`, but it only restores the highlight and the local
        /// running state; there is no start command and no service call.
        /// </summary>
        private void SelectRunningTimer()
        {
            var timer = Timers.FirstOrDefault(t => t.TimeEntry.IsTimerRunning);
            if (timer == null)
            {
                return;
            }

            timer.TimeEntry.RunTimer();
            SetTimerSelected(timer);
        }

        /// <summary>
        /// Clears the highlight on every visible row, then sets it on the given timer, or on none
        /// for null. `TimerSelected` always ends up pointing at that timer.
        /// </summary>
        private void SetTimerSelected(Timer timer)
        {
            Timers.Foreach(t => t.ElementSelected = false);

            if (timer != null)
            {
                timer.ElementSelected = true;
            }

            TimerSelected = timer;
        }

        /// <summary>
        /// In drag mode taps do nothing. Duplicate mode keeps a single marked row, reset mode
        /// toggles only resetable rows, and end or delete mode toggles any row.
        /// </summary>
        private Task SelectTimerForAction(Timer arg)
        {
            if (DragAndDropState)
            {
                return Task.CompletedTask;
            }

            if (DuplicateState)
            {
                SelectTimerForDuplicate(arg);
                return Task.CompletedTask;
            }

            if (ResetTimersState)
            {
                SelectTimerForReset(arg);
                return Task.CompletedTask;
            }

            SelectTimer(arg);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Toggles the flag and raises every count and all-selected property, since each of them is
        /// computed from `Timers` on read.
        /// </summary>
        private void SelectTimer(Timer timer)
        {
            timer.SelectTimer = !timer.SelectTimer;
            OnPropertyChanged(nameof(TimersCountSelected));
            OnPropertyChanged(nameof(AllTimersSelected));
            OnPropertyChanged(nameof(AllResetTimersSelected));
            OnPropertyChanged(nameof(ResetTimersCountSelected));
        }

        /// <summary>
        /// Unmarks every other row first, so at most one timer is picked for duplication. Tapping
        /// the picked row again leaves it marked.
        /// </summary>
        private void SelectTimerForDuplicate(Timer timer)
        {
            RestoreToSelectTimerToFalse(timer);
            timer.SelectTimer = true;
        }

        /// <summary>
        /// Rows that cannot be reset ignore taps in reset mode.
        /// </summary>
        private void SelectTimerForReset(Timer timer)
        {
            if (!timer.TimeEntry.IsResetable)
            {
                return;
            }

            timer.SelectTimer = !timer.SelectTimer;
            OnPropertyChanged(nameof(ResetTimersCountSelected));
            OnPropertyChanged(nameof(AllResetTimersSelected));
        }

        private void RestoreToSelectTimerToFalse(Timer timer = null)
        {
            GetTimersToRestore(timer).Foreach(t => { t.SelectTimer = false; });
        }

        /// <summary>
        /// With no timer, returns every marked row. With a timer, returns every marked row except
        /// the one sharing its time entry id.
        /// </summary>
        private IEnumerable<Timer> GetTimersToRestore(Timer timer = null)
        {
            if (timer == null)
            {
                return Timers.Where(t => t.SelectTimer).Where(t => t != null);
            }

            return Timers.Where(t => t.SelectTimer && t.TimeEntry.TimeEntryId != timer.TimeEntry.TimeEntryId )
                .Where(t => t != null);
        }

        /// <summary>
        /// Editing is blocked in drag mode. Otherwise `_timerEditing` is recorded before the push,
        /// so `SelectTimerAndRun` can skip the matching selection, and the entry is flagged
        /// `ToBeSavedAsDraft` before opening `EditTimerViewModel`.
        /// </summary>
        private async Task EditTimerHandler(TimeEntryModel timer)
        {
            if (DragAndDropState)
            {
                return;
            }

            _timerEditing = timer;
            if (timer != null)
            {
                timer.ToBeSavedAsDraft = true;
                await _viewManager.PushView(new EditTimerViewModel(timer));
            }
        }

        /// <summary>
        /// Does nothing when nothing is selected. Otherwise it clears the highlight on the first
        /// highlighted timer in `_allTimers` and on `TimerSelected`, then drops the selection.
        /// </summary>
        private void UnselectTimer()
        {
            if (TimerSelected == null)
            {
                return;
            }

            var timerOnList = _allTimers.FirstOrDefault(x => x.ElementSelected);
            if (timerOnList != null)
            {
                timerOnList.ElementSelected = false;
            }

            TimerSelected.ElementSelected = false;
            TimerSelected = null;
        }

        /// <summary>
        /// `ExecuteOffline` receives two paths. The first starts the entry in the local controller
        /// and queues it in the sync manager under its id; the second starts it through the
        /// time-entries service. Afterwards `REFRESH_ENTRIES` is sent with the entry.
        /// `TimerSelected` must be set when this runs.
        /// </summary>
        private async Task StartTimerHandler()
        {
            await ExecuteOffline(async () =>
                {
                    _timerController.StartTimerInLocal(TimerSelected.TimeEntry);
                    await _syncManager.Insert(TimerSelected.TimeEntry.TimeEntryId, TimerSelected.TimeEntry);
                }, 
                () => _timeEntriesService.StartTimer(TimerSelected.TimeEntry));

            _messengerService.Send(TimerSelected.TimeEntry, "REFRESH_ENTRIES");
        }

        /// <summary>
        /// With no selection the command does nothing.
        /// </summary>
        private Task PauseTimerHandler()
        {
            if (_timerSelected == null)
            {
                return Task.CompletedTask;
            }

            return PauseTimer(_timerSelected.TimeEntry);
        }

        /// <summary>
        /// Unselects first, so no row stays highlighted after a pause. From then on `TimerSelected`
        /// is null, which is why the passed entry is used throughout.
        /// </summary>
        private async Task PauseTimer(TimeEntryModel t)
        {
            UnselectTimer();
            await ExecuteOffline(async () =>
                {
                    _timerController.StopTimerLocally(t);
                    await _syncManager.Insert(t.TimeEntryId, t);
                }, 
                async () => { await _timeEntriesService.StopTimer(t); });
            _messengerService.Send(t, "REFRESH_ENTRIES");
        }

        private Task StopTimerHandler()
        {
            if (_timerSelected == null)
            {
                return Task.CompletedTask;
            }

            return StopTimer(_timerSelected.TimeEntry);
        }

        /// <summary>
        /// Shows the busy indicator, then takes one of two branches. When
        /// `HasMandatoryFieldNotCompletedWOWorkHours` is true and `DraftValidation` is on, the
        /// timer is only paused and a dialog asks for the mandatory fields. Otherwise it is ended
        /// through `_endTimerService` and removed from the lists.
        /// </summary>
        private async Task StopTimer(TimeEntryModel timerSelected, bool refreshTimers = true)
        {
            RequestBusyIndicator(true, "Ending timer");
            if (timerSelected.HasMandatoryFieldNotCompletedWOWorkHours && DraftValidation)
            {
                await PauseTimer(timerSelected);
                await _crossDialog.ShowDialog(ModalFactory.Ok("Complete mandatory fields", "You must complete all mandatory fields to end timer", null,
                    MessageType.Message));
            }
            else
            {
                var timerEnded = await _endTimerService.EndTimer(timerSelected);
                // The ended entry's id finds the row, which is then removed from both lists,
                // template or not.
                var timerRemoved = _allTimers.FirstOrDefault(t => t.TimeEntry.TimeEntryId == timerEnded.TimeEntryId);
                if (timerRemoved != null)
                {
                    _allTimers.Remove(timerRemoved);
                    Timers.Remove(timerRemoved);
                }

               
                _messengerService.Send(timerEnded, "REFRESH_ENTRIES");
                // `NotifySubmitChanges` also updates the time card and clears the selection, and
                // sends a second `REFRESH_ENTRIES`, this one carrying the original entry.
                NotifySubmitChanges(timerSelected);
            }

            // Closes the indicator opened at the start on both branches.
            RequestBusyIndicator(false, string.Empty);
        }

        /// <summary>
        /// For non-template entries the row leaves `Timers`; after `StopTimer` it is usually gone
        /// already, and the removal finds nothing. The time card's entry under that id is then
        /// replaced by removing and re-adding it. The selection is cleared in every case.
        /// </summary>
        private void NotifySubmitChanges(TimeEntryModel timerSelected)
        {
            if (!timerSelected.IsTemplate)
            {
                RemoveTimer(timerSelected);
                _timeCardManager.TimeEntries.Remove(timerSelected.TimeEntryId);
                _timeCardManager.TimeEntries.Add(timerSelected);
            }

            SetTimerSelected(null);

            _messengerService.Send(timerSelected, "REFRESH_ENTRIES");
        }

        private Task RemoveSearchHandler()
        {
            SearchBoxText = string.Empty;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Creates a quick timer through the service, adds it to `_allTimers`, inserts it into
        /// `Timers`, then selects and starts it through `TimerSelectedCommand`.
        /// </summary>
        private async Task QuickTimerHandler()
        {
            var newTimer = new Timer(await _timeEntriesService.CreateQuickTimer());
            _allTimers.Add(newTimer);
            // Count minus one puts the new row just before the trailing `AddEmptyTimer` row: with
            // three timers plus that row, `Count` is 4 and the timer lands at index 3. Under
            // "Recently created" it goes to the top instead. An empty `Timers` would give -1, so
            // the add row must be present.
            var index = Timers.Count - 1;
            if (SortBySelected == RecentlyCreated)
            {
                index = 0;
            }

            Timers.Insert(index, newTimer);
            EditWorkDescriptionEnabled = false;
            await TimerSelectedCommand.ExecuteAsync(newTimer);
        }

        /// <summary>
        /// Toggles edit mode for the selected timer's work description. Switching on copies the
        /// current text into `WorkDescriptionChanged`. Switching off saves only when the text
        /// differs: template entries through `UpdateTemplate`, others through
        /// `AddTimeEntryOrSubmit`. `TimerSelected` must be set.
        /// </summary>
        private async Task EditWorkDescriptionHandler()
        {
            EditWorkDescriptionEnabled = !EditWorkDescriptionEnabled;
            if (EditWorkDescriptionEnabled)
            {
                WorkDescriptionChanged = TimerSelected.TimeEntry.WorkDescription;
                return;
            }

            if (WorkDescriptionChanged == TimerSelected.TimeEntry.WorkDescription)
            {
                return;
            }

            TimerSelected.TimeEntry.WorkDescription = WorkDescriptionChanged;
            if (TimerSelected.TimeEntry.IsTemplate)
                await _timerService.UpdateTemplate(TimerSelected.TimeEntry);
            else
                await _timeEntriesService.AddTimeEntryOrSubmit(TimerSelected.TimeEntry, false);
        }

        /// <summary>
        /// Discards the buffer and leaves edit mode without saving anything.
        /// </summary>
        private Task CancelChangeEditWorkHandler()
        {
            WorkDescriptionChanged = string.Empty;
            EditWorkDescriptionEnabled = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Opens the ellipsis menu; the mode handlers and `OnSleep` close it again.
        /// </summary>
        private Task ElipsisHandler()
        {
            MenuOpened = true;
            return Task.CompletedTask;
        }

        private Task CloseMenuHandler()
        {
            MenuOpened = false;
            return Task.CompletedTask;
        }


        /// <summary>
        /// Label of the active sort. It stays empty until `CheckSortProperty` fills it, and an
        /// empty or unknown label means no sort.
        /// </summary>
        private string _sortBySelected = string.Empty;
        public string SortBySelected
        {
            get => _sortBySelected;
            set => SetValue(ref _sortBySelected, value);
        }

        private async Task OpenSortByHandler()
        {
            CloseMenuHandler();
            // A cancelled sheet returns "Cancel", which is no sort option, and keeps the sort.
            var option = await _crossDialog.DisplayActionSheet("Sort by", "Cancel", string.Empty, _sortBySelected, _sortByOptions.ToArray());
            if (!_sortByOptions.Contains(option))
                return;
            await SelectSortCommand.ExecuteAsync(option);
        }


        /// <summary>
        /// Applies a sort label: it stores the label, saves the matching property key and rebuilds
        /// `Timers`. Descending labels are saved under the key of their ascending twin. For
        /// example, "Matter name (descending)" saves "MatterName", which
        /// `TimerTemplatePropertyToSortValue` reads back as "Matter name (ascending)".
        /// </summary>
        private Task SelectSortHandler(string arg)
        {
            SortBySelected = arg;
            SetTimerTemplateOrderProperty(SortValueToTimerTemplateProperty(SortBySelected));
            ExecuteSort();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the stored property to a label. Any other value, "DragDrop" included, yields an
        /// empty label, which `GetOrderCriteria` treats as no sort, so `_allTimers` keeps its
        /// loaded order.
        /// </summary>
        private string TimerTemplatePropertyToSortValue()
        {
            var timerTemplateSortType = _property.TimerTemplateOrder();

            switch (timerTemplateSortType)
            {
                case "ClientLabel":
                    return ClientCodeAscending;
                case "ClientName":
                    return ClientNameAscending;
                case "CreationTimestamp":
                    return RecentlyCreated;
                case "MatterLabel":
                    return MatterCodeAscending;
                case "MatterName":
                    return MatterNameAscending;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reverse mapping, used when saving a chosen sort. The default "DragDrop" is also the key
        /// that accepting a manual order saves.
        /// </summary>
        private string SortValueToTimerTemplateProperty(string sortBySelected)
        {
            switch (sortBySelected)
            {
                case ClientCodeAscending:
                    return "ClientLabel";
                case ClientNameAscending:
                    return "ClientName";
                case ClientNameDescending:
                    return "ClientName";
                case MatterCodeAscending:
                    return "MatterLabel";
                case MatterCodeDescending:
                    return "MatterLabel";
                case MatterNameAscending:
                    return "MatterName";
                case MatterNameDescending:
                    return "MatterName";
                case RecentlyCreated:
                    return "CreationTimestamp";
                default:
                    return "DragDrop";
            }
        }

        /// <summary>
        /// Repositions one changed timer in `Timers`: the row is removed and reinserted at its
        /// index in a freshly sorted, filtered list. If the search now hides it, the index is -1
        /// and the row stays out. Timers absent from `_allTimers` leave `Timers` untouched.
        /// </summary>
        private void ReorderTimeEntryBeforeEdited(TimeEntryModel obj)
        {
            var timerThatNeedReorder = _allTimers.FirstOrDefault(t => t.TimeEntry.TimeEntryId == obj.TimeEntryId);
            if (timerThatNeedReorder != null)
            {
                Timers.RemoveIf(t => t.TimeEntry.TimeEntryId == timerThatNeedReorder.TimeEntry.TimeEntryId);
                var index = DetermineIndexFromTimer(timerThatNeedReorder);
                if (index != -1)
                {
                    Timers.Insert(index, timerThatNeedReorder);
                }
            }

        }

        /// <summary>
        /// Sorts the filtered `_allTimers` by the current criteria and returns the timer's index by
        /// id, or -1 when it is filtered out. Example: `Timers` is [A, D, Empty] after the removal
        /// and the sorted list is [A, C, D], so C gets index 1 and `Timers` becomes [A, C, D,
        /// Empty].
        /// </summary>
        private int DetermineIndexFromTimer(Timer timerToReorder)
        {
            var timersOrdered = GetTimersOrdered(GetOrderCriteria(), OrderCriteriaAscending()).ToList();
       
            var currentTimerReorder = timersOrdered.FirstOrDefault(t => t.TimeEntry.TimeEntryId == timerToReorder.TimeEntry.TimeEntryId);
            
            if (currentTimerReorder == null)
            {
                return -1;
            }

            return timersOrdered.IndexOf(currentTimerReorder);
        }
        
        /// <summary>
        /// A null criterion means no sort, so the filtered timers come back in stored order.
        /// </summary>
        private IEnumerable<Timer> GetTimersOrdered(Func<Timer, string> orderCriteria, bool isAscending)
        {
            if (orderCriteria == null)
            {
                return GetNoSortTimers();
            }

            return isAscending ? GetSortTimersAscending(orderCriteria) : GetSortTimersDescending(orderCriteria);
        }

        /// <summary>
        /// Unknown and empty labels count as ascending; only the four descending labels return
        /// false.
        /// </summary>
        private bool OrderCriteriaAscending()
        {
            switch (SortBySelected)
            {
                case ClientCodeAscending:
                case ClientNameAscending:
                case MatterCodeAscending:
                case MatterNameAscending:
                case RecentlyCreated:
                    return true;
                case ClientCodeDescending:
                case ClientNameDescending:
                case MatterCodeDescending:
                case MatterNameDescending:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Picks the key for the active label. Client code sorts by `ClientId`, matter code by
        /// `MatterId`, and "Recently created" by `CreatedOn` compared as text. The keys read
        /// `TheMatter` without a null check, so every sorted timer needs a matter.
        /// </summary>
        private Func<Timer, string> GetOrderCriteria()
        {
            switch (SortBySelected)
            {
                case ClientCodeAscending:
                case ClientCodeDescending:
                    return t => (t.TimeEntry.TheMatter.ClientId);
                case ClientNameAscending:
                case ClientNameDescending:
                    return t => (t.TimeEntry.TheMatter.ClientName);
                case MatterCodeAscending:
                case MatterCodeDescending:
                    return t => (t.TimeEntry.TheMatter.MatterId);
                case MatterNameAscending:
                case MatterNameDescending:
                    return t => (t.TimeEntry.TheMatter.MatterName);
                case RecentlyCreated:
                    return t => (t.TimeEntry.CreatedOn);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds `Timers` from `_allTimers`: filter by the search text, order by the active
        /// label or keep stored order when there is none, append the `AddEmptyTimer` row, and
        /// reselect the running timer. It runs on search edits, sort changes and loads, and when
        /// leaving several modes, so it also brings back rows a mode had hidden.
        /// </summary>
        private void ExecuteSort()
        {
            CheckTask();
            var orderCriteria = GetOrderCriteria();
            var ascending = OrderCriteriaAscending();
            if (orderCriteria == null)
            {
                _sortTask = NoSort();
                return;
            }

            _sortTask = ascending ? SortAscending(orderCriteria) : SortDescending(orderCriteria);
        }

        /// <summary>
        /// Drops the stored sort task once it has finished or been canceled. Each sort method here
        /// returns `Task.CompletedTask`, so the task from the previous call is already complete
        /// when this runs.
        /// </summary>
        private void CheckTask()
        {
            if (_sortTask == null)
            {
                return;
            }

            _searchCancellationToken = _searchCancellationTokenSource.Token;

            if (_sortTask.IsCanceled)
            {
                _sortTask = null;
                return;
            }

            if (_sortTask.IsCompleted)
            {
                _sortTask = null;
                return;
            }

            if (_sortTask.Status.Equals(TaskStatus.Running))
            {
                _searchCancellationToken.ThrowIfCancellationRequested();
                _sortTask = null;
            }
        }

        /// <summary>
        /// Case-insensitive substring match of the search text against the work description, the
        /// timer alias, and the matter's name, client name and matter id. Example: the search "204"
        /// matches a timer whose `MatterId` is "M-204", even when its description is blank.
        /// </summary>
        private bool SearchBox(Timer t)
        {
            return !(string.IsNullOrWhiteSpace(t.TimeEntry.WorkDescription) || !t.TimeEntry.WorkDescription.ToLower().Contains(_searchBoxText.ToLower())) ||
                   !(string.IsNullOrWhiteSpace(t.TimeEntry.TimerTemplateAlias) || !t.TimeEntry.TimerTemplateAlias.ToLower().Contains(_searchBoxText.ToLower())) ||
                   (t.TimeEntry.TheMatter != null && t.TimeEntry.TheMatter.MatterName.ToLower().Contains(_searchBoxText.ToLower())) ||
                   (t.TimeEntry.TheMatter != null && t.TimeEntry.TheMatter.ClientName.ToLower().Contains(_searchBoxText.ToLower())) ||
                   t.TimeEntry.TheMatter != null && t.TimeEntry.TheMatter.MatterId.ToLower().Contains(_searchBoxText.ToLower());
        }

        /// <summary>
        /// Keeps `_allTimers` order, filtered by the search.
        /// </summary>
        private Task NoSort()
        {
            Timers = new ObservableCollection<Timer>(GetNoSortTimers());
            InsertEmptyTimer();
            CheckTimerRunningSelected();
            return Task.CompletedTask;
        }

        private IEnumerable<Timer> GetNoSortTimers()
        {
            return _allTimers.Where(SearchBox);
        }

        /// <summary>
        /// Replaces the whole collection, then adds the `AddEmptyTimer` row and reselects the
        /// running timer. The returned task is already complete.
        /// </summary>
        private Task SortAscending<TKey>(Func<Timer, TKey> orderFunc)
        {
            Timers = new ObservableCollection<Timer>(GetSortTimersAscending(orderFunc));
            InsertEmptyTimer();
            CheckTimerRunningSelected();
            return Task.CompletedTask;
        }

        private IEnumerable<Timer> GetSortTimersAscending<TKey>(Func<Timer, TKey> orderFunc)
        {
            return _allTimers.Where(SearchBox).OrderBy(orderFunc);
        }

        private Task SortDescending<TKey>(Func<Timer, TKey> orderFunc)
        {
            Timers = new ObservableCollection<Timer>(GetSortTimersDescending(orderFunc));
            InsertEmptyTimer();
            CheckTimerRunningSelected();
            return Task.CompletedTask;
        }

        private IEnumerable<Timer> GetSortTimersDescending<TKey>(Func<Timer, TKey> orderFunc)
        {
            return _allTimers.Where(SearchBox).OrderByDescending(orderFunc);
        }

        /// <summary>
        /// If there is no `AddEmptyTimer` row, `FirstOrDefault` gives null and `Remove` finds
        /// nothing to remove.
        /// </summary>
        private void RemoveEmptyTimer()
        {
            Timers.Remove(Timers.FirstOrDefault(x => x.GetType() == typeof(AddEmptyTimer)));
        }

        /// <summary>
        /// Keeps at most one `AddEmptyTimer` row and always appends it at the end.
        /// </summary>
        private void InsertEmptyTimer()
        {
            var hasEmptyTimer = Timers.Any(x => x.GetType() == typeof(AddEmptyTimer));
            if (hasEmptyTimer) return;

            Timers.Insert(Timers.Count, new AddEmptyTimer());
        }

        /// <summary>
        /// Dispatches to the ascending or descending rebuild according to the flag.
        /// </summary>
        private Task Sort<TKey>(Func<Timer, TKey> orderFunc, bool ascending)
        {
            return ascending ? SortAscending(orderFunc) : SortDescending(orderFunc);
        }

        private Task SortClientCode(bool ascending)
        {
            return Sort(t => t.TimeEntry.TheMatter.ClientId, ascending);
        }

        private Task SortClientName(bool ascending)
        {
            return Sort(t => t.TimeEntry.TheMatter.ClientName, ascending);
        }

        private Task MatterName(bool ascending)
        {
            return Sort(t => t.TimeEntry.TheMatter.MatterName, ascending);
        }

        private Task SortMatterCode(bool ascending)
        {
            return Sort(t => t.TimeEntry.TheMatter.MatterId, ascending);
        }

        private Task Recently()
        {
            return Sort(t => DateTime.Parse(t.TimeEntry.CreatedOn), false);
        }

        /// <summary>
        /// Turns every mode off and clears all marks. The open handlers for duplicate, delete, end
        /// and reset call this first, so the previous mode ends before theirs starts.
        /// </summary>
        private void CloseOptions()
        {
            DragAndDropState = false;
            EndTimersState = false;
            DuplicateState = false;
            ResetTimersState = false;
            DeleteState = false;
            ClearSelection();
        }

        private void ClearSelection()
        {
            ClearAllTimersSelectHandler();
            ClearAllTimersResetSelectedHandler();
        }

        /// <summary>
        /// Enters duplicate mode and hides the `AddEmptyTimer` row so it cannot be picked.
        /// `MenuOpened` is also set directly, alongside the close-menu command.
        /// </summary>
        private Task OpenDuplicateHandler()
        {
            CloseOptions();
            CloseMenuCommand.ExecuteAsync();
            DuplicateState = true;
            MenuOpened = false;
            RemoveEmptyTimer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Enters manual ordering. Clearing the search first re-runs the sort through the setter,
        /// so `Timers` holds every timer before dragging. Every row is switched into drag state,
        /// and the `AddEmptyTimer` row is removed so it is not among the dragged rows.
        /// </summary>
        private Task OpenManualSortHandler()
        {
            SearchBoxText = string.Empty;

            DragAndDropState = true;
            Timers.Foreach(t => t.DragOnDropState = true);
            Timers.Remove(Timers.FirstOrDefault(x => x.GetType() == typeof(AddEmptyTimer)));
            MenuOpened = false;
            _collectionTimers = _allTimers.ToList();
            RemoveEmptyTimer();

            return Task.CompletedTask;
        }

        private async Task AcceptDragAndDropHandler()
        {
            // Each recorded move takes the timer moved to the To index in Timers and puts it at
            // that same index in _allTimers. The resulting _allTimers order is then sent to the
            // server.
            _reorderTimers.ForEach(ReOrderTimer);
            // The recorded moves are consumed here; the server then receives every id in the new
            // `_allTimers` order.
            _reorderTimers.Clear();
            await _timerService.UpdateOrderTimer(_allTimers.Select(x => x.TimeEntry.TimeEntryId).ToList());
            CloseOptions();
            DragAndDropState = false;
            await Timers.Foreach(t => t.DragOnDropState = false);
            // Saving "DragDrop" makes a later `CheckSortProperty` map the property to an empty
            // label, so timers load in this saved order with no sort applied.
            SetTimerTemplateOrderProperty("DragDrop");
            InsertEmptyTimer();
        }

        /// <summary>
        /// Each sort choice and each accepted manual order is persisted under this single property
        /// key.
        /// </summary>
        private void SetTimerTemplateOrderProperty(string timerTemplateSortType)
        {
            _property.SetAndSendToServerAsync("ITK.TimerTemplateOrder", timerTemplateSortType);
        }

        /// <summary>
        /// Example: `_allTimers` is [A, B, C] and C is dragged to the top, recording (C, 0). C is
        /// taken out, giving [A, B], then inserted at 0, giving [C, A, B]. Later moves apply to the
        /// list as already changed by earlier ones.
        /// </summary>
        private void ReOrderTimer(Tuple<Timer, int> obj)
        {
            _allTimers.RemoveTimer(obj.Item1);
            _allTimers.Insert(obj.Item2, obj.Item1);
        }

        /// <summary>
        /// Throws away the recorded moves and rebuilds `Timers` from the untouched `_allTimers`,
        /// undoing the dragged order on screen.
        /// </summary>
        private Task DismissDragAndDropHandler()
        {
            _reorderTimers.Clear();
            CloseOptions();
            DragAndDropState = false;
            Timers.Foreach(t => t.DragOnDropState = false);
            ExecuteSort();
            return Task.CompletedTask;
        }

        private Task SelectAllTimersSelectedHandler()
        {
            return TimersSelection(true);
        }

        private Task ClearAllTimersSelectHandler()
        {
            return TimersSelection(false);
        }

        /// <summary>
        /// Sets the flag on every visible row; rows a mode has hidden keep their flag.
        /// </summary>
        private Task TimersSelection(bool selection)
        {
            Timers.Foreach(t => { t.SelectTimer = selection; });
            OnPropertyChanged(nameof(TimersCountSelected));
            OnPropertyChanged(nameof(AllTimersSelected));
            return Task.CompletedTask;
        }

        private string BulkMessageSubmitAndEnd(bool submitAndEnd)
        {
            return submitAndEnd ? "End and submit timers" : "Ending timers";
        }

        /// <summary>
        /// Duplicates the one marked timer; a marked row must exist, and duplicate mode allows at
        /// most one. The copy is reset through the timer controller, added to `_allTimers` and
        /// placed at its sorted index. Duplicate mode then ends, and the copy opens in the editor
        /// before the busy indicator closes.
        /// </summary>
        private async Task AcceptDuplicateHandler()
        {
            RequestBusyIndicator(true, "Duplicate timer");
            var duplicateTimerCandidate = Timers.FirstOrDefault(x => x.SelectTimer);
            var newTimerTemplate = await _duplicateEntryService.DuplicateTimer(duplicateTimerCandidate.TimeEntry);
            duplicateTimerCandidate.SelectTimer = false;

            await _timerController.ResetTimerAsync(newTimerTemplate);

            if (_allTimers.Any(t => t.TimeEntry.TimeEntryId != newTimerTemplate.TimeEntryId))
            {
                _allTimers.Add(new Timer(newTimerTemplate));
                ReorderTimeEntryBeforeEdited(newTimerTemplate);
            }

            await FinishDuplicateState();
            await EditTimerCommand.ExecuteAsync(newTimerTemplate);
            RequestBusyIndicator(false, string.Empty);
        }

        private Task DismissDuplicateHandler()
        {
            return FinishDuplicateState();
        }

        /// <summary>
        /// Clears every mark, turns the modes off and restores the `AddEmptyTimer` row.
        /// </summary>
        private Task FinishDuplicateState()
        {
            RestoreToSelectTimerToFalse();
            CloseOptions();
            DuplicateState = false;
            InsertEmptyTimer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Enters delete mode after closing the menu and any other mode. The `AddEmptyTimer` row is
        /// hidden so it cannot be marked.
        /// </summary>
        private async Task OpenDeleteHandler()
        {
            CloseOptions();
            await CloseMenuCommand.ExecuteAsync();
            DeleteState = true;
            MenuOpened = false;
            RemoveEmptyTimer();
        }

        /// <summary>
        /// Asks for confirmation, showing the count of marked rows captured before the dialog
        /// opens. The work runs in the DELETE callback: it bulk deletes the entries through the
        /// service, removes each row from both lists, unselects the selected timer if it was
        /// deleted, and leaves delete mode.
        /// </summary>
        private async Task AcceptDeleteHandler()
        {
            var deleteTimers = Timers.Where(x => x.SelectTimer).ToList();
            await ViewManager.OpenModalView(ModalFactory.TwoButtons("Delete multiple timers", $"You are about to delete {deleteTimers.Count} entries. Are you sure? This operation can not be undone!", "DELETE",
                "CANCEL", async () =>
                {
                    RequestBusyIndicator(true, "Delete timers");
                    await _bulkDeleteEntryService.BulkDelete(deleteTimers.Select(t => t.TimeEntry).ToList());
                    deleteTimers.Foreach(t =>
                    {
                        t.SelectTimer = false;
                        Timers.RemoveTimer(t);
                        _allTimers.RemoveTimer(t);
                    });


                    // With no selection, `TimerSelected?` yields null and no deleted row matches.
                    if (deleteTimers.Any(t => t.TimeEntry.TimeEntryId == TimerSelected?.TimeEntry.TimeEntryId))
                    {
                        UnselectTimer();
                    }

                    await FinishDeleteState();
                    RequestBusyIndicator(false, string.Empty);
                }));
        }

        private async Task DismissDeleteHandler()
        {
            await FinishDeleteState();
        }

        private Task FinishDeleteState()
        {
            DeleteState = false;
            CloseOptions();
            InsertEmptyTimer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The argument is read by reflection for a "To" property (the list has already moved the
        /// timer there). If it is missing or not a number, to is 0 and the first row is recorded.
        /// </summary>
        private Task ReorderTimerHandler(object arg)
        {
            if (arg == null)
                return Task.CompletedTask;
            int.TryParse(arg.GetType().GetProperty("To")?.GetValue(arg)?.ToString(), out var to);
            // `Timers[to]` throws when `to` is past the end of `Timers`.
            var filter = Timers[to];
            _reorderTimers.Add(new Tuple<Timer, int>(filter, to));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the row only from `Timers`. The timer stays in `_allTimers`, so the next rebuild
        /// shows it again if it still passes the search.
        /// </summary>
        private void RemoveTimer(TimeEntryModel obj)
        {
            var timer = Timers.FirstOrDefault(t => t.TimeEntry.TimeEntryId == obj.TimeEntryId);
            if (timer != null)
                Timers.Remove(timer);
        }

        /// <summary>
        /// Applies an updated entry from the `RefreshTimer` message; non-timer entries are ignored.
        /// A new `Timer` wraps the entry and replaces the old one at the same index in both lists,
        /// or goes to the top when absent. `TimerSelected` still refers to the old `Timer` until
        /// `SelectRunningTimer` points it at a running one.
        /// </summary>
        private void UpdateTimer(TimeEntryModel obj)
        {
            if (!obj.IsTimer) return;

            var newTimer = new Timer(obj);
            ReplaceTimerInAllTimersCollection(newTimer);

            var timer = Timers.FirstOrDefault(t => t.TimeEntry.TimeEntryId == obj.TimeEntryId);
            if (timer == null)
            {
                Timers.Insert(0, newTimer);
            }
            else
            {
                var index = Timers.IndexOf(timer);
                Timers.RemoveAt(index);
                Timers.Insert(index, newTimer);

                if (_timerSelected != null && timer.TimeEntry.TimeEntryId == _timerSelected.TimeEntry.TimeEntryId)
                    OnPropertyChanged(nameof(TimerSelected));
            }

            SelectRunningTimer();
        }

        /// <summary>
        /// The same id keeps the same place: with [A, B, C] and an update of B, the new B goes to
        /// index 1. An unknown id is inserted at index 0.
        /// </summary>
        private void ReplaceTimerInAllTimersCollection(Timer timer)
        {
            var timerToReplace = _allTimers.FirstOrDefault(t => t.TimeEntry.TimeEntryId == timer.TimeEntry.TimeEntryId);

            if (timerToReplace == null)
            {
                _allTimers.Insert(0, timer);
                return;
            }

            var index = _allTimers.IndexOf(timerToReplace);
            _allTimers.RemoveAt(index);
            _allTimers.Insert(index, timer);
        }

        /// <summary>
        /// Enters end-timers mode. Rows whose entries cannot be ended are taken out of `Timers` but
        /// stay in `_allTimers`; then the menu closes and the `AddEmptyTimer` row is removed.
        /// `TimersCountSelected` is raised because `CloseOptions` has cleared the marks.
        /// </summary>
        private Task OpenEndTimersHandler()
        {
            CloseOptions();
            var state = !EndTimersState;

            if (state)
            {
                _allTimers.Where(t => !t.TimeEntry.CanEndTimer).Foreach(t =>
                {
                    Timers.RemoveTimer(t);
                    t.EndTimersState = EndTimersState;
                });
            }
            else
            {
                ExecuteSort();
            }

            MenuOpened = false;
            EndTimersState = state;
            OnPropertyChanged(nameof(TimersCountSelected));
            RemoveEmptyTimer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ends every marked row, also submitting when `endAndSubmit` is true; while
        /// `DraftValidation` is on nothing happens. Non-template rows are collected and removed
        /// after the loop, because `_timersSelected` is a lazy query over `Timers` and removing
        /// rows inside the `foreach` would break the enumeration. Template rows stay listed.
        /// </summary>
        private async Task EndTimersHandler(bool endAndSubmit)
        {
            var timersToDeleteFromCollection = new List<Timer>();
            if (DraftValidation)
            {
                return;
            }

            RequestBusyIndicator(true, BulkMessageSubmitAndEnd(endAndSubmit));
            var _timersSelected = Timers.Where(t => t.SelectTimer);
            foreach (var timer in _timersSelected)
            {
                if (endAndSubmit)
                {
                    await EndAndSubmitTimer(timer);
                }
                else
                {
                    await _endTimerService.EndTimer(timer.TimeEntry);
                }

                // If the ended timer was the selected one, the selection is dropped so no removed
                // row stays highlighted.
                if (TimerSelected != null && TimerSelected.TimeEntry.TimeEntryId == timer.TimeEntry.TimeEntryId)
                {
                    UnselectTimer();
                }

                if (!timer.TimeEntry.IsTemplate)
                {
                    timersToDeleteFromCollection.Add(timer);
                }
            }

            foreach (var timerToDelete in timersToDeleteFromCollection)
            {
                _allTimers.RemoveTimer(timerToDelete);
                Timers.RemoveTimer(timerToDelete);
            }

            await DismissEndTimersHandler();
            RequestBusyIndicator(false, string.Empty);
        }

        /// <summary>
        /// Clears the marks, leaves the mode and rebuilds `Timers`, which brings back the rows
        /// `OpenEndTimersHandler` hid. `InsertEmptyTimer` then finds the row `ExecuteSort` has
        /// already added.
        /// </summary>
        private Task DismissEndTimersHandler()
        {
            RestoreToSelectTimerToFalse();
            CloseOptions();
            EndTimersState = false;
            ExecuteSort();
            InsertEmptyTimer();
            return Task.CompletedTask;
        }

        private Task EndAndSubmitTimer(Timer timer)
        {
            return _endTimerService.EndTimerAndSubmit(timer.TimeEntry);
        }

        private bool _resetTimersState;

        public bool ResetTimersState
        {
            get => _resetTimersState;
            set => SetValue(ref _resetTimersState, value, RaisePropertiesBottomMenu);
        }

        public IAsyncCommand OpenResetTimersCommand { get; private set; }
        public IAsyncCommand DismissResetTimersCommand { get; private set; }
        public IAsyncCommand ResetTimersCommand { get; private set; }
        /// <summary>
        /// Marked rows whose entries are resetable, re-evaluated on each read.
        /// </summary>
        private IEnumerable<Timer> TimersToReset => Timers.Where(t => t.SelectTimer && t.TimeEntry.IsResetable);
        /// <summary>
        /// Both `IsNullOrEmpty` and `Count` enumerate the query; with nothing marked the result is
        /// 0.
        /// </summary>
        public int ResetTimersCountSelected => TimersToReset.IsNullOrEmpty() ? 0 : TimersToReset.Count();

        private Task SelectAllResetTimersSelectHandler()
        {
            return SelectAllResetTimers(true);
        }

        private Task ClearAllTimersResetSelectedHandler()
        {
            return SelectAllResetTimers(false);
        }

        /// <summary>
        /// Touches only resetable rows, so select-all in reset mode never marks a row that cannot
        /// be reset.
        /// </summary>
        private Task SelectAllResetTimers(bool selection)
        {
            Timers.Where(t => t.TimeEntry.IsResetable).Foreach(t => { t.SelectTimer = selection; });
            OnPropertyChanged(nameof(TimersToReset));
            OnPropertyChanged(nameof(AllTimersSelected));
            OnPropertyChanged(nameof(AllResetTimersSelected));
            OnPropertyChanged(nameof(ResetTimersCountSelected));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Enters reset mode. After `CloseOptions`, rows whose entries are not resetable are
        /// removed from `Timers` but stay in `_allTimers`; then the menu closes and the
        /// `AddEmptyTimer` row is hidden.
        /// </summary>
        private async Task OpenResetTimersHandler()
        {
            CloseOptions();
            await _allTimers.Where(t => !t.TimeEntry.IsResetable).Foreach(t => { Timers.RemoveTimer(t); });
            await CloseMenuCommand.ExecuteAsync();
            ResetTimersState = true;
            MenuOpened = false;
            RemoveEmptyTimer();
        }

        /// <summary>
        /// Clears the marks and leaves the mode; `ExecuteSort` brings the hidden rows back.
        /// </summary>
        private Task DismissResetTimersHandler()
        {
            RestoreToSelectTimerToFalse();
            ResetTimersState = false;
            CloseOptions();
            ExecuteSort();
            InsertEmptyTimer();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies the marked resetable timers into a list before the service call, because
        /// `TimersToReset` is a lazy query that returns nothing once the flags are cleared. After
        /// the reset, the flags are cleared, the selection is dropped if it was reset,
        /// `REFRESH_ENTRIES` is sent for each timer, and the mode closes with a rebuild.
        /// </summary>
        private async Task ResetTimersHandler()
        {
            RequestBusyIndicator(true, "Reset timers");
            var resetTimers = TimersToReset.ToList();


            await _bulkResetTimersService.ResetTimers(resetTimers.Select(t => t.TimeEntry).ToList());

            resetTimers.ForEach(t => t.SelectTimer = false);

            if (resetTimers.Any(t => t.TimeEntry.TimeEntryId == TimerSelected?.TimeEntry.TimeEntryId))
            {
                UnselectTimer();
            }

            NotifyResetChanges(resetTimers.ToList());
            await DismissResetTimersHandler();
            RequestBusyIndicator(false, string.Empty);
        }

        /// <summary>
        /// Sends one `REFRESH_ENTRIES` message per timer, each carrying that timer's entry.
        /// </summary>
        private void NotifyResetChanges(IEnumerable<Timer> timersSelected)
        {
            timersSelected.Foreach(entry => { _messengerService.Send(entry.TimeEntry, "REFRESH_ENTRIES"); });
        }

        /// <summary>
        /// Opens the calendar view; bound as the action of the default notification in
        /// `CurrentNotification`.
        /// </summary>
        public Task ShowMonthlyBreakdownHandler()
        {
            return ViewManager.ShowCalendarView(_subscriptionService);
        }

        private void NotifyCurrentNotificationChanged()
        {
            this.OnPropertyChanged(nameof(CurrentNotification));
        }

        /// <summary>
        /// Removes the six messenger subscriptions made in the constructor and in `OnViewLoaded`
        /// before the base cleanup runs.
        /// </summary>
        public override void Dispose()
        {
            _messengerService.Unsubscribe<TimeEntryModel>(this, "RefreshTimer");
            _messengerService.Unsubscribe<TimeEntryModel>(this, "RemoveTimer");
            _messengerService.Unsubscribe<string>(this, "RefreshAllTimers");
            _messengerService.Unsubscribe<string>(this, "UnSelectTimer");
            _messengerService.Unsubscribe<TimeEntryModel>(this, "UpdateSortFilter");
            _messengerService.Unsubscribe<ApplicationNotification>(this, "NotificationRaised");
            base.Dispose();
        }
    }
}
