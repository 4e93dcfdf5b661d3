namespace iTimeKeepContracts.v3
{
    // All documents in the summary details collection have id == userId+'_Day_Summary_'+summary_date; where summary_date in the format "DD-MM-YYYY", e.g 1234_Day_Summary_17-08-2017

    public class DailySummaryInfo : iTimeKeepBase
    {
        public DailySummaryInfo()
        {
            // Both date strings start empty rather than null, so a summary that was never filled
            // in still serializes.
            SummaryDate = "";
            SummaryTimeUTC = "";
        }

        /// <summary>
        /// This date forms part of the document id, so changing its format breaks lookups of
        /// existing summaries.
        /// </summary>
        public string SummaryDate { get; set; }             // "DD-MM-YYYY"
        public string SummaryTimeUTC { get; set; }

        public int UserId { get; set; }
        public int SubscriptionId { get; set; }

        /// <summary>
        /// Timescore is a string, whereas Velocity and Granularity are numeric values.
        /// </summary>
        public string Timescore { get; set; }
        public double Velocity { get; set; }
        public decimal Granularity { get; set; }

        public decimal TotalHoursWorked { get; set; }
        public int TotalTimecardsCreated { get; set; }
        public int TotalTimecardsCreated_Contemporaneous { get; set; }

    }

}
