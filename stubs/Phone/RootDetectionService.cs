// Stands in for the phone's root/jailbreak detection (not available here): this device is not rooted.
namespace iTimeKeep.PhoneStandIn
{
    public class RootDetectionService : IRootDetectionService
    {
        public bool IsRoot() => false;
    }
}
