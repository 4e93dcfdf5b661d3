/*
 * Holds one time score value for a chart key.
 */
namespace iTimeKeep.Client
{
    public class TimeScoreChartData
    {
        public string Key { get; set; }
        public string TimeScore { get; set; }
    }
}
