/*
 * Holds one titled group of time entries as a list that a view can bind to, along with group
 * totals and a select-all state. The IList members forward to a private list, and Add, Insert and
 * AddRange drop null items. The select-all command and SelectedTimeCardEvent keep AllItemsSelected
 * and each entry's IsSelected in step. The extension methods build groups and add up hours by
 * status.
 */
namespace iTimeKeep.Client.ViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;

	using iTimeKeep.Client.Services;

	using iTK_UniversalCore;

	public class GroupedTimeEntries : ObservableObject, IList<TimeEntryModel>
	{
		#region Fields

		private readonly IMessengerService _messengerService;

		private bool _allItemsSelected;

		private bool _selectionMode;

		private List<TimeEntryModel> _timeEntryList = new List<TimeEntryModel>();

		#endregion

		#region Constructors and Destructors

		public GroupedTimeEntries(IMessengerService messengerService = null)
		{
			// When no messenger is passed in, one is resolved from Factory when the group is
			// built.
			this._messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
			this.SelectAllTimeCardsByDayCommand = new RelayCommand<object>(this.SelectAllTimeCardsByDayHandler);
		}

		#endregion

		#region Interfaces

		#region ICollection<TimeEntryModel>

		/// <summary>
		/// A null item is skipped silently, so Count does not grow.
		/// </summary>
		public void Add(TimeEntryModel item)
		{
			if (item != null)
			{
				this._timeEntryList.Add(item);
			}
		}

		public void Clear()
		{
			this._timeEntryList.Clear();
		}

		public bool Contains(TimeEntryModel item)
		{
			// A null item returns false without searching the list.
			return item != null && this._timeEntryList.Contains(item);
		}

		public void CopyTo(TimeEntryModel[] array, int arrayIndex)
		{
			this._timeEntryList.CopyTo(array, arrayIndex);
		}

		public bool Remove(TimeEntryModel item)
		{
			return this._timeEntryList.Remove(item);
		}



		public int Count => this._timeEntryList.Count;

		public bool IsReadOnly => false;

		#endregion

		#region IEnumerable<TimeEntryModel>

		public IEnumerator<TimeEntryModel> GetEnumerator()
		{
			return this._timeEntryList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#region IList<TimeEntryModel>

		/// <inheritdoc />
		public int IndexOf(TimeEntryModel item)
		{
			return this._timeEntryList.IndexOf(item);
		}

		public void Insert(int index, TimeEntryModel item)
		{
			if (item != null)
			{
				this._timeEntryList.Insert(index, item);
			}
		}

		public void RemoveAt(int index)
		{
			this._timeEntryList.RemoveAt(index);
		}

		public TimeEntryModel this[int index] {
			get => this._timeEntryList[index];
			set => this._timeEntryList[index] = value;
		}

		#endregion

		#endregion

		#region Public Properties

		public string GroupTitle { get; set; }

		/// <summary>
		/// Returns the group itself, so both hour totals read the same backing list.
		/// </summary>
		public IEnumerable<TimeEntryModel> Entries => this;

		/// <summary>
		/// Computed again on every read; an empty group gives zero.
		/// </summary>
		public decimal UnReleasedTime => this.Entries.Where(x => x.isUnReleaseTimeCard()).Sum(x => x.TotalWorkHours());

		public decimal TotalTime => this.Entries.Where(x => x.isTotalTimeCard()).Sum(x => x.TotalWorkHours());

		public bool AllItemsSelected {
			get => this._allItemsSelected;
			set => this.SetValue(ref this._allItemsSelected, value);
		}

		public bool SelectionMode {
			get => this._selectionMode;
			set => this.SetValue(ref this._selectionMode, value);
		}

		#endregion

		#region Commands

		public RelayCommand<object> SelectAllTimeCardsByDayCommand { get; private set; }

		/// <summary>
		/// A null parameter flips the current AllItemsSelected. Any other value must be a boxed
		/// bool, because the cast throws otherwise. Example: AllItemsSelected is false and obj is
		/// null, so it becomes true and every entry then gets IsSelected true.
		/// </summary>
		private void SelectAllTimeCardsByDayHandler(object obj)
		{
			if (obj == null)
			{
				this.AllItemsSelected = !this.AllItemsSelected;
			}
			else {
				var objValue = (bool)obj;

				this.AllItemsSelected = objValue;
			}

			foreach (var timeEntry in this)
			{
				timeEntry.IsSelected = this.AllItemsSelected;
			}

			// Sent only after every entry has been updated, so anything that handles
			// RefreshTimeCardSelected sees the final selection.
			this._messengerService.Send("RefreshTimeCardSelected", "RefreshTimeCardSelected");
		}

		#endregion

		/// <summary>
		/// Runs when one entry's selection changes. Selecting an entry sets AllItemsSelected only
		/// if every entry is now selected. Deselecting clears it at once without scanning the list.
		/// </summary>
		public void SelectedTimeCardEvent(bool isBeingSelected)
		{
			if (isBeingSelected)
			{
				// On an empty group, All returns true.
				var isAllSelected = this.All(x => x.IsSelected);

				this.AllItemsSelected = isAllSelected;
			}
			else
			{

				this.AllItemsSelected = false;
			}
		}

		public void AddRange(IEnumerable<TimeEntryModel> collection)
		{
			this._timeEntryList.AddRange(collection.Where(x => x != null));
		}

		public int RemoveAll(Predicate<TimeEntryModel> predicate)
		{
			return this._timeEntryList.RemoveAll(predicate);
		}
	}

	public static class GroupedTimeEntriesExtensions
	{
		/// <summary>
		/// TotalTime and UnreleasedTime groups get the full title; every other type gets the short
		/// one.
		/// </summary>
		public static GroupedTimeEntries ToGroupedTimeEntry(this IEnumerable<TimeEntryModel> col, TimeEntryType type, string shortTitle, string fullTitle)
		{
			switch (type)
			{
				case TimeEntryType.TotalTime:
				case TimeEntryType.UnreleasedTime:
					return col.ToGroupedTimeEntry(fullTitle);
				default:
					return col.ToGroupedTimeEntry(shortTitle);
			}
		}

		public static GroupedTimeEntries ToGroupedTimeEntry(this IEnumerable<TimeEntryModel> col, string title)
		{
			// No messenger is passed, so the group resolves one from Factory; AddRange then drops
			// nulls from col.
			var grouped = new GroupedTimeEntries() { GroupTitle = title };

			grouped.AddRange(col);

			return grouped;
		}

		/// <summary>
		/// Only Final, FinalEditable and Saved entries count their WorkHours; any other status,
		/// null included, gives zero. Example: a Saved entry of 1.5 hours plus an entry with any
		/// other status add up to 1.5 in GetTotalWorkHours.
		/// </summary>
		public static decimal GetWorkHours(this TimeEntryModel timeEntry)
		{
			switch (timeEntry.Status)
			{
				case "Final":
				case "FinalEditable":
				case "Saved":
					return timeEntry.WorkHours;
				default: return decimal.Zero;
			}
		}

		public static decimal GetTotalWorkHours(this IEnumerable<TimeEntryModel> col)
		{
			return col.Sum(x => x.GetWorkHours());
		}
	}
}
