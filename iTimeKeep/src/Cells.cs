/*
 * Defines Xamarin.Forms list cells: a bold gray section header bound to a group's title, a row
 * pairing a label with a picker, and a selectable row showing a label and a current value. Tapping
 * the selectable row builds a new page holding its option list, with its search bar placed above
 * the list when WithSearchBar is set, and pushes that page through the navigation given at
 * construction. The option page handles the back button by popping itself through that same
 * navigation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class GroupedCell : ViewCell
    {
        public Label TextCell { get; set; }

        public GroupedCell()
        {
            TextCell = new Label
            {
                BackgroundColor = Colors.LightGray,
                TextColor = Colors.DarkGray,
                HorizontalTextAlignment= TextAlignment.Start,
                VerticalTextAlignment=TextAlignment.Center,
                FontSize = 16,
                HeightRequest=35,
                FontAttributes = FontAttributes.Bold
            };
            // The path is resolved against the cell's BindingContext, and the format string puts
            // four spaces before the title so it reads as indented.
            TextCell.SetBinding(Label.TextProperty, "Collection.SectionTitle", stringFormat: "    {0}");
            View = new StackLayout
            {
                Padding = new Thickness(0, 0, 0, 0),
                Children = { TextCell }
            };
            Height = 25;
        }
    }

    public class PickerCell : ViewCell
    {
        public Picker Picker { get; private set; }
        public Label Label { get; private set; }

        public PickerCell()
        {
            Picker = new Picker
            {
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // A tap anywhere on the row focuses the picker, so the user need not hit the picker
            // itself to start choosing.
            Tapped += OnTapped;

            Label = new Label
            {

            };

            View = new StackLayout
            {
                Padding = 10,
                Orientation = StackOrientation.Horizontal,
                Children = { Label, Picker }
            };
        }

        void OnTapped(object sender, EventArgs e)
        {
            Picker.Focus();
        }
    }

    public class SelectableContentPage : ContentPage
    {
        /// <summary>
        /// Kept so the back-button override can pop this page from the same stack it was pushed on.
        /// </summary>
        private INavigation navigation;

        public SelectableContentPage(INavigation navigation)
        {
            this.navigation = navigation;
        }

        /// <summary>
        /// Pops the page itself through the navigation it was given, then returns true so the
        /// platform does not handle the back press as well.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            navigation.PopAsync();
            return true;
        }
    }

    public class SelectableCell : ViewCell
    {
        public Label TextLabel { get; private set; }
        public Label ValueLabel { get; private set; }
        public ListView Options { get; private set; }
        public DataTemplate Option { get; private set; }
        /// <summary>
        /// Always created, but only placed on the options page when WithSearchBar is true;
        /// subclasses attach their own filtering to it.
        /// </summary>
        public SearchBar SearchBar { get; set; }
        public bool WithSearchBar { get; set; }


        public SelectableCell(INavigation navigation)
        {
            TextLabel = new CellLabel
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = FontSizes.Body,
                
            };

            ValueLabel = new CellLabel { 
                HorizontalTextAlignment = TextAlignment.End, 
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FontSize = FontSizes.Body,
                TextColor = Colors.PrimaryAccentColor,
            };

            // Only two auto-width columns are declared, yet ValueLabel is added at column index 2,
            // so the grid adds a column for it.
            Grid grid = new Grid
            {
                Padding = new Thickness(15, 10, 10, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = GridLength.Auto }
},
            };

            SearchBar = new SearchBar();

            grid.Children.Add(TextLabel, 0, 0);
            grid.Children.Add(ValueLabel, 2, 0);

            View = grid;
           
            // Exposed so subclasses can set bindings on the template; every option row is built
            // from it.
            Option = new DataTemplate(typeof(CustomTextCellWithDetail));

            Options = new ListView
            {
                ItemTemplate = Option,
            };

            // Each tap builds and pushes a fresh selection page, while the same SearchBar and
            // Options instances are reused across taps.
            Tapped += async (sender, e) => { await OpenOptions(navigation);  };
            View.BackgroundColor = Color.White;
        }

        /// <summary>
        /// A view can belong to only one parent, so the search bar and list are detached from the
        /// previous page's layout before going into the new one; on the first tap they have no
        /// parent and nothing is removed.
        /// </summary>
        async Task OpenOptions(INavigation navigation)
        {
            (SearchBar.Parent as Layout<View>)?.Children.Remove(SearchBar);
            (Options.Parent as Layout<View>)?.Children.Remove(Options);
            var st = new StackLayout();

            if (WithSearchBar){
                st.Children.Add(SearchBar);
            }

            st.Children.Add(Options);

            // The page title repeats the row's label text, so the user sees which field they are
            // choosing for.
            var selectionPage = new SelectableContentPage(navigation)
            {
                Content = st,
                Title = TextLabel.Text,
                BackgroundColor = Color.White
            };

            await navigation.PushAsync(selectionPage);
        }
    }
}
