using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// A list whose tapped item is handed to ItemClickCommand; the row does not stay selected.
    /// </summary>
    public class SelectableListView : ListView
    {
        public static readonly BindableProperty ItemClickCommandProperty = Prop.Of<SelectableListView, ICommand>(nameof(ItemClickCommand));

        public SelectableListView()
        {
            ItemTapped += (sender, e) =>
            {
                SelectedItem = null;
                if (ItemClickCommand?.CanExecute(e.Item) == true)
                    ItemClickCommand.Execute(e.Item);
            };
        }

        public ICommand ItemClickCommand { get => (ICommand)GetValue(ItemClickCommandProperty); set => SetValue(ItemClickCommandProperty, value); }
    }

    /// <summary>
    /// A collection view whose selected item is handed to ItemClickCommand and then unselected,
    /// so the same item can be picked again.
    /// </summary>
    public class SelectableCollectionView : CollectionView
    {
        public static readonly BindableProperty ItemClickCommandProperty = Prop.Of<SelectableCollectionView, ICommand>(nameof(ItemClickCommand));

        public SelectableCollectionView()
        {
            SelectionChanged += (sender, e) =>
            {
                var item = SelectedItem;
                if (item == null)
                    return;
                SelectedItem = null;
                if (ItemClickCommand?.CanExecute(item) == true)
                    ItemClickCommand.Execute(item);
            };
        }

        public ICommand ItemClickCommand { get => (ICommand)GetValue(ItemClickCommandProperty); set => SetValue(ItemClickCommandProperty, value); }
    }
}
