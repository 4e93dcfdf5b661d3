namespace iTimeKeepContracts.v3
{
    public class Request_GetTimekeepingStats2 : iTimeKeepBase
    {
        public string PeriodStartDate { get; set; }               // yyyy-mm-dd
        /// <summary>
        /// Use the constants in PeriodTypes for this value.
        /// </summary>
        public string PeriodType { get; set; }             // Weekly, Monthly, Yearly (see const);
    }
}
