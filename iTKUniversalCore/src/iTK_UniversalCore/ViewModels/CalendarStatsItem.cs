/*
 * Marks a day or summary item built from ordinary work-hour rows.
 */
namespace iTK_UniversalCore.ViewModels
{
    public class CalendarStatsItem : StatsItem
    {

    }
}
