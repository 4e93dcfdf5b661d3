/*
 * Keeps a keyed set of chat rooms, seeded with five fixed channels, and files each incoming
 * message into the first room whose Channel matches. A MatterTeam message that finds no room
 * creates one on demand. Changes inside rooms raise no notice of their own, so AddMessage and
 * TotalUnreadItems announce AllChatRooms to make bindings re-read the list.
 */
using System.Collections.Generic;
using System.Linq;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
    public class ChatRoomCollection : ObservableObject
    {
        private int _totalUnreadItems;

        /// <summary>
        /// Seeded rooms are keyed by channel name and created ones by "MatterTeam:" plus the target
        /// id; lookups by message compare each room's Channel, never the key.
        /// </summary>
        private readonly CustomConcurrentDictionary<string, ChatRoom> ChatRooms = new CustomConcurrentDictionary<string, ChatRoom>();

        public ChatRoomCollection()
        {
            ChatRooms.AddOrUpdate("GlobalUpdates", new ChatRoom { Channel = "GlobalUpdates", Name = "iTimekeep Announcements" });
            ChatRooms.AddOrUpdate("SubscriptionUpdates", new ChatRoom { Channel = "SubscriptionUpdates", Name = "Company Announcements" });
            ChatRooms.AddOrUpdate("MyTeam", new ChatRoom { Channel = "MyTeam", Name = "My Team" });
            ChatRooms.AddOrUpdate("Keepy", new ChatRoom { Channel = "Keepy", Name = "Keepy" });
            ChatRooms.AddOrUpdate("Support", new ChatRoom { Channel = "Support", Name = "Help & Support" });
        }

        /// <summary>
        /// Builds a new list on every read, a snapshot that later additions do not change; its
        /// order follows the concurrent dictionary's enumeration, which is not defined.
        /// </summary>
        public IEnumerable<ChatRoom> AllChatRooms
        {
            get
            {
                var allValues = new List<ChatRoom>();
                allValues.AddRange(ChatRooms);
                return allValues;
            }
        }

        public int TotalUnreadItems
        {
            get => _totalUnreadItems;
            set
            {
                if (value != _totalUnreadItems)
                {
                    _totalUnreadItems = value;
                    OnPropertyChanged(nameof(TotalUnreadItems));
                    // AnyUnreadItemsExist is derived from the field, so it is announced here
                    // together with the count.
                    OnPropertyChanged(nameof(AnyUnreadItemsExist));
                    NotifyCollectionChanged();
                }
            }
        }

        public bool AnyUnreadItemsExist => _totalUnreadItems > 0;
        
        private void NotifyCollectionChanged()
        {
            OnPropertyChanged(nameof(AllChatRooms));
        }

        public void AddMessage(Message message)
        {
            if (message == null) return;

            var chatRoom = GetChatroom(message);
            // Messages for other unknown channels are dropped and raise no notification.
            if (chatRoom == null) return;
            
            chatRoom.Messages.Add(message);
            NotifyCollectionChanged();
        }

        private ChatRoom GetChatroom(Message forThisMessage)
        {
            var returnValue = ChatRooms.Where(r => r.Channel == forThisMessage.Channel).FirstOrDefault();
            if (returnValue != null)
            {
                return returnValue;
            }

            if (forThisMessage.Channel == "MatterTeam")
            {
                var matterNumber = forThisMessage.TargetId; // We'll get here when we have a new message on a channel we're not already listening to and to which we have permission
                var newChatRoom = new ChatRoom { Channel = "MatterTeam", TargetId = matterNumber, Name = $"Matter [{matterNumber}]" };
                ChatRooms.AddOrUpdate($"MatterTeam:{matterNumber}", newChatRoom);
                return newChatRoom;
            }

            return null;
        }
    }
}
