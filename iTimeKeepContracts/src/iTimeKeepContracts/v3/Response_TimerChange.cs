/*
 * Timer change response that reuses every TimeEntry member without adding any.
 */
namespace iTimeKeepContracts.v3
{
    public class Response_TimerChange : TimeEntry
    {
    }
}
