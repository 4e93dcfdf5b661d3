/*
 * Fades a dialog progress view in when it appears, and copies the caption of its DialogViewModel
 * into the caption label each time the binding context changes.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace iTimeKeep.Pages.Alerts.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogProgressView : ContentViewBase<DialogViewModel>
    {
        #region Constructors

        public DialogProgressView(DialogViewModel vm) : base(vm)
        {
            this.InitializeComponent();
        }

        public DialogProgressView()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods
        protected override void OnAppearing()
        {
            // Animates opacity up to fully visible; the returned task is not awaited, so
            // OnAppearing carries on while the fade runs.
            this.FadeTo(1d);

            base.OnAppearing();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The label only exists once InitializeComponent has run, so a context change before
            // that is skipped.
            if (this.labelCaption != null)
            {
                // The caption is copied once here rather than bound.
                this.labelCaption.Text = (this.BindingContext as DialogViewModel).Caption;
            }
        }

        #endregion
    }
}
