using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ContentPageBase<UserProfileViewModel>
    {
        public UserProfilePage(UserProfileViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Back closes the page through the view model, whose pop sends the edited profile.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            ViewModel.BackCommand.ExecuteAsync();
            return true;
        }
    }
}
