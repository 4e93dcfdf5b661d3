/*
 * Shows three white dots in a row that animate in a repeating shuffle while IsRunning is true.
 * Setting IsRunning starts or stops a looping async animation. The two sides share only the
 * _cancellation token field: stopping replaces it with a cancelled token, and the loop swaps in a
 * fresh one once it exits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace iTimeKeep
{
	public class DotsProgress : StackLayout
	{
		private CancellationToken _cancellation;
		
		private readonly Label FirstDot;
		private readonly Label SecondDot;
		private readonly Label ThirdDot;

        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(DotsProgress), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => (b as DotsProgress).IsRunningChanged((bool)n));
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }

        public DotsProgress() 
		{
			FirstDot = InitializeDot();
			SecondDot = InitializeDot();
			ThirdDot = InitializeDot();

			Orientation = StackOrientation.Horizontal;
			// Negative spacing pulls the large-font dots closer together.
			Spacing = -4;
			Children.Add(FirstDot);
			Children.Add(SecondDot);
			Children.Add(ThirdDot);
		}

		private void IsRunningChanged(bool isRunning)
		{
			if (isRunning)
			{
                try
                {
					StartAnimation();
				}
				catch (Exception err)
				{ Console.WriteLine(err); }
			}
			else
			{
				StopAnimation();
			}
		}
		private async Task StartAnimation()
		{
			// Checked once per cycle, so stopping lets the current three steps finish. Each step
			// is a 250 ms move plus a 250 ms pause, making 1.5 seconds per cycle.
			while (!_cancellation.IsCancellationRequested)
			{
				await Task.WhenAll(FirstDot.TranslateTo(10, 0, 250), SecondDot.TranslateTo(-10, 0, 250));
				await Task.Delay(250);
				await Task.WhenAll(FirstDot.TranslateTo(20, 0, 250), ThirdDot.TranslateTo(-10, 0, 250));
				await Task.Delay(250);
				await Task.WhenAll(FirstDot.TranslateTo(0, 0, 250), SecondDot.TranslateTo(0, 0, 250), ThirdDot.TranslateTo(0, 0, 250));
				await Task.Delay(250);
			}
			if (_cancellation.IsCancellationRequested)
			{
				// A default token can never be cancelled, so a later start loops again.
				_cancellation = new CancellationToken();
			}
		}

		private async Task StopAnimation()
		{
			_cancellation.ThrowIfCancellationRequested();
			_cancellation = new CancellationToken(true);
		}

		private static Label InitializeDot(Color? color = null)
		{
			return new Label
			{
				Text = ".",
				TextColor = color ?? Color.White,
				FontAttributes = FontAttributes.Bold,
				FontSize = 50,
				HorizontalOptions = LayoutOptions.Center,
			};
		}
	}
}
