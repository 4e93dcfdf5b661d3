/*
 * Marks an item built from goal, missing and unsubmitted rows.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class MissingTimeStatsTime : StatsItem
    {
    }
}
