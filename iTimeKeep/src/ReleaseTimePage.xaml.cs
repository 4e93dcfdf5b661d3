/*
 * Code-behind for a page that loads its compiled XAML and can hand a ReleaseTimeViewModel to the
 * generic base page.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReleaseTimePage : ContentPageBase<ReleaseTimeViewModel>
    {
        public ReleaseTimePage(ReleaseTimeViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Parameterless form passes no view model to the base class, so only the XAML is loaded
        /// here.
        /// </summary>
        public ReleaseTimePage()
        {
            InitializeComponent();
        }
    }
}
