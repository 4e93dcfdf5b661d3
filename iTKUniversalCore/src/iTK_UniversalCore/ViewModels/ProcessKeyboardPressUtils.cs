/*
 * Applies one keypad press to a keyboard's state and returns a ProcessKeyboardRaiseMethods value,
 * None, RefreshButtons or NotifyValueFormat, for the caller to act on. The three decimal handlers
 * write the numeric Value directly from the digit, long-hours mode, fraction mode and sign. The
 * three HHMM handlers share ProcessKeyboardHHMMButtonNumber, which edits the InternalValue text
 * one digit position at a time while ButtonStep advances from 0 to 4. Private helpers keep
 * ButtonStep, InLongHoursMode and the disabled buttons in step for Period, LongHours, Clear and
 * Sign. Digit and quarter-key writes on HHMM keyboards end in FormatHHMM.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using System;

namespace iTK_UniversalCore.ViewModels
{
	public static class ProcessKeyboardPressUtils
	{
		/// <summary>
		/// In whole-hour mode a digit becomes the hour count, plus 10 in long-hours mode, added to
		/// the keyboard's Decimals. In fraction mode it becomes a tenth added to Hours. Both
		/// results take the current sign.
		/// </summary>
		public static ProcessKeyboardRaiseMethods ProcessKeyboardPressUtilsKeyboardDecimal10th(this KeyboardManager10thDecimal keyboard, KeyboardManager.Buttons buttonNumber)
		{
			if (buttonNumber >= KeyboardManager.Buttons.Zero && buttonNumber <= KeyboardManager.Buttons.Nine)
			{
				if (!keyboard.InFractionMode)
				{
					decimal value = (decimal)buttonNumber;
					if (keyboard.InLongHoursMode)
					{
						value = value + 10m;
					}
					// E.g. digit 2 in long-hours mode gives 12, and with Decimals 0.3 and Sign -1
					// the value becomes -12.3.
					decimal sign = value + keyboard.Decimals;
					keyboard.Value = sign * keyboard.Sign;
				}
				else
				{
					// E.g. Hours 7 and digit 5 give 7.5.
					decimal num = (decimal)buttonNumber / 10m;
					keyboard.Value = (keyboard.Hours + num) * keyboard.Sign;
				}
				return ProcessKeyboardRaiseMethods.None;
			}
			switch (buttonNumber)
			{
				case KeyboardManager.Buttons.Period:
					{
						// Period flips the step between whole hours and tenths; LongHours is
						// disabled only when InFractionMode is true afterwards.
						keyboard.ButtonStep = keyboard.ButtonStep.InverseValue();
						keyboard.DisableButtonLabel((keyboard.InFractionMode ? new KeyboardManager.Buttons[] { KeyboardManager.Buttons.LongHours } : new KeyboardManager.Buttons[0]));
						return ProcessKeyboardRaiseMethods.RefreshButtons;
					}
				case KeyboardManager.Buttons.LongHours:
					{
						keyboard.ProcessKeyboardDecimalLongHours();
						return ProcessKeyboardRaiseMethods.RefreshButtons;
					}
				case KeyboardManager.Buttons.Sign:
					{
						// Sign on a zero value is ignored and returns None.
						if (keyboard.Value == decimal.Zero)
						{
							return ProcessKeyboardRaiseMethods.None;
						}
						keyboard.ChangeSign();
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.Clear:
					{
						return keyboard.ProcessKeyboardDecimalClear();
					}
				default:
					{
						return ProcessKeyboardRaiseMethods.None;
					}
			}
		}

		/// <summary>
		/// Digits set only the whole hours and do nothing in fraction mode; the fraction comes from
		/// the quarter keys.
		/// </summary>
		public static ProcessKeyboardRaiseMethods ProcessKeyboardPressUtilsKeyboardDecimal4th(this KeyboardManager4thDecimal keyboard, KeyboardManager.Buttons buttonNumber)
		{
			if (buttonNumber >= KeyboardManager.Buttons.Zero && buttonNumber <= KeyboardManager.Buttons.Nine)
			{
				if (!keyboard.InFractionMode)
				{
					decimal value = (decimal)buttonNumber;
					if (keyboard.InLongHoursMode)
					{
						value = value + 10m;
					}
					decimal decimals = value + keyboard.Decimals;
					keyboard.Value = decimals;
					// Once an hour digit is in, LongHours is disabled.
					keyboard.DisableButtonLabel(new KeyboardManager.Buttons[] { KeyboardManager.Buttons.LongHours });
				}
				return ProcessKeyboardRaiseMethods.None;
			}
			switch (buttonNumber)
			{
				case KeyboardManager.Buttons.Period:
					{
						// The constant is 0.00 with scale two, so Period sets the value to Hours
						// and drops any fraction before toggling fraction mode.
						keyboard.Value = keyboard.Hours + new decimal(0, 0, 0, false, 2);
						keyboard.ProcessKeyboardDecimalInFractionMode();
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.QuarterHour:
					{
						// The scale-two constants are 0.25, 0.50 and 0.75 and replace any
						// fraction, e.g. Hours 3 gives 3.25.
						keyboard.Value = keyboard.Hours + new decimal(25, 0, 0, false, 2);
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.HalfHour:
					{
						keyboard.Value = keyboard.Hours + new decimal(50, 0, 0, false, 2);
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.ThreeQuarterHour:
					{
						keyboard.Value = keyboard.Hours + new decimal(75, 0, 0, false, 2);
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.LongHours:
					{
						return keyboard.ProcessKeyboardDecimalLongHours();
					}
				case KeyboardManager.Buttons.Sign:
					{
						keyboard.ChangeSign();
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.Clear:
					{
						return keyboard.ProcessKeyboardDecimalClear();
					}
				default:
					{
						return ProcessKeyboardRaiseMethods.None;
					}
			}
		}

		/// <summary>
		/// Calculator-style entry: digits shift into the hour part until it reaches two digits, and
		/// after Period up to two digits build the fraction from TypedDecimals. The result is
		/// signed, then capped at 24.
		/// </summary>
		public static ProcessKeyboardRaiseMethods ProcessKeyboardPressUtilsKeyboardDecimalCalculator(this KeyboardManagerCalculatorDecimal keyboard, KeyboardManager.Buttons buttonNumber)
		{
			// The current value is captured before any reset.
			decimal currentValue = Math.Abs(keyboard.Value);
			// The first press after leaving edit mode starts a fresh entry with zero value and no
			// typed decimals. Sign does not start a fresh entry and leaves the shown value in
			// place.
			if (!keyboard.InEditMode && buttonNumber != KeyboardManager.Buttons.Sign)
			{
				keyboard.InEditMode = true;
				keyboard.TypedDecimals = "";
				keyboard.Value = decimal.Zero;
			}
			if (buttonNumber >= KeyboardManager.Buttons.Zero && buttonNumber <= KeyboardManager.Buttons.Nine)
			{
				if (!keyboard.InFractionMode)
				{
					if (keyboard.InLongHoursMode)
					{
						// Long-hours mode replaces the hours with 10 plus the digit, e.g. 4 gives
						// 14.
						currentValue = 10 + (int)buttonNumber;
					}
					else
					{
						// A third hour digit is ignored once hours reach 10.
						if (keyboard.Hours >= 10m)
						{
							return ProcessKeyboardRaiseMethods.None;
						}
						else
						{
							// Shifts the hours left and re-adds the typed fraction, e.g. Hours 1
							// with TypedDecimals "5" and digit 2 gives 12.5.
							currentValue = (keyboard.Hours * 10m) + (int)buttonNumber;
							currentValue = currentValue + decimal.Parse("0." + keyboard.TypedDecimals, iTimeKeepUtils.NumberFormat_Global);
						}
					}
				}
				else
				{
					// A third fraction digit is ignored, but the value is still re-notified.
					if (keyboard.TypedDecimals.Length >= 2)
					{
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
					else
					{
						keyboard.TypedDecimals += ((int)buttonNumber).ToString();
						// Rebuilds the value from text in the global number format, e.g. Hours 7
						// with "2" already typed and digit 5 gives "7.25".
						currentValue = decimal.Parse(keyboard.Hours.ToString(iTimeKeepUtils.NumberFormat_Global) + "." + keyboard.TypedDecimals, iTimeKeepUtils.NumberFormat_Global);
					}
				}
				// The sign is applied before the cap, and CheckHoursMaxValue limits only the upper
				// end, e.g. 25 becomes 24.
				keyboard.Value = currentValue * keyboard.Sign;
				keyboard.CheckHoursMaxValue();
				return ProcessKeyboardRaiseMethods.NotifyValueFormat;
			}
			else
			{
				switch (buttonNumber)
				{
					case KeyboardManager.Buttons.Period:
						{
							// Entering fraction mode clears earlier typed decimals; leaving it
							// keeps them.
							if (!keyboard.InFractionMode)
							{
								keyboard.TypedDecimals = string.Empty;
							}
							return keyboard.ProcessKeyboardDecimalInFractionMode();
						}
					case KeyboardManager.Buttons.Sign:
						{
							keyboard.ChangeSign();
							return ProcessKeyboardRaiseMethods.NotifyValueFormat;
						}
					case KeyboardManager.Buttons.LongHours:
						{
							return keyboard.ProcessKeyboardDecimalLongHours();
						}
					case KeyboardManager.Buttons.Clear:
						{
							// The shared clear helper resets only Value, step and long-hours mode,
							// so TypedDecimals is cleared here.
							keyboard.TypedDecimals = string.Empty;
							return keyboard.ProcessKeyboardDecimalClear();
						}
					default:
						{
							return ProcessKeyboardRaiseMethods.None;
						}
				}
			}
		}

		/// <summary>
		/// Digits go through the shared HHMM position logic; the quarter keys replace only the
		/// minutes, carrying the keyboard's sign.
		/// </summary>
		public static ProcessKeyboardRaiseMethods ProcessKeyboardPressUtilsKeyboardHHMM4th(this KeyboardManager4thHHMM keyboard, KeyboardManager.Buttons buttonNumber)
		{
			if (buttonNumber >= KeyboardManager.Buttons.Zero && buttonNumber <= KeyboardManager.Buttons.Nine)
			{
				return keyboard.ProcessKeyboardHHMMButtonNumber((int)buttonNumber);
			}
			switch (buttonNumber)
			{
				case KeyboardManager.Buttons.QuarterHour:
					{
						// E.g. "02:40" becomes "02:15", and with Sign -1 "-02:40" becomes
						// "-02:15".
						keyboard.InternalValue = ChangeMinutes(15 * (int)keyboard.Sign, keyboard.InternalValue);
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.HalfHour:
					{
						keyboard.InternalValue = ChangeMinutes(30 * (int)keyboard.Sign, keyboard.InternalValue);
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				case KeyboardManager.Buttons.ThreeQuarterHour:
					{
						keyboard.InternalValue = ChangeMinutes(45 * (int)keyboard.Sign, keyboard.InternalValue);
						return ProcessKeyboardRaiseMethods.NotifyValueFormat;
					}
				default:
					{
						return keyboard.ProcessKeyboardStandardButtons(buttonNumber);
					}
			}
		}

		public static ProcessKeyboardRaiseMethods ProcessKeyboardPressUtilsKeyboardHHMM10th(this KeyboardManager10thHHMM keyboard, KeyboardManager.Buttons buttonNumber)
		{
			if (buttonNumber >= KeyboardManager.Buttons.Zero && buttonNumber <= KeyboardManager.Buttons.Nine)
			{
				return keyboard.ProcessKeyboardHHMMButtonNumber((int)buttonNumber);
			}
			else
			{
				return keyboard.ProcessKeyboardStandardButtons(buttonNumber);
			}
		}

		public static ProcessKeyboardRaiseMethods ProcessKeyboardPressUtilsKeyboardHHMMCalculator(this KeyboardManagerCalculatorHHMM keyboard, KeyboardManager.Buttons buttonNumber)
		{
			if (buttonNumber >= KeyboardManager.Buttons.Zero && buttonNumber <= KeyboardManager.Buttons.Nine)
			{
				return keyboard.ProcessKeyboardHHMMButtonNumber((int)buttonNumber);
			}
			else
			{
				return keyboard.ProcessKeyboardStandardButtons(buttonNumber);
			}
		}

		/// <summary>
		/// Label for a fraction key: before any decimal is typed, digit 5 reads ".50"; once one is
		/// typed, it reads ".05".
		/// </summary>
		public static string ButtonLabelDecimals(this KeyboardManager k, KeyboardManager.Buttons buttonNumber)
		{
			if (k.TypedDecimals.Length != 0)
			{
				return ".0" + iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);
			}
			return "." + iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber) + "0";
		}

		/// <summary>
		/// Toggles long-hours mode and returns to step 0.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardDecimalLongHours(this KeyboardManager<decimal> keyboard)
		{
			keyboard.InLongHoursMode = !keyboard.InLongHoursMode;
			keyboard.ButtonStep = 0;
			return ProcessKeyboardRaiseMethods.RefreshButtons;
		}

		/// <summary>
		/// Toggles fraction mode through ButtonStep. Entering sets step 1, turns long-hours mode
		/// off and disables LongHours; leaving sets step 0 and disables nothing.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardDecimalInFractionMode(this KeyboardManager<decimal> keyboard)
		{
			if (!keyboard.InFractionMode)
			{
				keyboard.ButtonStep = 1;
				keyboard.InLongHoursMode = false;
				keyboard.DisableButtonLabel(new KeyboardManager.Buttons[] { KeyboardManager.Buttons.LongHours });
			}
			else
			{
				keyboard.ButtonStep = 0;
				keyboard.DisableButtonLabel(new KeyboardManager.Buttons[0]);
			}
			return ProcessKeyboardRaiseMethods.NotifyValueFormat;
		}

		/// <summary>
		/// Resets value, step and long-hours mode; TypedDecimals and the sign are not touched here.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardDecimalClear(this KeyboardManager<decimal> keyboard)
		{
			keyboard.Value = decimal.Zero;
			keyboard.ButtonStep = keyboard.ButtonStepInitialization;
			keyboard.InLongHoursMode = false;
			return ProcessKeyboardRaiseMethods.NotifyValueFormat;
		}

		/// <summary>
		/// Period, LongHours, Clear and Sign behave the same on every HHMM keyboard; any other
		/// button returns None.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardStandardButtons(this KeyboardManager<string> keyboard, KeyboardManager.Buttons buttonNumber)
		{
			switch (buttonNumber)
			{
				case KeyboardManager.Buttons.Clear:
					{
						return keyboard.ProcessKeyboardHHMMClear();
					}
				case KeyboardManager.Buttons.LongHours:
					{
						return keyboard.ProcessKeyboardHHMMLongHours();
					}
				case KeyboardManager.Buttons.Period:
					{
						return keyboard.ProcessKeyboardHHMMPeriodNumber();
					}
				case KeyboardManager.Buttons.Sign:
					{
						return keyboard.ProcessKeyboardHHMMSign();
					}
				default:
					{
						return ProcessKeyboardRaiseMethods.None;
					}
			}
		}

		/// <summary>
		/// From the hour positions, step 0 or 1, Period jumps to the minute tens position; from
		/// step 2 or later it returns to the starting step.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardHHMMPeriodNumber(this KeyboardManager<string> keyboard)
		{
			if (keyboard.ButtonStep <= 1)
			{
				keyboard.ButtonStep = 2;
			}
			else
			{
				keyboard.ButtonStep = keyboard.ButtonStepInitialization;
			}
			return ProcessKeyboardRaiseMethods.NotifyValueFormat;
		}

		private static ProcessKeyboardRaiseMethods ProcessKeyboardHHMMClear(this KeyboardManager<string> keyboard)
		{
			keyboard.Value = decimal.Zero;
			keyboard.InLongHoursMode = false;
			keyboard.ButtonStep = keyboard.ButtonStepInitialization;
			return ProcessKeyboardRaiseMethods.NotifyValueFormat;
		}

		/// <summary>
		/// Unlike the decimal variant, ButtonStep is left unchanged;
		/// ProcessKeyboardHHMMButtonNumber reads the mode only at steps 0 and 1.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardHHMMLongHours(this KeyboardManager<string> keyboard)
		{
			keyboard.InLongHoursMode = !keyboard.InLongHoursMode;
			return ProcessKeyboardRaiseMethods.RefreshButtons;
		}

		private static ProcessKeyboardRaiseMethods ProcessKeyboardHHMMSign(this KeyboardManager<string> keyboard)
		{
			keyboard.ChangeSign();
			return ProcessKeyboardRaiseMethods.NotifyValueFormat;
		}

		/// <summary>
		/// Parses InternalValue, where unparsable text gives zero, and overwrites the digit at the
		/// current position: 0 hour tens, 1 hour units, 2 minute tens, 3 minute units. At step 4 or
		/// above nothing changes, but the value is written again. E.g. from "03:20", 1 at step 0
		/// gives 13:20, then 5 gives 15:20, 4 gives 15:40 and 5 gives 15:45.
		/// </summary>
		private static ProcessKeyboardRaiseMethods ProcessKeyboardHHMMButtonNumber(this KeyboardManager<string> keyboard, int buttonValue)
		{
			TimeSpan timeSpanValue = TimeSpan.Zero;
			TimeSpan.TryParse(keyboard.InternalValue, out timeSpanValue);
			// Working on the absolute value keeps the digit arithmetic free of sign;
			// SetValueKeyboardHHMM reapplies it.
			timeSpanValue = TimeSpan.FromMinutes(Math.Abs(timeSpanValue.TotalMinutes));
			if (keyboard.ButtonStep < 4)
			{
				int currentHoursTens = (int)timeSpanValue.TotalHours / 10;
				int currentMinutesTens = timeSpanValue.Minutes / 10;
				// Long-hours mode sets the hour in one press, e.g. 4 turns 03:20 into 14:20, and
				// skips to the minutes.
				if (keyboard.InLongHoursMode && keyboard.ButtonStep <= 1)
				{
					var newhours = 10 + buttonValue;
					timeSpanValue = new TimeSpan(newhours, timeSpanValue.Minutes, 0);
					keyboard.ButtonStep = 2;
					return keyboard.SetValueKeyboardHHMM(timeSpanValue);
				}
				switch (keyboard.ButtonStep)
				{
					case 0:
						{
							var hours = buttonValue * 10;
							timeSpanValue = timeSpanValue.Add(TimeSpan.FromHours(-currentHoursTens * 10));
							timeSpanValue = timeSpanValue.Add(TimeSpan.FromHours(hours));
							keyboard.ButtonStep++;
							break;
						}
					case 1:
						{
							var units = (int)timeSpanValue.TotalHours - (currentHoursTens * 10);
							timeSpanValue = timeSpanValue.Add(TimeSpan.FromHours(-units));
							timeSpanValue = timeSpanValue.Add(TimeSpan.FromHours(buttonValue));
							keyboard.ButtonStep++;
							break;
						}
					case 2:
						{
							var minutes = buttonValue * 10;
							// If AllowInsertionAbove60Minutes rejects the tens, the step does not
							// advance and the value is written back unchanged.
							if (!TimeSpan.FromMinutes(minutes).AllowInsertionAbove60Minutes())
							{
								break;
							}
							timeSpanValue = timeSpanValue.Add(-TimeSpan.FromMinutes(currentMinutesTens * 10));
							timeSpanValue = timeSpanValue.Add(TimeSpan.FromMinutes(minutes));
							keyboard.ButtonStep++;
							break;
						}
					case 3:
						{
							var minutesUnits = timeSpanValue.Minutes - (currentMinutesTens * 10);
							timeSpanValue = timeSpanValue.Add(-TimeSpan.FromMinutes(minutesUnits));
							timeSpanValue = timeSpanValue.Add(TimeSpan.FromMinutes(buttonValue));
							keyboard.ButtonStep++;
							break;
						}
				}
			}
			// Every digit press, ignored ones included, rewrites InternalValue through FormatHHMM.
			return keyboard.SetValueKeyboardHHMM(timeSpanValue);
		}

		private static ProcessKeyboardRaiseMethods SetValueKeyboardHHMM(this KeyboardManager<string> keyboard, TimeSpan timeSpanValue)
		{
			// Reapplies the sign before formatting, e.g. 90 minutes with Sign -1 gives "-01:30".
			var totalMinutes = timeSpanValue.TotalMinutes * (double)keyboard.Sign;
			keyboard.InternalValue = KeyboardManagerUtils.FormatHHMM(TimeSpan.FromMinutes(totalMinutes));
			return ProcessKeyboardRaiseMethods.NotifyValueFormat;
		}

		/// <summary>
		/// Replaces the minute part and keeps the hours; unparsable text counts as zero, so 15
		/// gives "00:15".
		/// </summary>
		private static string ChangeMinutes(int minutes, string internalValue)
		{
			TimeSpan currentTimeSpan = TimeSpan.Zero;
			TimeSpan.TryParse(internalValue, out currentTimeSpan);
			currentTimeSpan = currentTimeSpan.Add(-TimeSpan.FromMinutes(currentTimeSpan.Minutes));
			currentTimeSpan = currentTimeSpan.Add(TimeSpan.FromMinutes(minutes));
			return KeyboardManagerUtils.FormatHHMM(currentTimeSpan);
		}
	}
}
