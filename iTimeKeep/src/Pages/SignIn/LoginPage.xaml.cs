/*
 * Code-behind of a compiled-XAML page: passes LoginViewModel to ContentPageBase, then builds the
 * layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPageBase<LoginViewModel>
    {
        public LoginPage(LoginViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
