/*
 * Builds the time entries page and the item template for its list. The constructor creates a view
 * model when none is set yet, then loads the XAML. Each list item is a time entry cell wrapped in
 * a side context menu. The cell's width follows the list's width, and its commands come from the
 * page's binding context. Resources are looked up on the page first, then on the application.
 */
using iTimeKeep.Client.ViewModels;

using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using SkiaSharp;
using ContextMenu;
using ContextMenu.Views;
using iTimeKeep.Client;

namespace iTimeKeep {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel> {
        public TimeEntriesPage() {
            // The view model is created before InitializeComponent, so it already exists when the
            // XAML loads.
            if(ViewModel == null) {
                ViewModel = new TimeEntriesViewModel();
            }
            InitializeComponent();
        }

        // Item template of the time entry list: each entry is wrapped in a side context menu.
        private DataTemplate CreateTimeEntryTemplate() {
            return new DataTemplate(() => {
                var menuView = new SideContextMenuView();
                menuView.SetValue(BaseContextMenuView.IsAutoCloseEnabledProperty, true);
                menuView.SetValue(BaseContextMenuView.ContextTemplateProperty, new DataTemplate(LoadTimeEntryContextView));

                var cell = new TimeEntryCell();
                // The cell's width tracks the list's Width through the converter, with "0" as the
                // parameter.
                cell.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width",
                    converter: (IValueConverter)GetStaticResource("MenuFitWidthConverter"),
                    converterParameter: "0",
                    source: listTimeEntries));
                // The source is the page because the cell's own binding context is its entry.
                // These paths reach commands on the page's context.
                cell.SetBinding(TimeEntryCell.SelectCommandProperty, new Binding("BindingContext.SelectCommand", source: this));
                cell.SetBinding(BaseTimeEntryCell.StartTimerCommandProperty, new Binding("BindingContext.StartTimerCommand", source: this));
                cell.SetBinding(BaseTimeEntryCell.StopTimerCommandProperty, new Binding("BindingContext.StopTimerCommand", source: this));

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditTimecardCommand", source: this));
                // "." binds the parameter to the cell's own item, so the edit command gets the
                // tapped entry.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cell.GestureRecognizers.Add(tapGesture);

                // The cell becomes the menu's main view. The context template supplies the side
                // content.
                menuView.SetValue(BaseContextMenuView.ViewProperty, cell);
                return menuView;
            });
        }

        private object GetStaticResource(string key) {
            // Page resources win. The application dictionary is used only when the page has no
            // such key, and it yields null when there is no current application.
            if(Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current?.Resources?[key];
        }
    }
}
