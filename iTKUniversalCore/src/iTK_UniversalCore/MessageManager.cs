/*
 * Dispatches real-time messages to handlers chosen by message type. Setting Enabled to true
 * creates the chat rooms and registers the time entry, timer, chat and telemetry handlers; the
 * getter is true once any handler exists. InitializeMessageManager then loads the transport
 * settings from the web API. It initializes the transport with the client id and a token callback,
 * and subscribes every configured channel to ProcessMessage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using Splat;

namespace iTK_UniversalCore
{
	public class MessageManager : IMessageManager, IEnableLogger
	{
		//
		// PRIVATE VARIABLES
		//
		private readonly IAlvatiaWebApiService _alvatiaWebApiService;
		private readonly ISystemNotificationService _systemNotificationService;
		private readonly List<IMessageHandler> handlers = new List<IMessageHandler>();

		//
		// CONSTRUCTOR
		//
		public MessageManager(ISystemNotificationService systemNotificationService = null,
			IAlvatiaWebApiService alvatiaWebApiService = null)
		{
			_systemNotificationService = systemNotificationService ?? Factory.Resolve<ISystemNotificationService>();
			_alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
		}

		//
		// PUBLIC PROPERT(Y)(IES)
		//

		public bool Enabled
		{
			private get => handlers.Any();
			set
			{
				// Setting false changes nothing; handlers already added stay registered.
				if (!value)
					return;

				Rooms = new ChatRoomCollection();
				handlers.Add(new MessageHandlerTimeEntryChanged());
				handlers.Add(new MessageHandlerTimerChanged());
				// Rooms is assigned above first, as the chat handler adds incoming messages to
				// this manager's Rooms.
				handlers.Add(new MessageHandlerChatMessage(this));
				handlers.Add(new MessageHandlerTelemetryRequest());
			}
		}

		public ChatRoomCollection Rooms { get; private set; }

		//
		// PUBLIC METHODS
		//

		public async Task InitializeMessageManager()
		{
			//
			// we may not be enabled..., so we'll return if so...
			//
			if (!Enabled)
				return;

			if (ApplicationModel.Model.RealTimeMessages == null)
				return;

			await LoadSettings();
			// Settings stays null when the configuration call failed, so initialization stops
			// without subscribing.
			if (Settings == null)
				return;

			await ApplicationModel.Model.RealTimeMessages.Initialize(RequestAuthorization, Settings.ClientId);

			foreach (var channel in Settings.Channels)
				ApplicationModel.Model.RealTimeMessages.Subscribe(channel, ProcessMessage);
		}

		//
		// PRIVATE METHODS
		//
		private async Task ProcessMessage(Message message)
		{
			if (!Enabled)
				return;

			// The first handler whose name equals the message type wins; types with no handler are
			// only logged.
			var handler = handlers.FirstOrDefault(h => h.GetName() == message.MessageType);
			if (handler != null)
			{
				await handler.ProcessMessage(message);
				return;
			}

			this.Log().Debug("UNKNOWN MESSAGE TYPE => " + message.MessageType);
		}

		private MessageTransportSettings Settings { get; set; }

		private Task<object> RequestAuthorization()
		{
			return Task.FromResult<object>(Settings.TokenRequest);
		}

		private async Task LoadSettings()
		{
			var result = await _alvatiaWebApiService.GetMessageReceiverConfigurationForUser();
			// The status is reported to the notification service on success and failure alike.
			_systemNotificationService.RegisterServiceResponse(result.Status);

			if (result.Status.IsError())
				return;

			Settings = result.Response;
		}
	}
}
