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
        /// Unlit dots stay half visible instead of hidden.
        /// </summary>
        private const double OpacityUnselected = 0.5;
        private const double OpacitySelected = 1;

        public UserPinPageContentReduced()
        {
            InitializeComponent();
        }
        #region functions

        /// <summary>
        /// Shrinks to 85% over 75 ms, then grows back over 75 ms. The awaits run in turn, so
        /// callers that await this wait the full 150 ms pulse.
        /// </summary>
        public async Task ScaleDigitsTyped()
        {
            await digitsTyped.ScaleTo(0.85, 75, Easing.CubicOut);
            await digitsTyped.ScaleTo(1, 75, Easing.CubicIn);
        }

        /// <summary>
        /// number is how many digits have been typed, from 0 to 4. Dot n is lit when n ≤ number.
        /// Any other value leaves every dot as it was.
        /// </summary>
        public void DigitPressed(int number)
        {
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
