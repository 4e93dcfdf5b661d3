/*
 * Code-behind of a compiled-XAML page that gives ContentPageBase its ForgotPasswordViewModel, then
 * builds the layout declared in its XAML.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPage : ContentPageBase<ForgotPasswordViewModel>
    {
        public ForgotPasswordPage(ForgotPasswordViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
