/*
 * A code-selection page whose list is refiltered on each change to the filter box, with the list's
 * items replaced by the view model's filtered codes.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTimeKeep.Core;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    public partial class SelectCodeWithGroupingPage : ContentPageBase<SelectCodeWithGroupingViewModel>
    {
        public SelectCodeWithGroupingPage(SelectCodeWithGroupingViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        private void FilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = e.NewTextValue;
            // Null, empty or whitespace-only text is passed to FilterCodes as an empty string.
            if (string.IsNullOrWhiteSpace(txt)) txt = string.Empty;

            CodeList.ItemsSource = ViewModel.FilteredSelectionItems.FilterCodes(txt);
        }
    }
}
