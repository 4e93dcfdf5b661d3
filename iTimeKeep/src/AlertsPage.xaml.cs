/*
 * Alerts page whose compiled XAML is loaded by either constructor; one takes no view model, the
 * other hands an AlertsViewModel to ContentPageBase.
 */
using iTimeKeep.Client;
using iTimeKeep.Pages.Alerts.Views;
using iTK_UniversalCore.ViewModels;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [ModalPage, NoTabletModal]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertsPage : ContentPageBase<AlertsViewModel>
    {
        public AlertsPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The base constructor receives the view model before InitializeComponent loads the XAML.
        /// </summary>
        public AlertsPage(AlertsViewModel vm) :base (vm)
        {
            InitializeComponent();
        }
    }
}
