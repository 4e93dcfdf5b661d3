/*
 * Page bound to a ReportsViewModel that hides the segments view after scrolling down and shows it
 * again at the top, and clears the busy indicator when the page is left.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportsPage : ContentPageBase<ReportsViewModel>
    {
        /// <summary>
        /// Tracks whether segments is currently shown.
        /// </summary>
        bool hasnavbar = true;

        public ReportsPage()
        {
            InitializeComponent();
        }
        public ReportsPage(ReportsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }
        protected override void OnDisappearing()
        {
            ViewModel.RequestBusyIndicator(false);
            base.OnDisappearing();
        }
        void Handle_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
			// For example, ScrollY 150 hides it, and 50 leaves it as is; it reappears at 0 on
			// Android but only below 0 on iOS.
			if (e.ScrollY > 100 && hasnavbar)
				hasnavbar = false;
            else if (Device.RuntimePlatform == Device.iOS && e.ScrollY < 0 && !hasnavbar)
				hasnavbar = true;
			else if (Device.RuntimePlatform == Device.Android && e.ScrollY <= 0 && !hasnavbar)
				hasnavbar = true;
			
            segments.IsVisible = hasnavbar;
        }
    }
}
