/*
 * Duplicates a batch of time entries onto one given date and returns an integer result.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using iTK_UniversalCore;

namespace iTimeKeep.Client.ViewModels.Services.ActionServices.BulkActions.Duplicate
{
    public interface IBulkDuplicateService
    {
        Task<int> BulkDuplicate(IEnumerable<TimeEntryModel> entries, DateTime date);
    }
}
