/*
 * Builds the row template for the time-entry list and declares a two-way FilterActive bindable
 * property for the page. Each row is a side context menu wrapping a TimeEntryCell, and the row's
 * commands bind through the page's BindingContext. FindResource supplies the width converter,
 * checking page resources before application resources.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using iTimeKeep.Pages;

using iTimeKeep.Client.Services;
using Microcharts;
using SkiaSharp;
using iTK_UniversalCore.ViewModels;
using Sharpnado.MaterialFrame;
using ContextMenu;

using iTimeKeep.Client;
using Microcharts.Forms;
using ContextMenu.Views;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
    {
        /// <summary>
        /// Defaults to false, and the TwoWay binding lets a bound source receive changes made on
        /// the page.
        /// </summary>
        public static readonly BindableProperty FilterActiveProperty = BindableProperty.Create(nameof(FilterActive), typeof(bool), typeof(MyTimePage), false,
        defaultBindingMode: BindingMode.TwoWay);

        private DataTemplate CreateTimeEntryTemplate()
        {
            // The factory runs for each row created, so every row gets its own menu, cell and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var contextMenuView = new SideContextMenuView();
                contextMenuView.SetValue(BaseContextMenuView.IsAutoCloseEnabledProperty, true);
                contextMenuView.SetValue(BaseContextMenuView.ContextTemplateProperty, new DataTemplate(CreateTimeEntryContextView));

                var cell = new TimeEntryCell();
                cell.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width",
                    converter: (IValueConverter)FindResource("MenuFitWidthConverter"),
                    converterParameter: "0",
                    source: listTimeEntries));
                // The binding source is the page rather than the row, because the row's
                // BindingContext is the list item while these commands live on the page's view
                // model.
                cell.SetBinding(TimeEntryCell.SelectCommandProperty, new Binding("BindingContext.SelectCommand", source: myTimePage));
                cell.SetBinding(BaseTimeEntryCell.StartTimerCommandProperty, new Binding("BindingContext.StartTimerCommand", source: myTimePage));
                cell.SetBinding(BaseTimeEntryCell.StopTimerCommandProperty, new Binding("BindingContext.StopTimerCommand", source: myTimePage));

                var editTap = new TapGestureRecognizer();
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditTimecardCommand", source: myTimePage));
                // "." passes the row's own item as the edit command's parameter.
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cell.GestureRecognizers.Add(editTap);

                contextMenuView.SetValue(BaseContextMenuView.ViewProperty, cell);
                return contextMenuView;
            });
        }

        private object FindResource(string key)
        {
            // A key in page-level resources takes precedence over the same key in application
            // resources.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current?.Resources[key];
        }
    }
}
