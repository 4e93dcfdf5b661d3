/*
 * Code-behind of a compiled-XAML page: the SelectSubscriptionViewModel goes to ContentPageBase,
 * then InitializeComponent builds the layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSubscriptionPage : ContentPageBase<SelectSubscriptionViewModel>
    {
        public SelectSubscriptionPage(SelectSubscriptionViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
