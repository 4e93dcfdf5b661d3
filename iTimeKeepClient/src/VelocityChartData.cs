/*
 * Holds one velocity value for a chart key.
 */
namespace iTimeKeep.Client
{
    public class VelocityChartData
    {
        public string Key { get; set; }

        public decimal Velocity { get; set; }
    }
}
