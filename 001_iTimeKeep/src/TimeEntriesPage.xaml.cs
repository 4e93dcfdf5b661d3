using iTimeKeep.Client.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel>
    {
        public TimeEntriesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the given view model through the base constructor before the XAML loads.
        /// </summary>
        public TimeEntriesPage(TimeEntriesViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
        
        protected override void OnDisappearing()
        {
            // Clears the busy indicator when the page leaves view, so an indicator requested here
            // does not stay shown after navigating away.
            ViewModel.RequestBusyIndicator(false);
            base.OnDisappearing();
        }
    }
}
