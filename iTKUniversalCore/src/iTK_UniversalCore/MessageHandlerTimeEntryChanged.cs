/*
 * Applies a time entry change received as a real-time message to the local data: Create and Update
 * refresh the entry with the data sent and make sure its matter is cached, Delete refreshes it
 * with null, and other change types do nothing.
 */
using System.Threading.Tasks;
using iTK_UniversalCore.Controllers;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	public class MessageHandlerTimeEntryChanged : MessageHandlerBase
	{
		public MessageHandlerTimeEntryChanged() : base("TimeEntryChanged")
		{ }

		//
		// HANDLE THE MESSAGE
		//
		public override async Task ProcessMessage(Message message)
		{
			if (message.MessageType != GetName())
				return;

			var payload = GetPayload<MessagePayload_TimecardChanged>(message);

			var controller = new TimeEntryController();
			switch (payload.ChangeType)
			{
				case "Create":
				case "Update":
					await controller.ForceRefreshTimeEntryWithNewData(payload.ChangedEntry.TimeEntryId, payload.ChangedEntry);
					await controller.EnsureMatterIsCached(payload.ChangedEntry.MatterId);
					break;

				case "Delete":
					// A deleted entry is refreshed with null data rather than removed here.
					await controller.ForceRefreshTimeEntryWithNewData(payload.ChangedEntry.TimeEntryId, null);
					break;
			}
		}
	}
}
