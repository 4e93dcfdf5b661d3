namespace iTimeKeep.Client
{
    /// <summary>
    /// Data to populate the watchface
    /// </summary>
    public class WearableData
    {
        /// <summary>
        /// Total Work Hours made for the day
        /// </summary>
        public decimal WorkHours_TodayTotal { get; set; }

        /// <summary>
        /// Total Goal for the day
        /// </summary>
        public decimal WorkHours_DailyGoal { get; set; }
    }
}
