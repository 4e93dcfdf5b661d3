/*
 * Code-behind of a compiled-XAML page that hands SSOLoginViewModel to ContentPageBase, then builds
 * the XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SSOLoginPage : ContentPageBase<SSOLoginViewModel>
    {
        public SSOLoginPage(SSOLoginViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
