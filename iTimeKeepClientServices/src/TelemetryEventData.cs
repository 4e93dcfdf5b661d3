/*
 * Carries one telemetry event as a name, a type (default "Event") and a property dictionary.
 * Create and AddProperty return the instance, so properties can be chained onto it.
 */
namespace iTimeKeep.Client.Services
{
    using System.Collections.Generic;

    public class TelemetryEventData
    {
        public string EventName { get; set; }

        public string EventType { get; set; }

        public Dictionary<string, object> Properties { get; private set; }

        public TelemetryEventData(string eventName, string eventType = "Event")
        {
            EventName = eventName;
            EventType = eventType;
            Properties = new Dictionary<string, object>();
        }

        public static TelemetryEventData Create(string eventName, string eventType = "Event")
        {
            return new TelemetryEventData(eventName, eventType);
        }

        public TelemetryEventData Clone()
        {
            // The clone gets its own dictionary, so later adds do not affect the original, but the
            // property values themselves are shared.
            return new TelemetryEventData(EventName, EventType)
            {
                Properties = new Dictionary<string, object>(Properties)
            };
        }

        /// <summary>
        /// Sets or replaces the value. Adding a name twice keeps the last value instead of throwing
        /// as Dictionary.Add would.
        /// </summary>
        public TelemetryEventData AddProperty(string propertyName, object propertyValue)
        {
            if (Properties.ContainsKey(propertyName))
            {
                Properties[propertyName] = propertyValue;
            }
            else
            {
                Properties.Add(propertyName, propertyValue);
            }

            return this;
        }
    }
}
