/*
 * Edits a time entry's start and end times by pairing two selector rows with two platform time
 * pickers. Opening a selector records it as the active one and then shows the matching picker on
 * iOS or focuses it on other platforms. Closing copies the picker's time back into the selector
 * and hides the picker. When a picker completes without being cancelled, its time goes to the
 * selector recorded when it opened. The end selector follows the bound view model's
 * CurrentTimeEntry.EndTime, converted to local time.
 */
using iTimeKeep.Pages.Controls;
using iTK_UniversalCore.ViewModels;
using iTK_UniversalCore.ViewModels.Base;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep.Pages.TimeEntries.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartAndEndTimeControl : ContentView
    {
        public StartAndEndTimeControl()
        {
            InitializeComponent();
        }

        private StartAndEndTimeViewModel Vm => BindingContext as StartAndEndTimeViewModel;

        /// <summary>
        /// Set each time a selector opens and read when a picker completes; while it is still null,
        /// completion events are ignored.
        /// </summary>
        private TimePickerSelector _timePickerSelectorSelected;

        public void ClosePicker()
        {
            // Runs the close handler for both selectors; each acts only if its picker is visible,
            // so calling this with nothing open changes nothing.
            TimePickerSelector_OnPickerClosed(StartTimePicker, EventArgs.Empty);
            TimePickerSelector_OnPickerClosed(EndTimePicker, EventArgs.Empty);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Unsubscribing before subscribing keeps a single handler when the same time entry is
            // bound again; the end value is then pushed once so the selector shows it straight
            // away.
            if (BindingContext != null)
            {
                (BindingContext as StartAndEndTimeViewModel).CurrentTimeEntry.PropertyChanged -= CurrentTimeEntryOnPropertyChanged;
                (BindingContext as StartAndEndTimeViewModel).CurrentTimeEntry.PropertyChanged += CurrentTimeEntryOnPropertyChanged;
                SetEndTime();
            }
        }

        private void CurrentTimeEntryOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only EndTime changes refresh the selector; start time changes are not mirrored here.
            if (e.PropertyName == nameof(Vm.CurrentTimeEntry.EndTime))
                SetEndTime();
        }

        private void SetEndTime()
        {
            // A null EndTime, or no view model, gives a null value and clears the selector.
            EndTimePicker.ValueTimePicker = Vm?.CurrentTimeEntry.EndTime?.ToLocalTime();
        }

        private void TimePickerSelector_OnPickerOpened(object sender, EventArgs e)
        {
            _timePickerSelectorSelected = (TimePickerSelector) sender;
            // Compared by reference with StartTimePicker; any other sender is treated as the end
            // selector.
            OpenTimePicker(sender == StartTimePicker);
        }

        private void OpenTimePicker(bool startTime)
        {
            // On iOS the picker is shown inline by making it visible, which is why the close
            // handler checks IsVisible; other platforms open the native dialog through Focus.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (startTime)
                    TimePickerStartTime.IsVisible = true;
                else
                    TimePickerEndTime.IsVisible = true;
            }
            else
            {
                if(startTime)
                    TimePickerStartTime.Focus();
                else
                    TimePickerEndTime.Focus();
            }
        }

        private void TimePickerSelector_OnPickerClosed(object sender, EventArgs e)
        {
            // IsVisible is set only on the iOS path, so on other platforms this handler does
            // nothing and values arrive through completion instead.
            if (sender == StartTimePicker && TimePickerStartTime.IsVisible)
            {
                TimePickerStartTime.IsVisible = false;
                StartTimePicker.ValueTimePicker = TimePickerStartTime.Time;
                StartTimePicker.PickerClose();
            }

            if (sender == EndTimePicker && TimePickerEndTime.IsVisible)
            {
                TimePickerEndTime.IsVisible = false;
                EndTimePicker.ValueTimePicker = TimePickerEndTime.Time;
                EndTimePicker.PickerClose();
            }
        }

        private void TimePicker_OnDateCompleted(object sender, EventArgs e)
        {
            if (_timePickerSelectorSelected == null)
                return;
            if (sender == TimePickerStartTime)
            {
                // A cancelled dialog leaves the selector's value as it was.
                if (!TimePickerStartTime.UserCancelled)
                    _timePickerSelectorSelected.ValueTimePicker = TimePickerStartTime.Time;
            }
            else
            {
                if (!TimePickerEndTime.UserCancelled)
                    _timePickerSelectorSelected.ValueTimePicker = TimePickerEndTime.Time;
            }
               
        }
    }
}
