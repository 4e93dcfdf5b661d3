/*
 * Exception raised with only a message, passed to the base Exception.
 */
using System;

namespace iTimeKeep.Client
{
    public class iTimeKeepTrackException : Exception
    {
        public iTimeKeepTrackException(string message) : base(message)
        {

        }
        
    }
}
