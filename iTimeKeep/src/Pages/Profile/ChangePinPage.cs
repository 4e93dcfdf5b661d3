using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    /// <summary>
    /// ChangePinViewModel is a UserPINViewModel (wizard Change), so it takes the PIN page, modal
    /// as that page is (the attribute is read from the page's own type).
    /// </summary>
    [ModalPage]
    public class ChangePinPage : UserPINPage
    {
        public ChangePinPage(ChangePinViewModel vm) : base(vm)
        {
        }
    }
}
