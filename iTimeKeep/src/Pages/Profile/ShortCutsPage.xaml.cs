/*
 * Code-behind of a compiled-XAML page that passes its ShortCutsViewModel to ContentPageBase, then
 * builds the XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShortCutsPage : ContentPageBase<ShortCutsViewModel>
    {
        public ShortCutsPage(ShortCutsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
