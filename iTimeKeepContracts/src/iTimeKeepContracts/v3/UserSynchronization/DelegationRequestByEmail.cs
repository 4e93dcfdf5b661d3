/*
 * Delegation request naming the principal and assistant by email. Both emails start empty and
 * Notify defaults to true, so notification stays on unless turned off.
 */
namespace iTimeKeepContracts.v3.UserSynchronization
{
    public class DelegationRequestByEmail : iTimeKeepBase
    {
        public DelegationRequestByEmail()
        {
            PrincipalEmail = string.Empty;
            AssistantEmail = string.Empty;
            Notify = true;
        }

        public string PrincipalEmail { get; set; }

        public string AssistantEmail { get; set; }

        public bool Notify { get; set; }
    }
}
