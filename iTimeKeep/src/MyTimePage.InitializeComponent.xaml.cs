/*
 * Builds the My Time page in code. Converters and data templates go into the page's resource
 * dictionary, then the title bar, a pull-to-refresh grouped list, a five-column bulk action bar, a
 * bottom message control and a shadow overlay are created and bound. Bindings with no source
 * resolve against the page's binding context; the filter icon's style is the exception and reads
 * FilterActive from the page itself. Each template's LoadTemplate is a loader object that calls
 * back into page builder methods, so rows are built only when the list requests them.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using iTimeKeep;
using ContextMenu.Views;

namespace iTimeKeep
{
    public partial class MyTimePage : ContentPageBase<iTK_UniversalCore.ViewModels.MyTimeViewModel>
    {
        /// <summary>
        /// Controls kept in fields so other parts of the page can reach them after
        /// InitializeComponent.
        /// </summary>
        private MyTimePage myTimePage;
        private RefreshView refreshView;
        private SelectableCollectionView listTimeEntries;
        private Grid gridMultiSelectActions;
        private MessageBottomControl messageBottomControl;
        private BoxView boxViewShadow;

        /// <summary>
        /// Templates and selectors are registered before the list is created, because the list's
        /// ItemTemplate and GroupHeaderTemplate take the selector instances directly.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            var filterActiveConverter = new FilterActiveConverter();
            var reverseBool = new ReverseBool();
            var collectionCountConverter = new CollectionCountConverter();
            resources.Add("FilterActiveConverter", filterActiveConverter);
            resources.Add("ReverseBool", reverseBool);
            resources.Add("CollectionCountConverter", collectionCountConverter);
            resources.Add("SelectIconConverter", new SelectIconConverter());
            resources.Add("TimeFormatConverter", new TimeFormatConverter());
            resources.Add("CapitalLettersConverter", new CapitalLettersConverter());
            resources.Add("MenuFitWidthConverter", new MenuFitWidthConverter());

            var timeEntryTemplate = new DataTemplate();
            var timeEntryTemplateLoader = new TimeEntryTemplateLoader
            {
                parentValues = new object[] { timeEntryTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)timeEntryTemplate).LoadTemplate = timeEntryTemplateLoader.LoadDataTemplate;
            resources.Add("TimeEntryTemplate", timeEntryTemplate);

            var canNotBeDeletedTemplate = new DataTemplate();
            var canNotBeDeletedTemplateLoader = new CanNotBeDeletedTemplateLoader
            {
                parentValues = new object[] { canNotBeDeletedTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)canNotBeDeletedTemplate).LoadTemplate = canNotBeDeletedTemplateLoader.LoadDataTemplate;
            resources.Add("CanNotBeDeletedTemplate", canNotBeDeletedTemplate);

            var timerRunningTemplate = new DataTemplate();
            var timerRunningTemplateLoader = new TimerRunningTemplateLoader
            {
                parentValues = new object[] { timerRunningTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)timerRunningTemplate).LoadTemplate = timerRunningTemplateLoader.LoadDataTemplate;
            resources.Add("TimerRunningTemplate", timerRunningTemplate);

            var timeEntryTemplateSelector = new TimeEntryTemplateSelector
            {
                TimeEntryTemplate = timeEntryTemplate,
                CanNotBeDeletedTemplate = canNotBeDeletedTemplate,
                TimeEntryTimerRunningTemplate = timerRunningTemplate
            };
            resources.Add("TimeEntryTemplateSelector", timeEntryTemplateSelector);

            var headerTemplate = new DataTemplate();
            var headerTemplateLoader = new HeaderTemplateLoader
            {
                parentValues = new object[] { headerTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)headerTemplate).LoadTemplate = headerTemplateLoader.LoadDataTemplate;
            resources.Add("HeaderTemplate", headerTemplate);

            var footerTemplate = new DataTemplate();
            var footerTemplateLoader = new FooterTemplateLoader
            {
                parentValues = new object[] { footerTemplate, resources, this },
                root = this
            };
            ((IDataTemplate)footerTemplate).LoadTemplate = footerTemplateLoader.LoadDataTemplate;
            resources.Add("FooterTemplate", footerTemplate);

            var footerTemplateWithMessage = new DataTemplate();
            var footerTemplateWithMessageLoader = new FooterTemplateWithMessageLoader
            {
                parentValues = new object[] { footerTemplateWithMessage, resources, this },
                root = this
            };
            ((IDataTemplate)footerTemplateWithMessage).LoadTemplate = footerTemplateWithMessageLoader.LoadDataTemplate;
            resources.Add("FooterTemplateWithMessage", footerTemplateWithMessage);

            var timeEntryHeaderTemplateSelector = new TimeEntryHeaderTemplateSelector
            {
                HeaderTemplate = headerTemplate,
                FooterTemplate = footerTemplate,
                FooterTemplateWithMessage = footerTemplateWithMessage
            };
            resources.Add("TimeEntryHeaderTemplateSelector", timeEntryHeaderTemplateSelector);

            myTimePage = this;
            // The page's name scope, as XamlC output registers it: the templates look the page up
            // by its name "myTimePage".
            var nameScope = new NameScope();
            NameScope.SetNameScope(this, nameScope);
            ((INameScope)nameScope).RegisterName("myTimePage", this);
            if (StyleId == null)
            {
                StyleId = "myTimePage";
            }
            Title = "My Time";
            SetValue(Page.IconProperty, (FileImageSource)"menu.png");
            AutomationId = "menuIcon";
            this.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackColor");

            // Navigation bar title view
            var titleGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 0, 0)
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var titleLabel = new Label
            {
                Text = "My Time",
                Style = GetAppResource<Style>("LabelPageTitle"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLabel, 0);
            titleLabel.SetDynamicResource(Label.TextColorProperty, "BackColor");
            titleGrid.Children.Add(titleLabel);

            var titleActions = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(titleActions, 1);
            if (Device.RuntimePlatform == Device.iOS)
            {
                titleActions.Spacing = 6;
            }

            var filterLabel = new Label
            {
                Margin = PlatformValue(new Thickness(0, 10, 10, 0), new Thickness(0, 15, 10, 0), default(Thickness)),
                AutomationId = "ButtonFilterTimecards"
            };
            filterLabel.SetBinding(VisualElement.StyleProperty, new Binding("FilterActive", converter: filterActiveConverter, source: this));
            var filterTap = new TapGestureRecognizer();
            filterTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("FilterTimecardsCommand"));
            filterLabel.GestureRecognizers.Add(filterTap);
            titleActions.Children.Add(filterLabel);

            var quickTimerButton = new Button
            {
                AutomationId = "ButtonQuickTimer",
                Style = GetAppResource<Style>("BaseButtonIcon"),
                Text = "\uE91C",
                Margin = PlatformValue(new Thickness(0, 0, 8, 0), new Thickness(-10, 0, 0, 0), default(Thickness))
            };
            quickTimerButton.SetBinding(Button.CommandProperty, new Binding("QuickTimerCommand"));
            quickTimerButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("AllowQuickTimerToUse"));
            if (Device.RuntimePlatform == Device.Android)
            {
                quickTimerButton.WidthRequest = 60;
            }
            titleActions.Children.Add(quickTimerButton);

            var addTimeButton = new Button
            {
                AutomationId = "ButtonAddTime",
                Style = GetAppResource<Style>("BaseButtonIcon"),
                Text = "\uE903",
                FontSize = GetAppResource<double>("H5"),
                Margin = PlatformValue(new Thickness(4, 0, 8, 0), new Thickness(-10, 0, 0, 0), default(Thickness))
            };
            addTimeButton.SetBinding(Button.CommandProperty, new Binding("AddNewTimecardCommand"));
            addTimeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectionMode", converter: reverseBool));
            if (Device.RuntimePlatform == Device.Android)
            {
                addTimeButton.WidthRequest = 50;
            }
            titleActions.Children.Add(addTimeButton);

            titleGrid.Children.Add(titleActions);
            NavigationPage.SetTitleView(this, titleGrid);

            // Page content
            var mainGrid = new Grid
            {
                RowSpacing = 0,
                AutomationId = "MyTimePage"
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            refreshView = new RefreshView { StyleId = "refreshView" };
            Grid.SetRow(refreshView, 0);
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsPullingToRefresh"));
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshDataCommand"));

            listTimeEntries = new SelectableCollectionView
            {
                StyleId = "listTimeEntries",
                AutomationId = "listTimeEntries",
                IsGrouped = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionMode = SelectionMode.Single,
                ItemTemplate = timeEntryTemplateSelector,
                GroupHeaderTemplate = timeEntryHeaderTemplateSelector
            };
            listTimeEntries.SetBinding(ItemsView.ItemsSourceProperty, new Binding("WorkDateGroups"));
            refreshView.Content = listTimeEntries;
            mainGrid.Children.Add(refreshView);

            var noEntriesLabel = new Label
            {
                Text = "No current entries",
                Style = GetAppResource<Style>("LabelH6Style"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                TranslationY = 8
            };
            Grid.SetRow(noEntriesLabel, 0);
            noEntriesLabel.SetDynamicResource(Label.TextColorProperty, "ForeColor");
            noEntriesLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoCurrentEntries"));
            mainGrid.Children.Add(noEntriesLabel);

            gridMultiSelectActions = new Grid
            {
                StyleId = "gridMultiSelectActions",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
                TranslationY = PlatformValue(110d, 100d, 0d),
                HeightRequest = PlatformValue(75d, 80d, -1d),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(gridMultiSelectActions, 1);
            gridMultiSelectActions.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackColor");
            for (int i = 0; i < 5; i++)
            {
                gridMultiSelectActions.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
            }

            var releaseAction = new BulkActionControl { AutomationId = "BulkActionControlRelease" };
            Grid.SetColumn(releaseAction, 0);
            releaseAction.SetValue(BulkActionControl.TitleProperty, "Release");
            releaseAction.SetValue(BulkActionControl.IconProperty, "\uE91F");
            releaseAction.IconSize = GetAppResource<double>("H3");
            releaseAction.SetBinding(BulkActionControl.EnabledProperty, new Binding("AllowTimeCardsSelectionToRelease"));
            releaseAction.SetBinding(BulkActionControl.CommandProperty, new Binding("ReleaseTimeCardsSelectedCommand"));
            releaseAction.SetBinding(BulkActionControl.CountProperty, new Binding("SelectedTimeCardsToRelease", converter: collectionCountConverter));
            gridMultiSelectActions.Children.Add(releaseAction);

            var submitAction = new BulkActionControl { AutomationId = "BulkActionControlSubmit" };
            Grid.SetColumn(submitAction, 1);
            submitAction.SetValue(BulkActionControl.TitleProperty, "Submit");
            submitAction.SetValue(BulkActionControl.IconProperty, "\uE924");
            submitAction.SetBinding(BulkActionControl.EnabledProperty, new Binding("AllowTimeCardsSelectionToSubmit"));
            submitAction.SetBinding(BulkActionControl.CommandProperty, new Binding("SubmitTimeCardsSelectedCommand"));
            submitAction.SetBinding(BulkActionControl.CountProperty, new Binding("SelectedTimeCardsToSubmit", converter: collectionCountConverter));
            gridMultiSelectActions.Children.Add(submitAction);

            var duplicateAction = new BulkActionControl { AutomationId = "BulkActionControlDuplicate" };
            Grid.SetColumn(duplicateAction, 2);
            duplicateAction.SetValue(BulkActionControl.TitleProperty, "Duplicate");
            duplicateAction.IconFontFamily = GetAppResource<string>("FontAwesomeProLight");
            duplicateAction.SetValue(BulkActionControl.IconProperty, "\uF0C5");
            duplicateAction.SetBinding(BulkActionControl.CommandProperty, new Binding("DuplicateTimeCardsSelectedCommand"));
            duplicateAction.SetBinding(BulkActionControl.CountProperty, new Binding("SelectedTimeCardsToDuplicate", converter: collectionCountConverter));
            gridMultiSelectActions.Children.Add(duplicateAction);

            var deleteAction = new BulkActionControl { AutomationId = "BulkActionControlDelete" };
            Grid.SetColumn(deleteAction, 3);
            deleteAction.SetValue(BulkActionControl.TitleProperty, "Delete");
            deleteAction.IconFontFamily = GetAppResource<string>("FontAwesomeProLight");
            deleteAction.SetValue(BulkActionControl.IconProperty, "\uF2ED");
            deleteAction.SetBinding(BulkActionControl.CommandProperty, new Binding("DeleteTimeCardsSelectedCommand"));
            deleteAction.SetBinding(BulkActionControl.CountProperty, new Binding("SelectedTimeCardsToDelete", converter: collectionCountConverter));
            gridMultiSelectActions.Children.Add(deleteAction);

            var resetAction = new BulkActionControl { AutomationId = "BulkActionControlReset" };
            Grid.SetColumn(resetAction, 4);
            resetAction.SetValue(BulkActionControl.TitleProperty, "Reset");
            resetAction.IconFontFamily = GetAppResource<string>("FontAwesomeProLight");
            resetAction.SetValue(BulkActionControl.IconProperty, "\uF2F2");
            resetAction.SetBinding(BulkActionControl.CommandProperty, new Binding("ResetTimersSelectedCommand"));
            resetAction.SetBinding(BulkActionControl.CountProperty, new Binding("SelectedTimersToReset", converter: collectionCountConverter));
            gridMultiSelectActions.Children.Add(resetAction);

            mainGrid.Children.Add(gridMultiSelectActions);

            messageBottomControl = new MessageBottomControl
            {
                StyleId = "messageBottomControl",
                VerticalOptions = LayoutOptions.End,
                AutomationId = "messageBottomControl",
                ToHeight = PlatformValue(110d, 128d, 0d)
            };
            Grid.SetRow(messageBottomControl, 0);
            Grid.SetRowSpan(messageBottomControl, 2);
            messageBottomControl.SetValue(MessageBottomControl.FromHeightProperty, 50d);
            messageBottomControl.SetDynamicResource(MessageBottomControl.MessageBackColorProperty, "DarkGray");
            messageBottomControl.SetDynamicResource(MessageBottomControl.MessageTextColorProperty, "BackColor");
            messageBottomControl.SetBinding(MessageBottomControl.MessageTextProperty, new Binding("CurrentNotification.Label"));
            messageBottomControl.SetBinding(MessageBottomControl.ActionTextProperty, new Binding("CurrentNotification.CommandLabel"));
            messageBottomControl.SetBinding(MessageBottomControl.ActionCommandProperty, new Binding("CurrentNotification.ActionCommand"));
            messageBottomControl.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectionMode", converter: reverseBool));
            mainGrid.Children.Add(messageBottomControl);

            boxViewShadow = new BoxView
            {
                StyleId = "boxViewShadow",
                Opacity = 0.7,
                IsVisible = false
            };
            Grid.SetRow(boxViewShadow, 0);
            boxViewShadow.SetDynamicResource(VisualElement.BackgroundColorProperty, "ShadowColor");
            mainGrid.Children.Add(boxViewShadow);

            Content = mainGrid;
        }

        /// <summary>
        /// For example, PlatformValue(110d, 100d, 0d) gives 100 on Android and 0 on any platform
        /// other than iOS or Android.
        /// </summary>
        private static T PlatformValue<T>(T iOS, T android, T other)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                return iOS;
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                return android;
            }
            return other;
        }

        // The template loaders InitializeComponent names (in XamlC output each DataTemplate of the
        // page gets one: the template's parent objects, the page, and a LoadDataTemplate that
        // builds one item). Their bodies are the page's template builders in the other parts.
        private abstract class TemplateLoader
        {
            internal object[] parentValues;
            internal MyTimePage root;
        }

        private sealed class TimeEntryTemplateLoader : TemplateLoader
        {
            internal object LoadDataTemplate() => root.LoadTimeEntryTemplate();
        }

        private sealed class CanNotBeDeletedTemplateLoader : TemplateLoader
        {
            /// <summary>
            /// The time entry row, whose side menu offers Duplicate only.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var row = (BindableObject)root.LoadTimeEntryTemplate();
                // This is the same row TimeEntryTemplate builds; only its context menu template is
                // replaced after the row is built.
                row.SetValue(ContextMenu.BaseContextMenuView.ContextTemplateProperty, new DataTemplate(root.LoadCanNotBeDeletedContextTemplate));
                return row;
            }
        }

        private sealed class TimerRunningTemplateLoader : TemplateLoader
        {
            internal object LoadDataTemplate() => root.CreateTimerRunningCellTemplate().CreateContent();
        }

        private sealed class HeaderTemplateLoader : TemplateLoader
        {
            internal object LoadDataTemplate() => root.LoadGroupHeaderTemplate();
        }

        private sealed class FooterTemplateLoader : TemplateLoader
        {
            internal object LoadDataTemplate() => root.CreateLoadMoreFooterTemplate().CreateContent();
        }

        private sealed class FooterTemplateWithMessageLoader : TemplateLoader
        {
            /// <summary>
            /// A fresh footer loader is made for each item, sharing this loader's parent values and
            /// page.
            /// </summary>
            internal object LoadDataTemplate() => new OlderEntriesFooterLoader { parentValues = parentValues, root = root }.LoadDataTemplate();
        }

        private sealed partial class OlderEntriesFooterLoader
        {
            internal object[] parentValues;
            internal MyTimePage root;
        }

        private static T GetAppResource<T>(string key)
        {
            var value = Application.Current.Resources[key];
            if (value is OnPlatform<T> onPlatform)
            {
                // OnPlatform<T> converts implicitly to the value for the running platform; any
                // other resource value is cast to T directly.
                return onPlatform;
            }
            return (T)value;
        }
    }
}
