/*
 * Exception that carries the GenericError returned by the API, plus a settable Milliseconds value
 * that defaults to 0.
 */
using iTimeKeepContracts.v3;
using System;

namespace iTimeKeep.Client
{
	public class ApiCallException : Exception
	{
        public GenericError APIError { get; private set; }

        public long Milliseconds { get; set; }

        public ApiCallException(GenericError genericError, long milliseconds = 0)
        {
            this.APIError = genericError;
            Milliseconds = milliseconds;
        }
    }
}
