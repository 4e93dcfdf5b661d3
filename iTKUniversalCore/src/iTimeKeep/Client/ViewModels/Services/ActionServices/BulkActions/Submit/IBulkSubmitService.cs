/*
 * Submits a batch of time entries and returns a pair of integers as a Tuple.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Submit
{
    public interface IBulkSubmitService
    {
        Task<Tuple<int, int>> BulkSubmit(IEnumerable<TimeEntryModel> entries);
    }
}
