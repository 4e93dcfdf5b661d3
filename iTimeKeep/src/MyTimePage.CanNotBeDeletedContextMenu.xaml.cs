using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTK_UniversalCore.ViewModels;

namespace iTimeKeep
{
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
    {
    }
}

namespace iTimeKeep
{
    public partial class MyTimePage
    {
        object LoadCanNotBeDeletedContextTemplate()
        {
            var root = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0)
            };
            // Dynamic resources track theme changes at runtime, unlike a one-time lookup.
            root.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray");

            var label = new Label
            {
                Text = "Duplicate & Edit",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            label.SetDynamicResource(Label.TextColorProperty, "BackColor");

            var tapGesture = new TapGestureRecognizer();
            // The template's own BindingContext is the entry, so the command is taken from the
            // page element named "myTimePage" via its BindingContext; if that name isn't
            // found, the source is null and the tap does nothing.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                new Binding("BindingContext.DuplicateCommand", source: FindByName("myTimePage")));
            // "." passes the tapped entry itself as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            label.GestureRecognizers.Add(tapGesture);

            root.Children.Add(label);
            return root;
        }
    }
}
