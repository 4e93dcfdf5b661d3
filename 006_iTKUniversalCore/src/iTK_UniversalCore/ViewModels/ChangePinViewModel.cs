using iTimeKeep.Client.ViewModels;
using static iTimeKeep.Client.ViewModels.SettingsUser;
using static iTimeKeep.Client.ViewModels.UserPINViewModel;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Adds nothing to UserPINViewModel; the wizard type and continuation go straight to the base.
    /// </summary>
    public class ChangePinViewModel : UserPINViewModel
    {
        public ChangePinViewModel(UserPINViewModel.WizardTypes wizardType, SettingsUser.UserVerificationSuccessfulContinuationHandler executeThisAfterFinishing = null)
            : base(wizardType, executeThisAfterFinishing)
        {

        }
    }
}
