/*
 * Builds the footer shown below the time entries in code: a load-more button, an "Older Entries"
 * title and an info line with an icon. The button's command and visibility bind to the view model
 * of the element named myTimePage, which is found by searching parentValues. Styles come first
 * from those parents' resource dictionaries and then from the application's.
 */
using System;
using System.Linq;

using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ContextMenu.Views;
using DataTemplate = Xamarin.Forms.DataTemplate;
using Device = Xamarin.Forms.Device;
using StackLayout = Xamarin.Forms.StackLayout;
using ImageButton = Xamarin.Forms.ImageButton;

namespace iTimeKeep
{
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
    {
        private sealed partial class OlderEntriesFooterLoader
        {
            internal object LoadDataTemplate()
            {
                StackLayout stackLayout = new StackLayout();
                // The bindings below use this element as their source, so their paths start at
                // BindingContext to reach the page's view model.
                object myTimePage = FindMyTimePage();

                Button loadMoreButton = new Button();
                loadMoreButton.Margin = new Thickness(0, 50, 0, 50);
                loadMoreButton.AutomationId = "ButtonLoadMore";
                loadMoreButton.HorizontalOptions = LayoutOptions.Center;
                loadMoreButton.Padding = new Thickness(30, 0, 30, 0);
                loadMoreButton.Text = "LOAD MORE";
                // FindResource returns null when no dictionary has the key, and the cast then
                // leaves the button with no style rather than throwing.
                loadMoreButton.Style = (Style)FindResource("ColoredButton");
                loadMoreButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.LoadMoreTimecardsCommand", source: myTimePage));
                // The button hides itself while CanLoadEarlierTimecards is false.
                loadMoreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CanLoadEarlierTimecards", source: myTimePage));
                stackLayout.Children.Add(loadMoreButton);

                Label titleLabel = new Label();
                titleLabel.Style = (Style)FindResource("LabelMatterTitle");
                titleLabel.AutomationId = "LabelOlderEntriesTitle";
                titleLabel.Text = "Older Entries";
                titleLabel.Margin = new Thickness(10, 0, 0, 0);
                stackLayout.Children.Add(titleLabel);

                Label infoLabel = new Label();
                infoLabel.Margin = new Thickness(10, 0, 10, 20);
                infoLabel.AutomationId = "LabelOlderEntriesInfoMessage";

                FormattedString formattedString = new FormattedString();

                Span iconSpan = new Span();
                iconSpan.FontFamily = GetAppResource<string>("FontAwesomeSolid");
                // A dynamic resource keeps the colour following later changes to the resource,
                // unlike the one-time FindResource lookups.
                iconSpan.SetDynamicResource(Span.TextColorProperty, "PrimaryAccentColor");
                // A glyph drawn in the icon font set above; the text span after it begins with two
                // spaces to separate the two.
                iconSpan.Text = "\uF05A";
                formattedString.Spans.Add(iconSpan);

                Span infoTextSpan = new Span();
                infoTextSpan.Style = (Style)FindResource("LabelBody1Style");
                infoTextSpan.SetDynamicResource(Span.TextColorProperty, "Gray");
                infoTextSpan.Text = "  The entries in this section are still incomplete and will be shown until they are submitted";
                formattedString.Spans.Add(infoTextSpan);

                infoLabel.FormattedText = formattedString;
                stackLayout.Children.Add(infoLabel);
                return stackLayout;
            }

            private object FindMyTimePage()
            {
                // Entries that are not Elements are skipped, and the first match in parentValues
                // order is returned.
                foreach (Element element in parentValues.OfType<Element>())
                {
                    object found = element.FindByName<object>("myTimePage");
                    if (found != null)
                    {
                        return found;
                    }
                }
                return null;
            }

            private object FindResource(string key)
            {
                // The first parent in parentValues order that defines the key wins, overriding
                // later parents and the application.
                foreach (VisualElement element in parentValues.OfType<VisualElement>())
                {
                    if (element.Resources != null && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }
                object appValue = null;
                // The null-conditional calls leave appValue null when there is no current
                // application or the key is absent.
                Application.Current?.Resources?.TryGetValue(key, out appValue);
                return appValue;
            }
        }
    }
}
