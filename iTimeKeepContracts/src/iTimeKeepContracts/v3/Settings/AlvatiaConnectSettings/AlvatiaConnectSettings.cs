/*
 * Holds AlvatiaConnect setting keys in three constant-only classes. OCGConfig here shares its name
 * with a class in iTimeKeepSettings but holds the value "BC.OCG.APIKey".
 */
namespace iTimeKeepContracts.v3.Settings.AlvatiaConnectSettings
{
    public class WellKnownProperties
    {
        public const string QueryDefinitionSuffix = "QueryDefinition";

        public const string AutoUpdateQueuedVersion = "BC.AutoUpdate.QueuedUpdate";

    }

    public class LivestreamConfig
    {
        public const string APIKey = "BC.Livestream.APIKey";

    }

    public class OCGConfig
    {
        public const string APIKey = "BC.OCG.APIKey";
    }

}
