/*
 * Code-behind of a compiled-XAML page: it gives ContentPageBase its MatterSearchResultsViewModel,
 * then builds the layout declared in its XAML.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatterSearchResultsPage : ContentPageBase<MatterSearchResultsViewModel>
    {
        public MatterSearchResultsPage(MatterSearchResultsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
