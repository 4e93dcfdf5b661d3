/*
 * Pairs a nudge amount in minutes with the async action that applies it; both are fixed at
 * construction.
 */
using System;
using System.Threading.Tasks;

namespace iTimeKeep.Client.ViewModels.ViewModels.TimeEntries.Models
{
	public class StartAndTimeNudgeOperation
	{
		public StartAndTimeNudgeOperation(decimal nudgeTimeInMinutes, Func<Task> nudgeAction)
		{
			NudgeTimeInMinutes = nudgeTimeInMinutes;
			NudgeAction = nudgeAction;
		}

		public decimal NudgeTimeInMinutes { private set; get; }

		public Func<Task> NudgeAction { private set; get; }
	}
}
