using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    // Used to return period based stats for timekeeping health.
    // The properties: Timescore, Velocity, Granularity, TimeEntryCount_Created, TimeEntryCount_Contemporaneous, TimeEntryCount_UsedIncomplete,
    // TimeEntryCount_UsedTimer, TimeEntryCount_UsedVoice all have element counts == number of health periods in the
    // source DisplayTimePeriod; and are mapped 1:1 with element index positions.
    public class TimekeepingStats : iTimeKeepBase
    {
        /// <summary>
        /// Unlike most contracts here, no list is created, so every series stays null until the
        /// service fills it in.
        /// </summary>
        public TimekeepingStats()
        { }

        public TimePeriod Period { get; set; }

        /// <summary>
        /// Timescore is text while the other series are numeric, so average or compare it with
        /// care.
        /// </summary>
        public List<string> Timescore { get; set; }
        public List<decimal> Velocity { get; set; }
        public List<decimal> Granularity { get; set; }
        public List<int> TimeEntryCount_Created { get; set; }
        public List<int> TimeEntryCount_Contemporaneous { get; set; }
        public List<int> TimeEntryCount_UsedIncomplete { get; set; }
        public List<int> TimeEntryCount_UsedTimer { get; set; }
        public List<int> TimeEntryCount_UsedVoice { get; set; }

        /// <summary>
        /// This single value summarises the whole Period, while the lists above hold one value for
        /// each health period.
        /// </summary>
        public TimekeepingStatsEx PeriodAverage { get; set; }
    }

    /// <summary>
    /// This holds averaged values only; it carries no period of its own.
    /// </summary>
    public class TimekeepingStatsEx : iTimeKeepBase
    {
        public TimekeepingStatsEx()
        { }

        public string Timescore { get; set; }
        public decimal Velocity { get; set; }
        public decimal Granularity { get; set; }
    }
}
