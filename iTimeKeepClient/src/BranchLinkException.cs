/*
 * Exception type that carries a message and wraps an underlying inner exception.
 */
using System;

namespace iTimeKeep.Client
{
    public class BranchLinkException : Exception
    {
        public BranchLinkException(string message, Exception innerException) 
            : base (message, innerException)
        {
        }
    }
}
