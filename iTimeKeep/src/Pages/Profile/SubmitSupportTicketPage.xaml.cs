/*
 * Code-behind of a compiled-XAML page: the SubmitSupportTicketViewModel goes to ContentPageBase,
 * after which InitializeComponent builds the declared layout.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubmitSupportTicketPage : ContentPageBase<SubmitSupportTicketViewModel>
    {
        public SubmitSupportTicketPage(SubmitSupportTicketViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
    }
}
