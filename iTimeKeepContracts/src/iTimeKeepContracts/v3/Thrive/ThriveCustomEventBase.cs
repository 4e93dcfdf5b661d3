/*
 * Event types built on the livestream event base; each of the two subclasses adds only a timecard
 * id string.
 */
namespace iTimeKeepContracts.v3.Thrive
{
    public class ThriveCustomEventBase : iTimeKeepContracts.v3.Livestream.LivestreamEventBase
    {
    }

    public class timecard_submitted : ThriveCustomEventBase
    {
        public string time_id { get; set; }
    }

    public class timecard_handed_off : ThriveCustomEventBase
    {
        public string time_id_itk { get; set; }
    }
}
