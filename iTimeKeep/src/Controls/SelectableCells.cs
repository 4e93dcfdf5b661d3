using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>Where the selection mark of a selectable cell sits: after the text or before it.</summary>
    public enum EnumSelectOrientation
    {
        EnumSelectLeftRight,
        EnumSelectRightLeft
    }

    /// <summary>A text cell with detail and the arrow that leads to another page.</summary>
    public class CustomTextCellWithArrow : CustomTextCellWithDetail
    {
    }

    /// <summary>
    /// An option row: its text (with detail under it) and a selection mark (icon font), in this
    /// order in the row's grid, as the expandable list expects; the list marks the chosen row.
    /// </summary>
    public class CustomTextCellWithDetailSelectable : CustomTextCellWithDetail
    {
        public static readonly BindableProperty LeftPaddingProperty = Prop.Of<CustomTextCellWithDetailSelectable, int>(nameof(LeftPadding), 15,
            c => c.ContentGrid.Padding = new Thickness(c.LeftPadding, c.ContentGrid.Padding.Top, c.ContentGrid.Padding.Right, c.ContentGrid.Padding.Bottom));
        public static readonly BindableProperty SelectedOrientationProperty = Prop.Of<CustomTextCellWithDetailSelectable, EnumSelectOrientation>(
            nameof(SelectedOrientation), changed: c => c.Arrange());

        protected Label SelectionMark { get; private set; }

        public int LeftPadding { get => (int)GetValue(LeftPaddingProperty); set => SetValue(LeftPaddingProperty, value); }
        public EnumSelectOrientation SelectedOrientation { get => (EnumSelectOrientation)GetValue(SelectedOrientationProperty); set => SetValue(SelectedOrientationProperty, value); }

        protected override void InitView()
        {
            base.InitView();
            SelectionMark = new SelectedIcon { VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End };
            SelectionMark.SetDynamicResource(Label.TextColorProperty, "ForeColor");
            ContentGrid.Children.Clear();
            ContentGrid.RowDefinitions.Clear();
            ContentGrid.Children.Add(new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.Center, Children = { TitleLabel, DetailLabel } });
            ContentGrid.Children.Add(SelectionMark);
            Arrange();
        }

        private void Arrange()
        {
            var markFirst = SelectedOrientation == EnumSelectOrientation.EnumSelectRightLeft;
            ContentGrid.ColumnDefinitions[0].Width = markFirst ? GridLength.Auto : GridLength.Star;
            ContentGrid.ColumnDefinitions[1].Width = markFirst ? GridLength.Star : GridLength.Auto;
            Grid.SetColumn(ContentGrid.Children[0], markFirst ? 1 : 0);
            Grid.SetColumn(SelectionMark, markFirst ? 0 : 1);
        }
    }
}
