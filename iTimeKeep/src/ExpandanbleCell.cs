/*
 * Implements a tappable header that shows a title and a selected value and expands or hides a list
 * of options built from ItemsSource through ItemTemplate. The constructor creates the labels and
 * grids, and Init arranges them and wires a tap on the header that flips IsCollapsed.
 * Property-changed callbacks drive everything else. Changing ItemsSource or ItemTemplate rebuilds
 * the option views, changing Value re-marks which option matches it, and changing IsCollapsed runs
 * an opacity and height animation.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    public class ExpandanbleCell : ContentView
    {
        private readonly Grid _contentGrid;
        private readonly Grid _headerGrid;
        private readonly Label _title;
        private readonly Label _value;
        private readonly StackLayout _selectionList;

        public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(ExpandanbleCell), null, BindingMode.OneWay, null,
           (b, o, n) => (b as ExpandanbleCell)._title.Text = n?.ToString());

        public static readonly BindableProperty ValueProperty = BindableProperty.Create("Value", typeof(string), typeof(ExpandanbleCell), null, BindingMode.OneWay, null,
           (b, o, n) => (b as ExpandanbleCell).ChangeValue());

        public static readonly BindableProperty HeightAccordionProperty = BindableProperty.Create("HeightAccordion", typeof(double), typeof(ExpandanbleCell), null, BindingMode.OneWay);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ExpandanbleCell), null, BindingMode.OneWay, null,
           (b, o, n) => (b as ExpandanbleCell).ChangeItemsSource());

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ExpandanbleCell), null, BindingMode.OneWay, null,
           (b, o, n) => (b as ExpandanbleCell).ChangeItemsSource());

        public static readonly BindableProperty ItemSelectedCommandProperty = BindableProperty.Create("ItemSelectedCommand", typeof(ICommand), typeof(ExpandanbleCell), null, BindingMode.OneWay);

        public static readonly BindableProperty IsCollapsedProperty = BindableProperty.Create("IsCollapsed", typeof(bool), typeof(ExpandanbleCell), null, BindingMode.TwoWay, null,
           (b, o, n) => (b as ExpandanbleCell).CollapseChanged((bool)n));

        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create("TitleColor", typeof(Color), typeof(ExpandanbleCell), Color.Black, BindingMode.OneWay, null,
           (b, o, n) => (b as ExpandanbleCell)._title.TextColor = (Color)n);

        public static readonly BindableProperty ValueColorProperty = BindableProperty.Create("ValueColor", typeof(Color), typeof(ExpandanbleCell), Color.Black, BindingMode.OneWay, null,
           (b, o, n) => (b as ExpandanbleCell)._value.TextColor = (Color)n);

        public ExpandanbleCell()
        {
            _contentGrid = new Grid();
            _headerGrid = new Grid();
            // AutomationId is read here, before any caller can set it, so the suffixes are
            // appended to whatever value the view has during construction.
            _title = new Label { VerticalTextAlignment = TextAlignment.Center, Margin = new Thickness(10, 0, 0, 0), AutomationId = AutomationId + "Title" };
            _value = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.End, Margin = new Thickness(0, 0, 10, 0), AutomationId = AutomationId + "Value" };
            // The list starts hidden and fully transparent so ExtendCell can animate it in from
            // zero. The negative spacing makes consecutive option views overlap by 10 units.
            _selectionList = new StackLayout { IsVisible = false, Opacity = 0, Spacing = -10 };

            Init();
        }

        private void Init()
        {
            PrepareColumnAndRowDefinitions();
            // Title goes in the left column and the value label in the right, with both labels in
            // the fixed header row.
            _headerGrid.Children.Add(_title, 0, 0);
            _headerGrid.Children.Add(_value, 1, 0);
            _contentGrid.Children.Add(_headerGrid, 0, 0);
            _contentGrid.Children.Add(_selectionList, 0, 1);
            Content = _contentGrid;

            // Tapping the header only toggles IsCollapsed, and the IsCollapsedProperty callback
            // then runs the animation.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, args) => IsCollapsed = !IsCollapsed;
            _headerGrid.GestureRecognizers.Add(tapGesture);
        }

        private void PrepareColumnAndRowDefinitions()
        {
            // The two equal star weights split the header width in half.
            _headerGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) }
            };

            // The header row is a fixed 50 units tall, and the list row sizes itself to the list's
            // HeightRequest as the animations change it.
            _contentGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) },
                new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) },
            };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        // This property works as a ViewModel for selected value
        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// This also runs after each rebuild of the list, so options created from a new source are
        /// marked against the current Value.
        /// </summary>
        private void ChangeValue()
        {
            _value.Text = Value;
            // This will change the color value for the selection value
            foreach (var column in _selectionList.Children)
            {
                // Each option view must be a Grid whose first child is a StackLayout starting with
                // a Label and whose second child is a Label; any other shape in ItemTemplate makes
                // these casts yield null and the loop throw. An option is matched to Value by
                // exact text equality of that first Label.
                var titleLabel = (((column as Grid).Children[0]) as StackLayout).Children[0] as Label;
                var iconLabel = (column as Grid).Children[1] as Label;
                // The matching option gets the accent color and one glyph, and every other option
                // gets the fore color and the other glyph.
                iconLabel.TextColor = titleLabel.Text == Value ? Colors.PrimaryAccentColor : Colors.ForeColor;
                iconLabel.Text = titleLabel.Text == Value ? "\uE91E" : "\uE91D";
            }

        }

        public double HeightAccordion
        {
            get => (double)GetValue(HeightAccordionProperty);
            set => SetValue(HeightAccordionProperty, value);
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Both ItemsSource and ItemTemplate route here, so the list is built once both are set,
        /// whichever is assigned last. It is rebuilt from scratch on every later change to either.
        /// </summary>
        private void ChangeItemsSource()
        {
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }

            PrepareExpandableElements();
        }

        private void PrepareExpandableElements()
        {
            _selectionList.Children.Clear();
            // The items are enumerated once per rebuild, so later changes inside the same
            // collection are not reflected until ItemsSource or ItemTemplate is assigned again.
            foreach (var item in ItemsSource)
            {
                // ItemTemplate must produce a ViewCell, because any other content makes cell null
                // here.
                var cell = ItemTemplate.CreateContent() as ViewCell;
                cell.BindingContext = item;

                // the element in the item template wont work as a cell so extract the view of the grid to add the tap gesture
                cell.View.GestureRecognizers.Add(new TapGestureRecognizer { Command = ItemSelectedCommand, CommandParameter = item });
                _selectionList.Children.Add(cell.View);
            }
            ChangeValue();
        }

        public ICommand ItemSelectedCommand
        {
            get => (ICommand)GetValue(ItemSelectedCommandProperty);
            set => SetValue(ItemSelectedCommandProperty, value);
        }

        public bool IsCollapsed
        {
            get => (bool)GetValue(IsCollapsedProperty);
            set => SetValue(IsCollapsedProperty, value);
        }

        /// <summary>
        /// A true value expands the list and a false value hides it.
        /// </summary>
        private void CollapseChanged(bool collapse)
        {
            if (collapse)
            {
                ExtendCell();
            }
            else
            {
                CollapseCell();
            }
        }

        private void ExtendCell()
        {
            var anim = new Animation();
            // The opacity and the height each start from 0 on every expand, whatever state an
            // unfinished collapse left them in.
            var exitAnim = new Animation(d => _selectionList.Opacity = d, 0, 1);
            var heightAnim = new Animation(d => _selectionList.HeightRequest = d, 0, HeightAccordion);
            // Both sub-animations occupy the first half of the 500 ms run, so the list reaches
            // full opacity and HeightAccordion height after about 250 ms and then holds.
            anim.Add(0, 0.5, exitAnim);
            anim.Add(0, 0.5, heightAnim);
            // The list is made visible before the animation starts so the fade and the growth can
            // be seen.
            _selectionList.IsVisible = true;
            anim.Commit(_selectionList, "Extend", 1, 500);
        }

        /// <summary>
        /// This is async void, so the caller returns at once and the hide happens about 300 ms
        /// later. If an expand starts within that time, this method still sets IsVisible to false
        /// afterward.
        /// </summary>
        private async void CollapseCell()
        {
            var anim = new Animation();
            var exitAnim = new Animation(d => _selectionList.Opacity = d, 1, 0);
            var heightAnim = new Animation(d => _selectionList.HeightRequest = d, HeightAccordion, 0);
            // The 0.3 span of a 300 ms run finishes the fade and shrink after about 90 ms, well
            // before the delay below ends.
            anim.Add(0, 0.3, exitAnim);
            anim.Add(0, 0.3, heightAnim);
            anim.Commit(_selectionList, "Collapse", 1, 300);
            await Task.Delay(300);
            _selectionList.IsVisible = false;
        }

        #region Extra Style Properties
        public Color TitleColor
        {
            get => (Color)GetValue(TitleColorProperty);
            set => SetValue(TitleColorProperty, value);
        }

        public Color ValueColor
        {
            get => (Color)GetValue(ValueColorProperty);
            set => SetValue(ValueColorProperty, value);
        }

        public static readonly BindableProperty BoldStyleProperty = BindableProperty.Create("BoldStyle", typeof(bool), typeof(ExpandanbleCell), false, BindingMode.OneWay, null,
           BoldStyleChangedDelegate);

        public bool BoldStyle
        {
            get => (bool)GetValue(BoldStyleProperty);
            set => SetValue(BoldStyleProperty, value);
        }
        /// <summary>
        /// Only a true value applies the "LabelMatterTitle" style to the value label. Setting the
        /// property back to false leaves that style in place.
        /// </summary>
        private static void BoldStyleChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var expandableCell = (ExpandanbleCell)bindable;
            if ((bool)newValue)
            {
                expandableCell._value.Style = Application.Current.Resources.Get<Style>("LabelMatterTitle");
            }
        }
        #endregion
    }
}
