/*
 * Deletes a batch of time entries through the delete-entry service, starting each delete as the
 * sequence is enumerated, awaiting them together and returning how many came back with "OK".
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client.ViewModels.Extensions;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Delete
{
	public class BulkDeleteService : IBulkDeleteService
	{
		private readonly IDeleteEntryService _deleteEntryService;

		public BulkDeleteService(IDeleteEntryService deleteEntryService = null)
		{
			_deleteEntryService = deleteEntryService ?? Factory.Resolve<IDeleteEntryService>();
		}

		public async Task<int> BulkDelete(IEnumerable<TimeEntryModel> entries)
		{
			return await entries.Select(e => _deleteEntryService.Delete(e, false)).CompletedStatusOK();
		}
	}
}
