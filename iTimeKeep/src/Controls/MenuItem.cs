/*
 * Lays out a side-menu row as a two-column grid: a fixed 30-unit icon column and a star-width
 * title column, both styled by dynamic resources. Each property's change callback writes its value
 * straight into the matching label, so a change touches only that label.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>A row of the side menu: an icon (icon font glyph) and a title.</summary>
    public class MenuItem : ContentView
    {
        /// <summary>
        /// Title and Icon default to null, so both labels stay empty until a value is set.
        /// </summary>
        public static readonly BindableProperty TitleProperty = Prop.Of<MenuItem, string>(nameof(Title), changed: m => m._title.Text = m.Title);
        public static readonly BindableProperty IconProperty = Prop.Of<MenuItem, string>(nameof(Icon), changed: m => m._icon.Text = m.Icon);
        /// <summary>
        /// This callback does not run for the default 20, so the label's own FontSize initialiser
        /// supplies that size.
        /// </summary>
        public static readonly BindableProperty IconSizeProperty = Prop.Of<MenuItem, double>(nameof(IconSize), 20d, m => m._icon.FontSize = m.IconSize);

        /// <summary>
        /// FontSize 20 matches the IconSize default; keep the two in step, or the icon's first size
        /// will differ from the IconSize it reports.
        /// </summary>
        private readonly Label _icon = new Label { FontSize = 20, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
        private readonly Label _title = new Label { VerticalOptions = LayoutOptions.Center };

        public MenuItem()
        {
            _icon.SetDynamicResource(StyleProperty, "LabelIcon");
            _icon.SetDynamicResource(Label.TextColorProperty, "ForeColor");
            _title.SetDynamicResource(StyleProperty, "LabelBody1Style");
            // A left padding of 30 and a column spacing of 12 place the title 72 units in from the
            // row's edge.
            var grid = new Grid { Padding = new Thickness(30, 12, 10, 12), ColumnSpacing = 12 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 30 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(_icon, 0, 0);
            grid.Children.Add(_title, 1, 0);
            Content = grid;
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public double IconSize { get => (double)GetValue(IconSizeProperty); set => SetValue(IconSizeProperty, value); }
    }
}
