using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    // Used to hold work hours for a time period; specified by period type and period start date
    // e.g. 2021 /month/ 01
    public class Stats_WorkHoursByDate : iTimeKeepBase
    {
        /// <summary>
        /// Period and WorkHours start empty, not null, so a result with no hours still serializes
        /// as an empty list.
        /// </summary>
        public Stats_WorkHoursByDate()
        {
            Period = new TimePeriod();
            WorkHours = new List<decimal>();
        }

        public TimePeriod Period { get; set; }

        public List<decimal> WorkHours { get; set; }
    }
}
