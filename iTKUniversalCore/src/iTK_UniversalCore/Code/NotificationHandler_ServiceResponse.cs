/*
 * Two handlers that turn a failed service response into an actionable notification. Raise fills in
 * the parent notification's command, label and button caption, and takes the label from the
 * response's error label. The command then restarts the app: the bad-login handler passes false
 * and the not-authorized handler passes true.
 */
using System.Threading.Tasks;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.Code {
    public class NotificationHandler_BAD_LOGIN : NotificationHandler_ServiceReponseBase {
        public NotificationHandler_BAD_LOGIN(GenericError responseStatus) : base(responseStatus) {
        }

        /// <summary>
        /// The label comes from the service's error, so the message shown depends on the response
        /// this handler was built with.
        /// </summary>
        public override void Raise(IApplicationNotification parentNotification) {
            parentNotification.ActionCommand = new AsyncCommand(FixBadLoginHandler, "FixBadLoginCommand");
            parentNotification.Label = ResponseStatus.ErrorLabel;
            parentNotification.CommandLabel = "Fix it!";
        }

        public async Task FixBadLoginHandler() {
            await Navigation.RestartApp(false);
        }
    }

    public class NotificationHandler_NOT_AUTHORIZED : NotificationHandler_ServiceReponseBase {
        public NotificationHandler_NOT_AUTHORIZED(GenericError responseStatus) : base(responseStatus) {
        }

        public override void Raise(IApplicationNotification parentNotification) {
            parentNotification.ActionCommand = new AsyncCommand(FixNotAuthorizedHandler, "FixNotAuthorizedCommand");
            parentNotification.Label = ResponseStatus.ErrorLabel;
            parentNotification.CommandLabel = "Fix it!";
        }

        public async Task FixNotAuthorizedHandler() {
            await Navigation.RestartApp(true);
        }
    }
}
