// Stand-in for the Sharpnado.Forms.HorizontalListView package (not served by NuGet here), written from the app's calls.
using Xamarin.Forms;

namespace Sharpnado.HorizontalListView.RenderedViews
{
    /// <summary>A cell of a HorizontalListView; IsDragAndDropping is true while the user drags it.</summary>
    public class DraggableViewCell : ViewCell
    {
        public static readonly BindableProperty IsDragAndDroppingProperty = BindableProperty.Create(
            nameof(IsDragAndDropping), typeof(bool), typeof(DraggableViewCell), false);

        public bool IsDragAndDropping
        {
            get => (bool)GetValue(IsDragAndDroppingProperty);
            set => SetValue(IsDragAndDroppingProperty, value);
        }
    }
}
