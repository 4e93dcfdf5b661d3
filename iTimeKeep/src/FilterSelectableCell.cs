/*
 * Provides a table cell that shows a caption on the left and the current value on the right, and
 * on tap pushes a page listing options to pick from. Text and Value fill the two labels, while
 * ItemsSource, OptionSelectedCommand and OptionDataTemplate are forwarded to one
 * SelectableListView that the cell keeps for its whole lifetime. Each opening builds a fresh
 * StackLayout around that same list, plus the search bar when WithSearchBar is set, and pushes it
 * inside a new SelectableContentPage titled with the caption.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class FilterSelectableCell : ViewCell
    {
        /// <summary>
        /// All five bindable properties default to null and bind two-way. Each has a static changed
        /// callback that copies the new value onto a child view, so the labels and list stay empty
        /// until a value different from null is first set.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            propertyName: "Text",
            returnType: typeof(string),
            declaringType: typeof(FilterSelectableCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TextChangedDelegate);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            propertyName: "Value",
            returnType: typeof(string),
            declaringType: typeof(FilterSelectableCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: ValueChangedDelegate);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: "ItemsSource",
            returnType: typeof(IEnumerable),
            declaringType: typeof(FilterSelectableCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: ItemsSourceChangedDelegate);

        public static readonly BindableProperty OptionSelectedCommandProperty = BindableProperty.Create(
            propertyName: "OptionSelectedCommand",
            returnType: typeof(ICommand),
            declaringType: typeof(FilterSelectableCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OptionSelectedCommandChangedDelegate);

        public static readonly BindableProperty OptionDataTemplateProperty = BindableProperty.Create(
            propertyName: "OptionDataTemplate",
            returnType: typeof(DataTemplate),
            declaringType: typeof(FilterSelectableCell),
            defaultValue: null,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: OptionDataTemplateChangedDelegate);

        /// <summary>
        /// Left-hand caption; its current text also becomes the title of the options page.
        /// </summary>
        public Label TextLabel { get; private set; }

        public Label ValueLabel { get; private set; }

        /// <summary>
        /// Created once in the constructor and reused for every options page this cell opens, so
        /// items, command and template set earlier carry over to later openings.
        /// </summary>
        public SelectableListView Options { get; private set; }

        /// <summary>
        /// Holds the last template assigned through OptionDataTemplate, mirrored onto
        /// Options.ItemTemplate.
        /// </summary>
        public DataTemplate Option { get; private set; }

        public SearchBar SearchBar { get; set; }

        /// <summary>
        /// Read only when the options page is built, so changing it affects the next opening, not a
        /// page already shown.
        /// </summary>
        public bool WithSearchBar { get; set; }

        public FilterSelectableCell()
        {
            TextLabel = new CellLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = FontSizes.Body
            };

            ValueLabel = new CellLabel
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = FontSizes.Body,
                TextColor = Colors.PrimaryAccentColor
            };

            // Padding is 15 on the left and 10 on the top, right and bottom.
            Grid grid = new Grid { Padding = new Thickness(15, 10, 10, 10) };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            SearchBar = new SearchBar();

            grid.Children.Add(TextLabel, 0, 0);
            grid.Children.Add(ValueLabel, 2, 0);

            View = grid;

            Options = new SelectableListView();

            // The tap event does not wait for the async delegate, so the push to the options page
            // finishes after the event handler returns.
            Tapped += async delegate
            {
                await OpenOptions(NavHelper.GetFormsNavigation());
            };

            View.BackgroundColor = Color.White;
        }

        /// <summary>
        /// A view can sit in only one layout at a time. The shared SearchBar and Options are first
        /// detached from the layout of any previous page, so they can be added to the new
        /// StackLayout built here.
        /// </summary>
        async Task OpenOptions(INavigation navigation)
        {
            (SearchBar.Parent as Layout<View>)?.Children.Remove(SearchBar);
            (Options.Parent as Layout<View>)?.Children.Remove(Options);
            StackLayout stackLayout = new StackLayout();

            if (WithSearchBar)
            {
                stackLayout.Children.Add(SearchBar);
            }

            stackLayout.Children.Add(Options);

            // The title is copied from the caption at opening time; changing Text later does not
            // retitle a page already pushed.
            SelectableContentPage options = new SelectableContentPage(navigation)
            {
                Content = stackLayout,
                Title = TextLabel.Text
            };

            options.BackgroundColor = Color.White;

            await navigation.PushAsync(options);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void TextChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            FilterSelectableCell stepCell = (FilterSelectableCell)bindable;
            // A null new value leaves the label with null text instead of throwing, because of the
            // null-conditional call.
            stepCell.TextLabel.Text = newValue?.ToString();
        }

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void ValueChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            FilterSelectableCell stepCell = (FilterSelectableCell)bindable;
            // Only the displayed label changes here; selecting an option does not update Value in
            // the code shown.
            stepCell.ValueLabel.Text = newValue?.ToString();
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void ItemsSourceChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            FilterSelectableCell stepCell = (FilterSelectableCell)bindable;
            // The new collection, or null, is handed to the list as is, so a later change to
            // ItemsSource replaces the options shown on the next opening.
            stepCell.Options.ItemsSource = (IEnumerable)newValue;
        }

        public ICommand OptionSelectedCommand
        {
            get { return (ICommand)GetValue(OptionSelectedCommandProperty); }
            set { SetValue(OptionSelectedCommandProperty, value); }
        }

        private static void OptionSelectedCommandChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            FilterSelectableCell stepCell = (FilterSelectableCell)bindable;
            // Choosing an option in the list runs whatever command is currently bound here.
            stepCell.Options.ItemClickCommand = (ICommand)newValue;
        }

        public DataTemplate OptionDataTemplate
        {
            get { return (DataTemplate)GetValue(OptionDataTemplateProperty); }
            set { SetValue(OptionDataTemplateProperty, value); }
        }

        private static void OptionDataTemplateChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            FilterSelectableCell stepCell = (FilterSelectableCell)bindable;
            // The template is kept in Option as well as applied to the list, so both always hold
            // the same value.
            stepCell.Option = (DataTemplate)newValue;
            stepCell.Options.ItemTemplate = stepCell.Option;
        }

        /// <summary>
        /// Has the shape of a standard event handler and opens the same options page as tapping the
        /// cell.
        /// </summary>
        async void OptionButtonClicked(object sender, EventArgs e)
        {
            await OpenOptions(NavHelper.GetFormsNavigation());
        }
    }
}
