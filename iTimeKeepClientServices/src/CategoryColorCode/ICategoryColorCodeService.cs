using iTimeKeepContracts.v3;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services.CategoryColorCode
{
    public interface ICategoryColorCodeService
    {
        /// <summary>
        /// Load the categories for the current user and store it in the cache
        /// </summary>
        Task LoadCategoriesForUser();
        /// <summary>
        /// Filled by LoadCategoriesForUser; it should be loaded before it is read.
        /// </summary>
        List<TimerCategory> Categories { get; }
        /// <summary>
        /// A null category id takes the category off the time entry.
        /// </summary>
        Task AssignCategoryTimeEntry(string timeEntryId, int? categoryId);
    }
}
