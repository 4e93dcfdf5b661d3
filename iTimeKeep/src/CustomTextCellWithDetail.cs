/*
 * Builds a list cell with a title label, an optional detail label below it, and a right-hand
 * arrow, all placed in one grid that becomes the cell's view. The constructor calls InitView,
 * which creates the controls and reads the default TextOrientation and TopAndBottomPadding values.
 * After that, each bindable property's change callback pushes its new value straight onto the
 * matching label or grid. A tap runs the bound Command when it can execute.
 */
using System;
using iTimeKeep.Client;
using iTimeKeep.Effects;
using Xamarin.Forms;
using System.Windows.Input;
using ContextMenu;

namespace iTimeKeep
{
    public class CustomTextCellWithDetail : ViewCell
    {
        /// <summary>
        /// Each property is one-way by default and has no validation callback; most register a
        /// static change callback that copies the value onto the child controls.
        /// </summary>
        public static readonly BindableProperty DetailProperty =
            BindableProperty.Create("Detail", typeof(string), typeof(CustomTextCellWithDetail), null, BindingMode.OneWay,
                null, DetailChangedDelegate);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(CustomTextCellWithDetail), null, BindingMode.OneWay,
                null, TextChangedDelegate);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create("TextColor", typeof(Color), typeof(CustomTextCellWithDetail), default(Color), BindingMode.OneWay,
                null, TextColorChangedDelegate);

        public static readonly BindableProperty TopAndBottomPaddingProperty =
            BindableProperty.Create("TopAndBottomPadding", typeof(int), typeof(CustomTextCellWithDetail), 15,
                BindingMode.OneWay, null, TopAndBottomPaddingPropertyChanged);

        public static readonly BindableProperty DetailColorProperty =
            BindableProperty.Create("DetailColor", typeof(Color), typeof(CustomTextCellWithDetail), default(Color), BindingMode.OneWay,
                 null, DetailColorChangedDelegate);

        /// <summary>
        /// No change callback: the command is read only when the cell is tapped.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(CustomTextCellWithDetail), null, BindingMode.OneWay);

        public static readonly BindableProperty TextOrientationProperty = BindableProperty.Create(
            "TextOrientation", typeof(LayoutOptions), typeof(CustomTextCellWithDetail),
            LayoutOptions.Start, BindingMode.OneWay, null, UpdateTextOrientationChanged);

        public static readonly BindableProperty WithArrowProperty =
            BindableProperty.Create("WithArrow", typeof(bool), typeof(CustomTextCellWithDetail), true, BindingMode.OneWay,
                null, UpdateWithArrowChanged);

        /// <summary>
        /// Calls the virtual InitView during construction, so an override runs before any subclass
        /// constructor body. Every property still holds its default at that point.
        /// </summary>
        public CustomTextCellWithDetail()
        {
            InitView();
        }

        /// <summary>
        /// The change callbacks dereference these controls, so an InitView override must assign
        /// them before any property changes.
        /// </summary>
        protected Label TitleLabel { get; set; }
        protected Label DetailLabel { get; set; }
        protected Label Arrow { get; set; }
        protected Grid ContentGrid { get; set; }

