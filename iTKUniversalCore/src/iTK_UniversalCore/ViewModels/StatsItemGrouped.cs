/*
 * A list of stats items for the month or one week, with its Summary item and mode flag. Items
 * returns the list itself.
 */
using System.Collections.Generic;

namespace iTK_UniversalCore.ViewModels
{
    public class StatsItemGrouped : List<StatsItem>
    {
        public StatsItem Summary { get; set; }

        public IEnumerable<StatsItem> Items => this;

        public bool IsMissingTime { get; set; }
    }
}
