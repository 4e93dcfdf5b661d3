/*
 * Hosts the app's master-detail shell. The phone page mirrors whether the menu pane is open into a
 * bindable DisplayFullScreenOverlay flag, and it listens only while the page is on screen. The
 * tablet page keeps the menu docked next to the detail in portrait.
 */
using System;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class HomePage : MasterDetailPage
    {
        public HomePage()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Attached here and detached in OnDisappearing, so the handler runs only while the
            // page is visible and each appearance adds one subscription.
            IsPresentedChanged += Handle_IsPresentedChanged;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            IsPresentedChanged -= Handle_IsPresentedChanged;
        }

        /// <summary>
        /// One-way bindable flag, false by default, that views can bind to so an overlay shows
        /// while the menu pane is open.
        /// </summary>
        public static readonly BindableProperty DisplayFullScreenOverlayProperty =
        BindableProperty.Create(
            propertyName: nameof(DisplayFullScreenOverlay),
            returnType: typeof(bool),
            declaringType: typeof(ContentPageBase),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public bool DisplayFullScreenOverlay
        {
            get { return (bool)GetValue(DisplayFullScreenOverlayProperty); }
            set { SetValue(DisplayFullScreenOverlayProperty, value); }
        }

        void Handle_IsPresentedChanged(object sender, EventArgs e)
        {
            // Copies the new pane state: opening the menu sets the flag to true, and closing it
            // sets it back to false.
            DisplayFullScreenOverlay = IsPresented;
        }
    }

    public class HomePageTablet : MasterDetailPage
    {
        public HomePageTablet()
        {
            MasterBehavior = MasterBehavior.SplitOnPortrait;
        }
    }
}
