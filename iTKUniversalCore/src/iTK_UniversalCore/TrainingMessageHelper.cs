/*
 * Drives one training tip identified by MessageId and stored in the app settings'
 * TrainingMessages. Callers check ShouldShowTrainingMessage first. ShowTip then counts a
 * repetition, sends the count to the server and opens a modal with an OK action. When hiding is
 * allowed, the modal also offers an option that disables the message and sends that flag to the
 * server too.
 */
using System;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore
{
	public class TrainingMessageHelper
	{
		private readonly ITimeKeepLogger _logger;
		private readonly IPropertyService _propertyService;

		public TrainingMessageHelper(string messageId, IPropertyService propertyService = null, ITimeKeepLogger logger = null)
		{
			// No owner view model is passed, so these commands skip AsyncCommand's blocking check,
			// offline check and telemetry.
			OkCommand = new AsyncCommand(OkHandler, nameof(OkCommand), null);
			OkAndDontShowAgainCommand = new AsyncCommand(OkAndDontShowAgainHandler, nameof(OkAndDontShowAgainCommand), null);
			MessageId = messageId;
			_propertyService = propertyService ?? Factory.Resolve<IPropertyService>();
			_logger = logger ?? Factory.Resolve<ITimeKeepLogger>();
		}

		public AsyncCommand OkCommand { get; private set; }
		public AsyncCommand OkAndDontShowAgainCommand { get; private set; }

		public string MessageId { get; private set; }

		public TrainingMessageModel Message
		{
			get
			{
				if (!string.IsNullOrEmpty(MessageId))
				{
					if (SettingsApp.Current().TrainingMessages.TryGetValue(MessageId, out TrainingMessageModel message))
					{
						return message;
					}
				}

				// Bindings therefore always receive a message object, even with no id or an
				// unknown id.
				return DummyDatabinding.theTrainingMessage;
			}
		}

		public async Task ShowTip(IViewManager manager)
		{
			// Indexes the settings directly, so callers should confirm that MessageId is present
			// first through ShouldShowTrainingMessage.
			var message = SettingsApp.Current().TrainingMessages[MessageId];
			if (message == null)
			{
				return;
			}

			// Incremented locally before sending; for example, a count of 2 becomes 3, and the
			// string form of 3 is sent.
			message.CurrentRepetitions += 1;
			_propertyService.SetAndSendToServer(MessageId + ".CurrentRepetitions", iTimeKeepUtils.IntegerToGlobalString(message.CurrentRepetitions), false);

			var modal = new ModalContent()
			{
				Caption = Message.Caption,
				Body = Message.Message_TXT,
				ModalType = ModalContent.ModalTypes.Standard
			};
			modal.Actions.Add(new ModalContent.ModalAction() { Label = "OK", ActionCommand = OkCommand, ActionType = ModalContent.ModalAction.ActionTypes.Positive });

			if (Message.AllowHide)
			{
				modal.Actions.Add(new ModalContent.ModalAction() { Label = "OK and don't show again", ActionCommand = OkAndDontShowAgainCommand, ActionType = ModalContent.ModalAction.ActionTypes.Negative });
			}

			await manager.OpenModalView(modal);
		}

		private Task OkHandler()
		{
			return Task.CompletedTask;
		}

		private Task OkAndDontShowAgainHandler()
		{
			Message.Disabled = true;
			_propertyService.SetAndSendToServer(Message.MessageId + ".Disabled", iTimeKeepUtils.BooleanToGlobalString(Message.Disabled), false);
			return Task.CompletedTask;
		}

		public bool ShouldShowTrainingMessage()
		{
			if (!SettingsApp.Current().TrainingMessages.ContainsKey(MessageId))
			{
				return false;
			}

			var trainingMessage = SettingsApp.Current().TrainingMessages[MessageId];
			// ForceTraining bypasses the null and disabled checks, but a missing key still returns
			// false above.
			if (!_logger.ForceTraining)
			{
				if (trainingMessage == null || trainingMessage.Disabled)
				{
					return false;
				}
			}

			return true;
		}
	}
}
