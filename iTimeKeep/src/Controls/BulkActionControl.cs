/*
 * Builds one bulk action as an icon label over a title label, styled from dynamic resources so
 * theme changes apply without a rebuild. Every bindable property except Command reruns Update,
 * which writes the icon text, size and optional font family, appends the count to the title and
 * sets the opacity. The tap recognizer checks IsActive when the tap happens, so Enabled and Count
 * are read at that moment.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// One action of the multi-select bar: icon, title and the number of selected entries it
    /// applies to. A tap runs Command while the action is enabled and applies to at least one
    /// entry; otherwise the action is dimmed.
    /// </summary>
    public class BulkActionControl : ContentView
    {
        public static readonly BindableProperty TitleProperty = Prop.Of<BulkActionControl, string>(nameof(Title), changed: c => c.Update());
        public static readonly BindableProperty IconProperty = Prop.Of<BulkActionControl, string>(nameof(Icon), changed: c => c.Update());
        public static readonly BindableProperty IconSizeProperty = Prop.Of<BulkActionControl, double>(nameof(IconSize), 24d, c => c.Update());
        public static readonly BindableProperty IconFontFamilyProperty = Prop.Of<BulkActionControl, string>(nameof(IconFontFamily), changed: c => c.Update());
        public static readonly BindableProperty EnabledProperty = Prop.Of<BulkActionControl, bool>(nameof(Enabled), true, c => c.Update());
        /// <summary>
        /// Command has no change callback because nothing drawn depends on it; it is only read when
        /// a tap arrives.
        /// </summary>
        public static readonly BindableProperty CommandProperty = Prop.Of<BulkActionControl, ICommand>(nameof(Command));
        public static readonly BindableProperty CountProperty = Prop.Of<BulkActionControl, int>(nameof(Count), changed: c => c.Update());

        private readonly Label _icon = new Label { HorizontalTextAlignment = TextAlignment.Center };
        private readonly Label _title = new Label { HorizontalTextAlignment = TextAlignment.Center };

        public BulkActionControl()
        {
            _icon.SetDynamicResource(StyleProperty, "LabelIcon");
            _icon.SetDynamicResource(Label.TextColorProperty, "PrimaryAccentColor");
            _title.SetDynamicResource(StyleProperty, "LabelCaptionStyle");
            Content = new StackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center, Children = { _icon, _title } };
            // The recognizer's command is a fixed wrapper that reads Command at tap time and runs
            // it with a null parameter, and it does not ask CanExecute first.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { if (IsActive) Command?.Execute(null); }) });
            // Change callbacks do not run for defaults, so this applies them; with Count still 0
            // the action starts dimmed at opacity .4.
            Update();
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
        public string IconFontFamily { get => (string)GetValue(IconFontFamilyProperty); set => SetValue(IconFontFamilyProperty, value); }
        public bool Enabled { get => (bool)GetValue(EnabledProperty); set => SetValue(EnabledProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public int Count { get => (int)GetValue(CountProperty); set => SetValue(CountProperty, value); }

        /// <summary>
        /// Both conditions must hold: an enabled action with Count 0 stays inactive, and so does a
        /// disabled one with Count 5.
        /// </summary>
        private bool IsActive => Enabled && Count > 0;

        private void Update()
        {
            _icon.Text = Icon;
            _icon.FontSize = IconSize;
            // A null family leaves the font that the LabelIcon style supplies instead of
            // overwriting it.
            if (IconFontFamily != null)
                _icon.FontFamily = IconFontFamily;
            // For example, Title "Delete" with Count 3 shows "Delete (3)", while Count 0 or below
            // shows just "Delete".
            _title.Text = Count > 0 ? $"{Title} ({Count})" : Title;
            // The opacity only dims the action; the tap handler blocks the command separately
            // through the same IsActive test.
            Opacity = IsActive ? 1 : .4;
        }
    }
}
