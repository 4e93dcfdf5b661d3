/*
 * Abstract base for message handlers that keeps a name set at construction and deserializes a
 * message's JSON Payload into a caller-chosen type; subclasses supply ProcessMessage.
 */
using iTimeKeepContracts.v3;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace iTK_UniversalCore
{
    public abstract class MessageHandlerBase : IMessageHandler
    {
        /// <summary>
        /// The setter is public, so GetName returns whatever value was assigned last.
        /// </summary>
        public string Name { get; set; }

        public MessageHandlerBase(string name)
        {
            Name = name;
        }

        public abstract Task ProcessMessage(Message message);

        public string GetName()
        {
            return this.Name;
        }
        public T GetPayload<T>(Message m)
        {
            return JsonConvert.DeserializeObject<T>(m.Payload);
        }
    }
}
