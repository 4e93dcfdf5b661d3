/*
 * Code-behind of a compiled-XAML page that hands its DebugInfoViewModel to ContentPageBase and
 * then builds the XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugInfoPage : ContentPageBase<DebugInfoViewModel>
    {
        public DebugInfoPage(DebugInfoViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
