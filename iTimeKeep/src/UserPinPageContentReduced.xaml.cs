/*
 * A four-dot PIN progress indicator. DigitPressed(n) shows how many digits have been entered by
 * making the first n dots fully opaque and dimming the rest, and ScaleDigitsTyped briefly pulses
 * the dot row. On an iPad the constructor starts a 750 ms timer whose handler only disposes it. On
 * other devices the content is made visible at once.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPinPageContentReduced : ContentView
    {
        /// <summary>
        /// Dots for digits not yet entered are drawn at half opacity; entered digits are fully
        /// opaque.
        /// </summary>
        private const double OpacityUnselected = 0.5;
        private const double OpacitySelected = 1;

        public UserPinPageContentReduced()
        {
            InitializeComponent();

            // Allow time for the PIN page to advance
            if (IsiPad)
            {
                // Wait for the page animation to finish
                const int timeToWaitMs = 750;
                // Elapsed fires on a thread-pool thread, not the UI thread, after 750 ms.
                var timerPinPage = new System.Timers.Timer(timeToWaitMs);
                timerPinPage.Elapsed += TimerPinPage_Elapsed;
                timerPinPage.Start();
            }
            else
            {
                Content.IsVisible = true;
            }
        }

        /// <summary>
        /// True on an iPad (iOS on a tablet); the XAML's navigation bar binds to it too.
        /// </summary>
        public bool IsiPad => Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet;

        /// <summary>
        /// Disposing on the first tick stops the timer, which auto-resets by default, from firing
        /// again.
        /// </summary>
        private void TimerPinPage_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            (sender as System.Timers.Timer).Dispose();
        }
        #region functions

        /// <summary>
        /// Two sequential 75 ms steps shrink the row to 85% and then restore it, about 150 ms in
        /// all.
        /// </summary>
        public async Task ScaleDigitsTyped()
        {
            await digitsTyped.ScaleTo(0.85, 75, Easing.CubicOut);
            await digitsTyped.ScaleTo(1, 75, Easing.CubicIn);
        }

        public void DigitPressed(int number)
        {
            // The number is the count of digits entered; for example, 2 lights Digit1 and Digit2
            // and dims Digit3 and Digit4. Values outside 0–4 match no case and leave the dots
            // unchanged.
            switch (number)
            {
                case 0:
                    DigitPressed0();
                    break;

                case 1:
                    DigitPressed1();
                    break;

                case 2:
                    DigitPressed2();
                    break;

                case 3:
                    DigitPressed3();
                    break;

                case 4:
                    DigitPressed4();
                    break;
            }
        }

        private void DigitPressed0() => SetOpacity(Digit1, OpacityUnselected, Digit2, OpacityUnselected, Digit3, OpacityUnselected, Digit4, OpacityUnselected);

        private void DigitPressed1() => SetOpacity(Digit1, OpacitySelected, Digit2, OpacityUnselected, Digit3, OpacityUnselected, Digit4, OpacityUnselected);

        private void DigitPressed2() => SetOpacity(Digit1, OpacitySelected, Digit2, OpacitySelected, Digit3, OpacityUnselected, Digit4, OpacityUnselected);

        private void DigitPressed3() => SetOpacity(Digit1, OpacitySelected, Digit2, OpacitySelected, Digit3, OpacitySelected, Digit4, OpacityUnselected);

        private void DigitPressed4() => SetOpacity(Digit1, OpacitySelected, Digit2, OpacitySelected, Digit3, OpacitySelected, Digit4, OpacitySelected);

        /// <summary>
        /// These parameters shadow the fields of the same names; every caller passes those fields.
        /// </summary>
        private void SetOpacity(BoxView Digit1, double opacity1, BoxView Digit2, double opacity2, BoxView Digit3, double opacity3, BoxView Digit4, double opacity4)
        {
            Digit1.Opacity = opacity1;
            Digit2.Opacity = opacity2;
            Digit3.Opacity = opacity3;
            Digit4.Opacity = opacity4;
        }
        #endregion
    }
}
