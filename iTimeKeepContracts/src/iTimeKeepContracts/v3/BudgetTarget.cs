/*
 * Holds a target for one time period as a list of work-hour values plus a separately stored total.
 * The constructor creates the period, an empty list and a zero total, so none of them starts null.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3
{
    public class BudgetTarget : iTimeKeepBase
    {
        public BudgetTarget()
        {
            Period = new TimePeriod();
            WorkHours = new List<decimal>();
            WorkHours_TotalForPeriod = decimal.Zero;
        }

        public TimePeriod Period { get; set; }

        public List<decimal> WorkHours { get; set; }

        public decimal WorkHours_TotalForPeriod { get; set; }

    }


}