        protected virtual void InitView()
        {

            TitleLabel = new Label
            {
                FontSize = FontSizes.Body,
                HorizontalOptions = this.TextOrientation
            };
            TitleLabel.Effects.Add(Effect.Resolve("iTimeKeep.Effects.SizeFontToFitEffect"));

            DetailLabel = new Label
            {
                IsVisible = false,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = FontSizes.Body,
                HorizontalOptions = this.TextOrientation,
            };
            DetailLabel.Effects.Add(Effect.Resolve("iTimeKeep.Effects.SizeFontToFitEffect"));

            Arrow = new Label
            {
                Style = Application.Current.Resources.Get<Style>("RightArrow"),
                TextColor = Colors.Gray,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            // With the default padding of 15, the grid padding is left 15, top 15, right 10,
            // bottom 15.
            ContentGrid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand};
            
            ContentGrid.Padding = new Thickness(15, TopAndBottomPadding, 10, TopAndBottomPadding);
            ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // A 9:1 star split gives the text column 90% of the width and the arrow column 10%.
            ContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(9, GridUnitType.Star) });
            ContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            ContentGrid.RowSpacing = 0;
            ContentGrid.Children.Add(TitleLabel);
            ContentGrid.Children.Add(DetailLabel);
            
            ContentGrid.Children.Add(TitleLabel, 0, 0);
            ContentGrid.Children.Add(DetailLabel, 0, 1);
            // The arrow sits in column 1 and spans rows 0 to 2, so it is centered beside both the
            // title and the detail.
            ContentGrid.Children.Add(Arrow, 1, 2, 0, 2);

            View = ContentGrid;
            Tapped += OnTapped;
        }

        /// <summary>
        /// Runs the command with a null parameter, and only after CanExecute(null) returns true.
        /// With no command bound, a tap does nothing.
        /// </summary>
        protected virtual void OnTapped(object sender, EventArgs e)
        {
            if (Command != null)
                if (Command.CanExecute(null))
                {
                    Command.Execute(null);
                }
        }

        public string Detail
        {
            get { return (string) GetValue(DetailProperty); }
            set { this.SetValue(DetailProperty, value); }
        }

        /// <summary>
        /// A null value is ignored, so the label keeps its previous text and visibility. An empty
        /// string hides the label, and any other text shows it. For example, "Due today" displays a
        /// second line, while "" collapses the cell to the title row.
        /// </summary>
        private static void DetailChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var newText = newValue?.ToString();
            if (newText == null) return;

            var c = (CustomTextCellWithDetail) bindable;
                c.DetailLabel.IsVisible = !string.IsNullOrEmpty(newText);
                c.DetailLabel.Text = newText;
            
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Null is ignored here as well. An AutomationId already present on the title label is left
        /// alone. Otherwise the cell's AutomationId is copied onto it when the text is set.
        /// </summary>
        private static void TextChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var newText = newValue?.ToString();
            if (newText == null) return;
            var cell = (CustomTextCellWithDetail) bindable;
            cell.TitleLabel.Text = newText;
            if (cell.TitleLabel.AutomationId.IsNotNullOrEmpty()) return;
            cell.TitleLabel.AutomationId = cell.AutomationId;
        }

        public Color TextColor
        {
            get { return (Color) GetValue(TextColorProperty); }
            set { this.SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// The boxed Color is read as a nullable, so only a null value is skipped. The callback
        /// fires only on a change, so the default Color is never pushed onto the label.
        /// </summary>
        private static void TextColorChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var newColor = (Color?) newValue;
            if (newColor == null) return;
            var c = (CustomTextCellWithDetail) bindable;
            c.TitleLabel.TextColor = newColor.Value;
        }

        public int TopAndBottomPadding
        {
            get { return (int) GetValue(TopAndBottomPaddingProperty); }
            set { this.SetValue(TopAndBottomPaddingProperty, value); }
        }

        /// <summary>
        /// Only the top and bottom padding are replaced; left and right are kept. With the initial
        /// grid, setting 5 gives Thickness(15, 5, 10, 5). Nothing happens if View is not a
        /// Layout&lt;View&gt;, for instance when a subclass sets a different view.
        /// </summary>
        private static void TopAndBottomPaddingPropertyChanged(BindableObject bindable,
            object oldvalue, object newvalue)
        {
            var c = (CustomTextCellWithDetail) bindable;
            var newpadding = (int) newvalue;
            if (c.View is Layout<View> contentView)
                contentView.Padding = new Thickness(contentView.Padding.Left, newpadding,
                    contentView.Padding.Right, newpadding);
        }

        public Color DetailColor
        {
            get { return (Color) GetValue(DetailColorProperty); }
            set { this.SetValue(DetailColorProperty, value); }
        }

        private static void DetailColorChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var newColor = (Color?) newValue;
            if (newColor == null) return;
            var c = (CustomTextCellWithDetail) bindable;
            c.DetailLabel.TextColor = newColor.Value;
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { this.SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// InitView copies the starting value into both labels. Later changes arrive through
        /// UpdateTextOrientationChanged.
        /// </summary>
        public LayoutOptions TextOrientation
        {
            get { return (LayoutOptions)GetValue(TextOrientationProperty); }
            set { this.SetValue(TextOrientationProperty, value); }
        }

        /// <summary>
        /// Both labels always get the same horizontal option, so title and detail stay aligned with
        /// each other.
        /// </summary>
        private static void UpdateTextOrientationChanged(BindableObject bindable, object oldvalue, object newValue)
        {
            if (newValue is null) return;

            var newLayOut = (LayoutOptions)newValue;
            var c = (CustomTextCellWithDetail)bindable;
            c.DetailLabel.HorizontalOptions = newLayOut;
            c.TitleLabel.HorizontalOptions = newLayOut;
        }



        public bool WithArrow
        {
            get { return (bool)GetValue(WithArrowProperty); }
            set { this.SetValue(WithArrowProperty, value); }
        }

        /// <summary>
        /// Only false has an effect, and true adds nothing back. The removal runs only while the
        /// grid holds exactly three children, so a repeated false, or a grid with any other child
        /// count, is skipped.
        /// </summary>
        private static void UpdateWithArrowChanged(BindableObject bindable, object oldvalue, object newValue)
        {
            if (newValue is null) return;

            var hasArrow = (bool)newValue;
            var c = (CustomTextCellWithDetail)bindable;
            if (!hasArrow && c.ContentGrid.Children.Count == 3)
            {
                c.ContentGrid.Children.Remove(c.Arrow);
                // After removing the second column, the 9* column is the only one left and takes
                // the full width for the labels.
                c.ContentGrid.ColumnDefinitions.Remove(c.ContentGrid.ColumnDefinitions[1]);
            }
        }
    }
}
