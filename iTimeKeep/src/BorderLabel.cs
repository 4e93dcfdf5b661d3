/*
 * Shows a time value as separately tappable pieces of text, either as a whole part and a
 * fractional part (TimeFormat "DECIMAL") or as four single characters around a time separator
 * ("HOURSMINUTES"), and brightens the piece that ButtonStep points to. Setting TimeFormat rebuilds
 * the spans from a default template, setting FormatText rewrites only their text, and setting
 * ButtonStep refreshes the text, dims every span and brightens one. Tapping a span sends its index
 * string through one shared command, which sets ButtonStep and so starts the same refresh. Span
 * indices are fixed by the template, so the text and highlight methods depend on the layout that
 * PrepareDecimalLabel or PrepareHHMMLabel built.
 */
using System;
using System.Globalization;
using System.Linq;
using iTK_UniversalCore.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep
{
    public class BorderLabel : Label
    {
        /// <summary>
        /// Computed once for the type; used both as the template that sets the span layout and as
        /// the fallback text when FormatText is blank.
        /// </summary>
        private static readonly string DefaultDecimal = KeyboardManagerUtils.FormatFromDecimal(0m);
        private static readonly string DefaultHHMM = KeyboardManagerUtils.FormatHHMM(TimeSpan.Zero);
        /// <summary>
        /// One command shared by every tappable span; each span's CommandParameter string carries
        /// the step it selects.
        /// </summary>
        private Command _spanTapGestureCommand;

        /// <summary>
        /// Two-way, so a step chosen by tapping flows back to the binding source. The change
        /// callback runs only when the value actually changes, so tapping the already selected span
        /// does nothing.
        /// </summary>
        public static readonly BindableProperty ButtonStepProperty = BindableProperty.Create(
            nameof(ButtonStep),
            typeof(int),
            typeof(BorderLabel),
            0,
            BindingMode.TwoWay,
            propertyChanged: (b, o, n) => (b as BorderLabel).ChangeNumberSteps((int)n));

        public BorderLabel()
        {
            _spanTapGestureCommand = new Command(TapGestureHandler);
        }

        private void TapGestureHandler(object obj)
        {
            // The parameter is always one of the index strings "0" to "3" set on the spans below.
            ButtonStep = int.Parse(obj.ToString());
        }

        /// <summary>
        /// Looked up in the application resources once, when the type is first initialized, so
        /// Application.Current must exist by then.
        /// </summary>
        private static readonly Color TextColorSelected =
            (Color)Application.Current.Resources.FindResource("ForeColor");

        /// <summary>
        /// Unselected spans use the same color at half its alpha.
        /// </summary>
        private static readonly Color TextColorUnSelected = TextColorSelected.MultiplyAlpha(0.5);

        private void ChangeNumberSteps(int newValue)
        {
            // Runs first because the text methods build FormattedText when it is still null, and
            // the next line needs it. The argument is not read; the digits come from FormatText.
            ChangeTextFormat(Text);
            FormattedText.Spans.ForEach(span => { span.TextColor = TextColorUnSelected; });
            switch (TimeFormat)
            {
                case "DECIMAL":
                    // Decimal layout is integer span 0, separator span 1, fraction span 2; steps 0
                    // and 1 map to spans 0 and 2, and any other step leaves everything dimmed.
                    ChangeBackToDecimal(newValue);
                    break;
                case "HOURSMINUTES":
                    // Time layout is digit spans 0 and 1, separator span 2, digit spans 3 and 4;
                    // steps 0 to 3 skip the separator.
                    ChangeBackToHHMM(newValue);
                    break;
            }
        }

        private void ChangeBackToDecimal(int newValue)
        {
            switch (newValue)
            {
                case 0:
                    FormattedText.Spans[0].TextColor = TextColorSelected;
                    break;
                case 1:
                    FormattedText.Spans[2].TextColor = TextColorSelected;
                    break;
            }
        }

        private void ChangeBackToHHMM(int newValue)
        {
            switch (newValue)
            {
                case 0:
                    FormattedText.Spans[0].TextColor = TextColorSelected;
                    break;
                case 1:
                    FormattedText.Spans[1].TextColor = TextColorSelected;
                    break;
                case 2:
                    FormattedText.Spans[3].TextColor = TextColorSelected;
                    break;
                case 3:
                    FormattedText.Spans[4].TextColor = TextColorSelected;
                    break;
                case 4:
                    // Step 4 selects no single digit and paints every span, separator included,
                    // black.
                    FormattedText.Spans.ForEach(span => { span.TextColor = Color.Black; });
                    break;
            }
        }

        public int ButtonStep
        {
            get { return (int)GetValue(ButtonStepProperty); }
            set { SetValue(ButtonStepProperty, value); }
        }

        private void TimeFormatChanged(string newValue)
        {
            // Starting from a new FormattedString discards the old spans and their tap
            // recognizers. An unknown format leaves it empty.
            FormattedText = new FormattedString();
            FormattedText.Spans.Clear();
            switch (newValue)
            {
                case "DECIMAL":
                    PrepareDecimalLabel();
                    break;
                case "HOURSMINUTES":
                    PrepareHHMMLabel();
                    break;
            }

            // Highlights the first span but does not write ButtonStep, which keeps its previous
            // value.
            ChangeNumberSteps(0);
        }

        private void PrepareDecimalLabel()
        {
            // RemoveEmptyEntries means the template must have text on both sides of the separator,
            // or split[1] throws.
            var split = DefaultDecimal.Split(new[] { CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator },
                StringSplitOptions.RemoveEmptyEntries);
            FormattedText.Spans.Add(new Span
            {
                Text = split[0].ToString(),
                FontSize = FontSize,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = _spanTapGestureCommand,
                        CommandParameter = "0"
                    }
                }
            });
            // The separator span has no tap recognizer, so it cannot change the step. FontSize is
            // copied from the label only when the spans are built.
            FormattedText.Spans.Add(new Span
            {
                Text = CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator,
                FontSize = FontSize,
            });
            FormattedText.Spans.Add(new Span
            {
                Text = split[1].ToString(),
                FontSize = FontSize,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = _spanTapGestureCommand,
                        CommandParameter = "1"
                    }
                }
            });
        }

        private void PrepareHHMMLabel()
        {
            // Each remaining character becomes its own span, so the template needs at least four
            // characters once the separator is removed.
            var split = DefaultHHMM.Replace(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, string.Empty);
            FormattedText.Spans.Add(new Span
            {
                Text = split[0].ToString(),
                FontSize = FontSize,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = _spanTapGestureCommand,
                        CommandParameter = "0"
                    }
                }
            });
            FormattedText.Spans.Add(new Span
            {
                Text = split[1].ToString(),
                FontSize = FontSize,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = _spanTapGestureCommand,
                        CommandParameter = "1"
                    }
                }
            });
            FormattedText.Spans.Add(new Span
            {
                Text = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator,
                FontSize = FontSize,
            });
            FormattedText.Spans.Add(new Span
            {
                Text = split[2].ToString(),
                FontSize = FontSize,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = _spanTapGestureCommand,
                        CommandParameter = "2"
                    }
                }
            });
            FormattedText.Spans.Add(new Span
            {
                Text = split[3].ToString(),
                FontSize = FontSize,
                GestureRecognizers =
                {
                    new TapGestureRecognizer
                    {
                        Command = _spanTapGestureCommand,
                        CommandParameter = "3"
                    }
                }
            });
        }

        /// <summary>
        /// Only "DECIMAL" and "HOURSMINUTES" produce spans; any other value leaves the label empty.
        /// </summary>
        public string TimeFormat
        {
            get { return (string)GetValue(TimeFormatProperty); }
            set { SetValue(TimeFormatProperty, value); }
        }

        public string FormatText
        {
            get { return (string)GetValue(FormatTextProperty); }
            set { SetValue(FormatTextProperty, value); }
        }

        /// <summary>
        /// The default "DECIMAL" does not raise the change callback, so spans are built lazily by
        /// the null checks in the text methods.
        /// </summary>
        public static readonly BindableProperty TimeFormatProperty = BindableProperty.Create(
            nameof(TimeFormat),
            typeof(string),
            typeof(BorderLabel),
            "DECIMAL",
            BindingMode.OneWay,
            propertyChanged: (b, o, n) => (b as BorderLabel).TimeFormatChanged((string)n));

        public static readonly BindableProperty FormatTextProperty = BindableProperty.Create(
            nameof(FormatText),
            typeof(string),
            typeof(BorderLabel),
            null,
            BindingMode.OneWay,
            propertyChanged: (b, o, n) => (b as BorderLabel).ChangeTextFormat((string)n));

        /// <summary>
        /// newValue is not read; both branches read the FormatText property directly.
        /// </summary>
        private void ChangeTextFormat(string newValue)
        {
            switch (TimeFormat)
            {
                case "DECIMAL":
                    ChangeToDecimalLabel(FormatText);
                    break;
                case "HOURSMINUTES":
                    ChangeToHHMMLabel(FormatText);
                    break;
            }
        }

        /// <summary>
        /// Plain properties, not bindable, so setting them raises no change notification.
        /// </summary>
        public double BorderWidth { get; set; }

        public Color BorderColor { get; set; }

        private void ChangeToDecimalLabel(string formatText)
        {
            // Builds the template first when TimeFormat was never set. That path calls
            // ChangeNumberSteps(0), which re-enters here with FormattedText now present, so it
            // does not recurse again.
            if (FormattedText == null)
                TimeFormatChanged(TimeFormat);

            if (!string.IsNullOrWhiteSpace(formatText))
            {
                // The sign is detected, stripped everywhere, then put back on the integer span so
                // it stays with the first tappable part. In a culture with "-" and ".", "-1.25"
                // gives span 0 "-1" and span 2 "25".
                var negative = formatText.Contains(CultureInfo.CurrentCulture.NumberFormat.NegativeSign);
                var split = formatText.Replace(CultureInfo.CurrentCulture.NumberFormat.NegativeSign, string.Empty)
                    .Split(new[] { CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator },
                        StringSplitOptions.RemoveEmptyEntries);
                if (negative)
                    FormattedText.Spans[0].Text = CultureInfo.CurrentCulture.NumberFormat.NegativeSign + split[0].ToString();
                else
                    FormattedText.Spans[0].Text = split[0].ToString();
                FormattedText.Spans[2].Text = split[1].ToString();
            }
            else
            {
                // Blank or whitespace text shows the default value instead.
                ChangeToDecimalLabel(DefaultDecimal);
            }
        }

        private void ChangeToHHMMLabel(string formatText)
        {
            if (FormattedText == null)
                TimeFormatChanged(TimeFormat);

            if (!string.IsNullOrWhiteSpace(formatText))
            {
                var negative = formatText.Contains(CultureInfo.CurrentCulture.NumberFormat.NegativeSign);
                // Sign and separator are stripped and the rest is split per character. With "-"
                // and ":", "-08:30" becomes "0830" and fills spans "-0", "8", "3", "0"; only the
                // first four characters are used.
                var split = formatText.Replace(CultureInfo.CurrentCulture.NumberFormat.NegativeSign, string.Empty)
                    .Replace(CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator, string.Empty);
                if (negative)
                    FormattedText.Spans[0].Text = CultureInfo.CurrentCulture.NumberFormat.NegativeSign + split[0].ToString();
                else
                    FormattedText.Spans[0].Text = split[0].ToString();
                FormattedText.Spans[1].Text = split[1].ToString();
                FormattedText.Spans[3].Text = split[2].ToString();
                FormattedText.Spans[4].Text = split[3].ToString();
            }
            else
            {
                ChangeToHHMMLabel(DefaultHHMM);
            }
        }

        /// <summary>
        /// Spans that match the point with a tolerance of 40 take the gesture before the label's
        /// own elements, which makes small single-digit spans easier to tap. When several spans
        /// match, only the one directly under the point (or else the first match) is returned.
        /// </summary>
        public override System.Collections.Generic.IList<GestureElement> GetChildElements(Point point)
        {
            // Span derives from GestureElement, so OfType keeps every span that matched.
            var childElements =
                FormattedText.Spans.Where(span => span.GetRectangleForSpan().Contains(point, 40))
                .OfType<GestureElement>().ToList();

            if (childElements.Count > 1)
            {
                var hit = childElements.OfType<Span>()
                    .FirstOrDefault(span => span.GetRectangleForSpan().Contains(point, 0));
                childElements = new System.Collections.Generic.List<GestureElement> { hit ?? childElements[0] };
            }

            if (childElements.Count > 0)
                return childElements;

            // With no span near the point, the label's normal handling applies.
            return base.GetChildElements(point);
        }
    }
}
