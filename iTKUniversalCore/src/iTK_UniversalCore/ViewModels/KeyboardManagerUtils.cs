/*
 * Formats hour values for display and decides which keypad buttons a time-entry keyboard offers.
 * ProcessKeyboardPress checks the keyboard's runtime type against six concrete keyboards and hands
 * the press to the matching handler in ProcessKeyboardPressUtils. DisableButtons takes the
 * keyboard's current entry step and narrows the allowed buttons. Decimal keyboards share one
 * disabling rule and HHMM keyboards another, chosen by step and keyboard kind, and each rule ends
 * in a single DisableButtonLabel call. FormatHHMM is also what the HHMM press handlers use to
 * write their stored text.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore.ViewModels
{
    public static class KeyboardManagerUtils
    {
        /// <summary>
        /// Fallback text returned by GetFormatHHMM and the starting value inside FormatHHMM.
        /// </summary>
        public const string DefaultFormatHHMMValue = "00:00";

        /// <summary>
        /// Always two decimals with the current culture's separator, e.g. 1.5 gives "1.50", or
        /// "1,50" where the culture uses a comma.
        /// </summary>
        public static string FormatFromDecimal(decimal internalValue)
        {
            return internalValue.ToString("0.00", System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
        }

        /// <summary>
        /// Builds hours:minutes text from a span. Positive spans under one minute round up to
        /// "00:01", so a nonzero amount is not shown as zero. Spans of 24 hours or more use total
        /// hours, e.g. 25h30m gives "25:30". Anything else uses the hh:mm pattern, e.g. 2h05m gives
        /// "02:05".
        /// </summary>
        public static string FormatHHMM(TimeSpan internalValue)
        {
            var formatFromTimeSpan = DefaultFormatHHMMValue;
            if (internalValue.TotalMinutes > 0 && internalValue.TotalMinutes < 1)
            {
                formatFromTimeSpan = "00:01";
            }
            else if (internalValue.TotalHours >= 24) // Change only to break 24h
            {
                // Casting TotalHours to int drops the fraction and Minutes supplies the rest with
                // two digits, so 49.5 hours becomes "49:30".
                formatFromTimeSpan = string.Format("{0}:{1}", (int)internalValue.TotalHours, internalValue.Minutes.ToString("00"));
            }
            else
            {
                // The hh and mm custom specifiers carry no sign, so a negative span comes out
                // unsigned here, e.g. -1h30m gives "01:30".
                formatFromTimeSpan = internalValue.ToString(@"hh\:mm");
            }

            // The sign is added back after every branch, turning that example into "-01:30".
            if (internalValue < TimeSpan.Zero)
            {
                formatFromTimeSpan = "-" + formatFromTimeSpan;
            }
            return formatFromTimeSpan;
        }

        /// <summary>
        /// Label text for the fraction keys of a decimal keyboard; every other button gets an empty
        /// label.
        /// </summary>
        public static string GetButtonLabelUtilsDecimal(KeyboardManager.Buttons buttonNumber)
        {
            switch (buttonNumber)
            {
                case KeyboardManager.Buttons.Period:
                    return ".";
                case KeyboardManager.Buttons.QuarterHour:
                    return ".25";
                case KeyboardManager.Buttons.HalfHour:
                    return ".50";
                case KeyboardManager.Buttons.ThreeQuarterHour:
                    return ".75";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Label text for the HHMM keyboard's special keys, including LongHours, Clear and Sign;
        /// digits and unlisted buttons get an empty string.
        /// </summary>
        public static string GetButtonLabelUtilsHHMM(KeyboardManager.Buttons buttonNumber)
        {
            switch (buttonNumber)
            {
                case KeyboardManager.Buttons.Period:
                    return "HH/MM";
                case KeyboardManager.Buttons.QuarterHour:
                    return "00:15";
                case KeyboardManager.Buttons.HalfHour:
                    return "00:30";
                case KeyboardManager.Buttons.ThreeQuarterHour:
                    return "00:45";
                case KeyboardManager.Buttons.LongHours:
                    return "10-19";
                case KeyboardManager.Buttons.Clear:
                    return "Clear";
                case KeyboardManager.Buttons.Sign:
                    return "+/-";
                default:
                    return string.Empty;
            }
        }

        public static TimeSpan ConvertTimeSpanToValue(decimal value)
        {
            return value.ToTimeSpan();
        }

        /// <summary>
        /// Total hours keep the fraction, e.g. 1h45m becomes 1.75.
        /// </summary>
        public static decimal ConvertDecimalToValue(TimeSpan value)
        {
            return (decimal)value.TotalHours;
        }

        /// <summary>
        /// Extension entry point for a key press: tests the keyboard against six concrete types in
        /// turn and passes the matching handler's ProcessKeyboardRaiseMethods result back
        /// unchanged.
        /// </summary>
        public static ProcessKeyboardRaiseMethods ProcessKeyboardPress(this KeyboardManager keyboardManager, KeyboardManager.Buttons buttonNumber)
        {
            if (keyboardManager is KeyboardManager4thDecimal decimal4th)            
                return decimal4th.ProcessKeyboardPressUtilsKeyboardDecimal4th(buttonNumber); 

            if (keyboardManager is KeyboardManager10thDecimal decimal10th)
                return decimal10th.ProcessKeyboardPressUtilsKeyboardDecimal10th(buttonNumber);
            
            if (keyboardManager is KeyboardManagerCalculatorDecimal decimalCalculator)
                return decimalCalculator.ProcessKeyboardPressUtilsKeyboardDecimalCalculator(buttonNumber);
            
            if (keyboardManager is KeyboardManager4thHHMM hhmm4th)
                return hhmm4th.ProcessKeyboardPressUtilsKeyboardHHMM4th(buttonNumber);
            
            if (keyboardManager is KeyboardManager10thHHMM hhmm10th)
                return hhmm10th.ProcessKeyboardPressUtilsKeyboardHHMM10th(buttonNumber);
            
            if (keyboardManager is KeyboardManagerCalculatorHHMM hhmmCalculator)
                return hhmmCalculator.ProcessKeyboardPressUtilsKeyboardHHMMCalculator(buttonNumber);

            // Any other KeyboardManager type reaches this line and throws, with the type and
            // button in the message.
            throw new NotImplementedException(String.Format("ProcessKeyboardPress not supported Keyboard: {0}, ButtonNumber: {1}", keyboardManager.GetType(), buttonNumber.ToString()));
        }

        /// <summary>
        /// Null, empty or all-whitespace text falls back to "00:00"; other text is returned as it
        /// is, without validation.
        /// </summary>
        public static string GetFormatHHMM(string internalValue)
        {
            if (!string.IsNullOrWhiteSpace(internalValue))
            {
                return internalValue;
            }
            return DefaultFormatHHMMValue;
        }

        public static string ToStringFormatHour(this decimal hoursValue)
        {
            // The property service is resolved and asked on every call rather than cached here.
            var timeFormat = iTimeKeep.Client.Factory.Resolve<IPropertyService>().TimeFormat();

            // Only the exact text "DECIMAL" selects decimal output; any other value, null
            // included, takes the hours:minutes path.
            if (timeFormat != "DECIMAL")
            {
                var ts = hoursValue.ToTimeSpan();

                return FormatHHMM(ts);
            }
            else
            {
                // "F" without a precision uses the current culture's NumberDecimalDigits, e.g. 7.5
                // gives "7.50" when that is two.
                return hoursValue.ToString("F");
            }
        }

        /// <summary>
        /// Caps the value at 24, e.g. 25.5 becomes 24; values at or below 24, negatives included,
        /// stay as they are.
        /// </summary>
        public static void CheckHoursMaxValue(this KeyboardManager keyboard)
        {
            if (keyboard.Value > 24)
            {
                keyboard.Value = 24;
            }
        }

        /// <summary>
        /// buttonStep is the keyboard's position in the entry sequence. The three decimal keyboards
        /// and the three HHMM keyboards each map it to a set of disabled buttons, and unknown
        /// keyboard types throw.
        /// </summary>
        public static void DisableButtons(this KeyboardManager keyboard, int buttonStep)
        {
            if (keyboard is KeyboardManager4thDecimal)
            {
                DisableButtonsDecimal(keyboard, buttonStep);
            }
            else if (keyboard is KeyboardManager10thDecimal)
            {
                DisableButtonsDecimal(keyboard, buttonStep);
            }
            else if (keyboard is KeyboardManagerCalculatorDecimal)
            {
                DisableButtonsDecimal(keyboard, buttonStep);
            }
            else if (keyboard is KeyboardManager4thHHMM)
            {
                DisableButtonsHHMM(keyboard, buttonStep);
            }
            else if (keyboard is KeyboardManager10thHHMM)
            {
                DisableButtonsHHMM(keyboard, buttonStep);
            }
            else if (keyboard is KeyboardManagerCalculatorHHMM)
            {
                DisableButtonsHHMM(keyboard, buttonStep);
            }
            else
            {
                throw new NotImplementedException(String.Format("ProcessKeyboardPress not supported Keyboard: {0}, ButtonNumber: {1}", keyboard.GetType(), buttonStep.ToString()));
            }

        }

        /// <summary>
        /// Step 0 disables nothing; any other step, negative included, disables only LongHours.
        /// </summary>
        private static void DisableButtonsDecimal(KeyboardManager keyboard, int buttonStep)
        {
            if (buttonStep == 0)
                EnableButtons(keyboard);
            else
                DisableLongHours(keyboard);
        }

        /// <summary>
        /// Steps 0 to 3 match the digit positions that ProcessKeyboardHHMMButtonNumber fills: hour
        /// tens, hour units, minute tens, minute units. Each case disables digits that would push
        /// that position out of range.
        /// </summary>
        private static void DisableButtonsHHMM(KeyboardManager keyboard, int buttonStep)
        {
            switch (buttonStep)
            {
                // Hour tens digit: 3 to 9 would give 30 hours or more.
                case 0:
                    DisableHoursTenths(keyboard);
                    break;
                // Hour units digit, limited once the value reaches 20 hours.
                case 1:
                    DisableHours(keyboard);
                    break;
                // Minute tens digit: the quarter-hour keyboard has every digit disabled, leaving
                // its 15/30/45 keys; the others block 6 to 9, which would give 60 minutes or more.
                case 2:
                    if (keyboard is KeyboardManager4thHHMM)
                    {
                        Disable4thMMHHMinutes(keyboard);
                    }
                    else
                    {
                        DisableMinutesTenths(keyboard);
                    }
                    break;
                // Minute units digit: the tenth-hour keyboard keeps minutes a multiple of six, the
                // quarter-hour keyboard again allows no digit, and the remaining HHMM keyboard
                // loses only LongHours.
                case 3:
                    if (keyboard is KeyboardManager10thHHMM)
                    {
                        Disable10thMMHHSecondDigit(keyboard);
                    }
                    else if (keyboard is KeyboardManager4thHHMM)
                    {
                        Disable4thMMHHMinutes(keyboard);
                    }
                    else
                    {
                        DisableLongHours(keyboard);
                    }
                    break;
                // Step 4 and above, or a negative step, disables nothing.
                default:
                    keyboard.DisableButtonLabel(new KeyboardManager.Buttons[0]);
                    break;
            }
        }

        /// <summary>
        /// Parses the formatted value as a TimeSpan. At 20 hours or more, either sign, 4 to 9 are
        /// blocked, so "20:00" can only go on to 20 through 23.
        /// </summary>
        private static void DisableHours(this KeyboardManager keyboard)
        {
            var buttonsToDisable = new List<KeyboardManager.Buttons>();
            
            if (Math.Abs(TimeSpan.Parse(keyboard.ValueFormatted).TotalHours) >= 20)
            {
                buttonsToDisable.AddRange(new KeyboardManager.Buttons[]
                {
                     KeyboardManager.Buttons.Nine, KeyboardManager.Buttons.Eight, KeyboardManager.Buttons.Seven,
                     KeyboardManager.Buttons.Six, KeyboardManager.Buttons.Five, KeyboardManager.Buttons.Four,
                });
            }

            keyboard.DisableButtonLabel(buttonsToDisable.ToArray());
        }

        /// <summary>
        /// Three to nine are always blocked for the hour tens digit.
        /// </summary>
        private static void DisableHoursTenths(KeyboardManager keyboard)
        {
            var buttonsToDisable = new List<KeyboardManager.Buttons>()
            {
                KeyboardManager.Buttons.Nine, KeyboardManager.Buttons.Eight,
                KeyboardManager.Buttons.Seven, KeyboardManager.Buttons.Six,
                KeyboardManager.Buttons.Five, KeyboardManager.Buttons.Four,
                 KeyboardManager.Buttons.Three
            };

            // Two is added when the text after its first character exceeds 239 minutes, e.g.
            // "-04:00" is read as "04:00", which is 240 minutes.
            if (Math.Abs(TimeSpan.Parse(keyboard.ValueFormatted.Substring(1, keyboard.ValueFormatted.Length - 1)).TotalMinutes) > 239)
            {
                buttonsToDisable.Add(KeyboardManager.Buttons.Two);
            }

            keyboard.DisableButtonLabel(buttonsToDisable.ToArray());
        }

        /// <summary>
        /// Blocks 6 to 9 for the minute tens digit, plus LongHours.
        /// </summary>
        private static void DisableMinutesTenths(KeyboardManager keyboard)
        {
            keyboard.DisableButtonLabel(new KeyboardManager.Buttons[]
            {
                KeyboardManager.Buttons.LongHours,
                KeyboardManager.Buttons.Nine, KeyboardManager.Buttons.Eight,
                KeyboardManager.Buttons.Seven, KeyboardManager.Buttons.Six
            });
        }

        /// <summary>
        /// Odd digits are always blocked, and the tens digit pressed before decides which even
        /// digits remain. The minutes therefore end as multiples of six, that is, whole tenths of
        /// an hour.
        /// </summary>
        private static void Disable10thMMHHSecondDigit(KeyboardManager keyboard)
        {
            var buttonsToDisable = new List<KeyboardManager.Buttons>()
            {
                KeyboardManager.Buttons.LongHours,
                KeyboardManager.Buttons.One, KeyboardManager.Buttons.Three,
                KeyboardManager.Buttons.Five, KeyboardManager.Buttons.Seven,
                KeyboardManager.Buttons.Nine

            };

            // After Zero or Three only 0 and 6 remain, giving 00, 06, 30 or 36. After One or Four
            // only 2 and 8 remain, giving 12, 18, 42 or 48. After Two or Five only 4 remains,
            // giving 24 or 54. Any other last button leaves every even digit enabled.
            switch (keyboard.LastButtonPressed)
            {
                case KeyboardManager.Buttons.Zero:
                case KeyboardManager.Buttons.Three:
                    buttonsToDisable.AddRange(new KeyboardManager.Buttons[]
                    {
                         KeyboardManager.Buttons.Two, KeyboardManager.Buttons.Four,
                         KeyboardManager.Buttons.Eight
                    });
                    break;
                case KeyboardManager.Buttons.One:
                case KeyboardManager.Buttons.Four:
                    buttonsToDisable.AddRange(new KeyboardManager.Buttons[]
                    {
                        KeyboardManager.Buttons.Zero, KeyboardManager.Buttons.Four,
                        KeyboardManager.Buttons.Six
                    });
                    break;
                case KeyboardManager.Buttons.Two:
                case KeyboardManager.Buttons.Five:
                    buttonsToDisable.AddRange(new KeyboardManager.Buttons[]
                    {
                       KeyboardManager.Buttons.Zero, KeyboardManager.Buttons.Two,
                       KeyboardManager.Buttons.Six, KeyboardManager.Buttons.Eight
                    });
                    break;
            }

            keyboard.DisableButtonLabel(buttonsToDisable.ToArray());
        }

        /// <summary>
        /// Blocks every digit and LongHours, leaving the fraction keys for the minutes.
        /// </summary>
        private static void Disable4thMMHHMinutes(KeyboardManager keyboard)
        {
            var buttonsToDisable = new List<KeyboardManager.Buttons>()
            {
                KeyboardManager.Buttons.LongHours, KeyboardManager.Buttons.Zero,
                KeyboardManager.Buttons.One, KeyboardManager.Buttons.Two,
                KeyboardManager.Buttons.Three, KeyboardManager.Buttons.Four,
                KeyboardManager.Buttons.Five, KeyboardManager.Buttons.Six,
                KeyboardManager.Buttons.Seven, KeyboardManager.Buttons.Eight,
                KeyboardManager.Buttons.Nine
            };

            keyboard.DisableButtonLabel(buttonsToDisable.ToArray());
        }

        /// <summary>
        /// Blocks LongHours alone.
        /// </summary>
        private static void DisableLongHours(KeyboardManager keyboard)
        {
            keyboard.DisableButtonLabel(new KeyboardManager.Buttons[]
            {
                 KeyboardManager.Buttons.LongHours
            });
        }

        /// <summary>
        /// An empty array lists no button to disable; the decimal rule uses this for step 0.
        /// </summary>
        private static void EnableButtons(KeyboardManager keyboard)
        {
            keyboard.DisableButtonLabel(new KeyboardManager.Buttons[0]);
        }
    }
}
