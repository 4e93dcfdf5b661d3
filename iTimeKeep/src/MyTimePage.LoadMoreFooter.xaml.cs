/*
 * Builds the list footer for MyTimePage: a centered "LOAD MORE" button whose command and
 * visibility come from the page's view model. The button's style is looked up under
 * "ColoredButton", first in the page's resources and then in the application's.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
    {
        private DataTemplate CreateLoadMoreFooterTemplate()
        {
            // The factory runs once per footer the list creates, so each footer gets its own
            // StackLayout and button.
            return new DataTemplate(() =>
            {
                var footerLayout = new StackLayout();

                var loadMoreButton = new Button
                {
                    Margin = new Thickness(0, 50, 0, 50),
                    AutomationId = "btnLoadMore",
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(30, 0, 30, 0),
                    Text = "LOAD MORE",
                    Style = FindColoredButtonStyle()
                };

                // The binding source is the page itself rather than the footer's own context, so
                // both paths go through the page's BindingContext.
                loadMoreButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.LoadMoreTimecardsCommand", source: this));
                loadMoreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CanLoadEarlierTimecards", source: this));

                footerLayout.Children.Add(loadMoreButton);
                return footerLayout;
            });
        }

        private Style FindColoredButtonStyle()
        {
            const string styleKey = "ColoredButton";

            // A page-level entry wins over the app-level one; if that entry is not a Style, "as"
            // yields null and application resources are not consulted.
            if (Resources != null && Resources.TryGetValue(styleKey, out var pageStyle))
            {
                return pageStyle as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(styleKey, out var appStyle))
            {
                return appStyle as Style;
            }

            // A null Style leaves the button with its default appearance.
            return null;
        }
    }
}
