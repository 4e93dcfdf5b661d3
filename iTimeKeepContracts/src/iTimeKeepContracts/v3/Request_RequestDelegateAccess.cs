/*
 * Asks a principal user for delegate access and gives a reason.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_RequestDelegateAccess : iTimeKeepBase
    {
        public int PrincipalUserId { get; set; }

        public string RequestReason { get; set; }
    }
}
