/*
 * Page for picking a value through a SelectValueViewModel. Both constructors run the same Init
 * setup. When the page goes away, it notifies other parts of the app if the chosen value is not
 * positive.
 */
using iTimeKeep.Client.Services;

using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

using Splat;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    using static iTimeKeep.Client.Factory;

    [TabletModal]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectValuePage : ContentPageBase<SelectValueViewModel>
    {
        public SelectValuePage()
        {
            Init();
        }
        public SelectValuePage(SelectValueViewModel vm) : base(vm) 
        {
            Init();
        }

        /// <summary>
        /// Shared by both constructors so the XAML load and the platform tweak happen the same way
        /// whichever one is used.
        /// </summary>
        private void Init()
        {
            InitializeComponent();

            // On Android the navigation bar is hidden in landscape and shown in portrait.
            if (Device.RuntimePlatform == Device.Android)
            {
                NavigationPage.SetHasNavigationBar
                    (this, !IsLandScape);
            }
        }

        protected override void OnDisappearing()
        {
            // A value of zero or below sends a message through the resolved messenger service,
            // passing the same string for both arguments.
            if (ViewModel.Keyboard.Value <= 0)
            {
                Resolve<IMessengerService>().Send<string>
                    ("DAILY_GOAL_ZERO_VALUE", "DAILY_GOAL_ZERO_VALUE");
            }
        }
    }
}
