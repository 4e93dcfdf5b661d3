/*
 * Contract for requesting timekeeping figures: today's score as a string, a TimeScore per period,
 * and work stats over a date range.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace iTimeKeep.Client.Services
{
    public interface ITimekeepingStatsService : IDisposable
    {
        Task<string> RequestTimeScoreForToday();
        
        Task<TimeScore> RequestStatsFor(DateTime from, PeriodMode period);

        Task<List<WorkStatModel>> RequestWorkStatsFor(DateTime from, DateTime to);
    }
}
