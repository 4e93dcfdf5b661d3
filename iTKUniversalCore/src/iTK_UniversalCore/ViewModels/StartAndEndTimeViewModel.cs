/*
 * Edit component that lets the user change a time entry's start and end times through two async
 * commands. Each handler keeps only the time of day of the picked value and joins it to the
 * entry's existing time, or to the work date when that time is unset. It then writes the result
 * into the entry and asks the start/end service to recalculate. The CanExecute checks build the
 * same candidate time and ask the service whether it fits with the other bound and the hours.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeep.Client.ViewModels.Model.Exceptions.StartAndEndTime;
using iTimeKeep.Client.ViewModels.Services.StartEndTimeEntry;
using iTK_UniversalCore.ViewModels.Base;

namespace iTK_UniversalCore.ViewModels
{
	public class StartAndEndTimeViewModel : EditTimeComponentViewModel
	{
		private readonly IStartEndTimeEntryService _startEndTimeEntryService;
		public StartAndEndTimeViewModel(string name, TimeEntryModel currentTimeEntry,
			INavigationService navigationService = null, ITelemetry telemetry = null,
			IViewManager viewManager = null, IMessengerService messengerService = null, IStartEndTimeEntryService startEndTimeEntryService = null)
			: base(name, currentTimeEntry, navigationService, telemetry, viewManager, messengerService)
		{
			_startEndTimeEntryService = startEndTimeEntryService ?? Factory.Resolve<IStartEndTimeEntryService>();
			ChangeEndTimeCommand =
				new AsyncCommand<DateTime?>(ChangeEndTimeHandler, CanExecuteChangeEndTime, nameof(ChangeEndTimeCommand), this, false);
			ChangeStartTimeCommand =
				new AsyncCommand<DateTime?>(ChangeStartTimeHandler, CanExecuteChangeStartTime, nameof(ChangeStartTimeCommand), this, false);
		}

		public IAsyncCommand<DateTime?> ChangeStartTimeCommand { get; private set; }

		public IAsyncCommand<DateTime?> ChangeEndTimeCommand { get; private set; }

		/// <summary>
		/// Example: start 09:15 and a pick of 10:30 gives the same date at 10:30; with no start,
		/// the work date at 10:30. If the service throws StartTimeGreaterThatEndTimeException, the
		/// previous start is restored. The other two exceptions are swallowed and leave the new
		/// start in place. arg is dereferenced unchecked; CanExecuteChangeStartTime returns false
		/// for null.
		/// </summary>
		private async Task ChangeStartTimeHandler(DateTime? arg)
		{
			DateTime? oldTime = CurrentTimeEntry.StartTime;
			try
			{
				CurrentTimeEntry.StartTime = iTimeKeepUtils.IncludeTimeSpanToDate(CurrentTimeEntry.StartTime != null ? CurrentTimeEntry.StartTime : CurrentTimeEntry.WorkDateAsDate,
					arg.Value.TimeOfDay);
				await _startEndTimeEntryService.CalculateStartEnd(CurrentTimeEntry);
			}
			catch (StartTimeGreaterThatEndTimeException)
			{
				CurrentTimeEntry.StartTime = oldTime;
			}
			catch (NegativeForWorkHoursException)
			{
			}
			catch (EndTimeNotDefinedException)
			{ }

		}

		/// <summary>
		/// Checks the candidate start against the current end and hours.
		/// </summary>
		private bool CanExecuteChangeStartTime(DateTime? arg)
		{
			if (arg == null)
				return false;

			return _startEndTimeEntryService.CanExecuteStartEnd(iTimeKeepUtils.IncludeTimeSpanToDate(CurrentTimeEntry.StartTime != null ? CurrentTimeEntry.StartTime : CurrentTimeEntry.WorkDateAsDate,
					arg.Value.TimeOfDay),
				CurrentTimeEntry.EndTime,
				CurrentTimeEntry.WorkHours);
		}

		/// <summary>
		/// Mirrors the start handler for the end time: only the start-after-end exception restores
		/// the previous end.
		/// </summary>
		private async Task ChangeEndTimeHandler(DateTime? arg)
		{
			DateTime? oldTime = CurrentTimeEntry.EndTime;
			try
			{
				CurrentTimeEntry.EndTime =
					iTimeKeepUtils.IncludeTimeSpanToDate(CurrentTimeEntry.EndTime != null ? CurrentTimeEntry.EndTime : CurrentTimeEntry.WorkDateAsDate,
						arg.Value.TimeOfDay);
				await _startEndTimeEntryService.CalculateStartEnd(CurrentTimeEntry);
			}
			catch (StartTimeGreaterThatEndTimeException)
			{
				CurrentTimeEntry.EndTime = oldTime;
			}
			catch (NegativeForWorkHoursException)
			{
			}
			catch (EndTimeNotDefinedException)
			{ }
		}

		/// <summary>
		/// Checks the current start against the candidate end, built the same way as in the
		/// handler.
		/// </summary>
		private bool CanExecuteChangeEndTime(DateTime? arg)
		{
			if (arg == null)
				return false;

			return _startEndTimeEntryService.CanExecuteStartEnd(CurrentTimeEntry.StartTime,
				iTimeKeepUtils.IncludeTimeSpanToDate(CurrentTimeEntry.EndTime != null ? CurrentTimeEntry.EndTime : CurrentTimeEntry.WorkDateAsDate,
					arg.Value.TimeOfDay),
				CurrentTimeEntry.WorkHours);
		}
	}
}
