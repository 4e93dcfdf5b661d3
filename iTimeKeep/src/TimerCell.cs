/*
 * Defines a draggable list cell for a timer that exposes bindable commands, a drag-and-drop flag
 * and a selection flag, and reacts to changes of the two flags in its property-change override.
 * Turning drag-and-drop on strips every effect from the timer container, and turning it off
 * restores a long-touch effect, so long presses and dragging do not run at the same time.
 * Selection changes fade an overlay frame, but only when the bound item is a timer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using iTimeKeep.Effects;
using iTK_UniversalCore;
using Sharpnado.HorizontalListView.RenderedViews;
using Sharpnado.MaterialFrame;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Timer = iTK_UniversalCore.Timer;
namespace iTimeKeep
{
    public partial class TimerCell : DraggableViewCell
    {
        #region Properties

        /// <summary>
        /// All four properties default to null or false and bind two-way, so the cell can push
        /// values back to its source.
        /// </summary>
        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(
            nameof(SelectedCommand),
            typeof(ICommand), typeof(TimerCell),
            default(ICommand),
            BindingMode.TwoWay);

        public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(
            nameof(LongPressCommand),
            typeof(ICommand), typeof(TimerCell),
            default(ICommand),
            BindingMode.TwoWay);

        public static readonly BindableProperty DragAndDropStateProperty = BindableProperty.Create(
            nameof(DragAndDropState),
            typeof(bool), typeof(TimerCell),
            false,
            BindingMode.TwoWay);

        public static readonly BindableProperty IsSelectedProperty = BindableProperty.CreateAttached(
            nameof(IsSelected),
            typeof(bool), typeof(TimerCell),
            false,
            BindingMode.TwoWay);

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
        }

        public ICommand LongPressCommand
        {
            get => (ICommand)GetValue(LongPressCommandProperty);
            set => SetValue(LongPressCommandProperty, value);
        }

        public bool DragAndDropState
        {
            get => (bool)GetValue(DragAndDropStateProperty);
            set => SetValue(DragAndDropStateProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        #endregion
        #region Methods
        /// <summary>
        /// Fades the selection frame (laid over the timer) in when the cell is selected, out when not.
        /// </summary>
        private Task AnimateSelection() => SelectedFrame.FadeTo(IsSelected ? 1 : 0, 250);

        protected override async void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Drag state is matched by a literal name while selection uses its registered name, so
            // renaming DragAndDropState means updating this string too.
            if (propertyName == "DragAndDropState")
            {
                if (DragAndDropState)
                {
                    GridTimerContainer.Effects.Clear();
                }
                else
                {
                    // The effect is added only when the collection is empty, so repeated false
                    // values never stack duplicate long-touch effects.
                    if (!GridTimerContainer.Effects.Any())
                        GridTimerContainer.Effects.Add(new LongTouchEffect());
                }
            }
            else if (IsSelectedProperty.PropertyName == propertyName && BindingContext is Timer)
            {
                // The override returns to its caller at this await, so the property change
                // completes before the fade ends.
                await AnimateSelection();
            }
        }
        #endregion
    }
}
