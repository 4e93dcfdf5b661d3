/*
 * A reusable labelled free-text editor whose bindable properties push their values onto child
 * views defined in XAML: the title label, the required marker, the editor and the max-length
 * label. SetCounter runs after every editor text change and after MaxLength changes. It trims
 * FreeText to MaxLength and rewrites the title so the current character count follows the label
 * text.
 */
using iTimeKeep.Client;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FreeTextControl : ContentView
    {
        #region Bindable properties
        /// <summary>
        /// Setting this shows the bare label in the title; the next SetCounter run overwrites it
        /// with the label plus the count.
        /// </summary>
        public static readonly BindableProperty FreeTextLabelProperty = BindableProperty.Create(nameof(FreeTextLabel), typeof(string), typeof(FreeTextControl), default(string), propertyChanged: FreeTextLabelChangedDelegate);

        public string FreeTextLabel
        {
            get { return (string)GetValue(FreeTextLabelProperty); }
            set { SetValue(FreeTextLabelProperty, value); }
        }

        private static void FreeTextLabelChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) { return; }
            var control = (FreeTextControl)bindable;

            control.LabelFreeTextTitle.Text = newValue.ToString();
        }

        public static readonly BindableProperty RequiredProperty = BindableProperty.Create(nameof(Required), typeof(bool), typeof(FreeTextControl), default(bool), propertyChanged: RequiredChangedDelegate);

        public bool Required
        {
            get { return (bool)GetValue(RequiredProperty); }
            set { SetValue(RequiredProperty, value); }
        }

        private static void RequiredChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) { return; }
            var control = (FreeTextControl)bindable;
            var required = (bool)newValue;

            // Required affects only whether the marker label is visible; nothing here enforces
            // non-empty text.
            control.LabelFreeTextRequired.IsVisible = required;
        }

        /// <summary>
        /// TwoWay is the default mode, so a binding that names no mode also receives the value when
        /// SetCounter truncates FreeText.
        /// </summary>
        public static readonly BindableProperty FreeTextProperty = BindableProperty.Create(
            nameof(FreeText), typeof(string), typeof(FreeTextControl), default(string),
            BindingMode.TwoWay);

        public string FreeText
        {
            get { return (string)GetValue(FreeTextProperty); }
            set { SetValue(FreeTextProperty, value); }
        }

        /// <summary>
        /// The default Int32.MaxValue means no practical limit. Xamarin does not raise
        /// propertyChanged for the default, so the editor limit and the "(max n)" label are applied
        /// only once another value is set.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(FreeTextControl), Int32.MaxValue, propertyChanged: MaxLengthChangedDelegate);

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        private static void MaxLengthChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) { return; }
            var control = (FreeTextControl)bindable;
            var maxLength = (int)newValue;

            control.EditorFreeText.MaxLength = maxLength;
            control.LabelMaxLength.Text = $"(max {maxLength})";
            // Recounting here trims existing text that is already longer than the new limit.
            SetCounter(control);
        }

        public static readonly BindableProperty ReadOnlyProperty = BindableProperty.Create(nameof(ReadOnly), typeof(bool), typeof(FreeTextControl), default(bool), propertyChanged: ReadOnlyChangedDelegate);

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        private static void ReadOnlyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null) { return; }
            var control = (FreeTextControl)bindable;
            var readOnly = (bool)newValue;

            control.EditorFreeText.IsReadOnly = readOnly;
        }
        #endregion

        public FreeTextControl()
        {
            InitializeComponent();

            // The handler recounts on each edit, so the title tracks the length while the user
            // types.
            EditorFreeText.TextChanged += (sender, args) => { SetCounter(this); };
        }

        private static void SetCounter(FreeTextControl control)
        {
            if (control == null) { return; }
            // A MaxLength of zero skips both trimming and the count update.
            if (control.MaxLength == 0) { return; }
            // With null or empty text the method returns early, so the title keeps whatever it
            // showed last.
            if (control.FreeText.IsNullOrEmpty()) { return; }

            if (control.FreeText.Length > control.MaxLength)
            {
                // With MaxLength 10 and FreeText "Hello world!" (12 chars), FreeText becomes
                // "Hello worl".
                control.FreeText = control.FreeText.Substring(0, control.MaxLength);
            }
            SetFreeTextLabel(control);
        }

        private static void SetFreeTextLabel(FreeTextControl control)
        {
            // With label "Notes" and 10 characters, this gives "Notes (10)".
            control.LabelFreeTextTitle.Text = $"{control.FreeTextLabel} ({control.FreeText.Length})";
        }
    }
}
