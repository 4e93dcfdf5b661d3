using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// The side menu's scroll view (its platform renderer turns the bounce off); DisplayScroll
    /// shows or hides the scroll indicator.
    /// </summary>
    public class ScrollNoBounceView : ScrollView
    {
        public static readonly BindableProperty DisplayScrollProperty = Prop.Of<ScrollNoBounceView, bool>(nameof(DisplayScroll),
            changed: s => s.VerticalScrollBarVisibility = s.DisplayScroll ? ScrollBarVisibility.Default : ScrollBarVisibility.Never);

        public ScrollNoBounceView() => VerticalScrollBarVisibility = ScrollBarVisibility.Never;

        public bool DisplayScroll { get => (bool)GetValue(DisplayScrollProperty); set => SetValue(DisplayScrollProperty, value); }
    }
}
