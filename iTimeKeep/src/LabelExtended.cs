/*
 * Label with an extra bindable LetterSpacing value that this class only stores.
 */
using Xamarin.Forms;

namespace iTimeKeep
{
    public class LabelExtended : Label
    {
        public static readonly BindableProperty LetterSpacingProperty = BindableProperty.Create(nameof(LetterSpacing), typeof(double), typeof(LabelExtended), null);
        public double LetterSpacing
        {
            get { return (double)GetValue(LetterSpacingProperty); }
            set { SetValue(LetterSpacingProperty, value); }
        }
    }
}
