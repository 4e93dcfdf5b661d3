/*
 * Forwards each telemetry call to every registered ITelemetry client, in registration order. Each
 * public call returns at once while the hub is disabled. Otherwise it writes a debug line and
 * calls each client inside its own try/catch, logging any exception so that the remaining clients
 * still run. TrackEvent also asks an event tracking cache, resolved from Factory on first use,
 * whether the event name may be tracked. Exceptions thrown while building the debug line, such as
 * a null user or exception, are outside the try and reach the caller before any client runs.
 */
using System;
using System.Collections.Generic;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using Newtonsoft.Json;
using Splat;

namespace iTK_UniversalCore
{
    public class TelemetryHubManager : ITelemetry, IEnableLogger
    {
        /// <summary>
        /// Clients are called in the order they were added. A client added twice receives each call
        /// twice.
        /// </summary>
        List<ITelemetry> clients = new List<ITelemetry>();
        /// <summary>
        /// Starts enabled. Enable and Disable only flip this flag and leave the registered clients
        /// as they are.
        /// </summary>
        bool enabled = true;
        /// <summary>
        /// Resolved lazily by CanTrackEvent the first time an event is tracked.
        /// </summary>
        IEventTrackingCache _eventTrackingCache;

        /// <summary>
        /// Returns the hub so that registrations can be chained.
        /// </summary>
        public TelemetryHubManager RegisterTelemetryClient(ITelemetry client)
        {
            clients.Add(client);
            return this;
        }

        public void IdentifyEnvironment(string environment)
        {
            if (!enabled)
                return;

            Log("IdentifyEnvironment", environment);
            foreach (var client in clients)
            {
                try
                {
                    client.IdentifyEnvironment(environment);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        private void Log(string location, string message = "")
        {
            this.Log().Debug($"Telemetry - {location}: {message}");
        }

        private void Log(Exception ex)
        {
            // The whole exception is serialized to JSON for the debug log, not only its message.
            this.Log().Debug($"Telemetry - EXCEPTION: {JsonConvert.SerializeObject(ex)}");
        }

        public void IdentifyUser(iTimeKeepContracts.v3.SubscriptionUserProfile user)
        {
            if (!enabled)
                return;

            // user.User and user.Subscription are read here, outside the try, so a null among them
            // throws to the caller.
            Log("IdentifyUser", $"User: {user.User.UserId} Subscription: {user.Subscription.SubscriptionId}");
            foreach (var client in clients)
            {
                try
                {
                    client.IdentifyUser(user);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        /// <summary>
        /// As with the other calls, a client that throws here is caught and logged, and the clients
        /// after it still receive the page view.
        /// </summary>
        public void TrackPageView(string pageName)
        {
            // Unlike the other calls, no debug line is written for page views.
            if (!enabled)
                return;

            foreach (var client in clients)
            {
                try
                {
                    client.TrackPageView(pageName);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void TrackEvent(TelemetryEventData eventInfo)
        {
            if (!enabled)
                return;

            // The filter runs before logging, so a blocked event is neither logged nor sent to any
            // client.
            if (!CanTrackEvent(eventInfo)) return;

            Log("TrackEvent", eventInfo.EventName);
            foreach (var client in clients)
            {
                try
                {
                    client.TrackEvent(eventInfo);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        /// <summary>
        /// The cache decides by event name alone; other fields of the event data are not consulted.
        /// </summary>
        private bool CanTrackEvent(TelemetryEventData eventData)
        {
            if (_eventTrackingCache == null)
            {
                _eventTrackingCache = Factory.Resolve<IEventTrackingCache>();
            }

            return _eventTrackingCache.CanEventBeTracked(eventData.EventName);
        }

        public void TrackRequest(string requestName, DateTimeOffset requestTime, TimeSpan requestDuration, string responseCode, bool success)
        {
            if (!enabled)
                return;

            Log("TrackRequest", requestName);
            foreach (var client in clients)
            {
                try
                {
                    client.TrackRequest(requestName, requestTime, requestDuration, responseCode, success);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void TrackMetric(string metricName, double value)
        {
            if (!enabled)
                return;

            Log("TrackMetric", metricName);
            foreach (var client in clients)
            {
                try
                {
                    client.TrackMetric(metricName, value);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void TrackException(Exception ex)
        {
            if (!enabled)
                return;

            // ex.Message is read outside the try, so a null exception throws before any client is
            // called.
            Log("TrackException", ex.Message);
            foreach (var client in clients)
            {
                try
                {
                    client.TrackException(ex);
                }
                catch (Exception ex2)
                {
                    Log(ex2);
                }
            }
        }

        public void TrackException(Exception ex, List<string> extraTags)
        {
            TrackException(ex);
        }

        public void TackTrace(string traceMessage, int severityLevel, IDictionary<string, string> properties)
        {
            if (!enabled)
                return;

            Log("TackTrace", traceMessage);
            foreach (var client in clients)
            {
                try
                {
                    // Forwards to each client's TackTrace with the same arguments, properties
                    // included.
                    client.TackTrace(traceMessage, severityLevel, properties);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }
        public void Enable()
        {
            enabled = true;
        }

        /// <summary>
        /// While disabled, every forwarding call is a no-op, and TrackEvent does not consult the
        /// tracking cache.
        /// </summary>
        public void Disable()
        {
            enabled = false;
        }

        public void AppLaunched()
        {
            if (!enabled)
                return;

            Log("AppLaunched");
            foreach (var client in clients)
            {
                try
                {
                    client.AppLaunched();
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void AppSuspended()
        {
            if (!enabled)
                return;

            Log("AppSuspended");
            foreach (var client in clients)
            {
                try
                {
                    client.AppSuspended();
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void AppResumed()
        {
            if (!enabled)
                return;

            Log("AppResumed");
            foreach (var client in clients)
            {
                try
                {
                    client.AppResumed();
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void LogoutUser()
        {
            if (!enabled)
                return;

            Log("LogoutUser");
            foreach (var client in clients)
            {
                try
                {
                    client.LogoutUser();
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }

        public void UpdateUserProperties(iTimeKeepContracts.v3.UserProfile user, Dictionary<string, object> userProperties)
        {
            if (!enabled)
                return;

            // user.UserId is read outside the try, so a null user throws to the caller.
            Log("UpdateUserProperties", user.UserId.ToString());
            foreach (var client in clients)
            {
                try
                {
                    client.UpdateUserProperties(user, userProperties);
                }
                catch (Exception ex)
                {
                    Log(ex);
                }
            }
        }
    }
}
