/*
 * Constant string keys for campaign ids and generic engagement fields. The campaign keys share one
 * dotted prefix, while each GenericEngagement key equals its own member name, so string literals
 * used elsewhere must match these values exactly.
 */
namespace iTimeKeepContracts.v3.AppBoy
{
    public class WellKnownCampaigns
    {
        public const string NotifyTimekeeperAboutAssistantRequest = "AppBoy.NotifyTimekeeperAboutAssistantRequest";
        public const string NotifyAssistantAboutTimekeeperApproval = "AppBoy.NotifyAssistantAboutTimekeeperApproval";
        public const string NotifyAssistantAboutTimekeeperDenied = "AppBoy.NotifyAssistantAboutTimekeeperDenied";
        public const string NotifyAssistantAboutTimekeeperRevoked = "AppBoy.NotifyAssistantAboutTimekeeperRevoked";
        public const string EngageUser = "AppBoy.EngageUser";
        public const string EngageAnotherUser = "AppBoy.EngageAnotherUser";
        
    }

    public class GenericEngagement
    {
        public const string Generic_Title = "Generic_Title";
        public const string Generic_Message = "Generic_Message";
    }
}
