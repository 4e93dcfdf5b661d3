/*
 * Approves or denies one request, identified by principal and delegate user ids, with a single
 * flag.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_ResolveDelegateRequest : iTimeKeepBase
    {
        public int PrincipalUserId { get; set; }

        public int DelegateUserId { get; set; }

        public bool ApproveOrDenyRequest { get; set; }
    }
}
