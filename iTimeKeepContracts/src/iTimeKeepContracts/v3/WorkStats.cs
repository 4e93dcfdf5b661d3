/*
 * Holds work statistics for one TimePeriod as separate lists: time entry counts and hours split
 * into billable, non-billable, accountable, incomplete, error, goal, unreleased and released. The
 * constructor creates the period and all these lists empty, so callers can append to them without
 * null checks.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class WorkStats : iTimeKeepBase
    {
        public WorkStats()
        {
            Period = new TimePeriod();
            TimeEntryCount = new List<int>();
            WorkHours_Billable = new List<decimal>();
            WorkHours_NonBillable = new List<decimal>();
            WorkHours_Accountable = new List<decimal>();
            WorkHours_Incomplete = new List<decimal>();
            WorkHours_Error = new List<decimal>();
            WorkHours_Goal = new List<decimal>();

            WorkHours_Unreleased = new List<decimal>();
            WorkHours_Released = new List<decimal>();

        }


        public TimePeriod Period { get; set; }

        /// <summary>
        /// Nothing here keeps the lists the same length; anyone reading them by a shared index
        /// depends on the producer filling each list equally.
        /// </summary>
        public List<int> TimeEntryCount { get; set; }
        public List<decimal> WorkHours_Billable { get; set; }
        public List<decimal> WorkHours_NonBillable { get; set; }
        public List<decimal> WorkHours_Accountable { get; set; }
        public List<decimal> WorkHours_Incomplete { get; set; }
        public List<decimal> WorkHours_Error { get; set; }
        public List<decimal> WorkHours_Goal { get; set; }
        public List<decimal> WorkHours_Unreleased { get; set; }
        public List<decimal> WorkHours_Released { get; set; }
    }
}
