/*
 * Code-behind of a compiled-XAML page that hands SupportMenuViewModel to ContentPageBase and then
 * builds the layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportMenuPage : ContentPageBase<SupportMenuViewModel>
    {
        public SupportMenuPage(SupportMenuViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
