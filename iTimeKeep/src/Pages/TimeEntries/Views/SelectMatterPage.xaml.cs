/*
 * Code-behind of a compiled-XAML page that hands SelectMatterViewModel to ContentPageBase, then
 * builds the layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectMatterPage : ContentPageBase<SelectMatterViewModel>
    {
        public SelectMatterPage(SelectMatterViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
