/*
 * Code-behind of a compiled-XAML page that gives ContentPageBase its TemporaryMattersViewModel,
 * then builds the layout declared in its XAML.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TemporaryMattersPage : ContentPageBase<TemporaryMattersViewModel>
    {
        public TemporaryMattersPage(TemporaryMattersViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
