/*
 * Groups the time entries of one work date for display. Each entry is stored as a
 * TimeEntryModelWrapper keyed by its id, and a second sorted index maps sort keys to ids so that
 * enumeration follows sort-key order. TimecardCollection creates one instance per date key and
 * drives it through AddEntry, RemoveEntry, ProcessChange_WorkHours and ReplaceTimeEntryId.
 * TotalWorkHours is kept as a running sum of deltas. UnReleasedTime and TotalTime are recomputed
 * by a full scan after each change. The day's select-all state is derived from the IsSelected flag
 * of every entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
    public class WorkDateCollection : TimeKeepViewModelSimplified, IEnumerable<TimeEntryModel>
    {
        /// <summary>
        /// Must hold the same entries as sortedTimeEntryIds. The enumerators look up each id from
        /// that index here, so an id present only in the index has no wrapper to return.
        /// </summary>
        CustomConcurrentDictionary<string, TimeEntryModelWrapper> timeEntries = new CustomConcurrentDictionary<string, TimeEntryModelWrapper>();
        /// <summary>
        /// Keys come from CalculateTimeEntrySortKey and values are entry ids. SortedDictionary
        /// keeps keys ascending, which fixes the order in which entries are listed.
        /// </summary>
        SortedDictionary<string, string> sortedTimeEntryIds = new SortedDictionary<string, string>();

        readonly IMessengerService _messengerService;
        private bool _allItemsSelected;
        private bool _selectionMode;
        private decimal _totalWorkHours;
        private decimal _unreleasedTime;
        private decimal _totalTime;
        private bool _isFullTimecardDataLoaded;
        public WorkDateCollection(long workDateCollectionKey, DateTime workDate, IMessengerService messengerService = null)
        {
            _messengerService = messengerService ?? Factory.Resolve<IMessengerService>();

            WorkDateCollectionKey = workDateCollectionKey;
            WorkDate = workDate;
            TotalWorkHours = decimal.Zero;
            IsFullTimecardDataLoaded = false;
            SelectAllTimeCardsByDayCommand = new RelayCommand<object>(SelectAllTimeCardsByDayHandler);
        }

        public long WorkDateCollectionKey { get; set; }
        public DateTime WorkDate { get; private set; }
        public string WorkDateFormatted
        {
            get => WorkDate.ToGroupDateFormat();
        }
        public bool AllItemsSelected
        {
            get => _allItemsSelected;
            set => SetValue(ref _allItemsSelected, value);
        }

        public bool SelectionMode
        {
            get => _selectionMode;
            set => SetValue(ref _selectionMode, value);
        }

        public RelayCommand<object> SelectAllTimeCardsByDayCommand { get; private set; }
        /// <summary>
        /// A null argument toggles the current state. Any other argument is cast to bool, so it
        /// must be a boxed bool. The result is copied to every entry's IsSelected before the
        /// refresh message is sent.
        /// </summary>
        private void SelectAllTimeCardsByDayHandler(object obj)
        {
            if (obj == null)
            {
                AllItemsSelected = !AllItemsSelected;
            }
            else
            {
                bool selectAll = (bool)obj;
                AllItemsSelected = selectAll;
            }

            foreach (var wrapper in timeEntries)
            {
                wrapper.TimeEntry.IsSelected = AllItemsSelected;

            }
            _messengerService.Send("RefreshTimeCardSelected", "RefreshTimeCardSelected");
        }

        /// <summary>
        /// Selecting one card sets AllItemsSelected only when every card in the day is now
        /// selected. Deselecting any card always clears it.
        /// </summary>
        public void SelectedTimeCardEvent(bool isBeingSelected)
        {
            if (isBeingSelected)
            {
                var selectedAll = timeEntries.Select(x => x.TimeEntry).All(x => x.IsSelected);
                AllItemsSelected = selectedAll;
            }
            else
            {
                AllItemsSelected = false;
            }
        }

        public decimal TotalWorkHours
        {
            get => _totalWorkHours;
            set
            {
                if (value != _totalWorkHours)
                {
                    _totalWorkHours = value;
                    OnPropertyChanged(nameof(TotalWorkHours));
                    OnPropertyChanged(nameof(SectionTitle));
                }
            }
        }
        public decimal UnReleasedTime
        {
            get => _unreleasedTime;
            set => SetValue(ref _unreleasedTime, value);
        }
        public decimal TotalTime
        {
            get => _totalTime;
            set => SetValue(ref _totalTime, value);
        }

        public bool IsFullTimecardDataLoaded
        {
            get => _isFullTimecardDataLoaded;
            set
            {
                if (_isFullTimecardDataLoaded != value)
                {
                    _isFullTimecardDataLoaded = value;
                    OnPropertyChanged(nameof(IsFullTimecardDataLoaded));
                    OnPropertyChanged(nameof(SectionTitle));
                }
            }
        }

        public string SectionTitle
        {
            get => WorkDateFormatted;
        }

        /// <summary>
        /// Subtracting from long.MaxValue reverses the order, so a later date (more ticks) gets a
        /// smaller key and sorts first in the ascending dictionary. The key uses the full tick
        /// count, so two times on the same day give different keys unless the caller passes a
        /// midnight date, as GetWorkDateCollection(DateTime) does.
        /// </summary>
        static public long CalculateWorkDateCollectionSortKey(DateTime workDate)
        {
            //When sorted descending, this computer key will be the same for all times for a given date.
            //The "long.MaxValue - workDate.Ticks" ensures that older work dates end up later in
            //the dictionary.
            return long.MaxValue - workDate.Ticks;
        }

        /// <summary>
        /// Uses the same inversion, so entries with a larger CreatedOnAsSortable sort first. The
        /// "_" plus id suffix keeps keys distinct when two entries share a creation value, and it
        /// means the key changes whenever the id changes.
        /// </summary>
        static public string CalculateTimeEntrySortKey(TimeEntryModel forThisEntry)
        {
            return (long.MaxValue - forThisEntry.CreatedOnAsSortable).ToString() + "_" + forThisEntry.TimeEntryId;
        }

        #region IEnumerable<TimeEntryModel> Members

        /// <summary>
        /// Returns an IEnumerator that iterates through a collection.
        /// In this case it returns all the time entries in the collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Returns an IEnumerator that iterates through a collection.
        /// In this case it returns all the time entries in the collection.
        /// </summary>
        public IEnumerator<TimeEntryModel> GetEnumerator()
        {
            foreach (var keyValuePair in sortedTimeEntryIds)
            {
                var thisTimeEntry = timeEntries[keyValuePair.Value];
                yield return thisTimeEntry.TimeEntry;
            }
        }

        //https://stackoverflow.com/questions/253350/is-there-a-c-sharp-analog-to-javas-fail-fast-iterators

        public IEnumerator<TimeEntryModel> GetFilteredEnumerator(TimecardCollection.TimecardFilter filterCriteriaToMeet)
        {
            foreach (var keyValuePair in sortedTimeEntryIds)
            {
                var thisTimeEntry = timeEntries[keyValuePair.Value];
                if (filterCriteriaToMeet(thisTimeEntry.TimeEntry))
                {
                    yield return thisTimeEntry.TimeEntry;
                }
            }
        }
        #endregion
        /// <summary>
        /// TryAdd skips an id that is already stored, but SortedDictionary.Add throws if the sort
        /// key already exists. The selection flag is written to the field directly, so no
        /// property-change notification is raised for it.
        /// </summary>
        public TimeEntryModelWrapper AddEntry(TimeEntryModel theEntry)
        {
            var theEntryWrapper = new TimeEntryModelWrapper(theEntry);
            timeEntries.TryAdd(theEntry.TimeEntryId, theEntryWrapper);
            sortedTimeEntryIds.Add(theEntryWrapper.TimeEntrySortKey, theEntry.TimeEntryId);
            TotalWorkHours += theEntryWrapper.WorkHoursForDailyTotal;
            _allItemsSelected = timeEntries.All(t => t.TimeEntry.IsSelected);
            CalculateTotalsHours();
            return theEntryWrapper;
        }

        /// <summary>
        /// Returns null when the id is unknown. The total is reduced by the wrapper's cached hours
        /// rather than the entry's current hours, which undoes exactly what AddEntry or the last
        /// hours change added.
        /// </summary>
        public TimeEntryModelWrapper RemoveEntry(TimeEntryModel theEntry)
        {
            var theEntryWrapper = timeEntries.GetValueOrDefault(theEntry.TimeEntryId, null);
            if (theEntryWrapper == null)
            {
                return null;
            }

            TotalWorkHours -= theEntryWrapper.WorkHoursForDailyTotal;
            timeEntries.Remove(theEntry.TimeEntryId);
            sortedTimeEntryIds.Remove(theEntryWrapper.TimeEntrySortKey);
            CalculateTotalsHours();
            return theEntryWrapper;
        }

        /// <summary>
        /// Expects oldTimeEntryId to be present, because the wrapper is used without a null check.
        /// The sort key is recomputed since it embeds the id, and the new key is added only if it
        /// is not already in the index.
        /// </summary>
        public void ReplaceTimeEntryId(string oldTimeEntryId, string newTimeEntryId)
        {
            var theEntryWrapper = GetValueOrDefault(oldTimeEntryId);
            string oldSortKey = theEntryWrapper.TimeEntrySortKey;
            string newSortKey = CalculateTimeEntrySortKey(theEntryWrapper.TimeEntry);

            timeEntries.ReplaceKey(oldTimeEntryId, newTimeEntryId);
            sortedTimeEntryIds.Remove(oldSortKey);
            theEntryWrapper.TimeEntrySortKey = newSortKey;
            if (!sortedTimeEntryIds.ContainsKey(newSortKey))
            {
                sortedTimeEntryIds.Add(newSortKey, newTimeEntryId);
            }
        }

        public TimeEntryModelWrapper GetValueOrDefault(string timeEntryId)
        {
            return timeEntries.GetValueOrDefault(timeEntryId, null);
        }
        public bool IsEmpty()
        {
            return sortedTimeEntryIds.Count == 0;
        }

        /// <summary>
        /// Applies the difference between the entry's current hours and the wrapper's cached value.
        /// For example, cached 1.5 and current 2.0 raises the total by 0.5. TimecardCollection
        /// updates the cache only after this call, so calling this twice without that update would
        /// count the difference twice.
        /// </summary>
        public void ProcessChange_WorkHours(TimeEntryModelWrapper theEntryWrapper)
        {
            if (theEntryWrapper == null)
            {
                return;
            }
            TotalWorkHours += theEntryWrapper.TimeEntry.WorkHoursForDailyTotal - theEntryWrapper.WorkHoursForDailyTotal;
            CalculateTotalsHours();
        }

        /// <summary>
        /// Scans every entry instead of applying deltas, so these two totals never drift from the
        /// entries' current state.
        /// </summary>
        private void CalculateTotalsHours()
        {
            UnReleasedTime = timeEntries.Where(x => x.TimeEntry.isUnReleaseTimeCard()).Sum(x => x.TimeEntry.TotalWorkHours());
            TotalTime = timeEntries.Where(x => x.TimeEntry.isTotalTimeCard()).Sum(x => x.TimeEntry.TotalWorkHours());
        }
    }
}
