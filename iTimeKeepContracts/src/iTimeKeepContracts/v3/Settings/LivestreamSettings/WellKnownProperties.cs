/*
 * Setting key names for the livestream Event Grid endpoint and key.
 */
namespace iTimeKeepContracts.v3.Settings.LivestreamSettings
{
    public class WellKnownProperties
    {
        public const string EventGridEndpoint = "Livestream.EventGridEndpoint";
        public const string EventGridKey = "Livestream.EventGridKey";
    }
}
