/*
 * Two notification handlers fill in an IApplicationNotification's action command, label and
 * command label when Raise is called. The no-op handler blanks both texts and attaches a command
 * whose handler completes at once. The service-response handler keeps a GenericError and builds
 * everything from it: the label from ErrorLabel, a command name from ErrorCode, and
 * ShowDetailsHandler as the command's delegate, which opens an Ok modal through the view manager.
 * Clear does nothing in either handler.
 */
namespace iTK_UniversalCore.Code
{
    using iTK_UniversalCore.ViewModels;
    using Code = iTK_UniversalCore.Code;
    using iTimeKeep.Client;
    using iTimeKeep.Client.ViewModels;
    using iTimeKeepContracts.v3;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    /// Handler that clears the label and command text and attaches a command that does nothing.
    /// </summary>
    public class NotificationHandler_NOOP : INotificationHandler
    {
        public void Raise(IApplicationNotification parentNotification)
        {
            // A new command is built on every Raise; its handler returns a completed task, so
            // running it has no effect.
            parentNotification.ActionCommand = new AsyncCommand(NOOPHandler, "NOOPCommand");
            parentNotification.Label = "";
            parentNotification.CommandLabel = "";

        }

        private Task NOOPHandler()
        {
            // Returning an already completed task avoids an async state machine, and awaiting it
            // continues at once.
            return Task.CompletedTask;
        }

        public void Clear()
        {

        }

    }

    /// <summary>
    /// Turns a failed service response into a notification with a "Details" command that opens a
    /// modal describing the error.
    /// </summary>
    public class NotificationHandler_ServiceReponseBase : INotificationHandler
    {

        private readonly ISystemNotificationService _systemNotificationService;
        private readonly IViewManager _viewManager;
        protected GenericError ResponseStatus { get; set; }

        /// <summary>
        /// Any dependency passed as null is resolved from the client factory here, once, rather
        /// than on each use.
        /// </summary>
        public NotificationHandler_ServiceReponseBase(GenericError responseStatus, IViewManager viewManager = null, ISystemNotificationService systemNotificationService = null, INavigationService navigationService = null)
        {
            // Raise and ShowDetailsHandler read members of ResponseStatus directly, so it must be
            // non-null before either runs.
            this.ResponseStatus = responseStatus;
            _viewManager = viewManager ?? iTimeKeep.Client.Factory.Resolve<IViewManager>();
            _systemNotificationService = systemNotificationService ?? iTimeKeep.Client.Factory.Resolve<ISystemNotificationService>();
            this.Navigation = navigationService ?? iTimeKeep.Client.Factory.Resolve<INavigationService>();
        }

        protected INavigationService Navigation { get; }

        public virtual void Raise(IApplicationNotification parentNotification)
        {
            // For example, the READ_ONLY code gives the command name FixReadOnlyCommand.
            parentNotification.ActionCommand = new AsyncCommand(ShowDetailsHandler, GetCommandName(ResponseStatus.ErrorCode));
            parentNotification.Label = ResponseStatus.ErrorLabel;
            parentNotification.CommandLabel = "Details";
        }

        public virtual void Clear()
        {

        }

        /// <summary>
        /// Known codes get fixed command names; any other code gets the form Fix{code}Command, e.g.
        /// "BAD_LOGIN" becomes "FixBAD_LOGINCommand".
        /// </summary>
        private string GetCommandName(string errorCode)
        {
            // The checks are exact, case-sensitive string comparisons, so a code differing only in
            // letter case falls through to the generic name.
            if (errorCode == Code.WellKnownNotifications.Errors.READ_ONLY)
            {
                return "FixReadOnlyCommand";
            }
            else if (errorCode == Code.WellKnownNotifications.Errors.FAILED)
            {
                return "FixFailedCommand";
            }
            else if (errorCode == Code.WellKnownNotifications.Errors.NO_BC)
            {
                return "FixNoBCCommand";
            }
            else if (errorCode == Code.WellKnownNotifications.Errors.NO_BACKEND)
            {
                return "FixNoBackEndCommand";
            }
            else if (errorCode == Code.WellKnownNotifications.Errors.NO_USER_MAP)
            {
                return "FixNoUserMapCommand";
            }

            // A null code that reaches here is formatted as empty text, giving "FixCommand".
            return $"Fix{errorCode}Command";
        }

        public async Task ShowDetailsHandler()
        {
            // With code X the message ends in "Error Code: X"; a null code leaves nothing after
            // the colon.
            string message = "We have encountered an unexpected issue with your firm's iTimekeep setup. Please try again and if the problem persists contact customer support for assistance.\n\nError Code: " + ResponseStatus.ErrorCode;
            // Connection failures show the server's own description; every other code shows a
            // generic setup message with the code appended.
            if (ResponseStatus.ErrorCode == "BAD_CONNECTION")
            {
                message = ResponseStatus.ErrorDescription;
            }

            // The modal title is the error label; awaiting the open means this handler's task
            // completes only when OpenModalView's task does.
            await _viewManager.OpenModalView(ModalFactory.Ok(ResponseStatus.ErrorLabel, message, null, MessageType.Message));
        }

    }

}
