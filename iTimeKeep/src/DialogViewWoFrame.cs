/*
 * Content view built on a DialogViewModel that animates itself to full opacity over 250
 * milliseconds when it appears.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogViewWoFrame : ContentViewBase<DialogViewModel>
    {
        public DialogViewWoFrame()
        {
            InitializeComponent();
        }

        public DialogViewWoFrame(DialogViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // The fade is not awaited, so base.OnAppearing runs while the animation continues.
            this.FadeTo(1, 250);
            base.OnAppearing();
        }
    }
}
