/*
 * Holds one chart key's hours, split into billable, non-billable, error and incomplete.
 */
namespace iTimeKeep.Client
{
    public class WorkStatChartData
    {
        public string Key { get; set; }

        public decimal Billable { get; set; }

        public decimal NonBillable { get; set; }

        public decimal Errors { get; set; }

        public decimal Incomplete { get; set; }
    }
}
