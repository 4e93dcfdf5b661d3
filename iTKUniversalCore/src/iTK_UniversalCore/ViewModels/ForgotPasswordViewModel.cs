/*
 * Runs the password-reset screen. The screen takes an optional user name from the login screen and
 * checks that it is not blank. It then sends the reset request through ApplicationController while
 * showing a busy indicator. If the request did not fail, it shows a success dialog and pops itself
 * off the view stack. The reset command and the back command are registered together with
 * CommandMonitor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Splat;
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;
using iTK_UniversalCore.Controllers;

namespace iTK_UniversalCore.ViewModels
{
    public class ForgotPasswordViewModel : ViewModelBase
    {
        public IAsyncCommand ResetPasswordCommand { get; private set; }

        public string ResetMessage
        {
        	get
            {
                return "To reset your iTimekeep password please enter your email address and press the \"Reset My Password\" button. You will receive an email with additional details.";
            }
        }
    
        private string _userName = string.Empty;
        /// <summary>
        /// Change notification is raised only when the new value differs. Passing null from the
        /// constructor therefore still replaces the initial empty string.
        /// </summary>
        public string UserName
        {
            get => _userName;
            set
            {
                if (value != this._userName)
                {
                    this._userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
       
        public ForgotPasswordViewModel(string userName = null) : base("ForgotPassword")
        {
            // Setup Async commands and CommandMonitor synchronization
            ResetPasswordCommand = new AsyncCommand(ResetPasswordHandler, nameof(ResetPasswordCommand), this);

            // The reset command and the inherited BackCommand are placed in one CommandMonitor
            // synchronization group.
            CommandMonitor.Synchronize_Single(new List<ICommandSync>()
            {
                (ICommandSync)ResetPasswordCommand, BackCommand
            });

            // ******************* Normal Setup ****************
            // Pass username from login into ForgotPassword, if not null
            UserName = userName;
        }
        
        private async Task ResetPasswordHandler()
        {
            // IsNullOrWhiteSpace also covers the null default from the constructor, so no request
            // is sent without a name.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Error", "Please enter your email address to proceed."));
                return;
            }

            RequestBusyIndicator(true, "Resetting Password");

            // 'Application Controller' API access
            ApplicationController applicationController = new ApplicationController();

            //Post the reset password request for user
            var response = await applicationController.ResetPassword(UserName);

            // The busy indicator is turned off before any dialog opens, so the error or success
            // dialog is not covered by it.
            RequestBusyIndicator(false);

            await ModalFactory.PopupIfError(response.Status, ViewManager);

            // The success dialog and pop run only when the status is not an error. On failure,
            // PopupIfError has already shown the message and the view stays open for another try.
            if(!response.Status.IsError())
            {
                await ViewManager.OpenModalView(ModalFactory.Ok("Success", "Please check your email, a link has been sent to your email address that will allow you to reset your account password.  If you do not receive this email, please contact your iTimekeep administrator."));
                await ViewManager.PopView(this);
            }
        }
        
        #region 'Base Class Overrides'
        /// <summary>
        /// Completes immediately and does nothing with quick links on this screen.
        /// </summary>
        protected override Task ProcessQuickLink()
        {
            return Task.FromResult(0);
        }

        #endregion
    }
}
