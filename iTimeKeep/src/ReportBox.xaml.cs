/*
 * Shows one report figure: a title, a value formatted according to ReportBoxType, and a border and
 * optional "Fix this" row styled from the bound ReportBoxViewModel. Assigning the view model
 * copies its data into the named XAML elements at once, so ReportBoxType and ClickableBorderColor
 * must be set before it, or the defaults (Time and default Color) are used. Assigning
 * SelectCommand attaches a tap handler that briefly highlights the frame and then runs the command
 * with the current view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using iTK_UniversalCore;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace iTimeKeep
{
    public partial class ReportBox : ContentView
    {
        /// <summary>
        /// One shared instance serves every ReportBox, because it is only used to format values.
        /// </summary>
        private static TimeFormatConverter _timeFormatConverter = new TimeFormatConverter();


        public static readonly BindableProperty SelectCommandProperty =
            BindableProperty.Create(
                nameof(SelectCommand),
                typeof(ICommand),
                typeof(ReportBox),
                null,
                BindingMode.TwoWay,
                propertyChanged: SelectCommandChangedDelegate);

        public static readonly BindableProperty ReportBoxViewModelProperty =
            BindableProperty.Create(
                nameof(ReportBoxViewModel),
                typeof(ReportBoxViewModel),
                typeof(ReportBox),
                null,
                BindingMode.TwoWay,
                propertyChanged: ReportBoxViewModelChangedDelegate);

        /// <summary>
        /// Read only inside ShowValueText, which runs when the view model is assigned, so changing
        /// it later does not reformat the label.
        /// </summary>
        public static readonly BindableProperty ReportBoxTypeProperty =
            BindableProperty.Create(
                nameof(ReportBoxType),
                typeof(ReportType),
                typeof(ReportBox),
                ReportType.Time,
                BindingMode.TwoWay);

        /// <summary>
        /// Used both as the border of clickable boxes and as the attention color when a value is
        /// not positive.
        /// </summary>
        public static readonly BindableProperty ClickableBorderColorProperty =
            BindableProperty.Create(
                nameof(ClickableBorderColor),
                typeof(Color),
                typeof(ReportBox),
                default(Color),
                BindingMode.TwoWay);

        public ReportBox()
        {
            InitializeComponent();

            InitControl();
        }

        public ICommand SelectCommand
        {
            get => (ICommand)GetValue(SelectCommandProperty);
            set => SetValue(SelectCommandProperty, value);
        }

        private static void SelectCommandChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            // Clearing the command adds no recognizer and leaves any earlier one attached.
            if (newValue == null)
            {
                return;
            }

            var control = (ReportBox)bindable;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                // Taps do nothing while the clickable row is hidden, which is the case from
                // InitControl until a view model with IsClickable set arrives.
                if (!control.gridClickable.IsVisible)
                {
                    return;
                }

                control.frameBox.HasShadow = true;

                // The first color is the current background at half alpha, or light gray when the
                // background is white, where half alpha would not show; the current background is
                // passed as the second color with a setter and 250.
                control.frameBox.ShiftColorTo(!control.frameBox.BackgroundColor.Equals(Color.White) ? control.frameBox.BackgroundColor.MultiplyAlpha(0.5) : Colors.LightGray, control.frameBox.BackgroundColor, (obj) => control.frameBox.BackgroundColor = obj, 250);

                var commandTask = newValue as ICommand;

                // The 100 ms pause keeps the shadow on screen long enough to be seen before the
                // command runs.
                await Task.Delay(100);

                control.frameBox.HasShadow = false;

                // The command receives the view model read at tap time, not the one present when
                // the handler was attached.
                commandTask.Execute(control.ReportBoxViewModel);
            };

            control.frameBox.GestureRecognizers.Add(tapGestureRecognizer);
        }


        public ReportBoxViewModel ReportBoxViewModel
        {
            get => (ReportBoxViewModel)GetValue(ReportBoxViewModelProperty);
            set => SetValue(ReportBoxViewModelProperty, value);
        }

        private static void ReportBoxViewModelChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue == null)
            {
                return;
            }

            var control = (ReportBox)bindable;

            var boxViewModel = newValue as ReportBoxViewModel;

            control.labelTitle.Text = boxViewModel.Title;

            // ShowValueText reads ReportBoxType, so the type has to be in place before this
            // assignment.
            control.labelValue.Text = control.ShowValueText(boxViewModel);

            // With no title, the value label alone fills the box and is given a fixed size of 15.
            if (string.IsNullOrEmpty(control.labelTitle.Text))
            {
                control.labelValue.FontSize = 15;
            }

            // Non-clickable boxes take the MediumGray application resource instead of
            // ClickableBorderColor.
            control.frameBox.BorderColor = boxViewModel.IsClickable ? control.ClickableBorderColor : (Color)Application.Current.Resources.Get<Color>("MediumGray");

            if (boxViewModel.Type == BoxViewModelType.AttentionRequired)
            {
                // For example, a Value of 2 paints the value, the "Fix this" text and the arrow in
                // PrimaryErrorColor, while a Value of 0 paints them in ClickableBorderColor.
                control.labelValue.TextColor = control.GetColorAttentionRequired(boxViewModel.Value);
                control.labelClickableAssign.TextColor = control.GetColorAttentionRequired(boxViewModel.Value);
                control.labelClickableAssign.Text = "Fix this";
                control.LabelArrow.TextColor = control.GetColorAttentionRequired(boxViewModel.Value);
            }

            control.gridClickable.IsVisible = boxViewModel.IsClickable;
        }

        private Color GetColorAttentionRequired(decimal value)
        {
            // Only strictly positive values count as needing attention; zero and negative values
            // use the normal clickable color.
            if (value > 0)
            {
                return (Color)Application.Current.Resources.Get<Color>("PrimaryErrorColor");
            }

            return ClickableBorderColor;
        }

        private string ShowValueText(ReportBoxViewModel reportBoxViewModel)
        {
            // Time values go through the shared TimeFormatConverter with the "hrs" parameter in
            // the current culture; TimeScore boxes show the view model's ready-made ValueText; any
            // other type throws.
            switch (this.ReportBoxType)
            {
                case ReportType.Time:                
                    return _timeFormatConverter.Convert(reportBoxViewModel.Value, typeof(decimal), new TimeFormatConvertParameters("hrs"), 
                        System.Globalization.CultureInfo.CurrentCulture).ToString();
                case ReportType.TimeScore:
                    return reportBoxViewModel.ValueText;
                
                default:
                    throw new NotImplementedException($"ReportType not recognized {this.ReportBoxType}");
            }
        }


        public ReportType ReportBoxType
        {
            get => (ReportType)GetValue(ReportBoxTypeProperty);
            set => SetValue(ReportBoxTypeProperty, value);
        }


        public Color ClickableBorderColor
        {
            get => (Color)GetValue(ClickableBorderColorProperty);
            set => SetValue(ClickableBorderColorProperty, value);
        }

        private void InitControl()
        {
            // The clickable row starts hidden, so taps are ignored until a clickable view model is
            // assigned.
            this.gridClickable.IsVisible = false;
        }
    }
}
