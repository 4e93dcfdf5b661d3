/*
 * Plain data holders for time scoring: a TimeScore pairs a Current and a Previous TimeScoreModel,
 * each carrying its period, date range, an averaged TimeScoreInfo, entry counts, and a list of
 * per-interval TimeScoreItems.
 */
using System;
using System.Collections.Generic;

namespace iTimeKeep.Client
{
    public class TimeScore
    {
        public TimeScoreModel Current { get; set; }
        public TimeScoreModel Previous { get; set; }
    }

    public class TimeScoreModel
    {
        public PeriodMode Period { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Single score for the whole DateFrom to DateTo range, while each entry in TimeScoreItems
        /// carries its own.
        /// </summary>
        public TimeScoreInfo ScoreInfoAverage { get; set; }

        public int TimeEntryCount_Created { get; set; }
        public int TimeEntryCount_Contemporaneous { get; set; }
        public int TimeEntryCount_UsedIncomplete { get; set; }
        public int TimeEntryCount_UsedTimer { get; set; }
        public int TimeEntryCount_UsedVoice { get; set; }

        public List<TimeScoreItem> TimeScoreItems { get; set; }
    }

    public class TimeScoreItem
    {
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }

        public TimeScoreInfo ScoreInfo { get; set; }
    }

    public class TimeScoreInfo
    {
        /// <summary>
        /// Held as a string, unlike the decimal Velocity and Granularity beside it.
        /// </summary>
        public string TimeScore { get; set; }
        public decimal Velocity { get; set; }
        public decimal Granularity { get; set; }

    }
}
