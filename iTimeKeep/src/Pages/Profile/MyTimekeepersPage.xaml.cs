/*
 * Code-behind of a compiled-XAML page that gives ContentPageBase its MyTimekeepersViewModel and
 * then builds the XAML-declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTimekeepersPage : ContentPageBase<MyTimekeepersViewModel>
    {
        public MyTimekeepersPage(MyTimekeepersViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
