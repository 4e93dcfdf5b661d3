/*
 * Shows a timer's accumulated running time as a Xamarin.Forms grid, either as a circular progress
 * view with an hh:mm label or as an hh:mm:ss label, and fades between the two. The binding context
 * is cast to a Timer, and the control listens to that timer's TimeEntry: total-time changes
 * refresh both labels, and running-state changes switch the format. Three bindable colour
 * properties push their values onto the child views. A change to TimerFormat runs the fade, and a
 * tap flips the format while the timer runs.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using iTK_UniversalCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Timer = iTK_UniversalCore.Timer;

namespace iTimeKeep
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimerClock : Grid
	{
		/// <summary>
		/// The timer whose TimeEntry this control listens to. It is kept so the handler can be
		/// detached from the previous entry when a new binding context arrives.
		/// </summary>
		private Timer _timerContext;

		public static readonly BindableProperty TimerColorProperty = BindableProperty.Create("TimerColor",
			typeof(Color), typeof(TimerClock), Color.White, BindingMode.OneWay,
			propertyChanged: (b, o, n) => (b as TimerClock).TimerColorChanged((Color) n));

		public Color TimerColor
		{
			get => (Color) GetValue(TimerColorProperty);
			set => SetValue(TimerColorProperty, value);
		}

		public static readonly BindableProperty BackTimerColorProperty = BindableProperty.Create("BackTimerColor",
			typeof(Color), typeof(TimerClock), Color.Black, BindingMode.OneWay,
			propertyChanged: (b, o, n) => (b as TimerClock).BackTimerColorChanged((Color) n));

		public Color BackTimerColor
		{
			get => (Color) GetValue(BackTimerColorProperty);
			set => SetValue(BackTimerColorProperty, value);
		}

		public static readonly BindableProperty ProgressTimerColorProperty = BindableProperty.Create(
			"ProgressTimerColor", typeof(Color), typeof(TimerClock), Color.White, BindingMode.OneWay,
			propertyChanged: (b, o, n) => (b as TimerClock).ProgressColorChanged((Color) n));

		public Color ProgressTimerColor
		{
			get => (Color) GetValue(ProgressTimerColorProperty);
			set => SetValue(ProgressTimerColorProperty, value);
		}
		
		public static readonly BindableProperty TimerFormatProperty = BindableProperty.Create(
			"TimerFormat",
			typeof(EnumTimerFormat), typeof(TimerClock), EnumTimerFormat.Analog, BindingMode.OneWay,
			propertyChanged: (b, o, n) => (b as TimerClock).UpdateTimerFormat((EnumTimerFormat) n));

		public EnumTimerFormat TimerFormat
		{
			get => (EnumTimerFormat) GetValue(TimerFormatProperty);
			set => SetValue(TimerFormatProperty, value);
		}

		public TimerClock()
		{
			InitializeComponent();
			// The default white takes effect without raising propertyChanged, so it is applied to
			// the labels here by hand.
			TimerColorChanged(TimerColor);
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Hides the circle and both labels while there is no context. Their opacity is left as
			// it was.
			CircleProgress.IsVisible = BindingContext != null;
			LabelTimerRunningAnalog.IsVisible = BindingContext != null;
			LabelTimerRunningDigital.IsVisible = BindingContext != null;
			if (BindingContext != null)
			{
				if (_timerContext != null)
				{
					// Detaches from the old entry so that a previous timer stops driving this
					// control.
					_timerContext.TimeEntry.PropertyChanged -= TimerOnPropertyChanged;
				}
				
				// Throws InvalidCastException if the context is not a Timer.
				_timerContext = (Timer) BindingContext;
				_timerContext.TimeEntry.PropertyChanged += TimerOnPropertyChanged;
				UpdateClock();
				OnPropertyChanged(nameof(_timerContext.TimeEntry.TotalTimerRunningTimeInMs));
			}
		}

		private void TimerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(_timerContext.TimeEntry.TotalTimerRunningTimeInMs):
					UpdateClock();
					break;
				case nameof(_timerContext.TimeEntry.IsTimerRunning):
					UpdateTimerRunning();
					break;
			}
		}

		private void UpdateClock()
		{
			// For example, 5,025,000 ms is 1 h 23 m 45 s, so the analog label reads "01:23" and
			// the digital label reads "01:23:45".
			LabelTimerRunningAnalog.Text =
				new TimeSpan(0, 0, 0, 0, (int) _timerContext.TimeEntry.TotalTimerRunningTimeInMs).ToString(@"hh\:mm");
			LabelTimerRunningDigital.Text =
				new TimeSpan(0, 0, 0, 0, (int) _timerContext.TimeEntry.TotalTimerRunningTimeInMs).ToString(
					@"hh\:mm\:ss");
		}

		private void UpdateTimerRunning()
		{
			// A running timer gets the circle view and a stopped timer gets the digital text.
			// Setting the property triggers UpdateTimerFormat.
			TimerFormat = _timerContext.TimeEntry.IsTimerRunning
				? EnumTimerFormat.Analog
				: EnumTimerFormat.Digital;
		}
		
		private void TimerColorChanged(Color color)
		{
			LabelTimerRunningAnalog.TextColor = color;
			LabelTimerRunningDigital.TextColor = color;
		}

		private void BackTimerColorChanged(Color color)
		{
			CircleProgress.LineBackgroundColor = color;
		}

		private void ProgressColorChanged(Color color)
		{
			CircleProgress.ProgressColor = color;
		}

		private async void UpdateTimerFormat(EnumTimerFormat timerFormat)
		{
			if (timerFormat == EnumTimerFormat.Analog)
			{
				await ShowCircleProgress();
			}
			else
			{
				await HideCircleProgress();
			}
		}

		private Task ShowCircleProgress()
		{
			return AnimateClock(true);
		}

		private Task HideCircleProgress()
		{
			return AnimateClock(false);
		}

		private Task AnimateClock(bool animation)
		{
			// Convert.ToInt32 maps true to 1 and false to 0. The circle and the analog label fade
			// to one opacity while the digital label fades to the other, all at once over 500 ms.
			return Task.WhenAll(CircleProgress.FadeTo(Convert.ToInt32(animation), 500),
				LabelTimerRunningAnalog.FadeTo(Convert.ToInt32(animation), 500),
				LabelTimerRunningDigital.FadeTo(Convert.ToInt32(!animation), 500));
		}

		private void TimerClockOnTapped(object sender, EventArgs e)
		{
			// Tapping toggles the format only while the timer runs. A stopped timer keeps the
			// digital view set by UpdateTimerRunning.
			if (_timerContext != null && _timerContext.TimeEntry.IsTimerRunning)
			{
				TimerFormat = TimerFormat == EnumTimerFormat.Analog
					? EnumTimerFormat.Digital
					: EnumTimerFormat.Analog;
			}
		}
	}
}
