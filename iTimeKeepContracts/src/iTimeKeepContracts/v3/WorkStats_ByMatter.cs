/*
 * Holds work statistics for one TimePeriod broken down by matter. Entry counts and billable,
 * non-billable, accountable, incomplete and error hours are each a list of inner lists, plus a
 * goal list. The constructor creates the period and all these lists empty.
 */
using System;
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class WorkStats_ByMatter : iTimeKeepBase
    {
        public WorkStats_ByMatter()
        {
            Period = new TimePeriod();
            MatterIds = new List<string>();
            TimeEntryCount = new List<List<int>>();
            WorkHours_Billable = new List<List<decimal>>();
            WorkHours_NonBillable = new List<List<decimal>>();
            WorkHours_Accountable = new List<List<decimal>>();
            WorkHours_Incomplete = new List<List<decimal>>();
            WorkHours_Error = new List<List<decimal>>();
            WorkHours_Goal = new List<decimal>();

        }


        public TimePeriod Period { get; set; }

        // Index aligns MatterIds and the stats
        public List<string> MatterIds { get; set; }

        /// <summary>
        /// Example: with MatterIds ["A", "B"], WorkHours_Billable[1] is the inner list of values
        /// for matter "B".
        /// </summary>
        public List<List<int>> TimeEntryCount { get; set; }
        public List<List<decimal>> WorkHours_Billable { get; set; }
        public List<List<decimal>> WorkHours_NonBillable { get; set; }
        public List<List<decimal>> WorkHours_Accountable { get; set; }
        public List<List<decimal>> WorkHours_Incomplete { get; set; }
        public List<List<decimal>> WorkHours_Error { get; set; }
        /// <summary>
        /// WorkHours_Goal is a single-level list of decimals, unlike the nested lists above.
        /// </summary>
        public List<decimal> WorkHours_Goal { get; set; }
    }
}
