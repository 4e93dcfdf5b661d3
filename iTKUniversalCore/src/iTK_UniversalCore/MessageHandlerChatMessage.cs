using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	/// <summary>
	/// Adds incoming chat messages to the manager's chat rooms.
	/// </summary>
	public class MessageHandlerChatMessage : MessageHandlerBase
	{
		//
		// PRIVATE VARIABLES
		//
		private readonly IMessageManager _messageManager;

		//
		// CONSTRUCTOR
		//
		public MessageHandlerChatMessage(IMessageManager messageManager) : base("ChatMessage")
		{
			_messageManager = messageManager;
		}

		//
		// HANDLE THE MESSAGE
		//

		public override Task ProcessMessage(Message message)
		{
			//
			// if we sent it..., it was put in our rooms when we sent it.. so we don't need to add it..., otherwise..., we do...
			//
			if (message.MessageType == GetName())
				_messageManager.Rooms.AddMessage(message);

			return Task.CompletedTask;
		}
	}
}
