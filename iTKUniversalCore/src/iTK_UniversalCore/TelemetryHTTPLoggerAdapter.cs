/*
 * Adapts the web services' HTTP logger interface to telemetry: each completed request is written
 * to the Splat debug log and tracked with ITelemetry.TrackRequest, while errors go only to the
 * debug log.
 */
using Splat;
using System;

namespace iTK_UniversalCore
{
    public class TelemetryHTTPLoggerAdapter : ElvaVik.iTimeKeep.WebServices.IHTTPLogger, IEnableLogger
    {
        private readonly iTimeKeep.Client.Services.ITelemetry _telemetry;

        public TelemetryHTTPLoggerAdapter(iTimeKeep.Client.Services.ITelemetry telemetry = null)
        {
            _telemetry = telemetry ?? iTimeKeep.Client.Factory.Resolve<iTimeKeep.Client.Services.ITelemetry>();
        }

        public void LogRequest(string requestType, string url, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success)
        {
            // For GET, /x, 120 ms and "200", the line reads "[GET:[/x] (120 ms) => 200".
            this.LogMessage(string.Format("[{0}:[{1}] ({2} ms) => {3}", requestType, url, requestDuration.TotalMilliseconds, responseCode));
            // The request name joins type and URL with a space, e.g. "GET /x".
            _telemetry.TrackRequest(requestType + " " + url, requestTime, requestDuration, responseCode, success);
        }

        public void LogError(string requestType, string url, DateTimeOffset requestTime, Exception ex)
        {
            this.LogMessage(string.Format("REQUEST ERROR: [{0}]:[{1}] => {2}", requestType, url, ex.Message));
        }

        public void LogMessage(string message)
        {
            this.Log().Debug(message);
        }
    }
}
