/*
 * Exposes the list of sort option names that timers can use.
 */
using System.Collections.Generic;

namespace iTK_UniversalCore.ViewModels
{
    public interface ITimersSortService
    {
        List<string> SortOptions { get; }
    }
}
