/*
 * Code-behind of a compiled-XAML page that passes DeviceRegistrationViewModel to ContentPageBase
 * and then builds the layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceRegistrationPage : ContentPageBase<DeviceRegistrationViewModel>
    {
        public DeviceRegistrationPage(DeviceRegistrationViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
