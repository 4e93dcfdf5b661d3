/*
 * Part type names for timecard suggestions: matter, work date and work hours.
 */
namespace iTimeKeepContracts.v3.Recommend.Timecard
{
    public class PartTypes
    {
        public const string matter = "matter";
        public const string work_date = "work_date";
        public const string work_hours = "work_hours";
    }
}
