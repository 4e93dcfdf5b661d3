/*
 * Turns a telemetry request received as a real-time message into a telemetry event. The payload
 * names the event and each payload property is copied onto it. JIT statistics are added only when
 * the payload asks for them, and the event is then tracked. Messages whose type isn't
 * "TelemetryRequest" are ignored.
 */
using TimeKeeper.Customer.iOS.Code;
using iTimeKeep.Client;
using System.Collections.Generic;
using System.Threading.Tasks;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore
{
	public class MessageHandlerTelemetryRequest : MessageHandlerBase
	{
		//
		// PRIVATE VARIABLES
		//
		private readonly ITelemetry _telemetry;

		//
		// CONSTRUCTOR
		//
		public MessageHandlerTelemetryRequest(ITelemetry telemetry = null) : base("TelemetryRequest")
		{
			_telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
		}

		//
		// HANDLE THE MESSAGE
		//

		public override Task ProcessMessage(Message message)
		{
			if (message.MessageType != GetName())
				return Task.CompletedTask;

			var payload = GetPayload<MessagePayload_TelemetryRequest>(message);

			var eventData = TelemetryEventData.Create(payload.EventName, "Event");
			foreach (KeyValuePair<string, object> entry in payload.Properties)
				eventData.AddProperty(entry.Key, entry.Value);

			if (payload.AddJITStats)
				eventData.AddJITStatsToEvent();

			_telemetry.TrackEvent(eventData);

			return Task.CompletedTask;
		}
	}
}
