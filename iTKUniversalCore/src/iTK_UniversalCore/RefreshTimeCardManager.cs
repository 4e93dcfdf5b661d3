using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	/// <summary>
	/// Re-checks entries still "Saving" against the server at scheduled times, on a five-second
	/// system timer.
	/// </summary>
	public class RefreshTimeCardManager : IRefreshTimeCardManager
	{
		//
		// PRIVATE VARIABLES
		//
		private readonly IAlvatiaWebApiService _alvatiaWebApiService;
		private readonly ITimeCardManager _timeCardManager;
		private readonly IMessengerService _messengerService;

		//
		// LOCKING
		//
		private static Object lockObject = new Object();

		//
		// private dictionary...
		// Key -> TimeEntryId
		// Value -> list of UTC DateTimes
		//
		private CustomConcurrentDictionary<string, List<DateTime>> ScheduledRefreshTimesUTC =
			new CustomConcurrentDictionary<string, List<DateTime>>();

		public RefreshTimeCardManager(IMessengerService messengerService = null, ITimeCardManager timeCardManager = null, IAlvatiaWebApiService alvatiaWebApiService = null)
		{
			_messengerService = messengerService ?? Factory.Resolve<IMessengerService>();
			_timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
			_alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
		}

		//
		// this is called from Core as a starter on platforms that need it
		//
		public void InitTimeCardRefreshManager()
		{
			//
			// ALL PLATFORMS ARE NOW USING THE SAME TIMER..., reasoning for this timer is as follows:
			//
			// 1. it's not the actual UI timer because the UI timer is platform dependant...,
			// 2. we need it to be platform independent so a real clock is the only thing that works to that since
			// a. responds to wall clock, keeps up 24 hours a day,
			// b. .NET's timer uses a threadpool..., and wouldn't be a reliable way to wake up because it uses threads
			//

			//
			// [[[[[[[[[[[[[[ SYSTEM CALLBACK THAT RUNS EVERY # SECONDS ]]]]]]]]]]]]]]
			//
			ApplicationModel.Model.SystemTimer.StartTimer(new TimeSpan(0, 0, 0, 5, 0), HandleSystemTimerTick);

			//
			// LISTEN FOR TIME ENTRY ID CHANGES...
			//
			_messengerService.Subscribe<TimeEntryIdChangedMessage>(this, "TimeEntryIdChanged",
				Model_TimeEntryIdChanged);
		}

		//
		// CALLED WHENEVER A TIME ENTRY ID CHANGES
		//
		private void Model_TimeEntryIdChanged(TimeEntryIdChangedMessage obj)
		{
			Model_TimeEntryIdChanged(obj.OldTimeEntryId, obj.NewTimeEntryId);
		}

		//
		// PUBLIC METHODS
		//
		public void QueueRefreshForTimecard(string timeEntryId, List<int> secondsFromNow)
		{
			// Replaces, rather than merges, any schedule already queued for the entry.
			ScheduledRefreshTimesUTC.AddOrUpdate(timeEntryId, CreateRefreshTimesUTC(secondsFromNow));
		}

		//
		// INSERT TIMES IN THE FUTURE...
		//
		private static List<DateTime> CreateRefreshTimesUTC(List<int> secondsFromNow)
		{
			// Sorts the caller's list in place so the earliest time is first, which
			// ShouldRefreshEntry relies on. Example: [30, 5] becomes [5, 30], giving now+5s then
			// now+30s.
			secondsFromNow.Sort();

			var theList = new List<DateTime>();
			var now = DateTime.UtcNow;

			foreach (var val in secondsFromNow)
			{
				// Values are whole seconds; a negative value gives a time already past, refreshed
				// on the next tick.
				var timeSpan = new TimeSpan(0, 0, val);
				var result = now.Add(timeSpan);
				theList.Add(result);
			}

			return theList;
		}

		//
		// PRIVATE HELPERS
		//
		private void Model_TimeEntryIdChanged(string oldTimeEntryId, string newTimeEntryId)
		{
			// Both ids are needed to move a schedule to the new id.
			if (string.IsNullOrWhiteSpace(oldTimeEntryId) || string.IsNullOrWhiteSpace(newTimeEntryId))
				return;

			//
			// maintain our jit scheduled refreshes on new time ids
			//
			if (ScheduledRefreshTimesUTC.ContainsKey(oldTimeEntryId))
				ScheduledRefreshTimesUTC.ReplaceKey(oldTimeEntryId, newTimeEntryId);
		}

		private bool ShouldRefreshEntry(string timeEntryId)
		{
			var scheduledJitRefreshes = ScheduledRefreshTimesUTC.GetValueOrDefault(timeEntryId);
			// An entry with no times left is dropped, so IsEmpty becomes true once nothing is
			// pending.
			if (scheduledJitRefreshes == null || scheduledJitRefreshes.Count <= 0)
			{
				//
				// ensure accurate indicator if the list was empty...
				//
				ScheduledRefreshTimesUTC.Remove(timeEntryId);
				return false;
			}

			var timeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(timeEntryId);
			// Entries that are gone or no longer saving need no refresh, so their schedule is
			// dropped.
			if (timeEntry == null || timeEntry.Status != "Saving")
			{
				//
				// ensure accurate indicator if the list was empty...
				//
				ScheduledRefreshTimesUTC.Remove(timeEntryId);
				return false;
			}

			var theScheduledTimeUTC = scheduledJitRefreshes[0];
			var now = DateTime.UtcNow;
			// Only the earliest time is checked, and at most one time is used up per tick.
			if (theScheduledTimeUTC >= now)
				return false;

			//
			// remove the time we are about to handle...
			//
			scheduledJitRefreshes.RemoveAt(0);

			return true;
		}

		private void RefreshTimeEntries(List<string> forTheseTimeEntryIds)
		{
			//
			// get the next ones to refresh
			//
			var request = new Request_GetTimeEntriesById();
			request.TimeEntryIds = forTheseTimeEntryIds;
			// Fetched entries only; matters are not requested.
			request.IncludeMatterInformation = false;

			// Blocks the timer callback until the server responds; running on the default
			// scheduler avoids waiting on a captured context.
			var serviceResponse = AsyncHelper.RunSync(() => _alvatiaWebApiService.GetTimeEntriesById(request));

			//
			// HANDLE SERVICE RESPONSE ERRORS
			//
			if (serviceResponse.Status.IsError())
				return;

			foreach (var entry in serviceResponse.Response.TheTimeEntries)
			{
				var timeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(entry.TimeEntryId);
				// Entries are only updated when the server status differs from the local one.
				if (timeEntry != null && entry.Metadata.Status != timeEntry.Status)
					timeEntry.RefreshEntryWithNewDataAndNotify(entry, false);
			}
		}

		private bool HandleSystemTimerTick()
		{
			//
			// if we can acquire the lock..., do the work..., otherwise skip this..., status updates and jit refreshes can be skipped without consequences..
			//
			var gotLock = Monitor.TryEnter(lockObject);
			// Another tick still holds the lock; this tick is skipped and the callback reports
			// true.
			if (!gotLock)
				return true;

			try
			{
				CheckRefreshSchedule();
			}
			finally
			{
				Monitor.Exit(lockObject);
			}

			// Always returns true; the timer is kept running, as assumed here.
			return true;
		}

		private void CheckRefreshSchedule()
		{
			if (ScheduledRefreshTimesUTC.IsEmpty)
				return;

			var needsRefreshTimeEntryIds = new List<string>();
			// AllKeys is iterated while ShouldRefreshEntry may remove entries.
			foreach (var timeEntryId in ScheduledRefreshTimesUTC.AllKeys())
				if (ShouldRefreshEntry(timeEntryId))
					needsRefreshTimeEntryIds.Add(timeEntryId);

			if (needsRefreshTimeEntryIds.Count > 0)
				RefreshTimeEntries(needsRefreshTimeEntryIds);
		}

		private static class AsyncHelper
		{
			private static readonly TaskFactory _myTaskFactory = new TaskFactory(CancellationToken.None,
				TaskCreationOptions.None, TaskContinuationOptions.None, TaskScheduler.Default);

			public static TResult RunSync<TResult>(Func<Task<TResult>> func)
			{
				return _myTaskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
			}

			public static void RunSync(Func<Task> func)
			{
				_myTaskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();
			}
		}
	}
}
