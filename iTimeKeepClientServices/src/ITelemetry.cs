/*
 * Contract for sending usage and diagnostic data: identifying the environment and user, tracking
 * page views, events, requests, metrics, exceptions and traces, switching collection with Enable
 * and Disable, and reporting logout and app launch, suspend and resume.
 */
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;



namespace iTimeKeep.Client.Services
{
    public interface ITelemetry
    {
        void IdentifyEnvironment(string environment);
        void IdentifyUser(SubscriptionUserProfile user);
        void TrackPageView(string pageName);
        void TrackEvent(TelemetryEventData eventInfo);
        void TrackRequest(string requestName, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success);
        void TrackMetric(string metricName, double value);
        void TrackException(Exception ex);
        /// <summary>
        /// Overload of TrackException that also carries a list of extra tag strings.
        /// </summary>
        void TrackException(Exception ex, List<string> extraTags);
        void TackTrace(string traceMessage, int severityLevel, IDictionary<string, string> properties);
        void Enable();
        void Disable();
        void LogoutUser();

        void UpdateUserProperties(UserProfile user, Dictionary<string, object> userProperties);
        void AppLaunched();
        void AppSuspended();
        void AppResumed();

    }
}
