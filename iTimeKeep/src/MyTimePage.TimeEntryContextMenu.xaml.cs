/*
 * Builds, in code, a two-button strip for a single time entry: a grey "Duplicate & Edit" cell and
 * a delete cell, side by side in a grid. Each label carries a tap recognizer whose command comes
 * from the page's view model. The command's parameter is the entry the strip is bound to, so the
 * view model learns which entry was tapped. Colors are looked up by key as dynamic resources.
 */
using Xamarin.Forms;

using iTK_UniversalCore.ViewModels;

namespace iTimeKeep {
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel> {
        /// <summary>
        /// Each call creates a new control tree, so no element is shared between entries; the
        /// caller receives it typed as object.
        /// </summary>
        object LoadTimeEntryContextTemplate() {
            global::Xamarin.Forms.Grid mainGrid;
            global::Xamarin.Forms.StackLayout duplicateLayout;
            global::Xamarin.Forms.StackLayout deleteLayout;
            global::Xamarin.Forms.Label duplicateLabel;
            global::Xamarin.Forms.Label deleteLabel;
            global::Xamarin.Forms.TapGestureRecognizer duplicateTap;
            global::Xamarin.Forms.TapGestureRecognizer deleteTap;

            duplicateTap = new global::Xamarin.Forms.TapGestureRecognizer();
            // The template's own BindingContext is the time entry, which has no such command. The
            // binding is therefore sourced from myTimePage and goes through that object's
            // BindingContext to reach the view model's command.
            duplicateTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.DuplicateCommand", source: myTimePage));
            // A path of "." binds to the inherited BindingContext itself, so the whole entry is
            // passed as the command parameter.
            duplicateTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));

            duplicateLabel = new global::Xamarin.Forms.Label {
                Text = "Duplicate & Edit",
                FontSize = 18,
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                GestureRecognizers = {
                    duplicateTap
                }
            };
            // A dynamic resource keeps following later changes to the "BackColor" key, unlike a
            // one-time lookup.
            duplicateLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "BackColor");

            duplicateLayout = new global::Xamarin.Forms.StackLayout {
                Padding = new global::Xamarin.Forms.Thickness (20, 0, 20, 0),
                Children = {
                    duplicateLabel
                }
            };
            duplicateLayout.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "Gray");
            global::Xamarin.Forms.Grid.SetColumn(duplicateLayout, 0);

            deleteTap = new global::Xamarin.Forms.TapGestureRecognizer();
            // This uses the same sourcing as the duplicate command, and the tapped entry again
            // arrives as the parameter.
            deleteTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandProperty, new global::Xamarin.Forms.Binding("BindingContext.DeleteCommand", source: myTimePage));
            deleteTap.SetBinding(global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty, new global::Xamarin.Forms.Binding("."));

            deleteLabel = new global::Xamarin.Forms.Label {
                Text = "Delete",
                FontSize = 18,
                HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center,
                VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand,
                GestureRecognizers = {
                    deleteTap
                }
            };
            deleteLabel.SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, "BackColor");

            deleteLayout = new global::Xamarin.Forms.StackLayout {
                Padding = new global::Xamarin.Forms.Thickness (20, 0, 20, 0),
                Children = {
                    deleteLabel
                }
            };
            deleteLayout.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "ErrorsColor");
            // Column 1 puts delete to the right of duplicate; without this call both cells would
            // default to column 0 and overlap.
            global::Xamarin.Forms.Grid.SetColumn(deleteLayout, 1);

            mainGrid = new global::Xamarin.Forms.Grid {
                // Zero spacing keeps the two colored backgrounds touching. Auto widths size each
                // column to its cell, which is the label text plus 20 units of padding on each
                // side.
                ColumnSpacing = 0,
                ColumnDefinitions = {
                    new global::Xamarin.Forms.ColumnDefinition {
                        Width = global::Xamarin.Forms.GridLength.Auto
                    },
                    new global::Xamarin.Forms.ColumnDefinition {
                        Width = global::Xamarin.Forms.GridLength.Auto
                    }
                },
                Children = {
                    duplicateLayout,
                    deleteLayout
                }
            };

            return mainGrid;
        }
    }
}
