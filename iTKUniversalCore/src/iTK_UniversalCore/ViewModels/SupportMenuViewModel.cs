/*
 * Offers three support actions. Watching the video opens the tutorial URL from the property
 * service. Calling dials the support phone. Opening a ticket pushes a new
 * SubmitSupportTicketViewModel. The video and call handlers are synchronous and return a completed
 * task, so their commands finish at once.
 */
using System.Threading.Tasks;
using iTimeKeep;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Support screen: the tutorial video, a call to the firm's support phone and a support
    /// ticket.
    /// </summary>
    public class SupportMenuViewModel : ViewModelBase
    {
        readonly IWebService _webService;
        readonly IDeviceService _deviceService;
        readonly IPropertyService _propertyService;

        public SupportMenuViewModel(IWebService webService = null, IDeviceService deviceService = null, IPropertyService propertyService = null) : base("Support")
        {
            _webService = webService ?? Factory.Resolve<IWebService>();
            _deviceService = deviceService ?? Factory.Resolve<IDeviceService>();
            _propertyService = propertyService ?? Factory.Resolve<IPropertyService>();

            WatchVideoCommand = new AsyncCommand(WatchVideoHandler, nameof(WatchVideoCommand), this);
            CallSupportCommand = new AsyncCommand(CallSupportHandler, nameof(CallSupportCommand), this, true);
            OpenTicketCommand = new AsyncCommand(OpenTicketHandler, nameof(OpenTicketCommand), this);
        }

        public AsyncCommand WatchVideoCommand { get; private set; }
        public AsyncCommand CallSupportCommand { get; private set; }
        public AsyncCommand OpenTicketCommand { get; private set; }

        /// <summary>
        /// Read from the property service on every access, so the number shown and the number
        /// dialled come from the same lookup.
        /// </summary>
        public string SupportPhone => _propertyService.SupportPhone();

        Task WatchVideoHandler()
        {
            // OpenUrl is not awaited; the handler completes as soon as the call returns.
            _webService.OpenUrl(_propertyService.TutorialVideoUrl());
            return Task.CompletedTask;
        }

        Task CallSupportHandler()
        {
            // Dials whatever SupportPhone returns at this moment; the value is not checked here.
            _deviceService.Call(SupportPhone);
            return Task.CompletedTask;
        }

        async Task OpenTicketHandler()
        {
            // A new ticket view model is made on each tap, so its message always starts empty.
            await ViewManager.PushView(new SubmitSupportTicketViewModel());
        }
    }
}
