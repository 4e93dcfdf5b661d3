/*
 * Code-behind of a compiled-XAML page: hands EULAViewModel to ContentPageBase, then builds the
 * XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EULAPage : ContentPageBase<EULAViewModel>
    {
        public EULAPage(EULAViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
