/*
 * Contract for reading a time entry's timer history in groups and reverting to a chosen history
 * item; the OnRevertTimerHistory event carries an entry id and a time in milliseconds.
 */
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace iTimeKeep.Client.Services
{
    public delegate void RevertTimerHistoryHandler(string timeEntryId, int timeInMiliSeconds);

    public interface ITimerHistoryService : IDisposable
    {
        Task<IEnumerable<GroupedTimerHistoryItems>> GetTimerHistory(string timeEntryId);

        Task RevertTimerHistoryTo(string timerHistoryId, TimeEntryVersion timeEntryVersion);

        event RevertTimerHistoryHandler OnRevertTimerHistory;
    }
}
