/*
 * Code-behind of a compiled-XAML page: passes SettingsViewModel to ContentPageBase, then builds
 * the layout its XAML declares.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPageBase<SettingsViewModel>
    {
        public SettingsPage(SettingsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
