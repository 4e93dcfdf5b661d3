/*
 * Code-behind of a compiled-XAML page: it passes its TemporaryMatterDetailViewModel to
 * ContentPageBase, then InitializeComponent builds the XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemporaryMatterDetailPage : ContentPageBase<TemporaryMatterDetailViewModel>
    {
        public TemporaryMatterDetailPage(TemporaryMatterDetailViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
