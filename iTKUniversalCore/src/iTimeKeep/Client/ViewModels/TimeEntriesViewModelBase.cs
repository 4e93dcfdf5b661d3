/*
 * Gives time entry lists a multi-selection mode in which the user can release, submit, duplicate,
 * delete or reset timers on several timecards at once. Derived classes supply the live selection
 * through GetTimeCardsSelected and restore their view through
 * BackToNormalStateAfterOperatingWithSelectedTimeCards. Each Selected* property filters that
 * selection again on every read. Each handler returns early on an empty filtered set, asks for
 * confirmation (a calendar for duplicate), shows a busy indicator while a service does the work,
 * and reports the count in an Ok modal before calling the derived reset. A
 * "RefreshTimeCardSelected" message re-raises the selection notifications, and Dispose removes
 * that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Delete;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Duplicate;
using iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Submit;
using iTimeKeep.Core;
using iTK_UniversalCore;
using iTK_UniversalCore.Controllers;

namespace iTimeKeep.Client.ViewModels
{
    public abstract class TimeEntriesViewModelBase : ViewModelBaseSubmitTimeCards {
        private readonly IBulkResetTimersService _bulkResetTimersService;
        private readonly ICrossDialog _crossDialog;
        private readonly IAlvatiaWebApiService _alvatiaWebApiService;
        private readonly IMessengerService _messengerService;
        private readonly IBulkDeleteService _bulkDeleteService;
        private readonly IBulkDuplicateService _bulkDuplicateService;
        private readonly IBulkSubmitService _bulkSubmitService;
        private bool _selectionMode;
        private bool _allowTimeCardsSelectionToRelease;
        private bool _allowTimeCardsSelectionToSubmit;
        private bool _allowSelection;

        /// <summary>
        /// Called on every read of the Selected* properties and by NotifyTimeCardsSelected, so one
        /// handler run may call it several times; it must return the current selection each time.
        /// </summary>
        public abstract IEnumerable<TimeEntryModel> GetTimeCardsSelected();
        /// <summary>
        /// Runs after each completed bulk operation, after the release error modal, and as the
        /// error callback of bulk submit.
        /// </summary>
        public abstract Task BackToNormalStateAfterOperatingWithSelectedTimeCards();
        
        /// <summary>
        /// Each dependency is optional; a null argument falls back to Factory.Resolve, so callers
        /// can pass their own instances and leave the rest to the factory.
        /// </summary>
        protected TimeEntriesViewModelBase (string name, IMessengerService messengerService = null, IAlvatiaWebApiService alvatiaWebApiService = null, IPropertyService propertyService = null, ICrossDialog crossDialog = null,IBulkDeleteService bulkDeleteService = null, IBulkDuplicateService bulkDuplicateService = null, IBulkSubmitService bulkSubmitService = null, IBulkResetTimersService bulkResetTimersService = null) : base(name) {
            _crossDialog = crossDialog ?? Factory.Resolve<ICrossDialog>();
            var lPropertyService = propertyService ?? Factory.Resolve<IPropertyService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _bulkDeleteService = bulkDeleteService ?? Factory.Resolve<IBulkDeleteService>();
            _bulkDuplicateService = bulkDuplicateService ?? Factory.Resolve<IBulkDuplicateService>();
            _bulkSubmitService = bulkSubmitService ?? Factory.Resolve<IBulkSubmitService>();
            _bulkResetTimersService = bulkResetTimersService ?? Factory.Resolve<IBulkResetTimersService>();

            // Only Release and Submit get a can-execute predicate, tied to their Allow flags; the
            // other three commands can always execute.
            ReleaseTimeCardsSelectedCommand = new AsyncCommand ( ReleaseTimeCardsHandler, () => AllowTimeCardsSelectionToRelease, nameof(ReleaseTimeCardsHandler), this );
            SubmitTimeCardsSelectedCommand = new AsyncCommand (SubmitTimeCardsSelectedHandler, () => AllowTimeCardsSelectionToSubmit, nameof(SubmitTimeCardsSelectedCommand), this);
            DuplicateTimeCardsSelectedCommand = new AsyncCommand(DuplicateTimeCardsHandler, nameof(DuplicateTimeCardsSelectedCommand), this);
            DeleteTimeCardsSelectedCommand = new AsyncCommand(DeleteTimeCardsHandler, nameof(DeleteTimeCardsSelectedCommand), this);
            ResetTimersSelectedCommand = new AsyncCommand(ResetTimersHandler, nameof(ResetTimersSelectedCommand), this);
            
            // The message payload is ignored; any message on this key only re-evaluates the
            // selection.
            _messengerService.Subscribe<string>(this, "RefreshTimeCardSelected", s => NotifyTimeCardsSelected());

            // The flags are read once, here; AllowSelection is derived from them only at
            // construction, e.g. release off and submit on gives true, and later changes to either
            // flag do not update it.
            AllowTimeCardsSelectionToRelease = lPropertyService.AllowSelectTimeCardsToRelease();
            AllowTimeCardsSelectionToSubmit = lPropertyService.AllowBulkDraftSubmit();
            AllowSelection = AllowTimeCardsSelectionToRelease || AllowTimeCardsSelectionToSubmit;
        }

        /// <summary>
        /// This class never assigns this command.
        /// </summary>
        public AsyncCommand<TimeEntryModel> SelectCommand { get; set; }
        /// <summary>
        /// NotifyTimeCardsSelected sets this to whether any timecard is currently selected.
        /// </summary>
        public bool SelectionMode { 
            get => _selectionMode; 
            set {
                SetValue(ref _selectionMode, value);
            }
        }

        #region Multiple Selection Release TimeCards
        
        public bool AllowTimeCardsSelectionToRelease { 
            get => _allowTimeCardsSelectionToRelease;
            set {
                SetValue(ref _allowTimeCardsSelectionToRelease, value);
            }
        }

        public bool AllowTimeCardsSelectionToSubmit { 
            get => _allowTimeCardsSelectionToSubmit;
            set {
                SetValue(ref _allowTimeCardsSelectionToSubmit, value);
            }
        }
        
        public bool AllowSelection { 
            get => _allowSelection;
            set {
                SetValue(ref _allowSelection, value);
            }
        }

        public AsyncCommand ReleaseTimeCardsSelectedCommand { get; private set; }

        /// <summary>
        /// Only "Saved" cards whose matter is not temporary qualify. For example, a selection of a
        /// Saved card, a Draft card and a Saved card on a temporary matter yields one. With release
        /// disabled this is an empty list, so the handler returns early.
        /// </summary>
        public IEnumerable<TimeEntryModel> SelectedTimeCardsToRelease => AllowTimeCardsSelectionToRelease ? GetTimeCardsSelected().Where(x=> x.Status == "Saved" && !x.TheMatter.IsTemporaryMatter()) : new List<TimeEntryModel>();

        private async Task ReleaseTimeCardsHandler() {
            if(SelectedTimeCardsToRelease.IsNullOrEmpty()) {
                return;
            }

            // Only the YES button runs ProcessRelease; the count in the text comes from a fresh
            // read of the selection.
            await ViewManager.OpenModalView(ModalFactory.TwoButtons("Release", $"You are about to Release {SelectedTimeCardsToRelease.Count()} Timecards. Do you wish to continue?", "YES", "CANCEL", executeIfPositive: async () => {
                await ProcessRelease();
            }));
        }

        private async Task ProcessRelease() {
            // The second delegate is the error callback, which shows the release error modal
            // instead of the result modal.
            await ExecuteWithPossibleErrorNoModal (async () => {
                RequestBusyIndicator(true, "Releasing Timecards");
                var timeCardsReleased = await ReleaseTimeCards();
                RequestBusyIndicator(false);
                // Release sends the same "TIMEENTRY_DELETED" notification as bulk delete, with the
                // text used as both message and key.
                _messengerService.Send("TIMEENTRY_DELETED", "TIMEENTRY_DELETED");
                await NotifyReleaseTimeCards(timeCardsReleased);

            }, async () => {
                await NotifyReleaseError();
            });
        }

        private async Task<int> ReleaseTimeCards() {
            // ids is a deferred query, so the foreach below enumerates SelectedTimeCardsToRelease,
            // and with it GetTimeCardsSelected, again.
            var ids = SelectedTimeCardsToRelease.Select (x => x.TimeEntryId);
            var timeCardsReleased = await _alvatiaWebApiService.ReleaseTimeCards (ids);

            // Entries are refreshed only when the server reports at least one release, and then
            // every selected id is refreshed. For example, if 2 of 3 are released, all 3 are
            // refreshed; if 0 are, none is.
            if (timeCardsReleased > 0) {
                foreach (var id in ids) {
                    var controller = new TimeEntryController ();
                    await controller.ForceRefreshTimeEntry (id);
                }
            }
            return timeCardsReleased;
        }

        private async Task NotifyReleaseError() {
            // The user sees the error first; the selection state is reset once that modal has been
            // opened.
            await ViewManager.OpenModalView (ModalFactory.Ok ("Release", "There was an error releasing your timecards. Please try again later."));
            await BackToNormalStateAfterOperatingWithSelectedTimeCards ();
        }

        private async Task NotifyReleaseTimeCards(int timeCardsReleased)
        {
            // The reset is passed as the Ok modal's callback rather than awaited here.
            await ViewManager.OpenModalView (ModalFactory.Ok("Release", $"{timeCardsReleased} Timecard(s) released", async () => {
                await BackToNormalStateAfterOperatingWithSelectedTimeCards();
            }));
        }
        #endregion

        #region Multiple Selection Submit TimeCards
        public AsyncCommand SubmitTimeCardsSelectedCommand { get; private set; }

        /// <summary>
        /// The filter keeps only cards whose IsSubmittable is true; with bulk submit disabled the
        /// result is empty and the handler does nothing.
        /// </summary>
        public IEnumerable<TimeEntryModel> SelectedTimeCardsToSubmit => AllowTimeCardsSelectionToSubmit ? GetTimeCardsSelected().Where(x=> x.IsSubmittable) : new List<TimeEntryModel>();

        private async Task SubmitTimeCardsSelectedHandler() {
            if(SelectedTimeCardsToSubmit.IsNullOrEmpty()) { return; }
            await ViewManager.OpenModalView(ModalFactory.TwoButtons("Submit", $"You are about to submit {SelectedTimeCardsToSubmit.Count()} Draft(s). Do you wish to continue?", "YES", "CANCEL", executeIfPositive: async () => {
                // The submission is awaited, and an error clears the busy indicator, tells the user
                // and restores the normal state.
                await ExecuteWithPossibleError(ProcessToBulkSubmit, BackToNormalStateAfterOperatingWithSelectedTimeCards);
            }));
        }

        /// <summary>
        /// The busy indicator is set before the service call, and the result modal opens before the
        /// selection state is reset.
        /// </summary>
        private async Task ProcessToBulkSubmit() {
            RequestBusyIndicator(true, "Submitting Timecards");
            var result = await SubmitBulk();
            RequestBusyIndicator(false);
            // Item1 is passed as the submitted count and Item2 as the count not submitted.
            await NotifyTimecardSubmission(result.Item1, result.Item2);
            await BackToNormalStateAfterOperatingWithSelectedTimeCards();
        }

        private Task<Tuple<int, int>> SubmitBulk() {
            return _bulkSubmitService.BulkSubmit(SelectedTimeCardsToSubmit);
        }

        /// <summary>
        /// With 5 submitted and 2 not, the text reads "5 Timecards successfully submitted to your
        /// billing system, 2 could not be submitted". With 0 not submitted, the suffix is left off.
        /// </summary>
        private async Task NotifyTimecardSubmission (int timeCardsSubmitted, int timeCardsNotSubmitted) {
            var message = $"{timeCardsSubmitted} Timecards successfully submitted to your billing system";

            if (timeCardsNotSubmitted > 0) {
                message += $", {timeCardsNotSubmitted} could not be submitted";
            }

            // The busy indicator is cleared again here, even though ProcessToBulkSubmit has
            // already cleared it.
            RequestBusyIndicator(false);
            await ViewManager.OpenModalView (ModalFactory.Ok ("Submit", message));
        }
        #endregion

        #region Multiple selection Duplicate TimeCards
        public AsyncCommand DuplicateTimeCardsSelectedCommand { get; private set; }

        /// <summary>
        /// Duplicate applies no status filter and no Allow flag; every selected card is included.
        /// </summary>
        public IEnumerable<TimeEntryModel> SelectedTimeCardsToDuplicate => GetTimeCardsSelected();

        private async Task DuplicateTimeCardsHandler () {
            if (SelectedTimeCardsToDuplicate.IsNullOrEmpty()) { return; }
            // The calendar starts on today; a null result means the user cancelled, and nothing is
            // duplicated.
            var date = await _crossDialog.ShowCalendar("Bulk Duplicate", "DUPLICATE", "CANCEL", DateTime.Today, false, $"You are about to duplicate {SelectedTimeCardsToDuplicate.Count()} entries");

            if (!date.HasValue) { return; }
            // The string argument is the error text used when the delegate fails.
            await ExecuteWithPossibleError (async () => {
                RequestBusyIndicator(true, "Duplicating");
                // ToList hands the service a fixed snapshot of the selection rather than the
                // deferred query.
                int timeCardsDuplicated = await _bulkDuplicateService.BulkDuplicate(SelectedTimeCardsToDuplicate.ToList(), date.Value);
                RequestBusyIndicator(false);
                await ViewManager.OpenModalView(ModalFactory.Ok("Bulk Duplicate", $"{timeCardsDuplicated} Timecards duplicated", async () => {
                    await BackToNormalStateAfterOperatingWithSelectedTimeCards();
                }));
            }, "There was an error duplicating the Timecards selected");
        }
        #endregion

        #region Multiple Selection Delete Timecards

        public AsyncCommand DeleteTimeCardsSelectedCommand { get; private set; }

        /// <summary>
        /// A card qualifies only if CanBeDeleted is true and its status is Draft, SaveError or
        /// Template; Saved cards, for example, are left out.
        /// </summary>
        public IEnumerable<TimeEntryModel> SelectedTimeCardsToDelete => GetTimeCardsSelected()
            .Where(x => x.CanBeDeleted() && (x.Status == "Draft" || x.Status == "SaveError" || x.Status == "Template"));

        private async Task DeleteTimeCardsHandler () {
            if (SelectedTimeCardsToDelete.IsNullOrEmpty()) { return; }

            await ViewManager.OpenModalView(ModalFactory.TwoButtons("Bulk Delete", $"You are about to delete {SelectedTimeCardsToDelete.Count()} entries. Are you sure? This operation can not be undone!", "DELETE", "CANCEL", executeIfPositive: async () => {
                await ExecuteWithPossibleError(async () => {
                    RequestBusyIndicator(true, "Deleting");
                    // The service receives a materialized list and returns how many entries it
                    // deleted; that count, not the selection size, is shown.
                    int timeCardsDeleted = await _bulkDeleteService.BulkDelete(SelectedTimeCardsToDelete.ToList());
                    RequestBusyIndicator(false);
                    // The notification is sent before the result modal opens.
                    _messengerService.Send("TIMEENTRY_DELETED","TIMEENTRY_DELETED");
                    await ViewManager.OpenModalView(ModalFactory.Ok("Bulk Delete", $"{timeCardsDeleted} Timecards deleted", async () => {
                        await BackToNormalStateAfterOperatingWithSelectedTimeCards();
                    }));
                }, "There was an error deleting the Timecards selected");
            }));
        }

        #endregion

        #region Multiple Selection Reset Timers

        public AsyncCommand ResetTimersSelectedCommand { get; private set; }

        /// <summary>
        /// Only timers whose IsResetable is true are offered for reset.
        /// </summary>
        public IEnumerable<TimeEntryModel> SelectedTimersToReset => GetTimeCardsSelected().Where(x => x.IsResetable);

        private async Task ResetTimersHandler () {
            if (SelectedTimersToReset.IsNullOrEmpty()) { return; }
            await ViewManager.OpenModalView(ModalFactory.TwoButtons("Bulk Reset", $"You are about to reset {SelectedTimersToReset.Count()} timers. Are you sure? This operation can not be undone!", "RESET", "CANCEL", executeIfPositive: async () => {
                await ExecuteWithPossibleError(async () => {
                    RequestBusyIndicator(true, "Resetting");
                    // The selection is fixed into a list before the call, so the service works on
                    // the cards that were selected at confirmation time.
                    var selectedTimersToReset = SelectedTimersToReset.ToList();
                    int timersReset = await _bulkResetTimersService.ResetTimers(selectedTimersToReset);
                    RequestBusyIndicator(false);
                    await ViewManager.OpenModalView(ModalFactory.Ok("Bulk Reset", $"{timersReset} Timers reset", async () => {
                    await BackToNormalStateAfterOperatingWithSelectedTimeCards();
                }));
            }, "There was an error resetting the Timers selected");
            }));
        }
        #endregion

        /// <summary>
        /// Raising change notifications for all five filtered properties makes bindings re-read
        /// them, so counts and command states follow the current selection.
        /// </summary>
        public void NotifyTimeCardsSelected () {
            SelectionMode = GetTimeCardsSelected().Any();

            OnPropertyChanged(nameof(SelectedTimeCardsToRelease));
            OnPropertyChanged(nameof(SelectedTimeCardsToSubmit));
            OnPropertyChanged(nameof(SelectedTimeCardsToDuplicate));
            OnPropertyChanged(nameof(SelectedTimeCardsToDelete));
            OnPropertyChanged(nameof(SelectedTimersToReset));
        }

        public override void Dispose () {
            
            // Both keys are unsubscribed before base disposal.
            _messengerService.Unsubscribe<string> (this, "RefreshTimeCardSelected");
            _messengerService.Unsubscribe<string> (this, "MultiSelectionModeToReleaseTimeCards");

            base.Dispose ();
        }
    }
}
