/*
 * Code-behind for a compiled XAML page built on ContentPageBase with
 * CategoryColorSelectorViewModel; each constructor only loads the page's XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup;


using iTK_UniversalCore.ViewModels;

using iTimeKeep.Client;

namespace iTimeKeep.Pages.TimeEntries.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryColorSelectorPage : iTimeKeep.ContentPageBase<iTK_UniversalCore.ViewModels.CategoryColorSelectorViewModel>
    {
        #region Ctor
        public CategoryColorSelectorPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The view model goes to the base constructor, which runs before InitializeComponent loads
        /// the XAML.
        /// </summary>
        public CategoryColorSelectorPage(iTK_UniversalCore.ViewModels.CategoryColorSelectorViewModel vm ) : base(vm)
        {
            InitializeComponent();
        }
        #endregion
    }
}
