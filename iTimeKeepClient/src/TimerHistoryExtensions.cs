/*
 * Turns server TimerHistory records into TimerHistoryItem objects for display. Each record's
 * action text maps to a TimerHistoryStatus. Text outside the known set is read as "restore to
 * history N", and N becomes RevertedToTimerHistoryId. ToTimerHistoryItems then gives each reverted
 * item the local time of the record it points back to. It also drops any other item that shares
 * the reverted item's Id, while keeping the reverted item in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client
{
    public static class TimerHistoryExtensions
    {
        public static IEnumerable<TimerHistoryItem> ToTimerHistoryItems(this IEnumerable<TimerHistory> timerHistories)
        {
            // ToList builds the mapped items once, so the reverted entries found below are the
            // same objects that get updated and reinserted.
            var timerHistoryItems = timerHistories.Select(x => x.ToTimerHistoryItem()).ToList();
            var revertedItems = timerHistoryItems.Where(x => x.RevertedToTimerHistoryId != 0).ToList();
            // With no restore entries, the mapped list comes back in input order, unchanged.
            if (revertedItems.IsNullOrEmpty()) return timerHistoryItems;

            foreach (var reverted in revertedItems)
            {
                // The position is read before RemoveAll, which drops every item with the same Id
                // string, so the reverted item can be put back at that index.
                var index = timerHistoryItems.IndexOf(reverted);
                // Left unset if no history has the target id, because FirstOrDefault then yields null
                // and ActionOn cannot be read.
                var revertedTo =
                    timerHistories.FirstOrDefault(x => x.HistoryId == reverted.RevertedToTimerHistoryId);
                if (revertedTo != null)
                    reverted.RevertedFromDate = revertedTo.ActionOn.ToLocalTime();
                timerHistoryItems.RemoveAll(x => x.Id == reverted.Id);
                timerHistoryItems.Insert(index, reverted);
            }

            return timerHistoryItems;
        }

        private static TimerHistoryItem ToTimerHistoryItem(this TimerHistory timerHistory)
        {
            TimerHistoryStatus status;
            int revertToId = 0;
            switch (timerHistory.TimerActionValue)
            {
                case "stop":
                case "system stop":
                    status = TimerHistoryStatus.Paused;
                    break;
                case "resume":
                    status = TimerHistoryStatus.Resumed;
                    break;
                case "nudge":
                    status = TimerHistoryStatus.Nudge;
                    break;
                case "start timer":
                    status = TimerHistoryStatus.Started;
                    break;
                case "reset to zero":
                    status = TimerHistoryStatus.Reset;
                    break;
                default:
                    status = TimerHistoryStatus.Reverted;
                    // Matching above is exact and case-sensitive. Any other text is taken as
                    // "restore to history N": for example, "restore to history 42" leaves "42",
                    // which becomes 42. int.Parse throws FormatException if what remains is not a
                    // whole number.
                    revertToId = int.Parse(timerHistory.TimerActionValue.Replace("restore to history ", ""));
                    break;
            }
            
            // Both times are converted to local time. A null AccumulatedMilliseconds becomes 0. Id
            // is the numeric HistoryId as a string, which is what the RemoveAll above compares.
            return new TimerHistoryItem()
            {
                Id = timerHistory.HistoryId.ToString(),
                RegisteredTime = timerHistory.ActionOn.ToLocalTime(),
                TimeInMilliseconds = timerHistory.AccumulatedMilliseconds ?? 0,
                Status = status,
                RevertedToTimerHistoryId = revertToId
            };
        }
    }
}
