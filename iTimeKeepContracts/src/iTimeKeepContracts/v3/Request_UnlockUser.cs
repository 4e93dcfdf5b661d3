/*
 * Unlocks one user by id and can send that user an email.
 */
namespace iTimeKeepContracts.v3
{
    public class Request_UnlockUser : iTimeKeepBase
    {
        public int UserId { get; set; }
        public bool SendEmail { get; set; }
    }
}
