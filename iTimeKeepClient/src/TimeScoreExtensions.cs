/*
 * Reports whether a TimeScore's current items include at least one non-empty score value.
 */
using System.Linq;
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client
{
    public static class TimeScoreExtensions
    {
        public static bool HasTimeScores(this TimeScore timeScore)
        {
            return timeScore.Current.TimeScoreItems.Any(x => x.ScoreInfo.TimeScore.IsNotNullOrEmpty());
        }
    }
}
