/*
 * View model for a date picker that reports the chosen date through a SelectedHandler callback and
 * then closes itself. Both constructors run Init, which defaults an empty title, creates the four
 * commands and stores the start date and callback; only the time-entry constructor sets
 * CurrentTimeEntry. Today, Yesterday and Done each await the callback before popping the view,
 * while Cancel pops without calling it.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;

namespace iTK_UniversalCore.ViewModels
{
	public class SelectWorkDateViewModel : ViewModelBase
	{
		public SelectedHandler CallWhenSelected { get; set; }

		public SelectWorkDateViewModel(DateTime theDate,  SelectedHandler callWhenSelected, string title = "") : base("SelectWorkDate")
		{
			Init(theDate, callWhenSelected, title);
		}

		public SelectWorkDateViewModel(TimeEntryModel theEntry, SelectedHandler callWhenSelected, string title = "") : base("SelectWorkDate")
		{
			CurrentTimeEntry = theEntry;
			Init(CurrentTimeEntry.WorkDateAsDate, callWhenSelected, title);
		}

		public void Init(DateTime startDate, SelectedHandler callWhenSelected, string title = "")
		{
			if (string.IsNullOrEmpty(title))
			{
				title = "Select date";
			}

			SetTodayCommand = new AsyncCommand(SetTodayHandler, "SetTodayCommand");
			SetYesterdayCommand = new AsyncCommand(SetYesterdayHandler, "SetYesterdayCommand");
			DoneCommand = new AsyncCommand(DoneHandler, "WorkDateDoneCommand");
			CancelCommand = new AsyncCommand(CancelHandler, "CancelCommand");

			TheDate = startDate;
			CallWhenSelected = callWhenSelected;
			Title = title;
		}

		public AsyncCommand SetTodayCommand { get; private set; }
		public AsyncCommand SetYesterdayCommand { get; private set; }
		public AsyncCommand DoneCommand { get; private set; }
		public AsyncCommand CancelCommand { get; private set; }
		public TimeEntryModel CurrentTimeEntry { get; private set; }
		/// <summary>
		/// Has no change notification, unlike Title; DoneHandler reports whatever value it holds
		/// when Done runs.
		/// </summary>
		public DateTime TheDate { get; set; }

		private string _title;
		public string Title
		{
			get { return _title; }
			set { SetValue(ref _title, value, nameof(Title)); }
		}
        
		private async Task SetTodayHandler()
		{
			// DateTime.Now includes the current time of day, and the Yesterday handler subtracts
			// exactly one day from it, so 10:30 today is reported as 10:30 on the previous day.
			await CallWhenSelected(DateTime.Now);
			await ViewManager.PopView(this);
		}

		private async Task SetYesterdayHandler()
		{
			await CallWhenSelected(DateTime.Now.AddDays(-1));
			await ViewManager.PopView(this);
		}

		private async Task DoneHandler()
		{
			await CallWhenSelected(TheDate);
			await ViewManager.PopView(this);
		}

		private async Task CancelHandler()
		{
			await ViewManager.PopView(this);
		}

		public delegate Task SelectedHandler(DateTime selectedValue);
	}
}
