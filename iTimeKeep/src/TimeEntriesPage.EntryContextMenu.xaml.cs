/*
 * Builds a per-entry row of two tappable, colored labels whose taps run commands on the page's
 * view model, with the tapped entry as the command parameter. Colors come from dynamic resources,
 * so the row follows later changes to those resource keys.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeep.Client.ViewModels;
namespace iTimeKeep
{
    public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel>
    {
        // Action bar shown beside each time entry: duplicate & edit, delete
        private DataTemplate CreateEntryContextTemplate()
        {
            // This factory runs each time the template is instantiated, so each entry gets its own
            // grid, labels and recognizers.
            return new DataTemplate(() =>
            {
                var grid = new Grid { ColumnSpacing = 0 };
                // Two Auto columns size each button to its label plus 20 units of padding per
                // side, and ColumnSpacing 0 lets the two backgrounds touch.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var duplicateLayout = new StackLayout { Padding = new Thickness(20, 0, 20, 0) };
                duplicateLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray");
                Grid.SetColumn(duplicateLayout, 0);

                var duplicateLabel = new Label
                {
                    Text = "Duplicate & Edit",
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                duplicateLabel.SetDynamicResource(Label.TextColorProperty, "BackColor");

                var duplicateTap = new TapGestureRecognizer();
                // The command is read from the BindingContext of timeEntriesPage because each
                // row's own binding context is the entry, which is the wrong place to look for
                // page commands.
                duplicateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DuplicateCommand", source: timeEntriesPage));
                // The "." path passes the row's binding context, the tapped entry itself, to the
                // command.
                duplicateTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                duplicateLabel.GestureRecognizers.Add(duplicateTap);

                duplicateLayout.Children.Add(duplicateLabel);
                grid.Children.Add(duplicateLayout);

                var deleteLayout = new StackLayout { Padding = new Thickness(20, 0, 20, 0) };
                deleteLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "ErrorsColor");
                Grid.SetColumn(deleteLayout, 1);

                var deleteLabel = new Label
                {
                    Text = "Delete",
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                deleteLabel.SetDynamicResource(Label.TextColorProperty, "BackColor");

                var deleteTap = new TapGestureRecognizer();
                // Same wiring as the duplicate button, but it targets ConfirmedDeleteCommand.
                deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ConfirmedDeleteCommand", source: timeEntriesPage));
                deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                deleteLabel.GestureRecognizers.Add(deleteTap);

                deleteLayout.Children.Add(deleteLabel);
                grid.Children.Add(deleteLayout);

                return grid;
            });
        }
    }
}
