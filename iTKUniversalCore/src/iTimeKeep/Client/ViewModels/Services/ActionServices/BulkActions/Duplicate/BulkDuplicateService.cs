/*
 * Duplicates a set of time entries onto one date by starting every copy's add call at once and
 * waiting for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTK_UniversalCore;
using Splat;

namespace iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Duplicate
{
	public class BulkDuplicateService : IBulkDuplicateService
	{
		private readonly ITimeEntriesService _timeEntriesService;

		public BulkDuplicateService(ITimeEntriesService timeEntriesService = null)
		{
			_timeEntriesService = timeEntriesService ?? Factory.Resolve<ITimeEntriesService>();
		}

		public async Task<int> BulkDuplicate(IEnumerable<TimeEntryModel> entries, DateTime date)
		{
			// ToList starts each DuplicateEntry call here, so all adds run concurrently rather
			// than one after another.
			var tasks = entries.Select(e => DuplicateEntry(e, date)).ToList();
			await Task.WhenAll(tasks);
			// Returns the number of entries passed in. If any add fails, WhenAll throws and no
			// count is returned.
			return tasks.Count;
		}

		private async Task DuplicateEntry(TimeEntryModel timeEntryModel, DateTime date)
		{
			// Copies each entry and moves the copy to the given date before adding it.
			var timeEntryDuplicated = timeEntryModel.DuplicateEntry(true, "MyTimeItemDuplicated");
			timeEntryDuplicated.WorkDateAsDate = date;
			await _timeEntriesService.AddTimeEntryOrSubmit(timeEntryDuplicated, false);
		}
	}
}
