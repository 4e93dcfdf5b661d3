using System;
using System.Collections.Generic;
using System.Linq;

namespace iTimeKeep.Client
{
    public class WorkStatModel
    {
        /// <summary>
        /// Work Hour Date
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Number of Time Entries that were evaluated to make the final stat
        /// </summary>
        public int TimeEntryCount { get; set; }

        /// <summary>
        /// Total Billable Hours for the Date
        /// </summary>
        public decimal WorkHoursBillable { get; set; }

        /// <summary>
        /// Total NonBillable Hours for the Date
        /// </summary>
        public decimal WorkHoursNonBillable { get; set; }

        /// <summary>
        /// Total Incomplete Hours For the Date
        /// Incomplete Hours are Date entries that either dont have activity or matter code set
        /// </summary>
        public decimal WorkHoursIncomplete { get; set; }

        /// <summary>
        /// Total Error Hours for the Date
        /// Error Hours refer to the entries that could not submit for either reasons of network, errors, or post rejections
        /// </summary>
        public decimal WorkHoursError { get; set; }


        /// <summary>
        /// Current Work Hour Goal for the Date
        /// </summary>
        public decimal WorkHoursGoal { get; set; }


        /// <summary>
        /// Total Released Hours
        /// </summary>
        public decimal WorkHoursReleased { get; set; }

        /// <summary>
        /// Total Un_released hours
        /// </summary>
        public decimal WorkHoursUnreleased { get; set; }

    
        /// <summary>
        /// The total submitted hours
        /// </summary>
        public decimal WorkHoursSubmitted => WorkHoursBillable + WorkHoursNonBillable;

        /// <summary>
        /// Hours entered but not yet submitted, kept apart from WorkHoursSubmitted so the two add
        /// up to the non-release total.
        /// </summary>
        public decimal WorkHoursUnsubmitted => WorkHoursIncomplete + WorkHoursError;

        /// <summary>
        /// The total missing hours
        /// </summary>
        public decimal MissingTime => Math.Max(0, Math.Round(WorkHoursGoal - WorkHoursTotal, 2));

        

        /// <summary>
        /// Is the Goal Met
        /// </summary>
        public bool MetGoal => MissingTime == 0;

        /// <summary>
        /// Indicates if unreleased values should be used.
        /// </summary>
        public bool AllowReleaseUnReleasedValues { get; set; }

        /// <summary>
        /// The total values
        /// </summary>
        public decimal WorkHoursTotal
        {
            get
            {
                // Without release tracking the total is billable, non-billable, incomplete and
                // error hours; with it, released plus unreleased. For example 5 billable, 1
                // non-billable, 0.5 incomplete and 0.5 error give 7.
                if (!AllowReleaseUnReleasedValues)
                    return WorkHoursSubmitted + WorkHoursIncomplete + WorkHoursError ;

                return  WorkHoursReleased + WorkHoursUnreleased;
            }
        }
    }

    /// <summary>
    /// Grouping layer for WorkStatModel
    /// </summary>
    public class WorkStatModelGrouped : List<WorkStatModel>
    {
        /// <summary>
        /// Group Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Summary Data for the Workstat Group
        /// </summary>
        public WorkStatModel SummaryData { get; set; }

        /// <summary>
        /// Grouped Items
        /// </summary>
        public IEnumerable<WorkStatModel> Items { get { return this; } }
    }
}
