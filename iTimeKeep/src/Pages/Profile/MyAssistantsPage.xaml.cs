/*
 * Code-behind of a compiled-XAML page: the MyAssistantsViewModel goes to ContentPageBase, then
 * InitializeComponent builds the declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAssistantsPage : ContentPageBase<MyAssistantsViewModel>
    {
        public MyAssistantsPage(MyAssistantsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
