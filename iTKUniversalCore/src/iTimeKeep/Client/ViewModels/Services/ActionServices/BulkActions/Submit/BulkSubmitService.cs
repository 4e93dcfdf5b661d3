/*
 * Submits time entries one after another through the draft submit service and returns a tuple of
 * (submitted, not submitted) counts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTK_UniversalCore;
using Splat;

namespace iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Submit
{
	public class BulkSubmitService : IBulkSubmitService
	{
		private readonly ISubmitDraftService _submitDraftService;

		public BulkSubmitService(ISubmitDraftService submitDraftService = null)
		{
			_submitDraftService = submitDraftService ?? Factory.Resolve<ISubmitDraftService>();
		}

		public async Task<Tuple<int, int>> BulkSubmit(IEnumerable<TimeEntryModel> entries)
		{
			int timeCardsSubmitted = 0;
			int timeCardsNotSubmitted = 0;
			
			foreach (var entry in entries)
			{
				try
				{
					var result = await _submitDraftService.Submit(entry, true);
					
					// Only the statuses "Saved" and "SavePending" count as submitted; a null
					// result or any other status counts as not submitted.
					if (result != null && (result.Status == "Saved" || result.Status == "SavePending"))
					{
						timeCardsSubmitted++;
					}
					else
					{
						timeCardsNotSubmitted++;
					}
				}
				catch (Exception ex)
				{
					// A throwing submit is logged and counted as not submitted, so the loop goes
					// on; one saved entry, one with another status and one throw give (1, 2).
					LogHost.Default.Debug(ex.Message);
					timeCardsNotSubmitted++;
				}
			}

			return new Tuple<int, int>(timeCardsSubmitted, timeCardsNotSubmitted);
		}
	}
}
