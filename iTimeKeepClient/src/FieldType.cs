/*
 * Lists kinds of time-entry field as ten distinct values, 1 through 10, plus alias names that
 * reuse those numbers.
 */
namespace iTimeKeep.Client
{
    public enum FieldType
    {
        /// <summary>
        /// Values start at 1, so a default of zero matches no field.
        /// </summary>
        Header = 1,
        Billable = 2,
        Draft = 3,
        Error = 4,
        Released = 5,
        NonBillable = 6,
        UnReleased = 7,
        Goal = 8,
        Missing =9,
        UnSubmitted = 10,
        /// <summary>
        /// Aliases equal their targets, so Committed == Released == 5, and ToString on such a value
        /// may print either name.
        /// </summary>
        Committed = Released,
        Uncommitted = UnReleased,
        Errors = Error,
        /// <summary>
        /// WorkHoursTotal is 1, the same as Header; Billable (2) has no WorkHours alias.
        /// </summary>
        WorkHoursTotal = Header,
        WorkHoursIncomplete = Draft,
        WorkHoursError = Error,
        WorkHoursReleased = Released,
        WorkHoursNonBillable = NonBillable,
        WorkHoursUnReleased = UnReleased,
        WorkHoursGoal = Goal,
        WorkHoursMissing = Missing,
        WorkHoursUnSubmitted = UnSubmitted
    }
}
