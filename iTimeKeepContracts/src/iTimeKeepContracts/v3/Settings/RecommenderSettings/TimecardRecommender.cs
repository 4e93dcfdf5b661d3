/*
 * Setting key names for the timecard recommender: its on/off switch, use for text entries, and an
 * Azure API token.
 */
namespace iTimeKeepContracts.v3.Settings.RecommenderSettings
{
    public class TimecardRecommender
    {
        public const string Enabled = "TimecardRecommender.Enabled";
        public const string UseForTextEntries = "TimecardRecommender.UseForTextEntries";
        public const string AzureAPIToken = "TimecardRecommender.AzureAPIToken";
    }
}
