/*
 * Declares three logging hooks for HTTP calls: a finished request with its time, duration, code
 * and success flag, a failed request with its exception, and a free-text message.
 */
using System;

namespace ElvaVik.iTimeKeep.WebServices
{
    public interface IHTTPLogger
    {
        void LogRequest(string requestType, string url, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success);
        void LogError(string requestType, string url, DateTimeOffset requestTime, Exception ex);
        void LogMessage(string message);
    }
}
