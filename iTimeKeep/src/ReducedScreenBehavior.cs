/*
 * Swaps a ContentPageBase's content between two views as the page reports screen size changes. The
 * original view is shown at or above the starting height, the reduced view below it.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    public class ReducedScreenBehavior : Behavior<ContentPageBase>
    {
        public static readonly BindableProperty OriginalContentViewProperty = BindableProperty.Create("OriginalContentView", typeof(ContentView), typeof(ReducedScreenBehavior));
        public static readonly BindableProperty ReducedContentViewProperty = BindableProperty.Create("ReducedContentView", typeof(ContentView), typeof(ReducedScreenBehavior));

        /// <summary>
        /// Set only between attach and detach, the span in which size events are subscribed.
        /// </summary>
        private ContentPageBase _bindablePage;

        public ContentView OriginalContentView
        {
            get => (ContentView) GetValue(OriginalContentViewProperty);
            set => SetValue(OriginalContentViewProperty, value);
        }

        public ContentView ReducedContentView
        {
            get => (ContentView) GetValue(ReducedContentViewProperty);
            set => SetValue(ReducedContentViewProperty, value);
        }

        protected override void OnAttachedTo(ContentPageBase bindable)
        {
            base.OnAttachedTo(bindable);

            _bindablePage = bindable;
            bindable.OnScreenSizeChanged += OnOnScreenSizeChanged;
        }

        protected override void OnDetachingFrom(ContentPageBase bindable)
        {
            base.OnDetachingFrom(bindable);

            _bindablePage = null;
            bindable.OnScreenSizeChanged -= OnOnScreenSizeChanged;
        }

        void OnOnScreenSizeChanged(double height)
        {
            // StartingHeight is nullable, and a comparison with null is false, so the reduced view
            // is shown until it is set. Example: with StartingHeight 800, a height of 500 selects
            // ReducedContentView.
            _bindablePage.Content = height >= global::DeviceHelper.StartingHeight ? OriginalContentView : ReducedContentView;
        }
    }
}
