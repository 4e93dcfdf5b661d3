/*
 * Drives the widget timer for one time entry. Initialize loads the running or paused entry and
 * Create adds a new one; both derive status, accumulated milliseconds and last stop from that
 * entry. Start, Pause, End and Nudge update this local state, tell the widget timer service, and
 * save the id and status so the app can refresh. The total is the accumulated time plus, while
 * running, the time since LastStop, and OnTimerChanged reports it every second while running and
 * after state changes.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels
{
	public class WidgetTimerViewModel
	{
		private const string NOT_CREATED_CLIENT = "CREATE NEW TIME ENTRY";
		private const string NOT_CREATED_MATTER = "Press the Create button if you want to create a new one";

		private const string CREATED_NOT_STARTED_CLIENT = "NEW TIME ENTRY";
		private const string CREATED_NOT_STARTED_MATTER = "Don't forget to edit it in the iTimekeep app";

		public TimerStatus Status { get; private set; }
		public DateTime LastStop { get; private set; }
		public double AccumlatedMilliseconds { get; private set; }

		public delegate void OnTimerChangedDelegate(double miliseconds);
		/// <summary>
		/// Starts with an empty handler, so Invoke works with no subscribers.
		/// </summary>
		public event OnTimerChangedDelegate OnTimerChanged = t => { };

		private readonly ISystemTimer timer;
		private readonly ITimeEntriesExtensionsService timeEntriesExtensionsService;
		private readonly IWidgetTimerService widgetTimerService;
		private TimeEntryModel timeEntry;

		public WidgetTimerViewModel(
			ISystemTimer timer,
			ITimeEntriesExtensionsService timeEntriesExtensionsService,
			IWidgetTimerService widgetTimerService)
		{
			this.timer = timer;
			this.timeEntriesExtensionsService = timeEntriesExtensionsService;
			this.widgetTimerService = widgetTimerService;
		}

		/// <summary>
		/// Initialize form a storage time entry or create a new one
		/// </summary>
		public async Task Initialize()
		{
			// For a running entry the live total is measured from the entry's WorkDateAsDate,
			// since that becomes LastStop.
			timeEntry = await timeEntriesExtensionsService.GetRunningOrPausedTimeEntryModel();
			InitFrom(new StoredTimer
			{
				AccumlatedMilliseconds = (double)timeEntry.TimerAccumulatedMilliseconds,
				LastStop = timeEntry.WorkDateAsDate,
				Status = InitStatus(timeEntry)
			});
		}

		public async Task Create()
		{
			timeEntry = await timeEntriesExtensionsService.AddNewTimeEntry();
			InitFrom(new StoredTimer
			{
				AccumlatedMilliseconds = (double)timeEntry.TimerAccumulatedMilliseconds,
				LastStop = timeEntry.WorkDateAsDate,
				Status = InitStatus(timeEntry)
			});
			timeEntriesExtensionsService.SaveTimeEntryToRefreshInApp(ToModifiedTimeEntryModel());
		}

		/// <summary>
		/// Start or resume timer
		/// </summary>
		public void Start()
		{
			// Start leaves AccumlatedMilliseconds alone, so a resume adds the new run on top of
			// earlier runs.
			LastStop = DateTime.UtcNow;
			Status = TimerStatus.RUNNING;
			RunTimer();
			widgetTimerService.StartTimer(timeEntry);
			timeEntriesExtensionsService.SaveTimeEntryToRefreshInApp(ToModifiedTimeEntryModel());
		}

		/// <summary>
		/// Start pause timer
		/// </summary>
		public void Pause()
		{
			// The run since LastStop is folded in before LastStop moves: 60,000 ms accumulated
			// plus 30 s running gives 90,000.
			AccumlatedMilliseconds += (DateTime.UtcNow - LastStop).TotalMilliseconds;
			LastStop = DateTime.UtcNow;
			Status = TimerStatus.PAUSED;
			widgetTimerService.StopTimer(timeEntry);
			timeEntriesExtensionsService.SaveTimeEntryToRefreshInApp(ToModifiedTimeEntryModel());
		}
		
		/// <summary>
		/// Mark timer as save
		/// </summary>
		public async Task End()
		{
			try
			{
				// The running span is folded into AccumlatedMilliseconds before STOPPED is set,
				// because TotalMilliseconds reads only AccumlatedMilliseconds from then on.
				AccumlatedMilliseconds = TotalMilliseconds;
				Status = TimerStatus.STOPPED;
				var totalTime = TimeSpan.FromMilliseconds(TotalMilliseconds);

				// Only the seconds component is rewritten: 5 min 40 s has more than 36 seconds and
				// becomes 5 min plus 72 s (0.02 h), while 5 min 20 s becomes 5 min 36 s (0.01 h);
				// zero seconds stay as they are.
				if (totalTime.Seconds > 0)
				{
					AccumlatedMilliseconds += TimeSpan.FromHours(totalTime.Seconds > 36 ? 0.02 : 0.01).TotalMilliseconds - TimeSpan.FromSeconds(totalTime.Seconds).TotalMilliseconds;
				}

				LastStop = DateTime.UtcNow;
				await widgetTimerService.EndTimer(timeEntry);
				timeEntriesExtensionsService.SaveTimeEntryToRefreshInApp(ToModifiedTimeEntryModel());
				OnTimerChanged.Invoke(TotalMilliseconds);
			}
			catch (Exception)
			{
				throw;
			}
		}

		public void Nudge(int timeInMinutes)
		{
			if (Status != TimerStatus.RUNNING && Status != TimerStatus.PAUSED)
			{
				throw new WidgetException(
					"NUDGE error",
					"Nudge only can be used when the timer is Running or Paused");
			}

			var accumulatedMillisecond = widgetTimerService.NudgeTimer(timeInMinutes, timeEntry);

			// A zero from the service resets the local total; any other value is added to it.
			if (accumulatedMillisecond == 0)
			{
				AccumlatedMilliseconds = 0; //Reset stopwatch
			}
			else
			{
				AccumlatedMilliseconds += accumulatedMillisecond;
			}

			timeEntriesExtensionsService.SaveTimeEntryToRefreshInApp(ToModifiedTimeEntryModel());
			OnTimerChanged.Invoke(TotalMilliseconds);
		}

		public string ClientName
		{
			get
			{
				// CREATED shows the create prompt; otherwise the matter's client name, or the
				// new-entry text when that name is empty.
				if (Status == TimerStatus.CREATED)
				{
					return NOT_CREATED_CLIENT;
				}

				if (!string.IsNullOrEmpty(timeEntry?.TheMatter?.ClientName))
				{
					return timeEntry?.TheMatter?.ClientName;
				}
				return CREATED_NOT_STARTED_CLIENT;
			}
		}

		public string MatterDescription
		{
			get
			{
				if (Status == TimerStatus.CREATED)
				{
					return NOT_CREATED_MATTER;
				}

				if (!string.IsNullOrEmpty(timeEntry?.TheMatter?.MatterDescription))
				{
					return timeEntry?.TheMatter?.MatterDescription;
				}

				return CREATED_NOT_STARTED_MATTER;
			}
		}

		public string TimeEntryId => timeEntry?.TimeEntryId;
		public TimeEntryModel TimeEntry => timeEntry;

		public string TimeFormatedWithSecons
		{
			get
			{
				if (Status == TimerStatus.STOPPED)
				{
					return timeEntry.WorkHoursFormatted;
				}

				if (!string.IsNullOrWhiteSpace(timeEntry.TotalTimerRunningTimeInMsFormatted))
				{
					return timeEntry.TotalTimerRunningTimeInMsFormatted;
				}

				return "0:00:00";
			}
		}

		/// <summary>
		/// Status is set before the switch, and the final Invoke uses it to choose between the live
		/// and the stored total.
		/// </summary>
		private void InitFrom(StoredTimer stored)
		{
			Status = stored.Status;
			LastStop = stored.LastStop;
			AccumlatedMilliseconds = stored.AccumlatedMilliseconds;

			switch (Status)
			{
				case TimerStatus.RUNNING:
					RunTimer();
					break;
				case TimerStatus.PAUSED:
					// On load, a paused entry keeps its stored accumulated total; time spent
					// paused is not counted.
					break;
			}

			OnTimerChanged.Invoke(TotalMilliseconds);
		}

		private double TotalMilliseconds => Status == TimerStatus.RUNNING ? (DateTime.UtcNow - LastStop).TotalMilliseconds + AccumlatedMilliseconds : (double)AccumlatedMilliseconds;

		private void RunTimer()
		{
			// Ticks every second; the callback reports whether Status is still RUNNING, so ticks
			// after a pause or end return false.
			timer.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
				OnTimerChanged.Invoke(TotalMilliseconds);
				return Status == TimerStatus.RUNNING;
			});
		}

		private TimerStatus InitStatus(TimeEntryModel time)
		{
			// Later checks override earlier ones: an id gives NOT_STARTED, and the current-timer
			// flags give RUNNING or PAUSED even without an id.
			var status = TimerStatus.CREATED;

			if (!string.IsNullOrEmpty(time.TimeEntryId))
			{
				status = TimerStatus.NOT_STARTED;
			}

			if (time.IsCurrentTimerAndCanPauseTimer)
			{
				status = TimerStatus.RUNNING;
			}
			else if (time.IsCurrentTimerAndCanResumeTimer)
			{
				status = TimerStatus.PAUSED;
			}

			return status;
		}

		/// <summary>
		/// Carries only the id and status, which is what every refresh save in this class sends.
		/// </summary>
		public ModifiedTimeEntryModel ToModifiedTimeEntryModel()
		{
			return new ModifiedTimeEntryModel
			{
				TimeEntryId = TimeEntryId,
				TimeEntryStatus = Status
			};
		}
	}
}
