/*
 * Code-behind for a Xamarin.Forms page; both constructors call Init to load the XAML-defined
 * content, and the second also passes its view model to the base constructor.
 */
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    /// <summary>
    /// Interaction logic for FilterTimecardsPage.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterTimecardsPage
    {
        public FilterTimecardsPage()
        {
            Init();
        }
        
        public FilterTimecardsPage(FilterTimecardsViewModel vm) : base(vm)
        {
            Init();
        }

        private void Init()
        {
            // Builds the controls declared in the compiled XAML; without this call the page would
            // have no content.
            InitializeComponent();
        }
    }
}
