/*
 * Implements ITelemetry with every member left empty. It can be registered wherever telemetry is
 * required but nothing should be recorded: calls are accepted and dropped, and no member returns a
 * value or throws.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using System;

namespace iTimeKeep.Client.Services
{
    public class TelemetryNOOP : ITelemetry
    {
        public void IdentifyEnvironment(string environment)
        {
        }

        public void IdentifyUser(SubscriptionUserProfile user)
        {
        }

        public void TrackPageView(string pageName)
        {
        }

        /// <summary>
        /// Events built with TelemetryEventData, including all their properties, are discarded
        /// here.
        /// </summary>
        public void TrackEvent(TelemetryEventData eventInfo)
        {
        }

        public void TrackRequest(string requestName, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success)
        {
        }

        public void TrackMetric(string metricName, double value)
        {
        }

        public void TrackException(Exception ex)
        {
        }

        public void TrackException(Exception ex, List<string> extraTags)
        {
        }

        public void TackTrace(string traceMessage, int severityLevel, IDictionary<string, string> properties)
        {
        }

        /// <summary>
        /// Enable and Disable change nothing; this sink stays silent either way.
        /// </summary>
        public void Enable()
        {
        }

        public void Disable()
        {
        }

        public void AppLaunched()
        {
        }

        public void AppSuspended()
        {
        }

        public void AppResumed()
        {
        }

        public void LogoutUser()
        {
        }

        public void UpdateUserProperties(UserProfile user, Dictionary<string, object> userProperties)
        {
        }
    }
}
