/*
 * Returns timekeeping health stats for one period: single counts of created, contemporaneous,
 * incomplete, timer and voice entries, one average for the whole period and a list of sub-period
 * averages. TimekeepingStatsExWithPeriod adds a period to the average, so each sub-period entry
 * states which span it covers.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    // Used to return period based stats for timekeeping health.
    public class TimekeepingStats2 : iTimeKeepBase
    {
        /// <summary>
        /// The empty constructor leaves Period, PeriodAverage and SubPeriodAverage null until they
        /// are set.
        /// </summary>
        public TimekeepingStats2()
        { }

        public TimePeriod Period { get; set; }

        public int TimeEntryCount_Created { get; set; }
        public int TimeEntryCount_Contemporaneous { get; set; }
        public int TimeEntryCount_UsedIncomplete { get; set; }
        public int TimeEntryCount_UsedTimer { get; set; }
        public int TimeEntryCount_UsedVoice { get; set; }

        public TimekeepingStatsEx PeriodAverage { get; set; }
        public List<TimekeepingStatsExWithPeriod> SubPeriodAverage { get; set; }
    }

    public class TimekeepingStatsExWithPeriod : TimekeepingStatsEx
    {
        public TimekeepingStatsExWithPeriod()
        { }
        public TimePeriod Period { get; set; }
    }
}
