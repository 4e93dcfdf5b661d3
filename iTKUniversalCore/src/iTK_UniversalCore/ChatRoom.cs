/*
 * Holds one chat channel's identity, display flags and messages as a plain model; none of the
 * setters here raise change notifications.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class ChatRoom: ObservableObject
    {
        public string RoomKey { get; set; }
        public string Channel { get; set; }
        public string TargetId { get; set; }
        public string Name { get; set; }
        public string Permissions { get; set; }
        public bool UnreadMessages { get; set; }
        public bool Visible { get; set; }
        public bool AlwaysOnlyVisibleIfPending { get; set; }
        public int SortOrder { get; set; }
        public List<Message> Messages { get; private set; }

        /// <summary>
        /// Messages starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public ChatRoom() 
        {
            Messages = new List<Message>();
        }
    }
}
