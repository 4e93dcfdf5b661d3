using iTimeKeepContracts.v3.Livestream;
using System;
using System.Collections.Generic;

namespace ElvaVik.iTimeKeep.SDK.v3.Livestream
{
    // This class is what EventGrid must be provided with when using Azure Functions as a subscriber.
    // If you are using your own subscriber, these are the fields the handler is using to make sure it
    // is intended for said handler.
    //
    // subject names are always in the form of /livestream/<category>/<event name>, used to filter all sorts of events and handlers, plus some versioning into the future
    //    Examples: 
    //      "/livestream/activeuser/swiped-in"
    //      "/livestream/activeuser/swiped-out"
    //      "/livestream/activeuser/accepted-break"
    //      "/livestream/activeuser/requested-break"
    //      "/livestream/activeuser/denied-break"
    //      "/livestream/activeuser/canceled-break"
    //      "/livestream/activeuser/snoozed-break"
    //      "/livestream/activeuser/requested-nonattorney-work"
    // eventType names are the plain event names.
    // 
    public class Event_AzureGrid<T>
    {
        // This is an 8-4-4-4-12 GUID representation
        public string id { get; set; }

        // Typically, this field is intended for authentication
        // It is not used by Livestream
        public string subject { get; set; } // Full name of the event, all lower case, snake-case form (no camel)

        // This field is intended for authentication
        // It is not used by Livestream
        public string eventType { get; set; } // Full name of the event, all lower case, snake-case form (no camel)

        // This is set by the LivestreamClient as the current date and time as reported by the local machine
        public string eventTime { get; set; } // UTC representation of the date and time the event occured

        // Theoretically used by Azure for filter routes, but since we are not posting to 
        // a custom topic, this is a way we can let a receiver know this is our jurisdiction.
        public string topic { get; set; }

        // A Livestream Event Object
        public T data { get; set; }
    }

    /// <summary>
    /// Non-generic form with an object payload, usable where the data type is not known.
    /// </summary>
    public class Event_AzureGrid : Event_AzureGrid<Object>
    {
        public Event_AzureGrid()
        {
        }
    }

    /// <summary>
    /// Only LivestreamEventBase types, since Convert reads id, name and time from the event.
    /// </summary>
    public class LivestreamEvent_AzureGrid<T> : Event_AzureGrid<T> where T : LivestreamEventBase
    {
        public static LivestreamEvent_AzureGrid<T> Convert(T theEvent)
        {
            return new LivestreamEvent_AzureGrid<T>
            {
                id = theEvent.id,
                subject = "/livestream/" + LivestreamEvents.Categories.DetermineEventCategory(theEvent) + "/" + theEvent.name,
                eventType = theEvent.name,
                eventTime = theEvent.time,
                data = theEvent
            };

        }
    }

    /// <summary>
    /// Non-generic form over the base event type.
    /// </summary>
    public class LivestreamEvent_AzureGrid : LivestreamEvent_AzureGrid<LivestreamEventBase>
    {
        public LivestreamEvent_AzureGrid() : base()
        {
        }
    }

    /// <summary>
    /// Cached endpoint, headers and validity window for direct event grid pushes.
    /// </summary>
    public class QuickEventPublishingInformation
    {
        public string url { get; set; }
        public Dictionary<string, string> headers { get; set; }
        public DateTime valid_from { get; set; }
        public DateTime valid_to { get; set; }

        public QuickEventPublishingInformation(EventPublishingInformation info)
        {
            // With null info all fields stay default: url and headers null, both dates
            // DateTime.MinValue, so the info reads as expired.
            if (info == null) return;

            url = info.url;
            headers = info.headers;
            valid_from = SDK.v3.Utils.ParseUTCDateTime(info.valid_from, true);
            valid_to = SDK.v3.Utils.ParseUTCDateTime(info.valid_to, true);
        }

        /// <summary>
        /// Example: valid_to 12:00:00 UTC with the default 120 gives true from 11:58:00 onward.
        /// </summary>
        public bool IsExpiredOrWillExpireSoon(int howSoonInSeconds = 120)
        {
            if (DateTime.UtcNow.AddSeconds(howSoonInSeconds) > valid_to)
            {
                return true;
            }

            return false;
        }

        public bool IsNotYetValid()
        {
            if (DateTime.UtcNow < valid_from)
            {
                return true;
            }

            return false;
        }
    }
}
