namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// iTime Budget Item
    /// </summary>
    public class BudgetItem : iTimeKeepBase
    {
        /// <summary>
        /// System generated Id of the budget item
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// Criteria by which the budget item was created.  Each budget item must be unique by this criteria
        /// </summary>
        public BudgetCriteria BudgetCriteria { get; set; }
        /// <summary>
        /// The budgetable metric of the budget item.  Currently, the only metric available to budget will be workHourss
        /// </summary>
        public string Metric { get; set; }
        /// <summary>
        /// The budget of the item
        /// </summary>
        public decimal Budget { get; set; }
    }

    /// <summary>
    /// Critera for a budgetitem
    /// </summary>
    public class BudgetCriteria
    {
        /// <summary>
        /// Member ID of the client
        /// </summary>
        public string ClientId { get; set; }
        /// <summary>
        /// Member ID of the matter
        /// </summary>
        public string MatterId { get; set; }
        /// <summary>
        /// Member ID of the timekeeper
        /// </summary>
        public string Timekeeper { get; set; }
        /// <summary>
        /// Title of the timekeeper
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// A time period the budget is applied to
        /// </summary>
        public TimePeriod TimePeriod { get; set; }
        /// <summary>
        /// Phase of the matter
        /// </summary>
        public string Phase { get; set; }
        /// <summary>
        /// Task within the phase of the matter
        /// </summary>
        public string Task { get; set; }
        /// <summary>
        /// Activity within the task of the phase of the matter
        /// </summary>
        public string Activity { get; set; }
    }

}
