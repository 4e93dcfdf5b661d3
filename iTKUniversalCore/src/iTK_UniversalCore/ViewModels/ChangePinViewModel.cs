/*
 * Adds no members of its own: the constructor hands the wizard type and the optional continuation,
 * null when omitted, straight to UserPINViewModel, so all PIN behaviour comes from that base.
 */
using iTimeKeep.Client.ViewModels;
using static iTK_UniversalCore.SettingsUser;
using static iTK_UniversalCore.ViewModels.UserPINViewModel;

namespace iTK_UniversalCore.ViewModels
{
    public class ChangePinViewModel : UserPINViewModel
    {
        public ChangePinViewModel(UserPINViewModel.WizardTypes wizardType, SettingsUser.UserVerificationSuccessfulContinuationHandler executeThisAfterFinishing = null)
            : base(wizardType, executeThisAfterFinishing)
        {

        }
    }
}
