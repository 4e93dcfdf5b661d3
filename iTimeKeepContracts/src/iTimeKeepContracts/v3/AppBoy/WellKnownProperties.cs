/*
 * Setting key names for the API base address and app group id.
 */
namespace iTimeKeepContracts.v3.AppBoy
{
    public class WellKnownProperties
    {
        public const string BaseURL = "AppBoy.BaseURL";
        public const string app_group_id = "AppBoy.app_group_id";
    }
}
