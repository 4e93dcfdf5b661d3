/*
 * Builds a XAML-compiled page that hands its ProtectiveViewModel to the generic base and shows no
 * navigation bar.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using iTK_UniversalCore.ViewModels;



namespace iTimeKeep

{
    [ModalPage]
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ProtectivePage : ContentPageBase<ProtectiveViewModel>

    {

        public ProtectivePage(ProtectiveViewModel vm) : base(vm)

        {

            InitializeComponent();

            // The attached property only takes effect when a NavigationPage hosts this page.
            NavigationPage.SetHasNavigationBar(this, false);

        }


    }

}
