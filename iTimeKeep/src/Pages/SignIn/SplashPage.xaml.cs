/*
 * Code-behind of a compiled-XAML page that passes SplashViewModel to ContentPageBase, then builds
 * the layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashPage : ContentPageBase<SplashViewModel>
    {
        public SplashPage(SplashViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
