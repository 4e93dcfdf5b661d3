/*
 * Dispatches incoming deep links to a registered handler whose Id matches the link's Id. The set
 * of handlers is built once in the constructor and depends on whether the server location helper
 * reports production. Production handlers get explicit id strings; development uses mostly
 * parameterless Dev variants. Execute asks the handler to validate the link before invoking it,
 * and records telemetry for each executed link and for each rejected one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using Splat;

namespace iTK_UniversalCore.Manager
{
    public class DeepLinkingManager : IDeepLinkingManager, IEnableLogger
    {
        readonly ITelemetry _telemetry;
        readonly ServerLocationHelper _serverLocationHelper;

        /// <summary>
        /// This empty list is replaced by InitManager during construction.
        /// </summary>
        List<IDeepLink> _deepLinks = new List<IDeepLink>();
        public DeepLinkingManager(ITelemetry telemetry = null, ServerLocationHelper serverLocationHelper = null)
        {
            _serverLocationHelper = serverLocationHelper ?? Factory.Resolve<ServerLocationHelper>();
            _telemetry = telemetry ?? Factory.Resolve<ITelemetry>();
            // InitManager reads _serverLocationHelper, so it has to run after that field is
            // assigned.
            InitManager();
        }

        public async Task Execute(DeepLink link)
        {
            // A null link is ignored without any telemetry.
            if (link == null)
                return;


            // SingleOrDefault throws if more than one handler in the list shares the link's Id, so
            // Ids must be unique within each list.
            var deepLink = _deepLinks.SingleOrDefault(x => x.Id.Equals(link.Id));
            // ValidateLink is awaited only when a handler was found. An unknown Id and a failed
            // validation both end in the invalid-attempt event.
            if (deepLink != null && await deepLink.ValidateLink(link))
            {
                await deepLink.Invoke(link);
	            // The executed event is tracked only after Invoke completes; if Invoke throws,
	            // nothing is tracked and the exception propagates.
	            TrackCustomEvents.DeepLinkExecuted(_telemetry, link);
            }
            else
            {
				TrackCustomEvents.DeepLinkInvalidAttempt(_telemetry, link);
            }
        }

        void InitManager()
        {
	        // The environment is checked only once, so a later change in server location does not
	        // rebuild the list.
	        if (_serverLocationHelper.InProduction())
	        {
		        this.Log().Debug("Working on production");

		        _deepLinks = new List<IDeepLink>
		        {
			        new AddTimerDeepLink("639836556878275764"),
			        new MyTimeDeepLink("639837559451102872"),
			        new EditTimeCardDeepLink("639925164490494319"),
			        new SettingsDeepLink("695196908436581206"),
			        new DashboardDeepLink("695640072993632276"),
			        new CalendarDeepLink("695938345700410768"),
			        new MissingTimeDeepLink("696990217953648540"),
			        new TimeScoreDeepLink("697111728811402011"),
			        new ReleaseTimeDeepLink("697679291077234255"),
			        new CalendarWithDateDeepLink("697384195941030880"),
			        new SubmitDraftsDeepLink("698127283101221170"),
			        new MyAssistantsDeepLink("698517768010176550"),
					new MyShortcutsDeepLink("726060198011906284"),
					new TempMattersDeepLink("761242003912730381"),
				};
	        }
	        else
	        {
		        this.Log().Debug("Working on development");
		        // The development list also holds the production AddTimerDeepLink.
		        // MyAssistantsDeepLinkDev is the only Dev handler given an explicit id string.
		        _deepLinks = new List<IDeepLink>
		        {
			        new AddTimerDeepLink("639836556878275764"),
			        new AddTimerDeepLinkDev(),
			        new MyTimeDeepLinkDev(),
			        new EditTimeCardDeepLinkDev(),
			        new SettingsDeepLinkDev(),
			        new DashboardDeepLinkDev(),
			        new CalendarDeepLinkDev(),
			        new MissingTimeDeepLinkDev(),
			        new TimeScoreDeepLinkDev(),
			        new ReleaseTimeDeepLinkDev(),
			        new CalendarWithDateDeepLinkDev(),
			        new SubmitDraftsDeepLinkDev(),
			        new MyAssistantsDeepLinkDev("702519433650359430"),
					new MyShortcutsDeepLinkDev(),
					new TempMattersDeepLinkDev(),
				};
	        }
        }
    }
}
