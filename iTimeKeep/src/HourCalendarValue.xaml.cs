/*
 * A Grid-based control that shows a title, a numeric value and an underline, all defined in the
 * paired XAML. Each bindable property has a change callback that copies the new value straight
 * into the matching child element, so the visuals follow bindings or direct sets without any extra
 * refresh step.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HourCalendarValue : Grid
    {
        /// <summary>
        /// The callback shows the decimal via ToString, so 7.5m displays as "7.5" (or "7,5" under a
        /// comma-decimal culture); no hour formatting is applied.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(decimal), typeof(HourCalendarValue), null, BindingMode.TwoWay, null, (b, o, n) => (b as HourCalendarValue).ChangeValue(n.ToString()));
        private void ChangeValue(string textValue)
        {
            this.LabelValue.Text = textValue;
        }
        public decimal Value
        {
            get => (decimal)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(HourCalendarValue), null, BindingMode.TwoWay, null, (b, o, n) => (b as HourCalendarValue).ChangeTitle((string)n));
        private void ChangeTitle(string textTitle)
        {
            this.LabelTitle.Text = textTitle;
        }
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static readonly BindableProperty ControlColorProperty =
            BindableProperty.Create(nameof(ControlColor), typeof(Color), typeof(HourCalendarValue), null, BindingMode.TwoWay, null, (b, o, n) => (b as HourCalendarValue).ChangeControlColor((Color)n));
        /// <summary>
        /// One color drives the title text, the value text and the underline fill together.
        /// </summary>
        private void ChangeControlColor(Color controlColor)
        {
            this.LabelTitle.TextColor = controlColor;
            this.LabelValue.TextColor = controlColor;
            this.BoxViewUnderline.BackgroundColor = controlColor;
        }
        public Color ControlColor
        {
            get => (Color)GetValue(ControlColorProperty);
            set => SetValue(ControlColorProperty, value);
        }

        /// <summary>
        /// InitializeComponent creates LabelTitle, LabelValue and BoxViewUnderline, which every
        /// change callback writes to.
        /// </summary>
        public HourCalendarValue ()
		{
			InitializeComponent ();
		}
	}
}
