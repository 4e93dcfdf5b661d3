/*
 * Timer change request that reuses every TimeEntry member without adding any.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_TimerChange : TimeEntry
    {
    }
}
