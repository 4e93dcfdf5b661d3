/*
 * Builds the item template for a "Duplicate & Edit" action on the time entries page. Each item is
 * a padded gray stack holding a centered label. Tapping the label runs the page view model's
 * DuplicateCommand, passing the item's own data.
 */
#pragma warning disable RCS1213 // Remove unused member declaration.
using Xamarin.Forms;

namespace iTimeKeep
{
    public partial class TimeEntriesPage : ContentPageBase<iTimeKeep.Client.ViewModels.TimeEntriesViewModel>
    {
        private global::Xamarin.Forms.DataTemplate CreateDuplicateMenuItemTemplate ()
        {
            // The factory lambda runs for every item created, so each item gets its own layout,
            // label and recognizer.
            return new global::Xamarin.Forms.DataTemplate (() => {
                var layout = new global::Xamarin.Forms.StackLayout ();
                // Dynamic resources are looked up by key at runtime and follow later changes to
                // the "Gray" and "BackColor" entries.
                layout.SetDynamicResource (global::Xamarin.Forms.VisualElement.BackgroundColorProperty, "Gray");
                layout.Padding = new global::Xamarin.Forms.Thickness (20.0, 0.0, 20.0, 0.0);

                var label = new global::Xamarin.Forms.Label {
                    Text = "Duplicate & Edit",
                    HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.Center
                };
                label.SetDynamicResource (global::Xamarin.Forms.Label.TextColorProperty, "BackColor");
                label.FontSize = 18.0;
                label.VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;
                label.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand;

                var tap = new global::Xamarin.Forms.TapGestureRecognizer ();
                // An item's binding context is its own data, not the page's, so the command path
                // starts from the element named "timeEntriesPage" and reads its BindingContext.
                tap.SetBinding (global::Xamarin.Forms.TapGestureRecognizer.CommandProperty,
                    new global::Xamarin.Forms.Binding ("BindingContext.DuplicateCommand",
                        source: this.FindByName<global::Xamarin.Forms.Element> ("timeEntriesPage")));
                // The "." path binds the parameter to the item's whole binding context, so the
                // command receives the tapped entry itself.
                tap.SetBinding (global::Xamarin.Forms.TapGestureRecognizer.CommandParameterProperty,
                    new global::Xamarin.Forms.Binding ("."));
                label.GestureRecognizers.Add (tap);

                layout.Children.Add (label);
                return layout;
            });
        }
    }
}
#pragma warning restore RCS1213 // Remove unused member declaration.
