// Stand-in for the Sharpnado.Forms.HorizontalListView package (not served by NuGet here), written from the app's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Sharpnado.HorizontalListView.RenderedViews
{
    /// <summary>
    /// A horizontally scrolling row with one view per item of ItemsSource, made from ItemTemplate
    /// (a template or a selector that gives a ViewCell or a View). New cells run the reveal
    /// animations; with EnableDragAndDrop a cell dragged sideways moves its item in an IList source,
    /// then DragAndDropEndedCommand runs with a DragAndDropInfo.
    /// CurrentIndex follows the first visible item, and setting it scrolls to that item.
    /// </summary>
    public class HorizontalListView : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView), null,
            propertyChanged: (b, o, n) => ((HorizontalListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView), null,
            propertyChanged: (b, o, n) => ((HorizontalListView)b).Build());

        public static readonly BindableProperty EnableDragAndDropProperty = BindableProperty.Create(
            nameof(EnableDragAndDrop), typeof(bool), typeof(HorizontalListView), false,
            propertyChanged: (b, o, n) => ((HorizontalListView)b).Build());

        public static readonly BindableProperty DragAndDropEndedCommandProperty = BindableProperty.Create(
            nameof(DragAndDropEndedCommand), typeof(ICommand), typeof(HorizontalListView));

        public static readonly BindableProperty CurrentIndexProperty = BindableProperty.Create(
            nameof(CurrentIndex), typeof(int), typeof(HorizontalListView), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((HorizontalListView)b).ScrollToIndex((int)n));

        /// <summary>Every cell of the row has this width, as the package's fixed-size cells.</summary>
        private const double CellWidth = 120;
        private readonly StackLayout row = new StackLayout { Orientation = StackOrientation.Horizontal };
        private readonly List<object> shownItems = new List<object>();
        private bool followingScroll;

        public HorizontalListView()
        {
            Orientation = ScrollOrientation.Horizontal;
            Content = row;
            Scrolled += (s, e) => FollowScroll();
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public bool EnableDragAndDrop
        {
            get => (bool)GetValue(EnableDragAndDropProperty);
            set => SetValue(EnableDragAndDropProperty, value);
        }

        public ICommand DragAndDropEndedCommand
        {
            get => (ICommand)GetValue(DragAndDropEndedCommandProperty);
            set => SetValue(DragAndDropEndedCommandProperty, value);
        }

        public int CurrentIndex
        {
            get => (int)GetValue(CurrentIndexProperty);
            set => SetValue(CurrentIndexProperty, value);
        }

        /// <summary>Runs on each new cell before its reveal, e.g. to hide it.</summary>
        public Func<ViewCell, Task> PreRevealAnimationAsync { get; set; }

        /// <summary>Runs on each new cell once it is in the row.</summary>
        public Func<ViewCell, Task> RevealAnimationAsync { get; set; }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnCollectionChanged;
            }
            if (newItems is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnCollectionChanged;
            }
            Build();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

        private void Build()
        {
            row.Children.Clear();
            shownItems.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                AddItem(item);
            }
        }

        private void AddItem(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var content = template?.CreateContent();
            var cell = content as ViewCell ?? new ViewCell { View = content as View };
            var view = cell.View;
            if (view == null)
            {
                return;
            }
            view.WidthRequest = CellWidth;
            // The view is laid out in the row but keeps the cell's item as its context.
            cell.BindingContextChanged += (s, e) => view.BindingContext = cell.BindingContext;
            cell.BindingContext = item;

            if (EnableDragAndDrop)
            {
                var pan = new PanGestureRecognizer();
                pan.PanUpdated += (s, e) => OnPan(cell, view, e);
                view.GestureRecognizers.Add(pan);
            }

            row.Children.Add(view);
            shownItems.Add(item);
            Reveal(cell);
        }

        private async void Reveal(ViewCell cell)
        {
            if (PreRevealAnimationAsync != null)
            {
                await PreRevealAnimationAsync(cell);
            }
            if (RevealAnimationAsync != null)
            {
                await RevealAnimationAsync(cell);
            }
        }

        private void OnPan(ViewCell cell, View view, PanUpdatedEventArgs e)
        {
            if (!EnableDragAndDrop)
            {
                return;
            }
            var draggable = cell as DraggableViewCell;
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    if (draggable != null) draggable.IsDragAndDropping = true;
                    break;
                case GestureStatus.Running:
                    view.TranslationX = e.TotalX;
                    break;
                default:
                    var from = row.Children.IndexOf(view);
                    var step = (view.Width > 0 ? view.Width : view.WidthRequest) + row.Spacing;
                    var to = step > 0 ? (int)Math.Round(from + view.TranslationX / step) : from;
                    to = Math.Max(0, Math.Min(row.Children.Count - 1, to));
                    view.TranslationX = 0;
                    if (draggable != null) draggable.IsDragAndDropping = false;
                    if (e.StatusType == GestureStatus.Completed && to != from && ItemsSource is IList list && !list.IsReadOnly)
                    {
                        var item = shownItems[from];
                        list.Remove(item);
                        list.Insert(to, item);
                        if (!(list is INotifyCollectionChanged))
                        {
                            Build();
                        }
                        DragAndDropEndedCommand?.Execute(new DragAndDropInfo { From = from, To = to, Content = item });
                    }
                    break;
            }
        }

        private void ScrollToIndex(int index)
        {
            if (!followingScroll && index >= 0 && index < row.Children.Count)
            {
                // Not awaited: the scroll ends when the platform reports it.
                ScrollToAsync(row.Children[index], ScrollToPosition.Start, true);
            }
        }

        private void FollowScroll()
        {
            var index = 0;
            while (index < row.Children.Count - 1 && row.Children[index].Bounds.Right <= ScrollX)
            {
                index++;
            }
            followingScroll = true;
            CurrentIndex = index;
            followingScroll = false;
        }
    }

    /// <summary>A finished drag: the item moved From one index To another.</summary>
    public class DragAndDropInfo
    {
        public int From { get; set; }
        public int To { get; set; }
        public object Content { get; set; }
    }
}
