/*
 * ApiCallException for authentication errors, created with Milliseconds left at 0.
 */
using iTimeKeepContracts.v3;

namespace iTimeKeep.Client
{
    public class ItkAuthenticationException : ApiCallException
    {
        public ItkAuthenticationException(GenericError genericError) : base(genericError)
        {
        }
    }
}
