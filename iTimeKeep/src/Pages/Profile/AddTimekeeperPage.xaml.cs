/*
 * Code-behind of a compiled-XAML page: it passes its AddTimekeeperViewModel to ContentPageBase,
 * then builds the layout the XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddTimekeeperPage : ContentPageBase<AddTimekeeperViewModel>
    {
        public AddTimekeeperPage(AddTimekeeperViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
