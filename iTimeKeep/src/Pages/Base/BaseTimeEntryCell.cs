using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep
{
    /// <summary>
    /// Base of the time-entry rows: the page hands each row the commands that start and stop the
    /// timer of its entry.
    /// </summary>
    public class BaseTimeEntryCell : ContentView
    {
        public static readonly BindableProperty StartTimerCommandProperty = BindableProperty.Create(nameof(StartTimerCommand), typeof(ICommand), typeof(BaseTimeEntryCell));

        public static readonly BindableProperty StopTimerCommandProperty = BindableProperty.Create(nameof(StopTimerCommand), typeof(ICommand), typeof(BaseTimeEntryCell));

        public ICommand StartTimerCommand
        {
            get { return (ICommand)GetValue(StartTimerCommandProperty); }
            set { SetValue(StartTimerCommandProperty, value); }
        }

        public ICommand StopTimerCommand
        {
            get { return (ICommand)GetValue(StopTimerCommandProperty); }
            set { SetValue(StopTimerCommandProperty, value); }
        }
    }
}
