/*
 * Gives a list of timer history items a group title so grouped lists can bind to it, and the
 * extension method builds such a group from any sequence.
 */
using System.Collections.Generic;

namespace iTimeKeep.Client
{
    public class GroupedTimerHistoryItems : List<TimerHistoryItem>
    {
        public string GroupTitle { get; set; }

        public IEnumerable<TimerHistoryItem> TimerHistoryItems => this;
    }



    public static class TimerHistoryItemsExtensions
    {
        public static GroupedTimerHistoryItems ToGroupedTimerHistoryItems(this IEnumerable<TimerHistoryItem> col, string title)
        {
            GroupedTimerHistoryItems g = new GroupedTimerHistoryItems() { GroupTitle = title };
            // Items are copied in the source sequence's order, and an empty sequence yields an
            // empty titled group.
            g.AddRange(col);
            return g;
        }
    }
}
