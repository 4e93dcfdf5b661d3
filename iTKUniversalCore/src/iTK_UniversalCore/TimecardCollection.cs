using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    /// <summary>
    /// This class represents a collection of all time entries (cards) that are visible to the user.
    /// It has a dictionary keyed by the WorkDate of the time entry that holds a collection of all the time entries for that day.
    /// This allows us to quickly show the time entries for each day in the calendar.
    /// </summary>
    public class TimecardCollection : IEnumerable<TimeEntryModel>, IDisposable
    {
        //We keep a sorted dictionary of dates to a collection of time entries.  
        //This holds all the individual time entries (cards) that are part of a given day.
        private readonly SortedDictionary<long, WorkDateCollection> workDateCollections = new SortedDictionary<long, WorkDateCollection>();
        //We have a dictionary keyed by the timecard id that gets us the key to the dictionary above
        private readonly CustomConcurrentDictionary<string, long> timeEntrIdToWorkDateCollectionMap = new CustomConcurrentDictionary<string, long>();

        /// <summary>
        /// Services come from the constructor when given, otherwise from Factory, so tests can pass
        /// their own and the app can pass none.
        /// </summary>
        private readonly ITelemetry _telemetry;
        private readonly IFilterTimeCardsService _filterTimeCardsService;
        private readonly ICalendarService _calendarService;
        private readonly IMessengerService _messengerService;
        /// <summary>
        /// Count of entries whose wrapper is marked pending submission. It changes only in
        /// ProcessAddition, ProcessRemoval and ProcessChange_Submittable, so each entry must be
        /// counted once on the way in and once on the way out.
        /// </summary>
        private int _totalEntriesPendingSubmission;

        public TimecardCollection(
            IMessengerService messengerService = null,
            ICalendarService calendarService = null,
            IFilterTimeCardsService filterTimeCardsService = null,
            ITelemetry telemetry = null)
        {
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            _filterTimeCardsService = filterTimeCardsService ?? Factory.Resolve<IFilterTimeCardsService>();
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
            _calendarService = calendarService ?? Factory.Resolve<ICalendarService>();

            // Subscribed for the lifetime of this object. Dispose removes the subscription, so a
            // collection that is dropped without Dispose keeps getting id change messages.
            _messengerService.Subscribe<TimeEntryIdChangedMessage>(this, "TimeEntryIdChanged", Model_TimeEntryIdChanged);
        }

        private void Model_TimeEntryIdChanged(TimeEntryIdChangedMessage obj)
        {
            Model_TimeEntryIdChanged(obj.OldTimeEntryId, obj.NewTimeEntryId);
        }

        /// <summary>
        /// Only entries held here are handled. An unknown old id is ignored and no notification is
        /// sent.
        /// </summary>
        private void Model_TimeEntryIdChanged(string oldTimeEntryId, string newTimeEntryId)
        {
            var theEntryWrapper = GetValueOrDefault(oldTimeEntryId);
            if (theEntryWrapper == null)
            {
                return;
            }
            // The day collection and the id map are both rekeyed before listeners hear about it,
            // so a handler that looks up the new id finds the entry.
            ProcessChange_TimeEntryId(oldTimeEntryId, newTimeEntryId, theEntryWrapper);

            NotifyTimeEntryChanged(theEntryWrapper.TimeEntry, TimeEntryChangeType.TimeEntryId);
        }

        #region Notifications
        /// <summary>
        /// Classes can optionally subscribe to this event handler and be notified when the collection changes.
        /// </summary>
        public event CollectionChangedEventHandler CollectionChanged;
        public delegate void CollectionChangedEventHandler(TimecardCollection theCollection, CollectionChangeType changeType, Dictionary<string, object> changeInfo);
        /// <summary>
        /// Classes can optionally subscribe to this event handler and be notified when a given time entry changes.
        /// </summary>
        public event TimeEntryChangedEventHandler TimeEntryChanged;
        public delegate void TimeEntryChangedEventHandler(TimeEntryModel theEntry, TimeEntryChangeType changeType);

        public class ChangeInfoParams
        {
            public const string WorkDate = "WorkDate";
            public const string WorkDate_Old = "WorkDate_Old";
            public const string TimecardId = "TimecardId";
        }
        public enum CollectionChangeType
        {
            CollectionGroups = 1,
            CollectionItems = 2,
            GroupWorkHours = 3
        }

        public enum TimeEntryChangeType
        {
            WorkHours = 1,
            MatterId = 2,
            Status = 3,
            TimeEntryId = 4,
            IsTimerRunning = 5
        }

        /// <summary>
        /// Gives an empty dictionary for a null entry, so listeners must not assume the keys are
        /// present.
        /// </summary>
        private Dictionary<string, object> CreateChangeInfo(TimeEntryModel theEntry)
        {
            Dictionary<string, object> changeInfo = new Dictionary<string, object>();
            if (theEntry != null)
            {
                changeInfo.Add(ChangeInfoParams.TimecardId, theEntry.TimeEntryId);
                changeInfo.Add(ChangeInfoParams.WorkDate, theEntry.WorkDateAsDate);
            }
            return changeInfo;
        }

        /// <summary>
        /// Also reports the day the entry sits in now, as WorkDate_Old. It must be built before
        /// ProcessChange_WorkDate moves the entry, or the old day is lost.
        /// </summary>
        private Dictionary<string, object> CreateChangeInfo(TimeEntryModelWrapper theEntry)
        {
            return new Dictionary<string, object>
            {
                {ChangeInfoParams.TimecardId, theEntry.TimeEntry.TimeEntryId},
                {ChangeInfoParams.WorkDate, theEntry.TimeEntry.WorkDateAsDate},
                {ChangeInfoParams.WorkDate_Old, GetWorkDateCollection(theEntry.WorkDateCollectionKey).WorkDate}
            };
        }
        #endregion

        /// <summary>
        /// Filter that accepts every entry. It is used for plain enumeration.
        /// </summary>
        public static bool NoFilter(TimeEntryModel theEntry)
        {
            return true;
        }

        /// <summary>
        /// Sees if any entries in the collection are having their times calculated by a timer.
        /// </summary>
        public bool ThereAreTimerRunning
        {
            get
            {
                // go search to see if any are running.  We could optimize this to keep a separate collection
                // of all of the entries that are currently running allowing us to quickly search that collection.
                return GetTimeEntriesEnumerator(NoFilter).ToIEnumerable().Any(x => x.IsTimerRunning);
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection of WorkDateCollections.
        /// </summary>
        /// <param name="filterCriteriaToMeet"></param>
        /// <returns></returns>
        public IEnumerator<WorkDateCollection> GetWorkDateCollectionsEnumerator(TimecardFilter filterCriteriaToMeet)
        {
            // Yields only days that have at least one entry passing the filter. The day enumerator
            // is advanced once, and only to check for a match.
            foreach (var item in workDateCollections)
            {
                var theCollection = item.Value;
                var enumerator = theCollection.GetFilteredEnumerator(filterCriteriaToMeet);
                if (enumerator.MoveNext())
                {
                    yield return item.Value;
                }
            }
        }

        public bool AreEntriesForThisDate(DateTime startTime, DateTime endTime)
        {
            // Both bounds are exclusive, so a day exactly at startTime or endTime does not count.
            return workDateCollections.Values.Any(x => x.WorkDate > startTime && x.WorkDate < endTime);
        }

        //https://stackoverflow.com/questions/253350/is-there-a-c-sharp-analog-to-javas-fail-fast-iterators
        public delegate bool TimecardFilter(TimeEntryModel theEntry);

        /// <summary>
        /// Returns an enumerator that iterates through a collection of TimeEntryModels, only
        /// returning those TimeEntryModels that match the provided filter.
        /// </summary>
        public IEnumerator<TimeEntryModel> GetTimeEntriesEnumerator(TimecardFilter filterCriteriaToMeet)
        {
            // Days come out newest first because of the inverted tick key. Within a day, entries
            // come out in their own sort-key order. Changing the collection during enumeration
            // makes the SortedDictionary enumerator throw.
            foreach (var item in workDateCollections)
            {
                var theCollection = item.Value;
                foreach (var timeEntry in theCollection)
                {
                    if (filterCriteriaToMeet(timeEntry))
                    {
                        yield return timeEntry;
                    }
                }
            }
        }

        #region IEnumerable<TimeEntryModel> Members

        /// <summary>
        /// Returns an IEnumerator that iterates through a collection. In this case it returns all the time entries in the collection.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an IEnumerator that iterates through a collection. In this case it returns all the time entries in the collection.
        /// </summary>
        public IEnumerator<TimeEntryModel> GetEnumerator()
        {
            return GetTimeEntriesEnumerator(NoFilter);
        }

        #endregion

        /// <summary>
        /// The calendar is told about every collection change, even when no event handler is
        /// attached.
        /// </summary>
        private void NotifyCollectionChanged(CollectionChangeType changeType, Dictionary<string, object> changeInfo)
        {
            CollectionChanged?.Invoke(this, changeType, changeInfo);
            _calendarService.InvalidateData(changeInfo);
        }

        public void NotifyFilteringChanged()
        {
            // The change info is empty because a filter change affects every entry, not one day.
            NotifyCollectionChanged(CollectionChangeType.CollectionItems, new Dictionary<string, object>());

            if (_filterTimeCardsService.IsFilterActive())
            {
                TrackCustomEvents.FilterChanged(_telemetry);
            }
        }

        private void NotifyTimeEntryChanged(TimeEntryModel theEntry, TimeEntryChangeType changeType)
        {
            // Listeners run first, then the calendar invalidates.
            TimeEntryChanged?.Invoke(theEntry, changeType);
            _calendarService.InvalidateData(theEntry, changeType);
        }

        #region Public methods
        /// <summary>
        /// Adds a time entry to the tracker.
        /// </summary>
        public void Add(TimeEntryModel theEntry)
        {
            // A null entry is ignored by ProcessAddition, but a notification is still sent, with
            // empty change info.
            ProcessAddition(theEntry);
            NotifyCollectionChanged(CollectionChangeType.CollectionItems, CreateChangeInfo(theEntry));
        }

        /// <summary>
        /// Removes a timecard from the tracker
        /// </summary>
        /// <param name="timeEntryId"></param>
        public void Remove(string timeEntryId)
        {
            //Remove from the WorkDateCollection
            var theEntryWrapper = GetValueOrDefault(timeEntryId);
            // Unknown ids are ignored and nothing is sent.
            if (theEntryWrapper == null)
            {
                return;
            }
            ProcessRemoval(theEntryWrapper.TimeEntry);

            NotifyCollectionChanged(CollectionChangeType.CollectionItems, CreateChangeInfo(theEntryWrapper.TimeEntry));
        }

        /// <summary>
        /// Clears all the cards from the tracker
        /// </summary>
        public void Clear()
        {
            // Each entry goes through Remove so its PropertyChanged handler is detached and the
            // pending count drops. The maps are cleared afterwards to also drop days that are now
            // empty.
            foreach (string key in timeEntrIdToWorkDateCollectionMap.AllKeys())
            {
                Remove(key);
            }
            workDateCollections.Clear();
            timeEntrIdToWorkDateCollectionMap.Clear();
        }

        #endregion

        #region Dictionary methods
        /// <summary>
        /// Returns whether or not a given key exists in the time entries dictionary
        /// </summary>
        /// <param name="timecardId"></param>
        /// <returns></returns>
        public bool ContainsKey(string timecardId)
        {
            return timeEntrIdToWorkDateCollectionMap.ContainsKey(timecardId);
        }

        /// <summary>
        /// Returns the entry associated with a given key exists in the time entries dictionary
        /// </summary>
        /// <param name="timeEntryId"></param>
        /// <returns></returns>
        public TimeEntryModelWrapper GetValueOrDefault(string timeEntryId)
        {
            // Zero doubles as "not found". A real key is long.MaxValue minus ticks, and it is zero
            // only for the largest DateTime.
            long workDateCollectionKey = timeEntrIdToWorkDateCollectionMap.GetValueOrDefault(timeEntryId, 0);
            if (workDateCollectionKey == 0)
            {
                return null;
            }
            // The indexer throws if the map points at a day key that is not in
            // workDateCollections, so the two maps must stay in step.
            var workDateCollection = workDateCollections[workDateCollectionKey];
            if (workDateCollection == null)
            {
                return null;
            }
            return workDateCollection.GetValueOrDefault(timeEntryId);
        }

        /// <summary>
        /// Returns the entry associated with a given key exists in the time entries dictionary
        /// </summary>
        /// <param name="timeEntryId"></param>
        /// <returns></returns>
        public TimeEntryModel GetValueOrDefaultEntry(string timeEntryId)
        {
            var entryWrapper = GetValueOrDefault(timeEntryId);
            if (entryWrapper == null)
            {
                return null;
            }
            return entryWrapper.TimeEntry;
        }

        #endregion

        #region private functions
        /// <summary>
        /// Adds a new entry to the collection of time entries for its WorkDate.
        /// </summary>
        /// <param name="theEntry"></param>
        private void ProcessAddition(TimeEntryModel theEntry)
        {
            if (theEntry == null) return;

            // The handler is attached before the entry is grouped. ProcessRemoval detaches it, so
            // every entry added must also be removed, or the handler stays attached.
            theEntry.PropertyChanged += TimeEntry_PropertyChanged;

            var theCollection = GetWorkDateCollectionSafe(theEntry.WorkDateAsDate);
            var theEntryWrapper = theCollection.AddEntry(theEntry);
            // AddOrUpdate means adding the same id twice leaves the map pointing at the latest
            // day.
            timeEntrIdToWorkDateCollectionMap.AddOrUpdate(theEntry.TimeEntryId, theCollection.WorkDateCollectionKey);
            // The pending flag is read from the wrapper, which copied the entry's value when it
            // was added. Removal and changes compare against that copy.
            if (theEntryWrapper.IsPendingSubmission)
            {
                _totalEntriesPendingSubmission++;
            }
        }

        private void ProcessRemoval(TimeEntryModel theEntry)
        {
            if (theEntry == null) return;

            theEntry.PropertyChanged -= TimeEntry_PropertyChanged;

            var workDate = theEntry.WorkDateAsDate;
            // The day key is rebuilt from the entry's current WorkDate. For this to work, the date
            // must not have changed since the entry was grouped; ProcessChange_WorkDate keeps that
            // true.
            long workDateCollectionKey = WorkDateCollection.CalculateWorkDateCollectionSortKey(workDate);
            var entryWrapper = GetWorkDateCollection(workDateCollectionKey).RemoveEntry(theEntry);
            timeEntrIdToWorkDateCollectionMap.Remove(theEntry.TimeEntryId);
            if (entryWrapper.IsPendingSubmission)
            {
                _totalEntriesPendingSubmission--;
            }
        }

        /// <summary>
        /// Gets a BindableCollection of entries for a given WorkDate.
        /// Returns null if one does not exist.
        /// </summary>
        /// <param name="workDateCollectionKey"></param>
        /// <returns></returns>
        WorkDateCollection GetWorkDateCollection(long workDateCollectionKey)
        {
            // Returns null when the day is absent. The callers here dereference it without
            // checking.
            workDateCollections.TryGetValue(workDateCollectionKey, out WorkDateCollection item);
            return item;
        }

        /// <summary>
        /// Gets a BindableCollection of entries for a given WorkDate.
        /// Returns null if one does not exist.
        /// </summary>
        public WorkDateCollection GetWorkDateCollection(DateTime workDate)
        {
            // The time of day is stripped, so any moment of a day finds that day's group.
            long workDateCollectionKey = WorkDateCollection.CalculateWorkDateCollectionSortKey(new DateTime(workDate.Year, workDate.Month, workDate.Day));
            return GetWorkDateCollection(workDateCollectionKey);
        }

        public void DeleteWorkDateCollection(DateTime workDate)
        {
            // Unlike the overload above, the time of day is not stripped here, so the caller must
            // pass a midnight date.
            long workDateCollectionKey = WorkDateCollection.CalculateWorkDateCollectionSortKey(workDate);
            DeleteWorkDateCollection(workDateCollectionKey);
        }

        public void DeleteWorkDateCollection(long workDateCollectionKey)
        {
            var theCollection = GetWorkDateCollection(workDateCollectionKey);
            if (theCollection == null)
            {
                return;
            }
            // The ids are copied to a list first, because Remove changes the collection being
            // walked.
            foreach (string timeEntryId in theCollection.Select(t => t.TimeEntryId).ToList())
            {
                Remove(timeEntryId);
            }
        }

        /// <summary>
        /// Removes the time entries of every work date whose full timecard data has not been loaded,
        /// so no "dangling" time outside the complete data set remains.
        /// </summary>
        public void DeleteDanglingTimeEntries()
        {
            //First loop through and find all the work dates that don't have full data
            foreach (var workDateCollectionKey in workDateCollections.Where(c => !c.Value.IsFullTimecardDataLoaded).Select(c => c.Value.WorkDateCollectionKey).ToList())
            {
                // A day is emptied of entries but stays in workDateCollections, with its
                // IsFullTimecardDataLoaded flag unchanged.
                DeleteWorkDateCollection(workDateCollectionKey);
            }
        }

        /// <summary>
        /// The key uses workDate exactly as given, time of day included, so callers should pass
        /// WorkDateAsDate to land in the same day as lookups.
        /// </summary>
        public WorkDateCollection GetWorkDateCollectionSafe(DateTime workDate)
        {
            long workDateCollectionKey = WorkDateCollection.CalculateWorkDateCollectionSortKey(workDate);
            WorkDateCollection theGroup = GetWorkDateCollection(workDateCollectionKey);
            if (theGroup != null)
            {
                return theGroup;
            }

            //There doesn't exist a collection for this workDateCollectionKey.  We need to create one
            theGroup = new WorkDateCollection(workDateCollectionKey, workDate);
            workDateCollections.Add(workDateCollectionKey, theGroup);

            return theGroup;
        }

        void TimeEntry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var x = sender as TimeEntryModel;
            if (x == null)
            {
                return;
            }
            // Events from entries this collection no longer tracks are ignored.
            var theEntryWrapper = GetValueOrDefault(x.TimeEntryId);
            if (theEntryWrapper == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "MatterId":
                    NotifyTimeEntryChanged(x, TimeEntryChangeType.MatterId);
                    break;
                case "Status":
                    // Status can change which totals an entry counts toward, so hours are
                    // recalculated as well as the pending state.
                    ProcessChange_WorkHours(theEntryWrapper);
                    ProcessChange_Submittable(theEntryWrapper);
                    NotifyTimeEntryChanged(x, TimeEntryChangeType.Status);
                    break;
                // A pending change updates only the counter and raises no notification.
                case nameof(TimeEntryModel.IsPendingSubmission):
                    ProcessChange_Submittable(theEntryWrapper);
                    break;
                case "WorkHours":
                    ProcessChange_WorkHours(theEntryWrapper);
                    NotifyTimeEntryChanged(x, TimeEntryChangeType.WorkHours);
                    break;
                case "WorkDate":
                    {
                        // The change info is taken before the move, so it carries both the old day
                        // and the new one.
                        Dictionary<string, object> changeInfo = CreateChangeInfo(theEntryWrapper);
                        ProcessChange_WorkDate(theEntryWrapper);
                        NotifyCollectionChanged(CollectionChangeType.CollectionGroups, changeInfo);
                        break;
                    }
                case "IsTimerRunning":
                    ProcessChange_WorkHours(theEntryWrapper);
                    NotifyTimeEntryChanged(x, TimeEntryChangeType.IsTimerRunning);
                    break;
                default:
                    break;
            }

        }

        private void ProcessChange_Submittable(TimeEntryModelWrapper theEntryWrapper)
        {
            if (theEntryWrapper == null || theEntryWrapper.TimeEntry == null)
            {
                return;
            }
            // The wrapper holds the last value that was counted. The counter moves only when the
            // entry's value differs from it: false to true adds 1, true to false subtracts 1.
            bool isPendingSubmission = theEntryWrapper.TimeEntry.IsPendingSubmission;
            if (theEntryWrapper.IsPendingSubmission != isPendingSubmission)
            {
                if (isPendingSubmission)
                {
                    _totalEntriesPendingSubmission++;
                }
                if (theEntryWrapper.IsPendingSubmission)
                {
                    _totalEntriesPendingSubmission--;
                }
            }

            // The wrapper is updated afterwards so the next change compares against this value.
            theEntryWrapper.IsPendingSubmission = isPendingSubmission;
        }
        private void ProcessChange_WorkHours(TimeEntryModelWrapper theEntryWrapper)
        {
            if (theEntryWrapper == null || theEntryWrapper.TimeEntry == null)
            {
                return;
            }
            WorkDateCollection workDateCollection = GetWorkDateCollection(theEntryWrapper.WorkDateCollectionKey);
            workDateCollection.ProcessChange_WorkHours(theEntryWrapper);

            // The wrapper's copy of the hours is refreshed after the day recalculates. RemoveEntry
            // later subtracts this copy from TotalWorkHours.
            theEntryWrapper.WorkHoursForDailyTotal = theEntryWrapper.TimeEntry.WorkHoursForDailyTotal;
        }
        private void ProcessChange_WorkDate(TimeEntryModelWrapper theEntryWrapper)
        {
            if (theEntryWrapper?.TimeEntry == null)
            {
                return;
            }
            // Dates are compared as strings. Any text difference counts as a move, even if the day
            // key turns out the same.
            if (theEntryWrapper.TimeEntry.WorkDate == theEntryWrapper.WorkDate)
            {
                //We don't need to do anything if the date hasn't changed.
                //The sort key is the same.
                return;
            }

            var oldCollection = GetWorkDateCollection(theEntryWrapper.WorkDateCollectionKey);
            // The removed wrapper is dropped here. AddEntry builds a fresh wrapper, so the fields
            // set below go to this old object and not to the one the new day stores.
            oldCollection.RemoveEntry(theEntryWrapper.TimeEntry);

            var newCollection = GetWorkDateCollectionSafe(theEntryWrapper.TimeEntry.WorkDateAsDate);
            theEntryWrapper.WorkDateCollectionKey = newCollection.WorkDateCollectionKey;
            theEntryWrapper.TimeEntrySortKey = WorkDateCollection.CalculateTimeEntrySortKey(theEntryWrapper.TimeEntry);
            theEntryWrapper.WorkDate = theEntryWrapper.TimeEntry.WorkDate;
            newCollection.AddEntry(theEntryWrapper.TimeEntry);
            // The id map must be updated, or later lookups would go to the old day.
            timeEntrIdToWorkDateCollectionMap.AddOrUpdate(theEntryWrapper.TimeEntry.TimeEntryId, newCollection.WorkDateCollectionKey);
        }

        /// <summary>
        /// The entry's id must already be the new one, because the day collection rebuilds its sort
        /// key from TimeEntry.TimeEntryId.
        /// </summary>
        private void ProcessChange_TimeEntryId(string oldTimeEntryId, string newTimeEntryId, TimeEntryModelWrapper theEntryWrapper)
        {
            var theCollection = GetWorkDateCollection(theEntryWrapper.WorkDateCollectionKey);
            theCollection.ReplaceTimeEntryId(oldTimeEntryId, newTimeEntryId);
            timeEntrIdToWorkDateCollectionMap.ReplaceKey(oldTimeEntryId, newTimeEntryId);
        }

        #endregion

        public void Dispose()
        {
            _messengerService.Unsubscribe<TimeEntryIdChangedMessage>(this, "TimeEntryIdChanged");
        }
    }

    /// <summary>
    /// Wrapper for the time entry item so we can track properties such as the created date and the
    /// hours worked separatly from the time entry object.  Allowing us to do dynamic reshuffling based
    /// on the data while keeping the time entry object simple.
    /// </summary>
    public class TimeEntryModelWrapper
    {
        /// <summary>
        /// The fields below are snapshots taken when the entry was wrapped. They are refreshed only
        /// through the collection's change handlers, and comparing them with the live entry is how
        /// changes are found.
        /// </summary>
        public TimeEntryModel TimeEntry { get; set; }
        public decimal WorkHoursForDailyTotal;
        public string WorkDate = "";
        public bool IsPendingSubmission;

        public long WorkDateCollectionKey;
        public string TimeEntrySortKey;

        public TimeEntryModelWrapper(TimeEntryModel theEntry)
        {
            TimeEntry = theEntry;
            WorkHoursForDailyTotal = theEntry.WorkHoursForDailyTotal;
            WorkDate = theEntry.WorkDate;
            IsPendingSubmission = theEntry.IsPendingSubmission;
            WorkDateCollectionKey = WorkDateCollection.CalculateWorkDateCollectionSortKey(theEntry.WorkDateAsDate);
            TimeEntrySortKey = WorkDateCollection.CalculateTimeEntrySortKey(theEntry);
        }
    }
}
