/*
 * Animates a bottom sheet between two heights: IsDisplayed chooses ToHeight or FromHeight, and
 * Fold writes that height to HeightRequest, either at once or over 250 ms when IsDisplayed
 * changes. Row 0 of the sheet grid is held at FromHeight, so the header and badge fill the folded
 * strip exactly. The message and action button sit in auto rows below it and are clipped away
 * until the sheet grows. The header tap and the action click both write IsDisplayed, and its
 * TwoWay mode carries that state back to the binding source. Update rewrites text, colours and
 * visibility on any content change.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// A bottom sheet: folded to FromHeight it shows HeaderText and a badge (Badge &gt; 0 means
    /// a message is waiting); a tap on the header unfolds it to ToHeight (IsDisplayed) with
    /// MessageText and an action button (ActionText, ActionCommand), which folds it again.
    /// </summary>
    public class MessageBottomControl : ContentView
    {
        /// <summary>
        /// A change to either height refolds with no animation, so the new size applies at once.
        /// </summary>
        public static readonly BindableProperty FromHeightProperty = Prop.Of<MessageBottomControl, double>(nameof(FromHeight), 50d, c => c.Fold());
        public static readonly BindableProperty ToHeightProperty = Prop.Of<MessageBottomControl, double>(nameof(ToHeight), 120d, c => c.Fold());
        /// <summary>
        /// This is the only property that animates, over 250 ms, and TwoWay mode lets taps inside
        /// the control update the bound value.
        /// </summary>
        public static readonly BindableProperty IsDisplayedProperty = Prop.Of<MessageBottomControl, bool>(nameof(IsDisplayed), false, c => c.Fold(250), BindingMode.TwoWay);
        public static readonly BindableProperty HeaderTextProperty = Prop.Of<MessageBottomControl, string>(nameof(HeaderText), changed: c => c.Update());
        public static readonly BindableProperty BadgeProperty = Prop.Of<MessageBottomControl, int>(nameof(Badge), changed: c => c.Update());
        public static readonly BindableProperty MessageTextProperty = Prop.Of<MessageBottomControl, string>(nameof(MessageText), changed: c => c.Update());
        public static readonly BindableProperty ActionTextProperty = Prop.Of<MessageBottomControl, string>(nameof(ActionText), changed: c => c.Update());
        public static readonly BindableProperty ActionCommandProperty = Prop.Of<MessageBottomControl, ICommand>(nameof(ActionCommand));
        public static readonly BindableProperty MessageBackColorProperty = Prop.Of<MessageBottomControl, Color>(nameof(MessageBackColor), Color.DarkGray, c => c.Update());
        public static readonly BindableProperty MessageTextColorProperty = Prop.Of<MessageBottomControl, Color>(nameof(MessageTextColor), Color.White, c => c.Update());

        private readonly Label _header = new Label { VerticalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// The badge is a fixed dot glyph; only its visibility changes, in Update.
        /// </summary>
        private readonly Label _badge = new Label { Text = "\u25CF", VerticalTextAlignment = TextAlignment.Center };
        private readonly Label _message = new Label();
        private readonly Button _action = new Button { BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.End };
        private readonly Grid _sheet = new Grid { Padding = new Thickness(16, 0, 16, 8), RowSpacing = 4 };

        public MessageBottomControl()
        {
            _header.SetDynamicResource(StyleProperty, "LabelBody2Style");
            _message.SetDynamicResource(StyleProperty, "LabelBody2Style");
            _badge.SetDynamicResource(Label.TextColorProperty, "ErrorsColor");
            // The first row takes the FromHeight default (50) here, and Fold keeps it equal to
            // FromHeight afterwards.
            _sheet.RowDefinitions.Add(new RowDefinition { Height = FromHeight });
            _sheet.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _sheet.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _sheet.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            _sheet.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            var headerTap = new TapGestureRecognizer();
            // The tap toggles, so tapping the header of an open sheet folds it again.
            headerTap.Tapped += (s, e) => IsDisplayed = !IsDisplayed;
            _header.GestureRecognizers.Add(headerTap);
            _sheet.Children.Add(_header, 0, 0);
            _sheet.Children.Add(_badge, 1, 0);
            // The message and action span both columns, from 0 up to 2, in rows 1 and 2.
            _sheet.Children.Add(_message, 0, 2, 1, 2);
            _sheet.Children.Add(_action, 0, 2, 2, 3);
            _action.Clicked += (s, e) =>
            {
                // The sheet folds even when ActionCommand is null or cannot execute.
                IsDisplayed = false;
                if (ActionCommand?.CanExecute(null) == true)
                    ActionCommand.Execute(null);
            };
            Content = _sheet;
            // Clipping hides the rows below the header while the height is only FromHeight.
            IsClippedToBounds = true;
            // Change callbacks do not run for defaults, so these calls start the sheet folded at
            // 50 with the default colours.
            Fold();
            Update();
        }

        public double FromHeight { get => (double)GetValue(FromHeightProperty); set => SetValue(FromHeightProperty, value); }
        public double ToHeight { get => (double)GetValue(ToHeightProperty); set => SetValue(ToHeightProperty, value); }
        public bool IsDisplayed { get => (bool)GetValue(IsDisplayedProperty); set => SetValue(IsDisplayedProperty, value); }
        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public int Badge { get => (int)GetValue(BadgeProperty); set => SetValue(BadgeProperty, value); }
        public string MessageText { get => (string)GetValue(MessageTextProperty); set => SetValue(MessageTextProperty, value); }
        public string ActionText { get => (string)GetValue(ActionTextProperty); set => SetValue(ActionTextProperty, value); }
        public ICommand ActionCommand { get => (ICommand)GetValue(ActionCommandProperty); set => SetValue(ActionCommandProperty, value); }
        public Color MessageBackColor { get => (Color)GetValue(MessageBackColorProperty); set => SetValue(MessageBackColorProperty, value); }
        public Color MessageTextColor { get => (Color)GetValue(MessageTextColorProperty); set => SetValue(MessageTextColorProperty, value); }

        private void Fold(uint length = 0)
        {
            var height = IsDisplayed ? ToHeight : FromHeight;
            // The header row keeps the folded height, so the header stays the same size while the
            // sheet grows.
            _sheet.RowDefinitions[0].Height = FromHeight;
            // HeightRequest is -1 until it is first set, so the first fold writes the height
            // directly because there is no start value to animate from.
            if (length == 0 || HeightRequest < 0)
                HeightRequest = height;
            else
                this.Animate("Fold", h => HeightRequest = h, HeightRequest, height, length: length);
        }

        private void Update()
        {
            _sheet.BackgroundColor = MessageBackColor;
            _header.Text = HeaderText;
            _header.TextColor = _message.TextColor = _action.TextColor = MessageTextColor;
            // Any Badge of 0 or below hides the dot.
            _badge.IsVisible = Badge > 0;
            _message.Text = MessageText;
            _action.Text = ActionText;
            // With null or empty ActionText the button is hidden, so no empty button can be
            // tapped.
            _action.IsVisible = !string.IsNullOrEmpty(ActionText);
        }
    }
}
