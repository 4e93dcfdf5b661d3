/*
 * Shows PIN-entry progress as four boxes, lighting one box per typed digit, and pulses the
 * typed-digits row. DigitPressed takes a value from 0 to 4 and makes that many boxes fully opaque,
 * counting from the left, while dimming the rest. ScaleDigitsTyped shrinks the row and then
 * restores it in two awaited steps. The boxes and the row are XAML elements, so
 * InitializeComponent must run before either method is called.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPinPageContentNormal : ContentView
    {
        const double OpacityUnselected = 0.5;
        const double OpacitySelected = 1;

        public UserPinPageContentNormal()
        {
            // Builds the XAML elements and assigns Digit1 to Digit4 and digitsTyped; before this
            // call those fields are null.
            InitializeComponent();
        }

        /*
         * Function that scale the digits typed
         */
        public async Task ScaleDigitsTyped()
        {
            // Two 75 ms steps run one after the other, shrinking to 85% and then back to full
            // size, about 150 ms in total.
            await digitsTyped.ScaleTo(0.85, 75, Easing.CubicOut);
            await digitsTyped.ScaleTo(1, 75, Easing.CubicIn);
        }

        /*
         * Function that changes the opacity of the digits typed
         */
        public void DigitPressed(int number)
        {
            // For example, 2 lights Digit1 and Digit2 and dims Digit3 and Digit4; any value
            // outside 0 to 4 matches no case and leaves the opacities unchanged.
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

        void DigitPressed0()
        {
            SetOpacity(Digit1, OpacityUnselected, Digit2, OpacityUnselected, Digit3, OpacityUnselected, Digit4, OpacityUnselected);
        }

        void DigitPressed1()
        {
            SetOpacity(Digit1, OpacitySelected, Digit2, OpacityUnselected, Digit3, OpacityUnselected, Digit4, OpacityUnselected);
        }

        void DigitPressed2()
        {
            SetOpacity(Digit1, OpacitySelected, Digit2, OpacitySelected, Digit3, OpacityUnselected, Digit4, OpacityUnselected);
        }

        void DigitPressed3()
        {
            SetOpacity(Digit1, OpacitySelected, Digit2, OpacitySelected, Digit3, OpacitySelected, Digit4, OpacityUnselected);
        }

        void DigitPressed4()
        {
            SetOpacity(Digit1, OpacitySelected, Digit2, OpacitySelected, Digit3, OpacitySelected, Digit4, OpacitySelected);
        }

        /// <summary>
        /// These parameters hide the fields of the same names, so the method changes whatever boxes
        /// the caller passes in.
        /// </summary>
        void SetOpacity(BoxView Digit1, double opacity1,
            BoxView Digit2, double opacity2,
            BoxView Digit3, double opacity3,
            BoxView Digit4, double opacity4)
        {
            Digit1.Opacity = opacity1;
            Digit2.Opacity = opacity2;
            Digit3.Opacity = opacity3;
            Digit4.Opacity = opacity4;
        }
    }
}
