using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore
{
	/// <summary>
	/// Helpers for the timer lists of the timers screen.
	/// </summary>
	public static class TimerCollectionExtensions
	{
		/// <summary>
		/// Removes the timers of the same time entry as the given one.
		/// </summary>
		public static void RemoveTimer(this ICollection<Timer> timers, Timer timer)
		{
			foreach (var same in timers.Where(t => t == timer || t.TimeEntry?.TimeEntryId == timer.TimeEntry?.TimeEntryId).ToList())
				timers.Remove(same);
		}
	}
}
