/*
 * Result of a password reset attempt: a reset flag and a message.
 */
namespace iTimeKeepContracts.v3
{
    public class ForgotPassword_Response : iTimeKeepBase
    {
        public bool Reset { get; set; }

        public string Message { get; set; }
    }
}
