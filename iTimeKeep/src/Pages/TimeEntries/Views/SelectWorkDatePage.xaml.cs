/*
 * Code-behind of a compiled-XAML page: passes its SelectWorkDateViewModel to ContentPageBase, then
 * InitializeComponent builds the XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectWorkDatePage : ContentPageBase<SelectWorkDateViewModel>
    {
        public SelectWorkDatePage(SelectWorkDateViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
