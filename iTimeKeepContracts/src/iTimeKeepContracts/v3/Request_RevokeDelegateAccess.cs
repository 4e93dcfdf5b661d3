/*
 * Names the principal and delegate user ids whose delegate access is revoked.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_RevokeDelegateAccess : iTimeKeepBase
    {
        public int PrincipalUserId { get; set; }

        public int DelegateUserId { get; set; }

    }
}
