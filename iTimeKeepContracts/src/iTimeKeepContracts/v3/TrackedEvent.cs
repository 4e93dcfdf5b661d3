/*
 * Describes one event: its id, time, name, type and source, the owning user and subscription, and
 * name-value properties. The constructor starts most strings empty and both ids at zero.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class TrackedEvent : iTimeKeepBase
	{
        public string EventId { get; set; }
        public string EventTimeUTC { get; set; }
        public string EventName { get; set; }

        public string EventType { get; set; }
        public string EventSource { get; set; }

        public int UserId { get; set; }
        public int SubscriptionId { get; set; }

        /// <summary>
        /// The setter is private, so outside code can add to the list made in the constructor but
        /// cannot replace it.
        /// </summary>
        public List<NameValuePair> Properties { get; private set; }

        public TrackedEvent()
        {
            EventId = "";
            EventName = "";

            EventType = "";
            EventSource = "";

            UserId = 0;
            SubscriptionId = 0;

            Properties = new List<NameValuePair>();
        }
    }
}
