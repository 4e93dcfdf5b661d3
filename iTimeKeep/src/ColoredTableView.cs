using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// A TableView that only stores a header colour and an alignment; nothing in this class applies
    /// them.
    /// </summary>
    public class ColoredTableView : TableView
    {
        /// <summary>
        /// Bindable Property for <see cref="GroupHeaderColor" />
        /// </summary>
        public static readonly BindableProperty GroupHeaderColorProperty = BindableProperty.Create(
            nameof (GroupHeaderColor),
            typeof (Color),
            typeof (ColoredTableView),
            Color.Black);

        /// <summary>
        /// Gets or sets the color of the group header.
        /// </summary>
        /// <value>
        /// The color of the group header.
        /// </value>
        public Color GroupHeaderColor
        {
            get { return (Color)GetValue(GroupHeaderColorProperty); }
            set { SetValue(GroupHeaderColorProperty, value); }
        }

        /// <summary>
        /// Bindable Property for <see cref="Orientation" />
        /// </summary>
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(
            nameof (Orientation),
            typeof (LayoutAlignment),
            typeof (ColoredTableView),
            LayoutAlignment.Start);

        /// <summary>
        /// Despite the name, this holds a LayoutAlignment, not a page orientation. The default is
        /// Start.
        /// </summary>
        public LayoutAlignment Orientation
        {
            get { return (LayoutAlignment)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }
    }
}
