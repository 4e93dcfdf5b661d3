// Stand-in for the ContextMenu package (side context menu views for Xamarin.Forms; not served by NuGet here), written from the app's calls.
using Xamarin.Forms;

namespace ContextMenu.Views
{
    /// <summary>
    /// A context menu at the side: a swipe to the left opens it, with the context to the right of
    /// View (View keeps the rest of the width); a swipe to the right closes it.
    /// </summary>
    public class SideContextMenuView : BaseContextMenuView
    {
        private readonly Grid grid = new Grid
        {
            ColumnSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            }
        };

        public SideContextMenuView()
        {
            Content = grid;
            var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeLeft.Swiped += (s, e) => Open();
            var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipeRight.Swiped += (s, e) => Close();
            GestureRecognizers.Add(swipeLeft);
            GestureRecognizers.Add(swipeRight);
        }

        protected override void Arrange()
        {
            grid.Children.Clear();
            if (View != null)
            {
                grid.Children.Add(View, 0, 0);
            }
            if (IsOpen && Context != null)
            {
                grid.Children.Add(Context, 1, 0);
            }
        }
    }
}
