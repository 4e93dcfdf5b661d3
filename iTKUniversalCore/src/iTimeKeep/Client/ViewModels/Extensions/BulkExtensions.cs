/*
 * Awaits a batch of GenericError tasks together and counts results whose ErrorCode is exactly
 * "OK"; any faulted task makes the await throw.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client.ViewModels.Extensions
{
	public static class BulkExtensions
	{
		public static async Task<int> CompletedStatusOK(this IEnumerable<Task<GenericError>> bulkCollection)
		{
			var result = await Task.WhenAll(bulkCollection);
			return result.Count(e => e.ErrorCode == "OK");
		}
	}
}
