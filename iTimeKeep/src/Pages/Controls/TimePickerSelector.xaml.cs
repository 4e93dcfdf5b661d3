/*
 * Shows a caption and a chosen time in two labels, and reports when the picker opens and closes
 * through events. When ValueTimePicker is set, the label shows the value in short-time format; if
 * a command is bound, this happens only when the command's CanExecute accepts the value, and the
 * command then runs. On iOS a tap toggles an opened flag and tints the caption while it is open.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using iTimeKeep.Client;

namespace iTimeKeep.Pages.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimePickerSelector : Grid
    {
        /// <summary>
        /// Only an iOS tap sets this flag, but both close methods clear it.
        /// </summary>
        private bool _pickerOpened;

        public TimePickerSelector()
        {
            InitializeComponent();
            // Fills the time label with the caption value as it stands after InitializeComponent,
            // before any time is chosen.
            LabelTime.Text = TextLiteralPicker;
        }

        public event EventHandler<EventArgs> PickerOpened;
        public event EventHandler<EventArgs> PickerClosed;

        /// <summary>
        /// The change callback passes the new value, which may be null, straight to the caption label.
        /// </summary>
        public static readonly BindableProperty TextLiteralPickerProperty =
            BindableProperty.Create("TextLiteralPicker", typeof(string), typeof(TimePickerSelector), string.Empty, BindingMode.OneWay, null, (b, o, n) => { ((TimePickerSelector)b).TextLiteralPickerChanged((string)n); });

        /// <summary>
        /// The change callback ignores null, so clearing the value leaves the last time text
        /// showing.
        /// </summary>
        public static readonly BindableProperty ValueTimePickerProperty = BindableProperty.Create("ValueTimePicker", typeof(DateTime?), typeof(TimePickerSelector), null, BindingMode.OneWay, null, (b, o, n) => { ((TimePickerSelector)b).ValueTimePickerChanged((DateTime?)n); });
		
        public static readonly BindableProperty TimeValueChangedCommandProperty = BindableProperty.Create("TimeValueChangedCommand", typeof(ICommand), typeof(TimePickerSelector), null, BindingMode.OneWay);


        public string TextLiteralPicker
        {
            get
            {
                return (string)GetValue(TextLiteralPickerProperty);
            }

            set
            {
                SetValue(TextLiteralPickerProperty, value);
            }
        }



        public DateTime? ValueTimePicker
        {
            get
            {
                return (DateTime?)GetValue(ValueTimePickerProperty);
            }

            set
            {
                SetValue(ValueTimePickerProperty, value);
            }
        }

        public ICommand TimeValueChangedCommand
        {
            get { return (ICommand)GetValue(TimeValueChangedCommandProperty); }
            set { SetValue(TimeValueChangedCommandProperty, value); }
        }

        public void RequestClose()
        {
            _pickerOpened = false;
            PickerClosed?.Invoke(this, EventArgs.Empty);
            // Recolours LabelTime, whereas PickerClose recolours LabelLiteral, which is the label
            // the iOS tap tinted.
            LabelTime.TextColor = Application.Current.Resources.Get<Color>("ForeColorMedium");
        }

        public void PickerClose()
        {
            _pickerOpened = false;
            LabelLiteral.TextColor = Application.Current.Resources.Get<Color>("ForeColorMedium"); ;
        }

        private void TextLiteralPickerChanged(string toString)
        {
            LabelLiteral.Text = toString;
        }

        private void ValueTimePickerChanged(DateTime? timeSelected)
        {
            if (TimeValueChangedCommand == null)
            {
                if (timeSelected.HasValue)
                {
                    LabelTime.Text = timeSelected.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                }
            }
            else
            {
                // A false result leaves both the text and the command untouched; for example,
                // setting 14:30 while the command refuses it keeps the old label.
                if (TimeValueChangedCommand.CanExecute(timeSelected))
                {
                    if (timeSelected.HasValue)
                    {
                        LabelTime.Text = timeSelected.Value.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
                        TimeValueChangedCommand?.Execute(timeSelected);
                    }
                }

            }

        }

        private void TimePickerTapped(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (!_pickerOpened)
                {
                    // Resolved on every open to read the accent colour, which is given as a hex
                    // string.
                    IDesignService designService = Factory.Resolve<IDesignService>();
                    _pickerOpened = true;
                    PickerOpened?.Invoke(this, EventArgs.Empty);
                    LabelLiteral.TextColor = Color.FromHex(designService.PrimaryAccentColor);
                }
                else
                {
                    // A second tap closes the picker: PickerClose clears the flag and restores the
                    // caption colour, then listeners get PickerClosed.
                    PickerClose();
                    PickerClosed?.Invoke(this, EventArgs.Empty);
                }
            }
            else
            {
                // Other platforms keep no open state, so every tap raises PickerOpened again.
                PickerOpened?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
