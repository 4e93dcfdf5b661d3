/*
 * Builds in code the header shown above each day's group of time cards. It holds a select-all icon
 * with a tap button over it, a capitalized section title, and the unreleased and total times, all
 * bound to properties under "Collection" on the group's binding context. These sit in a
 * three-column grid inside a rounded frame, which is wrapped in a padded grid of fixed height.
 * Styles, fonts and converters come from FindResource, which checks page resources before
 * application resources; colors are set as dynamic resources so they follow later resource
 * changes.
 */
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Page which shows users time cards
    /// 
    /// Functionality:
    ///     - MyTimeViewModel is used as per view model
    ///     - Section header is used to group time cards by day
    /// </summary>
    public partial class MyTimePage : ContentPageBase<MyTimeViewModel>
    {
        #region Methods
        /// <summary>
        ///     Load the day group header template
        /// </summary>
        /// <returns>View</returns>
        internal object LoadGroupHeaderTemplate()
        {
            // Timecard Group Header

            #region Group Header
            var selectedIcon = new SelectedIcon
            {
                AutomationId = "SelectAllTimeCards",
                VerticalOptions = LayoutOptions.Center,
            };
            // The icon and the transparent 44x44 button share column 0, so the button lies over
            // the icon and takes the taps while the icon only shows selection state.
            Grid.SetColumn(selectedIcon, 0);
            selectedIcon.SetBinding(SelectedIcon.IsSelectedProperty, new Binding("Collection.AllItemsSelected"));
            selectedIcon.SetDynamicResource(SelectedIcon.IconColorProperty, "PrimaryAccentColor");

            var selectAllButton = new Button
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 44,
                HeightRequest = 44,
            };
            Grid.SetColumn(selectAllButton, 0);
            // No CommandParameter is set, so the command receives no parameter.
            selectAllButton.SetBinding(Button.CommandProperty, new Binding("Collection.SelectAllTimeCardsByDayCommand"));

            var sectionTitleLabel = new Label
            {
                AutomationId = "LabelSectionTitle",
                Style = FindResource<Style>("LabelBody1Style"),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = FindResource<string>("BarlowMedium"),
                Margin = new Thickness(10, 0, 0, 0),
            };
            sectionTitleLabel.SetDynamicResource(Label.TextColorProperty, "Gray");
            // If the converter key is found in neither dictionary, FindResource returns null and
            // the title is bound without conversion.
            sectionTitleLabel.SetBinding(Label.TextProperty, new Binding("Collection.SectionTitle", converter: FindResource<IValueConverter>("CapitalLettersConverter")));
            Grid.SetColumn(sectionTitleLabel, 1);

            var unreleasedTimeLabel = new Label
            {
                AutomationId = "LabelDailyUnreleaseTotalTime",
                Style = FindResource<Style>("LabelH6Style"),
                VerticalOptions = LayoutOptions.Center,
            };
            // Both time labels use TimeFormatConverter; only the unreleased value gets the accent
            // color, while the total keeps its style's color.
            unreleasedTimeLabel.SetBinding(Label.TextProperty, new Binding("Collection.UnReleasedTime", converter: FindResource<IValueConverter>("TimeFormatConverter")));
            unreleasedTimeLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");

            // A 0.5-wide box acts as a thin vertical divider; the 8 top and bottom margins keep it
            // shorter than the labels beside it.
            var separator = new BoxView
            {
                WidthRequest = 0.5,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(7, 8, 7, 8),
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray");

            var totalTimeLabel = new Label
            {
                AutomationId = "LabelDailyTotalTime",
                Style = FindResource<Style>("LabelH6Style"),
                VerticalOptions = LayoutOptions.Center,
            };
            totalTimeLabel.SetBinding(Label.TextProperty, new Binding("Collection.TotalTime", converter: FindResource<IValueConverter>("TimeFormatConverter")));

            var totalsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 16, 0),
                Children =
                {
                    unreleasedTimeLabel,
                    separator,
                    totalTimeLabel
                }
            };
            // Column 2 is the star column, and End alignment with a 16 right margin pins the
            // totals to the right edge.
            Grid.SetColumn(totalsLayout, 2);

            // The two Auto columns size to the button and the title, and the star column takes the
            // remaining width.
            var headerGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                },
                Children =
                {
                    selectedIcon,
                    selectAllButton,
                    sectionTitleLabel,
                    totalsLayout
                }
            };

            var headerFrame = new Frame
            {
                Padding = new Thickness(0),
                CornerRadius = 10,
                HasShadow = false,
                Content = headerGrid,
            };
            headerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SelectorGray");
            #endregion

            // With a height request of 40 and padding of 8 on each side, the frame is left about
            // 24 high.
            return new Grid
            {
                HeightRequest = 40,
                Padding = new Thickness(8),
                AutomationId = "TimecardGroupHeader",
                Children =
                {
                    headerFrame
                }
            };
        }

        /// <summary>
        ///     Looks up a resource in the page resources, then in the application resources
        /// </summary>
        private T FindResource<T>(string key)
        {
            // Stays null when the key is found in neither dictionary.
            object value = null;
            if (!Resources.TryGetValue(key, out value))
            {
                // Null-conditional calls skip the fallback lookup when there is no current
                // application or it has no resources.
                Application.Current?.Resources?.TryGetValue(key, out value);
            }

            // Per-platform resources such as fonts are stored as OnPlatform<T>; returning one uses
            // its implicit conversion to T, which picks the current platform's value.
            var platformValue = value as OnPlatform<T>;
            if (platformValue != null)
            {
                return platformValue;
            }

            // A value of another type throws InvalidCastException here, and a missing key gives
            // null for reference types.
            return (T)value;
        }
        #endregion
    }
}
