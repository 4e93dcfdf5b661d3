/*
 * Builds, in code, the header row shown above each group of time entries. It is a grid with a thin
 * top divider, a select-all icon, the group title, and the group's unreleased and total times
 * aligned right. Every binding is given only a path and no source, so it resolves against whatever
 * binding context the header receives. Styles, colors and converters are fetched by key through
 * Resource, which needs the root page to be assigned first.
 */
using Xamarin.Forms;
using iTimeKeep.Client.ViewModels;

namespace iTimeKeep
{
    public partial class TimeEntriesPage : ContentPageBase<TimeEntriesViewModel> 
    {
        /// <summary>
        /// Each call to LoadDataTemplate creates a new view tree, so headers share no view
        /// instances. Only the resource lookups go through root.
        /// </summary>
        private sealed class GroupHeaderTemplate
        {
            /// <summary>
            /// The page whose Resources are searched first. If it is null, the first Resource call
            /// throws.
            /// </summary>
            internal TimeEntriesPage root;

            internal object LoadDataTemplate()
            {
                // The first two columns size to their content. The star column takes the remaining
                // width, which lets the times sit at the far right.
                var header = new Grid();
                header.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightGray");
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var topLine = new BoxView
                {
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 1d
                };
                Grid.SetColumn(topLine, 0);
                // The divider spans all three columns at a height of 1 and is pinned to the top,
                // so it separates this group from the one above.
                Grid.SetColumnSpan(topLine, 3);
                topLine.SetDynamicResource(VisualElement.BackgroundColorProperty, "ForeColor");
                header.Children.Add(topLine);

                var selectAllIcon = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = Resource<Style>("LabelIcon"),
                    Margin = new Thickness(12d, 0d, 0d, 0d)
                };
                Grid.SetColumn(selectAllIcon, 0);
                // The icon's text comes from the converter applied to AllItemsSelected.
                selectAllIcon.SetBinding(Label.TextProperty, new Binding("AllItemsSelected", converter: Resource<IValueConverter>("SelectIconConverter")));
                // Only iOS and Android override the font size. Other platforms keep the size set
                // by the LabelIcon style.
                if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                {
                    selectAllIcon.FontSize = 18d;
                }
                selectAllIcon.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
                // Tapping the icon runs the bound command without a parameter.
                var selectAllTap = new TapGestureRecognizer();
                selectAllTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectAllTimeCardsByDayCommand"));
                selectAllIcon.GestureRecognizers.Add(selectAllTap);
                header.Children.Add(selectAllIcon);

                var groupTitle = new Label
                {
                    Style = Resource<Style>("LabelBody1Style"),
                    VerticalOptions = LayoutOptions.Center,
                    FontFamily = Resource<string>("BarlowMedium"),
                    Margin = new Thickness(10d, 0d, 0d, 0d)
                };
                groupTitle.SetDynamicResource(Label.TextColorProperty, "Gray");
                // The title passes through the converter before it is displayed.
                groupTitle.SetBinding(Label.TextProperty, new Binding("GroupTitle", converter: Resource<IValueConverter>("CapitalLettersConverter")));
                Grid.SetColumn(groupTitle, 1);
                header.Children.Add(groupTitle);

                // The layout is end-aligned inside the star column with a 16-unit right margin, so
                // the two times hug the right edge.
                var times = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0d, 0d, 16d, 0d)
                };
                Grid.SetColumn(times, 2);

                var unreleasedTime = new Label
                {
                    Style = Resource<Style>("LabelH6Style"),
                    VerticalOptions = LayoutOptions.Center
                };
                unreleasedTime.SetBinding(Label.TextProperty, new Binding("UnReleasedTime", converter: Resource<IValueConverter>("TimeFormatConverter")));
                unreleasedTime.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
                times.Children.Add(unreleasedTime);

                // The separator is a 0.5-wide vertical rule. Its 8-unit top and bottom margins
                // keep it shorter than the row.
                var separator = new BoxView
                {
                    WidthRequest = 0.5,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(7d, 8d, 7d, 8d)
                };
                separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray");
                times.Children.Add(separator);

                // Unlike the unreleased time, this label has no explicit text color, so it keeps
                // the style's color.
                var totalTime = new Label
                {
                    Style = Resource<Style>("LabelH6Style"),
                    VerticalOptions = LayoutOptions.Center
                };
                totalTime.SetBinding(Label.TextProperty, new Binding("TotalTime", converter: Resource<IValueConverter>("TimeFormatConverter")));
                times.Children.Add(totalTime);

                header.Children.Add(times);
                return header;
            }

            private T Resource<T>(string key)
            {
                // Every key used here must exist in the page's resources (the converters) or the
                // application's with the requested type (a value declared per platform resolves to
                // this platform's value). A missing key or a wrong type throws while the header is
                // being built.
                var value = root.Resources.TryGetValue(key, out var own) ? own : Application.Current.Resources[key];
                return value is OnPlatform<T> onPlatform ? onPlatform : (T)value;
            }
        }
    }
}
