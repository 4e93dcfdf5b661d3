/*
 * Builds a time entry cell in code: InitializeComponent registers the converters as resources,
 * then lays out a four-column grid whose labels, status tags and timer buttons bind to the entry,
 * while the buttons' commands bind to the cell's own command properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTimeKeep.Client;

namespace iTimeKeep
{
    using Client;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeEntryCell : BaseTimeEntryCell
    {

        public TimeEntryCell()
        {
            // Content and resources exist only after this call, so no binding on the cell renders
            // before the constructor finishes.
            this.InitializeComponent();
        }

        private static T AppResource<T>(string key)
        {
            // Throws if the key is missing or the stored value is not a T; a value declared per
            // platform (OnPlatform<T>) resolves to the current platform's value.
            var value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? onPlatform : (T)value;
        }

        /// <summary>
        /// Builds the whole cell in code.
        /// </summary>
        private void InitializeComponent()
        {
            var matterClientStringConverter = new MatterClientStringConverter();
            var matterStringConverter = new MatterStringConverter();
            var timeEntryFormatTimeConverter = new TimeEntryModelFormatTimeConverter();
            var descriptionSectionVisibilityConverter = new DescriptionSectionVisibilityConverter();
            var selectedBackColorConverter = new SelectedBackColorConverter();
            var statusColorConverter = new StatusColorConverter();
            var ocgViolationIndicatorConverter = new OcgViolationIndicatorConverter();
            var errorStatusIndicator = new ErrorStatusIndicator();
            var revertErrorStatusIndicator = new RevertErrorStatusIndicator();
            var selectIconConverter = new SelectIconConverter();
            var intelligentTeamsMarkerConverter = new IntelligentTeamsMarkerConverter();
            var reverseBool = new ReverseBool();
            var statusToTextConverter = new StatusToTextConverter();
            var statusToIconConverter = new StatusToIconConverter();
            var statusHasIconConverter = new StatusHasIconConverter();
            var statusHasSavingIconConverter = new StatusHasSavingIconConverter();
            var stringToBoolConverter = new StringToBoolConverter();
            var stringToBoolInvertedConverter = new StringToBoolInvertedConverter();

            this.Resources = new ResourceDictionary
            {
                { "matterClientStringConverter", matterClientStringConverter },
                { "matterStringConverter", matterStringConverter },
                { "TimeEntryFormatTimeConverter", timeEntryFormatTimeConverter },
                { "descriptionSectionVisibilityConverter", descriptionSectionVisibilityConverter },
                { "SelectedBackColorConverter", selectedBackColorConverter },
                { "StatusColorConverter", statusColorConverter },
                { "OcgViolationIndicatorConverter", ocgViolationIndicatorConverter },
                { "ErrorStatusIndicator", errorStatusIndicator },
                { "RevertErrorStatusIndicator", revertErrorStatusIndicator },
                { "SelectIconConverter", selectIconConverter },
                { "IntelligentTeamsMarkerConverter", intelligentTeamsMarkerConverter },
                { "ReverseBool", reverseBool },
                { "StatusToTextConverter", statusToTextConverter },
                { "StatusToIconConverter", statusToIconConverter },
                { "StatusHasIconConverter", statusHasIconConverter },
                { "StatusHasSavingIconConverter", statusHasSavingIconConverter },
                { "StringToBoolConverter", stringToBoolConverter },
                { "StringToBoolInvertedConverter", stringToBoolInvertedConverter },
            };

            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0, 8, 0, 0),
                HeightRequest = 100,
                AutomationId = "timercard",
            };
            grid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected", converter: selectedBackColorConverter));
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(56) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });

            // OCG Conflicts Indicator
            var labelOcgViolation = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontFamily = AppResource<string>("FontAwesomeProLight"),
                Text = "\uF05E",
                TextColor = Color.Red,
            };
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    labelOcgViolation.FontSize = 18;
                    break;
                case Device.Android:
                    labelOcgViolation.FontSize = 16;
                    break;
            }
            labelOcgViolation.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimeCardIssues", converter: ocgViolationIndicatorConverter));
            Grid.SetRow(labelOcgViolation, 0);
            Grid.SetColumn(labelOcgViolation, 0);
            grid.Children.Add(labelOcgViolation);

            // Smart Team Marker
            var labelSmartTeam = new Label
            {
                Style = AppResource<Style>("SmartTeam"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16,
            };
            labelSmartTeam.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: intelligentTeamsMarkerConverter));
            Grid.SetRow(labelSmartTeam, 0);
            Grid.SetColumn(labelSmartTeam, 0);
            grid.Children.Add(labelSmartTeam);

            // Select / Unselect part
            var selectedIcon = new SelectedIcon
            {
                AutomationId = "SelectMassAction",
                VerticalOptions = LayoutOptions.Center,
                TranslationX = 2,
            };
            selectedIcon.SetDynamicResource(SelectedIcon.IconColorProperty, "PrimaryAccentColor");
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                selectedIcon.IconSize = 18;
            }
            selectedIcon.SetBinding(SelectedIcon.IsSelectedProperty, new Binding("IsSelected"));
            Grid.SetColumn(selectedIcon, 0);
            Grid.SetRow(selectedIcon, 0);
            Grid.SetRowSpan(selectedIcon, 3);
            grid.Children.Add(selectedIcon);

            var buttonSelect = new Button
            {
                BackgroundColor = Color.Transparent,
                WidthRequest = 44,
                HeightRequest = 44,
            };
            buttonSelect.SetBinding(Button.CommandProperty, new Binding("SelectCommand", source: this));
            buttonSelect.SetBinding(Button.CommandParameterProperty, new Binding("."));
            Grid.SetColumn(buttonSelect, 0);
            Grid.SetRow(buttonSelect, 0);
            Grid.SetRowSpan(buttonSelect, 3);
            grid.Children.Add(buttonSelect);

            var headerGrid = new Grid
            {
                Margin = new Thickness(0, 0, 12, 0),
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumn(headerGrid, 1);
            Grid.SetColumnSpan(headerGrid, 3);

            var labelMatterClientName = new Label
            {
                AutomationId = "LabelTimecardMatterClientName",
                Style = AppResource<Style>("LabelMatterTitle"),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
            };
            labelMatterClientName.SetBinding(Label.TextProperty, new Binding("TheMatter", converter: matterClientStringConverter));
            labelMatterClientName.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimerTemplateAlias", converter: stringToBoolConverter));
            Grid.SetColumn(labelMatterClientName, 0);
            headerGrid.Children.Add(labelMatterClientName);

            var labelTemplateAlias = new Label
            {
                Style = AppResource<Style>("LabelMatterTitle"),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
            };
            labelTemplateAlias.SetBinding(Label.TextProperty, new Binding("TimerTemplateAlias"));
            labelTemplateAlias.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimerTemplateAlias", converter: stringToBoolInvertedConverter));
            Grid.SetColumn(labelTemplateAlias, 0);
            headerGrid.Children.Add(labelTemplateAlias);

            // Status tag
            var frameStatus = new Frame
            {
                CornerRadius = 5f,
                Padding = new Thickness(4),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.End,
            };
            frameStatus.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Status", converter: statusColorConverter));
            frameStatus.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimeCardIssues", converter: revertErrorStatusIndicator));
            Grid.SetColumn(frameStatus, 1);

            var stackStatus = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };

            var labelStatus = new Label
            {
                AutomationId = "LabelTimecardStatus",
                Style = AppResource<Style>("LabelTag"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 60,
            };
            labelStatus.SetBinding(Label.TextProperty, new Binding("Status", converter: statusToTextConverter));
            labelStatus.SetDynamicResource(Label.TextColorProperty, "BackColor");
            stackStatus.Children.Add(labelStatus);

            var labelStatusIcon = new Label
            {
                Style = AppResource<Style>("LockIcon"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            labelStatusIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("Status", converter: statusHasIconConverter));
            labelStatusIcon.SetBinding(Label.TextProperty, new Binding("Status", converter: statusToIconConverter));
            labelStatusIcon.SetDynamicResource(Label.TextColorProperty, "BackColor");
            stackStatus.Children.Add(labelStatusIcon);

            var labelSavingIcon = new Label
            {
                Style = AppResource<Style>("SavingStatusIcon"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                TranslationX = -4,
            };
            labelSavingIcon.SetDynamicResource(Label.TextColorProperty, "BackColor");
            labelSavingIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("Status", converter: statusHasSavingIconConverter));
            stackStatus.Children.Add(labelSavingIcon);

            frameStatus.Content = stackStatus;
            headerGrid.Children.Add(frameStatus);

            // Errors Indicator
            var frameError = new Frame
            {
                CornerRadius = 5f,
                Padding = new Thickness(4),
                BackgroundColor = AppResource<Color>("ErrorsColor"),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.End,
            };
            frameError.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimeCardIssues", converter: errorStatusIndicator));
            Grid.SetColumn(frameError, 1);

            var stackError = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
            };

            var labelError = new Label
            {
                Style = AppResource<Style>("LabelTag"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                WidthRequest = 60,
                Text = "ERROR",
            };
            labelError.SetDynamicResource(Label.TextColorProperty, "BackColor");
            stackError.Children.Add(labelError);

            frameError.Content = stackError;
            headerGrid.Children.Add(frameError);

            grid.Children.Add(headerGrid);

            var labelMatterName = new Label
            {
                Margin = new Thickness(0, 5, 20, 0),
                AutomationId = "LabelTimecardMatterName",
                Style = AppResource<Style>("LabelSubtitle2Style"),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
            };
            labelMatterName.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
            labelMatterName.SetBinding(Label.TextProperty, new Binding("TheMatter", converter: matterStringConverter));
            labelMatterName.SetBinding(VisualElement.IsVisibleProperty, new Binding("TimerTemplateAlias", converter: stringToBoolConverter));
            Grid.SetRow(labelMatterName, 1);
            Grid.SetColumn(labelMatterName, 1);
            grid.Children.Add(labelMatterName);

            var labelDescription = new Label
            {
                Style = AppResource<Style>("LabelBody2Style"),
                MaxLines = 2,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = AppResource<Color>("ForeColorMedium"),
                Margin = new Thickness(0, 5, 20, 0),
            };
            labelDescription.SetBinding(Label.TextProperty, new Binding("WorkDescription"));
            labelDescription.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: descriptionSectionVisibilityConverter));
            Grid.SetRow(labelDescription, 2);
            Grid.SetColumn(labelDescription, 1);
            grid.Children.Add(labelDescription);

            var buttonResumeTimer = new LabelButton
            {
                AutomationId = "ButtonResumeTimer",
                VerticalOptions = LayoutOptions.Center,
                Style = AppResource<Style>("LabelButtonPlay"),
            };
            buttonResumeTimer.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
            buttonResumeTimer.SetBinding(LabelButton.CommandProperty, new Binding("StartTimerCommand", source: this));
            buttonResumeTimer.SetBinding(LabelButton.CommandParameterProperty, new Binding("."));
            buttonResumeTimer.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanResumeTimerInTimeView"));
            Grid.SetColumn(buttonResumeTimer, 2);
            Grid.SetRow(buttonResumeTimer, 1);
            Grid.SetRowSpan(buttonResumeTimer, 2);
            grid.Children.Add(buttonResumeTimer);

            var buttonPauseTimer = new LabelButton
            {
                AutomationId = "ButtonPauseTimer",
                VerticalOptions = LayoutOptions.Center,
                Style = AppResource<Style>("LabelButtonPause"),
            };
            buttonPauseTimer.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
            buttonPauseTimer.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanPauseTimerInTimeView"));
            buttonPauseTimer.SetBinding(LabelButton.CommandProperty, new Binding("StopTimerCommand", source: this));
            buttonPauseTimer.SetBinding(LabelButton.CommandParameterProperty, new Binding("."));
            Grid.SetColumn(buttonPauseTimer, 2);
            Grid.SetRow(buttonPauseTimer, 1);
            Grid.SetRowSpan(buttonPauseTimer, 2);
            grid.Children.Add(buttonPauseTimer);

            var labelWorkHours = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                AutomationId = "LabelTimecardWorkHours",
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.End,
                WidthRequest = 100,
                Margin = new Thickness(0, 0, 12, 0),
            };
            labelWorkHours.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
            labelWorkHours.SetBinding(Label.TextProperty, new Binding("WorkHoursFormatted", converter: timeEntryFormatTimeConverter));
            labelWorkHours.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInTimerMode", converter: reverseBool));
            Grid.SetColumn(labelWorkHours, 3);
            Grid.SetRow(labelWorkHours, 0);
            Grid.SetRowSpan(labelWorkHours, 3);
            grid.Children.Add(labelWorkHours);

            var labelTimerRunningTime = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.End,
                WidthRequest = 100,
                Margin = new Thickness(0, 0, 12, 0),
            };
            labelTimerRunningTime.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
            labelTimerRunningTime.SetBinding(Label.TextProperty, new Binding("TotalTimerRunningTimeInMsFormatted"));
            labelTimerRunningTime.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInTimerMode"));
            Grid.SetColumn(labelTimerRunningTime, 3);
            Grid.SetRow(labelTimerRunningTime, 0);
            Grid.SetRowSpan(labelTimerRunningTime, 3);
            grid.Children.Add(labelTimerRunningTime);

            var separator = new BoxView();
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray");
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 4);
            Grid.SetRow(separator, 3);
            grid.Children.Add(separator);

            this.Content = grid;
        }
    }
}
