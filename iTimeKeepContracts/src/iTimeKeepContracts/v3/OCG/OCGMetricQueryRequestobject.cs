/*
 * Shapes a metric query. DataRequest names a stat and a from/to period, and holds include and
 * exclude filter lists; each DataFilter pairs one field name with a list of values.
 * WellKnownFilterFields and WellKnownStats hold the field and stat names as string constants.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.OCG
{
    public class DataFilter
    {
        public string field { get; set; }

        public List<string> values { get; set; }
    }

    public class DatePeriod
    {
        public string from { get; set; }

        public string to { get; set; }
    }

    public class DataRequest
    {
        public string stat { get; set; }

        public DatePeriod period { get; set; }

        /// <summary>
        /// No constructor creates these lists, so include and exclude stay null unless the caller
        /// sets them.
        /// </summary>
        public List<DataFilter> include { get; set; }

        public List<DataFilter> exclude { get; set; }
    }

    public class WellKnownFilterFields
    {
        public const string cli_id = "cli_id";
        public const string mat_id = "mat_id";
        public const string tk_id = "tk_id";
        public const string tk_title = "tk_title";
        public const string time_id = "time_id";
        public const string timecard_global = "timecard_global";
    }

    // Name of the metrics
    public class WellKnownStats
    {
        public const string work_wours_sum = "work_hours_sum";
        public const string tk_title_distinct_count = "tk_title_distinct_count";
    }
}
