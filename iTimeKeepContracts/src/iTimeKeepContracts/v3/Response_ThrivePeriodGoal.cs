/*
 * Period goal: whether a goal exists, its hours, billable-only evaluation and the fiscal year
 * start month.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_ThrivePeriodGoal
    {
        public bool HasThriveGoal { get; set; }
        public decimal GoalHours { get; set; }
        public bool UseOnlyBillableHoursForEvaluation { get; set; }
        public int FiscalYearStartMonth { get; set; }
    }
}
