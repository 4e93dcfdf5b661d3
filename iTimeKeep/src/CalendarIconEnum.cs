/*
 * Icon kinds for calendar entries, with a None member as the last value.
 */
namespace iTimeKeep
{
    public enum CalendarIconEnum
    {
        Billable,
        NonBillable,
        Draft,
        Error,
        Release,
        UnRelease,
        None
    }
}
