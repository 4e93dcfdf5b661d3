/*
 * Request carrying one user's information and a flag for sending a welcome email.
 */
namespace iTimeKeepContracts.v3
{
    public class AddUserToSubscription_Request : iTimeKeepBase
    {
        public UserInformation UserInfo { get; set; }
        public bool SendWelcomeEmail { get; set; }
    }
}
