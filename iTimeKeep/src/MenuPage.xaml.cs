/*
 * Code-behind for a menu page. It creates its own MenuViewModel as the binding context, asks it to
 * load each time the page appears, and passes each tapped option's ClassId to the view model's
 * navigation command. A bindable DisplayScroll flag is copied onto the scrollMenu element by a
 * change callback.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace iTimeKeep
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        /// <summary>
        /// Two-way binding with a default of false. The callback runs on each change and pushes the
        /// new value to scrollMenu.
        /// </summary>
        public static readonly BindableProperty DisplayScrollProperty = BindableProperty.Create("DisplayScroll", typeof(bool), typeof(MenuPage), false, BindingMode.TwoWay, null, DisplayScrollChangedDelegate);

        public bool DisplayScroll
        {
            get { return (bool)GetValue(DisplayScrollProperty); }
            set { SetValue(DisplayScrollProperty, value); }
        }

        private readonly MenuViewModel ViewModel;

        public MenuPage()
        {
            InitializeComponent();
            ViewModel = new MenuViewModel();
            BindingContext = ViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The load task is not awaited, so OnAppearing returns before loading finishes.
            ViewModel.LoadView.ExecuteAsync();
        }

        private static void DisplayScrollChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            ((MenuPage)bindable).scrollMenu.DisplayScroll = (bool)newValue;
        }

        private async void MenuOptionSelected(object sender, EventArgs e)
        {
            
            var tappedOption = (View)sender;
            var option = tappedOption.ClassId;
            // These three options navigate at once, with no press effect.
            if (option == "Settings" || option == "MyTimekeepers" || option == "Profile")
            {   
                await ViewModel.MenuOptionNavigationCommmand.ExecuteAsync(tappedOption.ClassId);
            }
            else 
            {
                // This task completes immediately, so navigation starts while the colour shift is
                // still running.
                await SimulateOnPressedButton(tappedOption);
                await ViewModel.MenuOptionNavigationCommmand.ExecuteAsync(tappedOption.ClassId);
            }
        }

        private Task<bool> RotateArrow(Image arrow)
        {
            int rotation = 0;

            // Toggles the arrow: at 0 degrees it turns to -90, and from any other angle it returns
            // to 0, over 100 ms.
            if (arrow.Rotation.Equals(0))
            {
                rotation = -90;
            }

            return arrow.RotateTo(rotation, 100U, null);
        }

        private Task<bool> DisplaySubMenu(View subMenu)
        {
            // Starting at opacity 1, the sub-menu snaps to 0, flips IsVisible and fades to 1 over
            // 250 ms. Starting at 0, it snaps to 1 and fades to 0.
            int opacity = subMenu.Opacity.Equals(0) ? 1 : 0;
            int finalOpacity = opacity == 0 ? 1 : 0;
            subMenu.Opacity = opacity;
            subMenu.IsVisible = !subMenu.IsVisible;
            return subMenu.FadeTo(finalOpacity, 250, null);
        }

        private Task<bool> SimulateOnPressedButton(View view)
        {
            // Each colour passed to the callback, from light gray toward white, becomes the view's
            // background.
            view.ShiftColorTo(Colors.LightGray, Color.White, obj =>
            {
                view.BackgroundColor = obj;
            });

            return Task.FromResult(true);
        }

        private void CloseOnTapped(object sender, EventArgs e) 
        {
            ViewModel.CloseMenuCommand.ExecuteAsync();
        }
    }
}
