/*
 * Pairs a period start date with a period type, both plain strings. PeriodTypes supplies the three
 * period type names as constants, so callers can use them instead of literals.
 */
namespace iTimeKeepContracts.v3
{
    public class DateAndPeriodType
    {
        public DateAndPeriodType()
        { }

        public string PeriodStartDate { get; set; }               // yyyy-mm-dd
        public string PeriodType { get; set; }             // Weekly, Monthly, Yearly (see const);
    }

    public class PeriodTypes
    {
        public const string Yearly = "Yearly";
        public const string Monthly = "Monthly";
        public const string Weekly = "Weekly";
    }
}
