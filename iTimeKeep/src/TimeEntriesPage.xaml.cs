using iTimeKeep.Client.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel>
    {
        public TimeEntriesPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds the given view model through the base constructor before the XAML loads.
        /// </summary>
        public TimeEntriesPage(TimeEntriesViewModel vm) : base(vm)
        {
            InitializeComponent();
            // The XAML's templates are empty; their content is built by the builders in the other
            // parts (rows with their side menu, day headers).
            ((IDataTemplate)Resources["TimeEntryTemplate"]).LoadTemplate = () => Row(CreateEntryContextTemplate());
            ((IDataTemplate)Resources["CanNotBeDeletedTemplate"]).LoadTemplate = () => Row(CreateDuplicateMenuItemTemplate());
            ((IDataTemplate)listTimeEntries.GroupHeaderTemplate).LoadTemplate = new GroupHeaderTemplate { root = this }.LoadDataTemplate;
        }

        /// <summary>
        /// One entry row: the entry's cell in a side menu made from context. A tapped row is
        /// edited through the list's ItemClickCommand.
        /// </summary>
        object Row(DataTemplate context)
        {
            var cell = new TimeEntryCell();
            cell.SetBinding(TimeEntryCell.SelectCommandProperty, new Binding("BindingContext.SelectCommand", source: this));
            cell.SetBinding(BaseTimeEntryCell.StartTimerCommandProperty, new Binding("BindingContext.StartTimerCommand", source: this));
            cell.SetBinding(BaseTimeEntryCell.StopTimerCommandProperty, new Binding("BindingContext.StopTimerCommand", source: this));
            return new ContextMenu.Views.SideContextMenuView { IsAutoCloseEnabled = true, ContextTemplate = context, View = cell };
        }
        
        protected override void OnDisappearing()
        {
            // Clears the busy indicator when the page leaves view, so an indicator requested here
            // does not stay shown after navigating away.
            ViewModel.RequestBusyIndicator(false);
            base.OnDisappearing();
        }
    }
}
