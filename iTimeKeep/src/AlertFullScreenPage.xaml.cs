/*
 * Xamarin.Forms page, typed by AlertFullScreenViewModel, whose XAML is compiled at build time and
 * loaded by either constructor.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [ModalPage]
    [NoTabletModal]
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlertFullScreenPage : ContentPageBase<AlertFullScreenViewModel>
	{
		public AlertFullScreenPage ()
		{
			InitializeComponent ();
		}

        /// <summary>
        /// Hands the given view model to the base class before InitializeComponent builds the XAML
        /// tree.
        /// </summary>
        public AlertFullScreenPage(AlertFullScreenViewModel vm)
            : base(vm)
        {
            InitializeComponent();
        }
    }
}
