/*
 * Compiled-XAML Xamarin.Forms view for a DialogViewModel that fades itself in on appearing.
 */
using iTK_UniversalCore.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogView : ContentViewBase<DialogViewModel>
    {
        /// <summary>
        /// Hands the view model to the base class before building the XAML content.
        /// </summary>
        public DialogView(DialogViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        public DialogView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Animates Opacity to 1 over 250 ms; the returned task isn't awaited, so
            // base.OnAppearing runs immediately.
            this.FadeTo(1, 250);

            base.OnAppearing();
        }
    }
}
