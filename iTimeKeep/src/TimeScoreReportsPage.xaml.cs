/*
 * Shows the time score reports view model in a XAML-compiled page whose two constructors both
 * build the layout, one first passing a given view model to the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeScoreReportsPage : ContentPageBase<iTK_UniversalCore.ViewModels.TimeScoreReportsViewModel>
    {
        #region Construction

        /// <summary>
        /// Leaves any view model setup to the base page's parameterless constructor.
        /// </summary>
        public TimeScoreReportsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base constructor receives the view model before the layout is built.
        /// </summary>
        public TimeScoreReportsPage(iTK_UniversalCore.ViewModels.TimeScoreReportsViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        #endregion
    }
}
