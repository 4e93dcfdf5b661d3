using iTK_UniversalCore.ViewModels;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatterAlertsPage : ContentPageBase<MatterAlertsViewModel>
    {
        public MatterAlertsPage(MatterAlertsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
