/*
 * Implements IHTTPLogger with empty methods, so every request, error and message passed to it is
 * discarded; it fills any place that needs a logger where nothing should be recorded.
 */
using System;
using System.Net.Http;
using System.Diagnostics;

using Debug = System.Diagnostics.Debug;

namespace ElvaVik.iTimeKeep.WebServices
{
    public class NOOPHTTPLogger : IHTTPLogger
    {
        public void LogRequest (string requestType, string url, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success)
        {
        }

        public void LogError (string requestType, string url, DateTimeOffset requestTime, Exception ex)
        {
        }

        public void LogMessage (string message)
        {
        }
    }


}
