using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTimeKeep.Core;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    [XamlFilePath("Pages/Views/SelectCodeWithGroupingView.xaml")]
    public partial class SelectCodeWithGroupingPage : ContentPageBase<SelectCodeWithGroupingViewModel>
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private SearchBar FilterBox;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private SelectableListView CodeList;

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::Xamarin.Forms.Button clearButton;

        public SelectCodeWithGroupingPage(SelectCodeWithGroupingViewModel vm) : base(vm)
        {
            InitializeComponent();
        }

        private void FilterBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = e.NewTextValue;
            if (string.IsNullOrWhiteSpace(txt)) txt = string.Empty;

            CodeList.ItemsSource = ViewModel.FilteredSelectionItems.FilterCodes(txt);
        }

        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SelectCodeWithGroupingPage));
            FilterBox = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.SearchBar> ((global::Xamarin.Forms.Element)this, "FilterBox");
            CodeList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::iTimeKeep.SelectableListView> ((global::Xamarin.Forms.Element)this, "CodeList");
            clearButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button> ((global::Xamarin.Forms.Element)this, "clearButton");
        }
    }
}
