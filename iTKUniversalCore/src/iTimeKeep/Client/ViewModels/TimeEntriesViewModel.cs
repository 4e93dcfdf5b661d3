/*
 * Shows a user's time entries for a date range, grouped by work date, and keeps that list in step
 * with edits, additions, deletions and status changes without reloading everything. Entries are
 * fetched in date windows and grouped into GroupedTimeEntries. Each user action first records its
 * kind in _changeType. The edit view it opens later returns a changed entry on the
 * "REFRESH_ENTRIES" message, and NotifyTimeEntriesChanged uses the recorded kind to add, move or
 * remove that entry in place. A selection mode lets the user mark several entries at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using Splat;

namespace iTimeKeep.Client.ViewModels
{
    public class TimeEntriesViewModel : TimeEntriesViewModelBase
    {
        private readonly TimeEntryType _type;
        private readonly DateTime _fromDate;
        private readonly DateTime _toDate;
        private readonly string _origin;
        /// <summary>
        /// Tells NotifyTimeEntriesChanged how to apply the next changed entry. Handlers set it
        /// before they open a view or delete, and the add and edit paths reset it once they finish.
        /// </summary>
        private TimeEntriesViewModelChangeType _changeType;

        private readonly ITimeEntriesService _timeEntriesService;
        private readonly IPropertyService _property;
        private readonly iTimeKeep.Client.Services.IMessengerService _messengerService;
        private readonly IOCGService _ocgService;
        private readonly IDeleteEntryService _deleteEntryService;

        public AsyncCommand<TimeEntryModel> EditTimecardCommand { get; private set; }
        public AsyncCommand<TimeEntryModel> ConfirmedDeleteCommand { get; private set; }
        public AsyncCommand<TimeEntryModel> DuplicateCommand { get; private set; }
        public AsyncCommand AddNewTimecardCommand { get; private set; }
        public AsyncCommand<TimeEntryModel> StartTimerCommand { get; private set; }
        public AsyncCommand<TimeEntryModel> StopTimerCommand { get; private set; }
        public AsyncCommand SelectionModeCommand { get; private set; }

        internal enum TimeEntriesViewModelChangeType
        {
            Edit,
            Add,
            Delete
        }

        /// <summary>
        /// Width of each date window, in days, that LoadTimeEntries requests from the service.
        /// </summary>
        int dateRange = 32;
        /// <summary>
        /// When fromDate or toDate is null, the matching field keeps default(DateTime). Any service
        /// not passed in is resolved from Factory, so tests can inject their own services while the
        /// app uses the registered ones.
        /// </summary>
        public TimeEntriesViewModel(string title,
            string subtitle,
            DateTime? fromDate = null,
            DateTime? toDate = null,
            TimeEntryType type = TimeEntryType.Worked,
            string origin = "",
            ITimeEntriesService timeEntriesService = null,
            IPropertyService property = null,
            iTimeKeep.Client.Services.IMessengerService messengerService = null,
            IOCGService ocgService = null,
            IDeleteEntryService deleteEntryService = null)
            : base("StatsTimeEntriesPage")
        {
            if (fromDate != null)
            {
                _fromDate = fromDate.Value;
            }

            if (toDate != null)
            {
                _toDate = toDate.Value;
            }

            Title = title;
            EntriesTitle = subtitle;

            _messengerService = messengerService ?? Factory.Resolve<iTimeKeep.Client.Services.IMessengerService>();
            _property = property ?? Factory.Resolve<IPropertyService>();
            _timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
            _ocgService = ocgService ?? Factory.Resolve<IOCGService>();
            _deleteEntryService = deleteEntryService ?? Factory.Resolve<IDeleteEntryService>();
            TimeEntriesGrouped = new System.Collections.ObjectModel.ObservableCollection<GroupedTimeEntries>();
            _type = type;
            _origin = origin;

            EditTimecardCommand = new AsyncCommand<TimeEntryModel>(EditTimecardHandler, nameof(EditTimecardCommand), this);
            ConfirmedDeleteCommand = new AsyncCommand<TimeEntryModel>(ConfirmedDeleteHandler, nameof(ConfirmedDeleteCommand), this);
            DuplicateCommand = new AsyncCommand<TimeEntryModel>(DuplicateHandler, nameof(DuplicateCommand), this);
            AddNewTimecardCommand = new AsyncCommand(AddTimecardHandler, nameof(AddNewTimecardCommand), this);
            StartTimerCommand = new AsyncCommand<TimeEntryModel>(StartTimerHandler, nameof(StartTimerCommand), this);
            StopTimerCommand = new AsyncCommand<TimeEntryModel>(StopTimerHandler, nameof(StopTimerCommand), this);
            SelectionModeCommand = new AsyncCommand(SelectionModeHandler, nameof(SelectionModeCommand), this);
            SelectCommand = new AsyncCommand<TimeEntryModel>(SelectHandler, nameof(SelectCommand), this, true);
        }

        /// <summary>
        /// Toggles one entry's selection and reports it to the day group whose title starts with
        /// the entry's formatted work date. That group can then update its own state before the
        /// selection count is refreshed.
        /// </summary>
        private Task SelectHandler(TimeEntryModel arg)
        {
            arg.IsSelected = !arg.IsSelected;
            string date = arg.WorkDateAsDate.ToGroupDateFormat();
            TimeEntriesGrouped?.Where(x => x.GroupTitle != null).FirstOrDefault(x => x.GroupTitle.StartsWith(date, StringComparison.CurrentCulture))?.SelectedTimeCardEvent(arg.IsSelected);
            NotifyTimeCardsSelected();
            return Task.CompletedTask;
        }

        public override Task ExecuteAlwaysOnAppearing()
        {
            // Unsubscribing first means a page that appears many times still holds only one
            // "REFRESH_ENTRIES" subscription, so each message is handled once.
            _messengerService.Unsubscribe<TimeEntryModel>(this, "REFRESH_ENTRIES");
            _messengerService.Subscribe<TimeEntryModel>(
                this,
                "REFRESH_ENTRIES",
                NotifyTimeEntriesChanged);
            return base.ExecuteAlwaysOnAppearing();
        }

        public System.Collections.ObjectModel.ObservableCollection<GroupedTimeEntries> TimeEntriesGrouped { get; set; }

        public string EntriesTitle { get; private set; }

        public string Title { get; private set; }

        protected async override Task OnViewLoaded()
        {
            await base.OnViewLoaded();
            await LoadTimeEntries(dateRange);
            // Runs after loading finishes, so the OCG service sees every entry from all date
            // windows as one flat list.
            _ocgService.UpdateOcgStatusTimeEntries(TimeEntriesGrouped.SelectMany(x => x.Select(y => y)).ToList());
        }

        protected async override Task<bool> OnViewClosing()
        {
            // Leaves selection mode before closing, which clears the selections and resets the
            // flags on all groups and entries.
            if (SelectionMode)
            {
                await SelectionModeHandler();
            }

            return await base.OnViewClosing();
        }
        public override IEnumerable<TimeEntryModel> GetTimeCardsSelected()
        {
            return TimeEntriesGrouped.SelectMany(x => x.Where(y => y.IsSelected));
        }

        public async override Task BackToNormalStateAfterOperatingWithSelectedTimeCards()
        {
            // The toggle switches selection mode off, because callers arrive here while it is on.
            // The reload then shows the result of the bulk operation.
            await SelectionModeHandler();
            await LoadTimeEntries(dateRange);
        }
        /// <summary>
        /// Flips selection mode and pushes the new value to every group and every entry. Calling
        /// SelectAllTimeCardsByDayCommand with false clears existing selections both on entering
        /// and on leaving the mode.
        /// </summary>
        private Task SelectionModeHandler()
        {
            SelectionMode = !SelectionMode;
            foreach(GroupedTimeEntries groupedTimeEntries in TimeEntriesGrouped)
            {
                groupedTimeEntries.SelectAllTimeCardsByDayCommand.Execute(false);
                groupedTimeEntries.SelectionMode = SelectionMode;
            }     

            foreach (TimeEntryModel timeEntryModel in TimeEntriesGrouped.SelectMany(x => x.Entries))
            {
                timeEntryModel.SelectionMode = SelectionMode;
            }


            return Task.FromResult(0);
        }

        /// <summary>
        /// Applies a changed entry to the grouped list according to _changeType. Entries with no
        /// TimeEntryId are ignored. The group is matched by the prefix of its title. When no group
        /// matches, index stays 0, which the add path treats as the top of the list.
        /// </summary>
        private void NotifyTimeEntriesChanged(TimeEntryModel timeEntryModel)
        {
            if (timeEntryModel == null)
                return;

            if (string.IsNullOrEmpty(timeEntryModel.TimeEntryId))
            {
                return;
            }

            string date = timeEntryModel.WorkDateAsDate.ToGroupDateFormat();
            var timeEntryGrouped = TimeEntriesGrouped?.Where(x => x.GroupTitle != null).FirstOrDefault(x => x.GroupTitle.StartsWith(date, StringComparison.CurrentCulture));
            int index = 0;
            if (timeEntryGrouped != null)
            {
                index = TimeEntriesGrouped.IndexOf(timeEntryGrouped);
            }

            switch (_changeType)
            {
                case TimeEntriesViewModelChangeType.Add:
                    AddTimeCardToCollection(timeEntryModel, date, timeEntryGrouped, index);
                    break;
                case TimeEntriesViewModelChangeType.Edit:
                    EditTimecardToCollection(timeEntryModel);
                    break;
                case TimeEntriesViewModelChangeType.Delete:
                    // The group is removed and re-inserted instead of being edited in place, so
                    // the view receives a collection change for the rebuilt group. A group left
                    // empty is not put back.
                    TimeEntriesGrouped?.Remove(timeEntryGrouped);
                    timeEntryGrouped?.RemoveAll(x => x.TimeEntryId == timeEntryModel.TimeEntryId);
                    if (timeEntryGrouped != null && timeEntryGrouped.IsNotNullOrEmpty())
                    {
                        TimeEntriesGrouped?.Insert(index, timeEntryGrouped.ToGroupedTimeEntry(_type, date, date ?? ""));
                    }

                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Places a new or moved entry. If its day group exists, the entry joins that group, the
        /// group is re-sorted newest-created first, and it goes back at the same position.
        /// Otherwise a new group is made for the entry.
        /// </summary>
        private void AddTimeCardToCollection(TimeEntryModel timeEntryModel,
            string date,
            GroupedTimeEntries timeEntryGrouped,
            int index)
        {
            if (timeEntryGrouped != null)
            {
                TimeEntriesGrouped.Remove(timeEntryGrouped);
                timeEntryGrouped.Insert(0, timeEntryModel);
                timeEntryGrouped = timeEntryGrouped.OrderByDescending(x => x.CreatedOnAsSortable).ToGroupedTimeEntry(timeEntryGrouped.GroupTitle);
                TimeEntriesGrouped.Insert(index, timeEntryGrouped.ToGroupedTimeEntry(_type, date, date ?? ""));
            }
            else
            {
                // Groups are ordered with later work dates first. The new group goes just after
                // the last group that holds a later date. Example: with groups 10 Jan, 8 Jan and 5
                // Jan and a new entry on 7 Jan, the 8 Jan group is at index 1, so the new group
                // goes to index 2, before 5 Jan. If no group has a later date, index stays as
                // passed in.
                timeEntryGrouped = TimeEntriesGrouped.Where(x => x != null).LastOrDefault(x => x.Any(y => y.WorkDateAsDate > timeEntryModel.WorkDateAsDate));
                if (timeEntryGrouped != null)
                    index = TimeEntriesGrouped.IndexOf(timeEntryGrouped) + 1;
                timeEntryGrouped = new GroupedTimeEntries(null) { timeEntryModel };
                if (index == TimeEntriesGrouped.Count)
                {
                    TimeEntriesGrouped.Add(timeEntryGrouped.ToGroupedTimeEntry(_type, date, date ?? ""));
                }
                else
                {
                    TimeEntriesGrouped.Insert(index, timeEntryGrouped.ToGroupedTimeEntry(_type, date, date ?? ""));
                }
            }

            // Watching the entry lets a later "Status" change move it again through
            // TimeEntryModel_PropertyChanged.
            timeEntryModel.PropertyChanged += TimeEntryModel_PropertyChanged;

            // A further refresh of this same entry is now handled as an edit, not as another
            // insertion.
            _changeType = TimeEntriesViewModelChangeType.Edit;
        }

        /// <summary>
        /// Handles an edit by taking the entry out of the group that holds its id, then adding it
        /// again through the Add path. This way a changed work date moves it to the right day
        /// group. The old group is kept only if it still has entries.
        /// </summary>
        private void EditTimecardToCollection(TimeEntryModel timeEntryModel)
        {
            if (timeEntryModel == null)
            {
                return;
            }

            var timeEntryGrouped = TimeEntriesGrouped?.Where(x => x != null).FirstOrDefault(x => x.Any(y => y.TimeEntryId == timeEntryModel.TimeEntryId));
            if(timeEntryGrouped == null)
            {
                return;
            }
                
            int index = TimeEntriesGrouped.IndexOf(timeEntryGrouped);
            string date = timeEntryGrouped.GroupTitle;
            TimeEntriesGrouped.Remove(timeEntryGrouped);
            timeEntryGrouped.RemoveAll(x => x.TimeEntryId == timeEntryModel.TimeEntryId);
            var isAny = timeEntryGrouped.Any();
            if (isAny)
            {
                TimeEntriesGrouped.Insert(index, timeEntryGrouped.ToGroupedTimeEntry(_type, date, date ?? ""));
            }

            _changeType = TimeEntriesViewModelChangeType.Add;
            NotifyTimeEntriesChanged(timeEntryModel);

            // The recursive Add path subscribed the handler, and this line removes that
            // subscription once the move is done.
            timeEntryModel.PropertyChanged -= TimeEntryModel_PropertyChanged;
        }

        /// <summary>
        /// Only a "Status" change triggers a move. The handler unsubscribes first, so the edit
        /// path's own changes cannot re-enter it for this entry.
        /// </summary>
        private void TimeEntryModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Status")
            {
                TimeEntryModel timeEntryModel = (TimeEntryModel)sender;
                timeEntryModel.PropertyChanged -= TimeEntryModel_PropertyChanged;

                _changeType = TimeEntriesViewModelChangeType.Edit;
                NotifyTimeEntriesChanged(timeEntryModel);
            }
        }

        /// <summary>
        /// In selection mode, a tap toggles selection instead of opening the editor. Otherwise the
        /// handler is removed before it is added, so repeated edits of one entry never stack
        /// subscriptions.
        /// </summary>
        public async Task EditTimecardHandler(TimeEntryModel theTimecard)
        {
            if (SelectionMode)
            {
                theTimecard.IsSelected = !theTimecard.IsSelected;
                TimeEntriesGrouped?.FirstOrDefault(x => x.GroupTitle.StartsWith(theTimecard.WorkDateFormatted))?.SelectedTimeCardEvent(theTimecard.IsSelected);
                NotifyTimeCardsSelected();
                return;
            }

            theTimecard.PropertyChanged -= TimeEntryModel_PropertyChanged;
            theTimecard.PropertyChanged += TimeEntryModel_PropertyChanged;

            _changeType = TimeEntriesViewModelChangeType.Edit;
            // A "Draft" entry is flagged to be saved as a draft again, so it stays a draft when it
            // comes back from the editor.
            if (theTimecard.Status == "Draft")
            {
                theTimecard.ToBeSavedAsDraft = true;
            }

            await ViewManager.PushView(new EditTimeViewModel(theTimecard, true));
        }

        /// <summary>
        /// Requests data one window at a time. Each window's entries are grouped by work date and
        /// appended to the list.
        /// </summary>
        private async Task LoadTimeEntries(int daysRange)
        {
            RequestBusyIndicator(true, "Loading");

            DateTime fromAuxDate = _fromDate;
            // The first window ends at whichever comes first, _toDate or _fromDate plus daysRange.
            DateTime toAuxDate = _fromDate.AddDays(daysRange) > _toDate ? _toDate : _fromDate.AddDays(daysRange);
            try
            {
                // Loads the range in windows of daysRange days. The list is cleared once before the
                // loop, so after the loop it holds the entries of every window. Example: 1 Jan to
                // 20 Feb with 32 days runs 1 Jan–2 Feb, then 3 Feb–20 Feb, and shows both.
                TimeEntriesGrouped?.Clear();
                while (toAuxDate <= _toDate)
                {
                    this.Log()
                        .Debug($"TimeEntries From {fromAuxDate} To {toAuxDate}");

                    ServiceResponse<IEnumerable<TimeEntryModel>> response =
                        await _timeEntriesService.LoadTimeEntries(fromAuxDate, toAuxDate, _type);

                    this.Log()
                        .Debug($"Grouping data");
                    var groupedTimeEntries =
                        response.Response.GroupBy(x => x.WorkDateAsDate.ToGroupDateFormat());

                    if (TimeEntriesGrouped == null)
                    {
                        TimeEntriesGrouped = new System.Collections.ObjectModel.ObservableCollection<GroupedTimeEntries>();
                    }
                    foreach (var group in groupedTimeEntries)
                    {
                        TimeEntriesGrouped.Add(group.ToGroupedTimeEntry(_type, group.Key, group.Key ?? ""));
                        // In each day group, only the first entry with a running timer is
                        // restarted.
                        if (group.Any(x => x.IsTimerRunning))
                        {
                            group.FirstOrDefault(x => x.IsTimerRunning)?.RunTimer();
                        }
                    }
                    this.Log()
                        .Debug($"Finish Grouping data");
                    // The last window is the one that reaches _toDate. Breaking here stops the
                    // loop, which would otherwise never end once toAuxDate is clamped to _toDate.
                    if (toAuxDate >= _toDate)
                    {
                        break;
                    }
                    // The next window starts the day after the previous one ended, so no day is
                    // fetched twice.
                    fromAuxDate = toAuxDate.AddDays(1);
                    toAuxDate = toAuxDate.AddDays(daysRange) >= _toDate ? _toDate : toAuxDate.AddDays(daysRange);
                }
                RequestBusyIndicator(false);
            }
            catch (ApiCallException exception)
            {
                EventTracker?.TrackException(exception);
                RequestBusyIndicator(false);
                await Open_ModalPopupIfError(exception.APIError, true);
            }
            catch
            {
                RequestBusyIndicator(false);
                throw;
            }
        }

        /// <summary>
        /// Entries that fail CanBeDeleted are left alone. After the service deletes an entry, the
        /// list is updated at once by calling NotifyTimeEntriesChanged in Delete mode, with no
        /// round trip through a message. "TIMEENTRY_DELETED" is then sent to other listeners.
        /// </summary>
        public Task ConfirmedDeleteHandler(TimeEntryModel theEntry)
        {
            return ExecuteWithPossibleError(async () =>
            {
                if (!theEntry.CanBeDeleted())
                {
                    return;
                }

                _changeType = TimeEntriesViewModelChangeType.Delete;

                Splat.LogHost.Log<TimeEntriesViewModel>(this).Debug($"Deleting an Entry with Status: {theEntry.Status}");

                RequestBusyIndicator(true, "Deleting");
                await System.Threading.Tasks.Task.Delay(10);
                await _deleteEntryService.Delete(theEntry);
                NotifyTimeEntriesChanged(theEntry);

                RequestBusyIndicator(false);
                _messengerService.Send("TIMEENTRY_DELETED", "TIMEENTRY_DELETED");
            });
        }

        /// <summary>
        /// Copies the entry, making it a draft or not according to the property service's setting.
        /// The copy opens in the editor, and _changeType is Add, so the saved copy is inserted as a
        /// new entry.
        /// </summary>
        public async Task DuplicateHandler(TimeEntryModel theEntry)
        {
            if (theEntry != null)
            {
                _changeType = TimeEntriesViewModelChangeType.Add;
                TimeEntryModel modelToAddToList = theEntry.DuplicateEntry(_property.DefaultNewEntriesToDraft(), "MyTimeItemDuplicated");

                await ViewManager.PushView(new EditTimeViewModel(modelToAddToList, true));
            }
        }

        public async Task AddTimecardHandler()
        {
            _changeType = TimeEntriesViewModelChangeType.Add;
            // A date is preset for the new entry only when the range covers a single day.
            // Otherwise null is passed.
            await ViewManager.PushViewAddNewTimeEntry(_fromDate == _toDate ? _fromDate : (DateTime?)null, _origin, true);
        }

        public Task StartTimerHandler(TimeEntryModel theEntry)
        {
            // Entries marked as past timers cannot be started, so the handler returns a completed
            // task.
            if (theEntry.IsPastTimer)
            {
                return Task.CompletedTask;
            }

            return _timeEntriesService.StartTimer(theEntry);
        }

        public Task StopTimerHandler(TimeEntryModel theEntry)
        {
            return _timeEntriesService.StopTimer(theEntry);
        }

        /// <summary>
        /// Drops the grouped list and the "REFRESH_ENTRIES" subscription, so later messages no
        /// longer reach this view model.
        /// </summary>
        public override void Dispose()
        {
            TimeEntriesGrouped = null;
            _messengerService.Unsubscribe<TimeEntryModel>(this, "REFRESH_ENTRIES");
            base.Dispose();
        }
    }
}
