/*
 * Timer query that adds nothing to TimePeriod and carries only its members.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_GetTimers : TimePeriod
    {
    }
}
