/*
 * Draws a circular avatar from five bindable properties, and a change to any of them reruns Update
 * through the Prop.Of change callback. Update rewrites the size, corner radius, colour, initials
 * and picture source of the frame that the constructor builds. The picture lies over the initials
 * in the same grid cell, so once a valid absolute URL gives it a source, the picture covers the
 * initials.
 */
using System;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// A round avatar: the picture at AvatarUrl, or the initials on a coloured disc while there is
    /// no picture.
    /// </summary>
    public class AvatarControl : ContentView
    {
        /// <summary>
        /// Every property here calls Update when it changes, so each setter redraws the whole
        /// avatar rather than one part of it.
        /// </summary>
        public static readonly BindableProperty AvatarUrlProperty = Prop.Of<AvatarControl, string>(nameof(AvatarUrl), changed: a => a.Update());
        public static readonly BindableProperty InitialsProperty = Prop.Of<AvatarControl, string>(nameof(Initials), changed: a => a.Update());
        public static readonly BindableProperty InitialsBackgroundColorProperty = Prop.Of<AvatarControl, Color>(nameof(InitialsBackgroundColor), Color.Gray, a => a.Update());
        public static readonly BindableProperty AvatarSizeProperty = Prop.Of<AvatarControl, double>(nameof(AvatarSize), 50d, a => a.Update());
        public static readonly BindableProperty FontSizeProperty = Prop.Of<AvatarControl, double>(nameof(FontSize), 20d, a => a.Update());

        /// <summary>
        /// The frame clips its content, so the square picture is cut to the round corner radius
        /// that Update sets.
        /// </summary>
        private readonly Frame _frame = new Frame { Padding = 0, HasShadow = false, IsClippedToBounds = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        private readonly Label _initials = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.White };
        private readonly Image _picture = new Image { Aspect = Aspect.AspectFill, IsVisible = false };

        public AvatarControl()
        {
            // The initials are added first and the picture second, so the picture draws on top
            // when both share the cell.
            _frame.Content = new Grid { Children = { _initials, _picture } };
            Content = _frame;
            // Change callbacks do not run for default values, so this call applies the defaults: a
            // 50-unit grey disc with 20-point initials and no picture.
            Update();
        }

        public string AvatarUrl { get => (string)GetValue(AvatarUrlProperty); set => SetValue(AvatarUrlProperty, value); }
        public string Initials { get => (string)GetValue(InitialsProperty); set => SetValue(InitialsProperty, value); }
        public Color InitialsBackgroundColor { get => (Color)GetValue(InitialsBackgroundColorProperty); set => SetValue(InitialsBackgroundColorProperty, value); }
        public double AvatarSize { get => (double)GetValue(AvatarSizeProperty); set => SetValue(AvatarSizeProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        private void Update()
        {
            _frame.WidthRequest = _frame.HeightRequest = AvatarSize;
            // Half the size as corner radius turns the square frame into a circle: AvatarSize 50
            // gives radius 25.
            _frame.CornerRadius = (float)(AvatarSize / 2);
            _frame.BackgroundColor = InitialsBackgroundColor;
            _initials.Text = Initials;
            _initials.FontSize = FontSize;
            // Only an absolute URI gives a source; null, empty or relative text such as "a.png"
            // fails TryCreate, so the source is null and the initials stay visible.
            _picture.Source = Uri.TryCreate(AvatarUrl, UriKind.Absolute, out var uri) ? ImageSource.FromUri(uri) : null;
            _picture.IsVisible = _picture.Source != null;
        }
    }
}
