/*
 * Copies a timer change received as a real-time message onto the matching local time entry,
 * setting its accumulated time and start time. The message is dropped when its type doesn't match,
 * its payload is null or the entry isn't held locally.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	public class MessageHandlerTimerChanged : MessageHandlerBase
	{
		//
		// PRIVATE VARIABLES
		//
		private readonly ITimeCardManager _timeCardManager;

		//
		// CONSTRUCTOR
		//
		public MessageHandlerTimerChanged(ITimeCardManager timeCardManager = null) : base("TimerChanged")
		{
			_timeCardManager = timeCardManager ?? Factory.Resolve<ITimeCardManager>();
		}

		//
		// HANDLE THE MESSAGE
		//
		public override Task ProcessMessage(Message message)
		{
			if (message.MessageType != GetName())
				return Task.CompletedTask;

			var payload = GetPayload<MessagePayload_TimerChanged>(message);
			if (payload == null)
				return Task.CompletedTask;

			var timeEntry = _timeCardManager.TimeEntries.GetValueOrDefaultEntry(payload.ChangedTimer.TimeEntryInfo.TimeEntryId);
			if (timeEntry == null)
				return Task.CompletedTask;

			DateTime? startingTimeUTC = null;
			// A blank start time leaves startingTimeUTC null, so SetTimer gets only the
			// accumulated milliseconds.
			if (!string.IsNullOrWhiteSpace(payload.ChangedTimer.StartingTimeUTC))
				startingTimeUTC = payload.ChangedTimer.StartingTimeUTC.ParseUTCDateTime(true);

			timeEntry.SetTimer(payload.ChangedTimer.AccumulatedMilliseconds, startingTimeUTC);

			// A running timer becomes the manager's current timer; a stopped one leaves
			// CurrentTimerId as it was.
			if (timeEntry.IsTimerRunning)
				_timeCardManager.CurrentTimerId = timeEntry.TimeEntryId;

			return Task.CompletedTask;
		}
	}
}
