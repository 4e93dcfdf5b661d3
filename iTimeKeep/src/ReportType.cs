/*
 * Two report kinds to select between: Time and TimeScore.
 */
namespace iTimeKeep
{
    public enum ReportType
    {
        Time,
        TimeScore
    }
}
