/*
 * Sends a support ticket with the user's message. A message that is empty or only whitespace is
 * refused with a prompt. Otherwise the request is built from the trimmed message, the device
 * context and the current subscription's user. A busy indicator is shown during the call. On an
 * error status the error pops up and the view stays open. On success the server's reply is shown,
 * and the view closes when that dialog is confirmed.
 */
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// A support ticket form: the user's message is sent with the device and user profile
    /// (support/createticket), and the server's reply is shown before the view closes.
    /// </summary>
    public class SubmitSupportTicketViewModel : ViewModelBase
    {
        readonly IAlvatiaWebApiService _alvatiaWebApiService;
        readonly ISubscriptionService _subscriptionService;
        readonly DeviceContext _deviceContext;

        public SubmitSupportTicketViewModel(IAlvatiaWebApiService alvatiaWebApiService = null, ISubscriptionService subscriptionService = null, DeviceContext deviceContext = null) : base("SubmitSupportTicket")
        {
            _alvatiaWebApiService = alvatiaWebApiService ?? Factory.Resolve<IAlvatiaWebApiService>();
            _subscriptionService = subscriptionService ?? Factory.Resolve<ISubscriptionService>();
            _deviceContext = deviceContext ?? Factory.Resolve<DeviceContext>();

            SubmitCommand = new AsyncCommand(SubmitHandler, nameof(SubmitCommand), this);
        }

        public AsyncCommand SubmitCommand { get; private set; }

        string _userMessage = "";
        public string UserMessage
        {
            get => _userMessage;
            set => SetValue(ref _userMessage, value);
        }

        async Task SubmitHandler()
        {
            // Whitespace-only counts as empty, so "   " is refused and no request is sent.
            if (string.IsNullOrWhiteSpace(UserMessage))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Support Ticket", "Describe the problem before sending the ticket"));
                return;
            }

            // With no current subscription info, an empty UserProfile is sent rather than null.
            var ticket = new Request_OpenSupportTicket
            {
                UserMessage = UserMessage.Trim(),
                Device = _deviceContext ?? new DeviceContext(),
                User = _subscriptionService.CurrentSubscriptionInfo?.User ?? new UserProfile()
            };

            RequestBusyIndicator(true, "Sending");
            var result = await _alvatiaWebApiService.OpenSupportTicket(ticket);
            RequestBusyIndicator(false);
            // On an error the view stays open, so the user's message is still there to resend.
            if (result.Status.IsError())
            {
                await ModalFactory.PopupIfError(result.Status, ViewManager);
                return;
            }

            // A missing Response shows an empty message; the view is popped only from the OK
            // callback, after the user dismisses the reply.
            await ViewManager.OpenModalView(ModalFactory.Ok("Support Ticket", result.Response?.UserMessage ?? "", async () =>
            {
                await ViewManager.PopView(this);
            }));
        }
    }
}
