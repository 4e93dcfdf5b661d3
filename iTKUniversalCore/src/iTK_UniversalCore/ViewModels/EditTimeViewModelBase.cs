/*
 * Each picker command opens a view with a callback that writes into CurrentTimeEntry, and the
 * timer and save commands act on the entry through the services. OnViewLoaded snapshots the entry
 * into LatestCommittedChanges. OnViewClosing reverts to that snapshot unless _saved was set by a
 * save, by a timer start on a new entry, by ending the timer, or by a subclass. Saving runs
 * ValidateTimeEntry first, then calls ExecuteOffline with a sync-queue action and a service
 * action. It finishes with NotifyEntryChanged and the overridable AfterSave. _closed makes a
 * second OnViewClosing call do nothing further.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Shared behaviour of the screens that edit one time entry: the matter, code, date and hours
    /// pickers, the timer actions, validation and saving, and undoing unsaved edits on close.
    /// </summary>
    public abstract class EditTimeViewModelBase : ViewModelBase
    {
        /// <summary>
        /// MatterSelected has this signature and is passed as the callback of
        /// SelectMatterViewModel.
        /// </summary>
        public delegate Task MatterSelectedHandler(SearcheableMatter selectedMatter, TimeEntryModel originalTimeEntryValues, bool fromSuggestions, bool forceConstraintRefresh);

        /// <summary>
        /// Result of expanding an abbreviation typed in the description.
        /// </summary>
        public class ExpansionResults
        {
            public bool wasExpanded;
            public string expandedText;
            public int caretPosition;
        }

        protected readonly ILoadCoordinator _loadCoordinator;
        protected readonly IAlvatiaWebApiService _alvatiaWebApiService;
        protected readonly IPropertyService _property;
        protected readonly IAbbreviationsService _abbreviationsService;
        protected readonly IMatterService _matterService;
        protected readonly ITimeCardManager _timeCardManager;
        protected readonly IOCGService _ocgService;
        protected readonly ITimeEntriesService _timeEntriesService;
        protected readonly IValidateService _validateService;
        protected readonly IDeleteEntryService _deleteEntryService;
        protected readonly IMessengerService _messengerService;
        private readonly ITimerController _timerController;
        private readonly IEndTimerService _endTimerService;
        private readonly ISyncManager _syncManager;
        private readonly ICrossDialog _crossDialog;

        /// <summary>
        /// Set once the entry has been handed to the services, so closing no longer undoes edits.
        /// </summary>
        protected bool _saved;
        /// <summary>
        /// Set by the first OnViewClosing call. Later calls skip the revert and the no-edits
        /// tracking.
        /// </summary>
        private bool _closed;

        protected EditTimeViewModelBase(string name,
            TimeEntryModel theEntry,
            ILoadCoordinator loadCoordinator = null,
            IAlvatiaWebApiService alvatiaWebApiService = null,
            IPropertyService property = null,
            IAbbreviationsService abbreviationsService = null,
            IMatterService matterService = null,
            ITimeCardManager timeCardManager = null,
            IOCGService ocgService = null) : base(name)
        {
            CurrentTimeEntry = theEntry;
            // Services given to the constructor are used as passed. The rest are always resolved
            // from Factory.
            _loadCoordinator = loadCoordinator ?? Factory.Resolve<ILoadCoordinator>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _abbreviationsService = abbreviationsService ?? Factory.Resolve<IAbbreviationsService>();
            _matterService = matterService ?? Factory.Resolve<IMatterService>();
            _timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
            _timeEntriesService = Factory.Resolve<ITimeEntriesService>();
            _validateService = Factory.Resolve<IValidateService>();
            _deleteEntryService = Factory.Resolve<IDeleteEntryService>();
            _messengerService = Factory.Resolve<IMessengerService>();
            _timerController = Factory.Resolve<ITimerController>();
            _endTimerService = Factory.Resolve<IEndTimerService>();
            _syncManager = Factory.Resolve<ISyncManager>();
            _crossDialog = Factory.Resolve<ICrossDialog>();

            SaveCommand = new AsyncCommand(SaveHandler, "SaveCommand", this, true);
            CancelCommand = new AsyncCommand(CancelHandler, "CancelCommand", this, true);
            SelectMatterCommand = new AsyncCommand(SelectMatterHandler, "SelectMatterCommand", this);
            SelectWorkHoursCommand = new AsyncCommand(SelectWorkHoursHandler, "SelectWorkHoursCommand", this, true);
            SelectWorkDateCommand = new AsyncCommand(SelectWorkDateHandler, "SelectWorkDateCommand", this, true);
            SelectCodeCommand = new AsyncCommand<string>(SelectCodeHandler, "SelectCodeCommand", this, true);
            StartTimerCommand = new AsyncCommand(StartTimerHandler, "StartTimerCommand", this, true);
            StopTimerCommand = new AsyncCommand(StopTimerHandler, "StopTimerCommand", this, true);
            NudgeTimerCommand = new AsyncCommand(NudgeTimerHandler, "NudgeTimerCommand", this);
            EndTimerCommand = new AsyncCommand(EndTimerHandler, "EndTimerCommand", this);
            ShowAlertsCommand = new AsyncCommand(ShowAlertsHandler, "ShowAlertsCommand", this, true);
        }

        public TimeEntryModel CurrentTimeEntry { get; }

        public AsyncCommand SaveCommand { get; }
        public AsyncCommand CancelCommand { get; }
        public AsyncCommand SelectMatterCommand { get; }
        public AsyncCommand SelectWorkHoursCommand { get; }
        public AsyncCommand SelectWorkDateCommand { get; }
        public AsyncCommand<string> SelectCodeCommand { get; }
        public AsyncCommand StartTimerCommand { get; }
        public AsyncCommand StopTimerCommand { get; }
        public AsyncCommand NudgeTimerCommand { get; }
        public AsyncCommand EndTimerCommand { get; }
        public AsyncCommand ShowAlertsCommand { get; }

        IEnumerable<OcgNarrativesIssue> _ocgNarrativeIssues;
        /// <summary>
        /// The OCG narrative findings of the last validation that still match the description.
        /// </summary>
        public IEnumerable<OcgNarrativesIssue> OcgNarrativeIssues
        {
            get { return _ocgNarrativeIssues; }
            set { SetValue(ref _ocgNarrativeIssues, value); }
        }

        #region Load and close

        /// <summary>
        /// Takes the entry as loaded as the baseline for undo, refreshes a saved entry from the
        /// server in the background and makes sure the matter's codes and the global information
        /// are loaded.
        /// </summary>
        protected override async Task OnViewLoaded()
        {
            // This snapshot is the baseline that HasUncommittedChanges compares against and
            // RevertToCommittedChanges restores.
            CurrentTimeEntry.LatestCommittedChanges = TimeEntryModel.ToEntry(CurrentTimeEntry);

            if (!CurrentTimeEntry.NotAddedToServerYet)
            {
                // Not awaited, so loading continues without waiting on the server round trip.
                RefreshTimeEntryDuringLoad().FireAndForgetWithLog();
                TrackCustomEvents.TimecardViewed(EventTracker, CurrentTimeEntry.Status);
            }

            // A saved entry forces its matter constraints to be fetched again, unless offline. A
            // new entry uses the cached ones.
            await EnsureMatterConstraintsAndSelectionsAreLoaded(!CurrentTimeEntry.NotAddedToServerYet);

            if (!_loadCoordinator.IsLoaded(LoadCoordinator.LoadType.GlobalInformation))
            {
                RequestBusyIndicator(true, "Loading", -1);
                var result = await _loadCoordinator.EnsureLoadType(LoadCoordinator.LoadType.GlobalInformation, false);
                RequestBusyIndicator(false, "", -1);

                // A failed load is only shown in a popup. The view stays open and
                // LastEditStartTime is still set.
                if (iTimeKeepUtils.IsError(result))
                {
                    await ModalFactory.PopupIfError(result, ViewManager);
                }
            }

            // Marks the start of the edit session. OnViewClosing uses it to report how many
            // seconds passed without edits.
            CurrentTimeEntry.LastEditStartTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Unsaved edits are undone, so the lists never show changes that were not saved.
        /// </summary>
        protected override Task<bool> OnViewClosing()
        {
            // Example: on a saved entry whose hours were changed and then cancelled, the edits are
            // reverted. On a saved entry closed unchanged, TimecardNoEdits is tracked with the
            // elapsed seconds. On a new entry closed unchanged, nothing happens.
            if (!_saved && !_closed)
            {
                if (CurrentTimeEntry.HasUncommittedChanges)
                {
                    CurrentTimeEntry.RevertToCommittedChanges();
                }
                else if (!CurrentTimeEntry.NotAddedToServerYet)
                {
                    TrackCustomEvents.TimecardNoEdits(EventTracker, CurrentTimeEntry.Status, (DateTime.UtcNow - CurrentTimeEntry.LastEditStartTime).TotalSeconds);
                }
            }

            _closed = true;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Back takes the same path as cancel, so unsaved edits are reverted either way.
        /// </summary>
        protected override Task BackHandler()
        {
            return CancelHandler();
        }

        async Task CancelHandler()
        {
            // The revert runs before the pop. _closed then keeps any further OnViewClosing call
            // from repeating it.
            await OnViewClosing();
            await ViewManager.PopView(this);
        }

        /// <summary>
        /// Reloads a saved entry from the server; local edits in progress are kept.
        /// </summary>
        public async Task RefreshTimeEntryDuringLoad()
        {
            // Templates and entries not yet on the server have nothing to fetch.
            if (CurrentTimeEntry.NotAddedToServerYet || CurrentTimeEntry.IsTemplate)
                return;

            var response = await _alvatiaWebApiService.GetTimeEntriesById(new Request_GetTimeEntriesById
            {
                TimeEntryIds = new List<string> { CurrentTimeEntry.TimeEntryId },
                IncludeMatterInformation = true
            });

            // A failed fetch is ignored without a popup.
            if (iTimeKeepUtils.IsError(response.Status))
                return;

            // Matters from the response go into the matter cache even when the entry itself is not
            // replaced.
            _matterService.AddMatterRange(response.Response.TheMatters);

            var latest = response.Response.TheTimeEntries.FirstOrDefault(t => t.TimeEntryId == CurrentTimeEntry.TimeEntryId);
            // Edits made while the request was in flight win: the server copy is applied only if
            // the entry has no uncommitted changes.
            if (latest != null && !CurrentTimeEntry.HasUncommittedChanges)
            {
                CurrentTimeEntry.RefreshEntryWithNewDataAndNotify(latest);
            }
        }

        /// <summary>
        /// With forceRefresh the cached constraints of the matter are dropped and fetched again.
        /// </summary>
        protected async Task EnsureMatterConstraintsAndSelectionsAreLoaded(bool forceRefresh)
        {
            var matterId = CurrentTimeEntry.MatterId;
            if (string.IsNullOrWhiteSpace(matterId))
                return;

            // The cached constraints are dropped before the load below. When offline they are
            // kept.
            if (forceRefresh && !Offline)
            {
                _matterService.MatterConstraints.TryRemove(matterId, out _);
            }

            RequestBusyIndicator(true, "Loading", -1);
            var result = await _matterService.LoadMatterConstraintsAndSelectionListsAsync(matterId);
            RequestBusyIndicator(false, "", -1);

            // After an error popup, processing continues, and the matter alerts are still taken
            // from whatever constraints the entry now has.
            if (iTimeKeepUtils.IsError(result.Status))
            {
                await ModalFactory.PopupIfError(result.Status, ViewManager);
            }

            // The entry's issues of type Matter are replaced by the matter's current alerts before
            // the constraint change is announced.
            CurrentTimeEntry.AddTimeCardIssuesRangeAndNotify(CurrentTimeEntry.TheMatterConstraints.MatterAlerts.ToTimeCardIssues(), IssueType.Matter);
            CurrentTimeEntry.NotifyMatterConstraintsChanged();
        }

        protected SmartSelectionList GetSelectionListItems(string selectionListId)
        {
            if (string.IsNullOrWhiteSpace(selectionListId))
                return null;

            // An unknown id gives null.
            return _matterService.SmartSelectionLists.GetValueOrDefault(selectionListId, null);
        }

        #endregion

        #region Pickers

        Task SelectMatterHandler()
        {
            // The picker gets a clone, so MatterSelected can compare against the matter the entry
            // had when the picker opened.
            return ViewManager.PushView(new SelectMatterViewModel(MatterSelected, TimeEntryModel.Clone(CurrentTimeEntry)));
        }

        /// <summary>
        /// The matter's codes are set to their defaults, keeping the current ones that are still
        /// valid. Picking the matter the entry already had changes nothing.
        /// </summary>
        protected virtual async Task MatterSelected(SearcheableMatter selectedMatter, TimeEntryModel originalTimeEntryValues, bool fromSuggestions = false, bool forceConstraintRefresh = false)
        {
            var matterId = selectedMatter?.TheMatter?.MatterId;
            if (string.IsNullOrWhiteSpace(matterId))
                return;

            // Re-picking the same matter keeps the entry's codes, unless forceConstraintRefresh
            // asks for a reload.
            if (matterId == originalTimeEntryValues?.MatterId && !forceConstraintRefresh)
                return;

            // The id is set before loading, because EnsureMatterConstraintsAndSelectionsAreLoaded
            // reads CurrentTimeEntry.MatterId.
            CurrentTimeEntry.MatterId = matterId;
            await EnsureMatterConstraintsAndSelectionsAreLoaded(forceConstraintRefresh);
            // The codes are set from the constraints just loaded. A failure is shown, but the new
            // matter stays on the entry.
            await ExecuteWithPossibleError(() => _matterService.SetMatterSelectionCodes(CurrentTimeEntry));
            CurrentTimeEntry.NotifyMatterConstraintsChanged();
        }

        Task SelectWorkHoursHandler()
        {
            return ViewManager.PushView(new SelectValueViewModel(SelectSettingsUtils.FromTimeEntry(CurrentTimeEntry, WorkHoursSelected)));
        }

        /// <summary>
        /// The base only stores the value on the entry.
        /// </summary>
        protected virtual Task WorkHoursSelected(decimal selectedValue)
        {
            CurrentTimeEntry.WorkHours = selectedValue;
            return Task.CompletedTask;
        }

        Task SelectWorkDateHandler()
        {
            return ViewManager.PushView(new SelectWorkDateViewModel(CurrentTimeEntry, WorkDateSelected));
        }

        protected virtual Task WorkDateSelected(DateTime selectedValue)
        {
            CurrentTimeEntry.WorkDateAsDate = selectedValue;
            return Task.CompletedTask;
        }

        /// <summary>
        /// codeNumber is the index "0" to "9" of the matter's selection list; a disabled list or
        /// one that is not loaded opens nothing.
        /// </summary>
        protected virtual async Task SelectCodeHandler(string codeNumber)
        {
            // Example: "3" gives index 3, while "10", "-1" or "x" return without opening anything.
            if (!int.TryParse(codeNumber, out var index) || index < 0 || index > 9)
                return;

            var selection = SelectionListEnumerable.Enumerate(CurrentTimeEntry.TheMatterConstraints).ElementAt(index);
            // A null or disabled selection, or a list id missing from SmartSelectionLists, gives
            // null.
            var list = selection?.Enabled == true ? GetSelectionListItems(selection.SelectionListId) : null;
            if (list == null)
                return;

            var navigator = new SmartSelectionNavigator(list);
            // The navigator is seeded with keywords extracted from the entry's description.
            navigator.Initialize(KeywordManager.ExtractTextKeywords(CurrentTimeEntry.WorkDescription, 5));

            // The picker gets the list label and a callback. It also gets whether the list is
            // optional (not Required) and the entry's current id for that label.
            await ViewManager.PushView(new SelectCodeWithGroupingViewModel(selection.SelectionLabel, navigator,
                (selectionId, usedSmartCodes) =>
                {
                    // The callback records SmartCodes use when the picker reports it, then stores
                    // the chosen id under the list's label.
                    if (usedSmartCodes)
                        CurrentTimeEntry.RegisterFeatureUsed("SmartCodes");
                    CurrentTimeEntry.SetSelectionIdBySelectionLabel(selection.SelectionLabel, selectionId);
                },
                !selection.Required,
                CurrentTimeEntry.GetSelectionIdBySelectionLabel(selection.SelectionLabel)));
        }

        protected virtual Task ShowAlertsHandler()
        {
            return ViewManager.PushView(new AlertsViewModel(CurrentTimeEntry.TimeCardIssues));
        }

        #endregion

        #region Timer

        Task StartTimerHandler()
        {
            // A new entry must first be created on the server as a timer. An existing one is
            // started through StartTimer.
            return CurrentTimeEntry.NotAddedToServerYet ? AddTimeEntryAndStartTimer() : StartTimer();
        }

        /// <summary>
        /// A new entry is added to the server as a running timer; from then on it exists.
        /// </summary>
        protected virtual async Task AddTimeEntryAndStartTimer()
        {
            // LastEditEndTime is stamped before the add, as SaveHandler does.
            CurrentTimeEntry.LastEditEndTime = DateTime.UtcNow;
            await _timeEntriesService.AddTimeEntryAndStartTimer(CurrentTimeEntry);
            // Set only after the add completes, so an exception from it leaves _saved false.
            _saved = true;
        }

        protected virtual Task StartTimer()
        {
            // The first action starts the timer locally and queues the entry in the sync manager
            // under its id. The second starts it through the service.
            return ExecuteOffline(async () =>
            {
                _timerController.StartTimerInLocal(CurrentTimeEntry);
                await _syncManager.Insert(CurrentTimeEntry.TimeEntryId, CurrentTimeEntry);
            }, () => _timeEntriesService.StartTimer(CurrentTimeEntry));
        }

        protected virtual Task StopTimerHandler()
        {
            return ExecuteOffline(async () =>
            {
                // Mirrors StartTimer with the stop actions.
                _timerController.StopTimerLocally(CurrentTimeEntry);
                await _syncManager.Insert(CurrentTimeEntry.TimeEntryId, CurrentTimeEntry);
            }, () => _timeEntriesService.StopTimer(CurrentTimeEntry));
        }

        /// <summary>
        /// The dialog returns minutes to add or remove; 0 resets the timer, null is a cancel.
        /// </summary>
        async Task NudgeTimerHandler()
        {
            var minutes = await _crossDialog.ShowNudgeDialog("Nudge Timer", "OK", "Cancel");
            if (minutes == null)
                return;

            // Example: 5 minutes nudges by 300000 ms and -5 by -300000, while 0 resets the timer
            // instead of nudging.
            var result = minutes == 0
                ? await _timerController.ResetTimerAsync(CurrentTimeEntry)
                : await _timerController.NudgeTimerAsync(CurrentTimeEntry, minutes.Value * 60 * 1000);

            // Every result is passed on, and a modal appears only for an error.
            await ModalFactory.PopupIfError(result, ViewManager);
        }

        /// <summary>
        /// Ends the timer and saves the entry as a draft. When forced draft validation stops it,
        /// the timer is only paused and the screen stays open on the issue.
        /// </summary>
        async Task EndTimerHandler()
        {
            RequestBusyIndicator(true, "Ending timer");
            TimeEntryModel ended = null;
            // ended stays null if the call throws, and the handler then returns.
            await ExecuteWithPossibleError(async () => ended = await _endTimerService.EndTimerWithValidation(CurrentTimeEntry));
            RequestBusyIndicator(false);

            if (ended == null)
                return;

            // Still being in timer mode means validation blocked the end. The first issue is shown
            // and _saved stays false.
            if (ended.IsInTimerMode)
            {
                await ShowFirstIssue(ended);
                return;
            }

            _saved = true;
            NotifyEntryChanged();
            await ViewManager.PopView(this);
        }

        #endregion

        #region Save

        async Task SaveHandler()
        {
            // A read-only entry has nothing to save, so Save just closes the view.
            if (!CurrentTimeEntry.IsEditable)
            {
                await ViewManager.PopView(this);
                return;
            }

            // Taken before saving, because a successful add may change NotAddedToServerYet.
            var wasNew = CurrentTimeEntry.NotAddedToServerYet;
            CurrentTimeEntry.LastEditEndTime = DateTime.UtcNow;

            RequestBusyIndicator(true, "Saving");
            var saved = false;
            await ExecuteWithPossibleError(async () => saved = await SaveTimeEntry());
            RequestBusyIndicator(false);

            // A failed validation or an exception leaves the view open with the edits in place.
            if (!saved)
                return;

            _saved = true;
            if (wasNew)
            {
                // Only a newly added entry is handed to SaveTimeCardDefaults.
                _timeCardManager.SaveTimeCardDefaults(CurrentTimeEntry);
            }

            NotifyEntryChanged();
            // AfterSave comes last. The base pops the view, and EditTimeViewModel may replace it
            // with a new editor.
            await AfterSave();
        }

        /// <summary>
        /// Validates, then adds, updates or submits the entry (queued for sync when offline).
        /// Returns false when validation found an error and nothing was saved.
        /// </summary>
        protected virtual async Task<bool> SaveTimeEntry()
        {
            if (!await ValidateTimeEntry())
                return false;

            // Offline, a new entry is queued under its local id (as AddNewTimecardAsync keys it), so
            // a second new entry does not replace it in the queue.
            if (Offline && string.IsNullOrWhiteSpace(CurrentTimeEntry.TimeEntryId))
                CurrentTimeEntry.TimeEntryId = CurrentTimeEntry.GenerateLocalTimeEntryId();
            // The first action queues the entry for sync under its id. The second adds, updates or
            // submits it through the service.
            await ExecuteOffline(
                () => _syncManager.Insert(CurrentTimeEntry.TimeEntryId, CurrentTimeEntry),
                () => _timeEntriesService.AddTimeEntryOrSubmit(CurrentTimeEntry));
            return true;
        }

        /// <summary>
        /// Runs the matter constraint and OCG checks afresh, keeping the matter's alerts; any error is
        /// shown and blocks the save, warnings do not.
        /// </summary>
        protected async Task<bool> ValidateTimeEntry()
        {
            // Passing an empty list for each type clears the previous Matter and OCG issues, so
            // the checks below start from scratch.
            var none = new List<TimeCardIssue>();
            CurrentTimeEntry.AddTimeCardIssuesRangeAndNotify(none, IssueType.Matter);
            CurrentTimeEntry.AddTimeCardIssuesRangeAndNotify(none, IssueType.OCG);

            await _validateService.ValidateMatterConstraints(CurrentTimeEntry);
            await _validateService.ValidateOcg(CurrentTimeEntry);
            // The matter alerts cleared above are appended again after validation. A null
            // conversion falls back to the empty list.
            CurrentTimeEntry.TimeCardIssues = CurrentTimeEntry.TimeCardIssues.Concat(CurrentTimeEntry.TheMatterConstraints.MatterAlerts.ToTimeCardIssues() ?? none).ToList();

            // Keeps only the OCG findings that still apply to the current description, with a null
            // description treated as an empty string.
            OcgNarrativeIssues = CurrentTimeEntry.TimeCardIssues
                .Where(i => i.Type == IssueType.OCG)
                .ToNarrativesSimplify()
                .FilterValidNarratives(CurrentTimeEntry.WorkDescription ?? "")
                .ToList();

            // Example: issues [Warning, Warning] pass. A single Error blocks the save and shows
            // the first issue after ordering.
            if (CurrentTimeEntry.TimeCardIssues.All(i => i.Severity != Severity.Error))
                return true;

            await ShowFirstIssue(CurrentTimeEntry);
            return false;
        }

        Task ShowFirstIssue(TimeEntryModel entry)
        {
            // Ordering by Severity picks the issue with the lowest enum value. An entry with no
            // issues shows nothing.
            var issue = entry.TimeCardIssues.OrderBy(i => i.Severity).FirstOrDefault();
            return issue == null ? Task.CompletedTask : ViewManager.OpenModalView(ModalFactory.Ok(issue.Label, issue.Message));
        }

        protected virtual Task AfterSave()
        {
            return ViewManager.PopView(this);
        }

        /// <summary>
        /// Tells the lists that show this entry to refresh it.
        /// </summary>
        protected virtual void NotifyEntryChanged()
        {
            // The entry itself is the message payload, sent under the REFRESH_ENTRIES token.
            _messengerService.Send(CurrentTimeEntry, "REFRESH_ENTRIES");
        }

        #endregion
    }
}
