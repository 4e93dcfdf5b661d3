/*
 * Builds the settings object for a value-picking view, choosing a keyboard from the app's time
 * format and, for time entries, from the matter's constraints. FromTimeEntry and FromWorkHours
 * read the time format from IPropertyService and create a decimal or hours-minutes settings
 * object. They then fill in the format, the keyboard's starting value, its label and the selection
 * callback. Keyboard choice flows through GetKeyBoardFromTimeEntry (rounding mode), GetKeyBoard
 * (sign-button visibility) and AssignKeyboard, which maps the mode and the generic type T to a
 * concrete KeyboardManager. A format or mode outside the listed cases throws
 * NotImplementedException.
 */
using System;
using iTimeKeep.Client;
using iTimeKeep.Client.ViewModels;
using iTimeKeepContracts.v3;

namespace iTK_UniversalCore.ViewModels
{
	// This class creates a instance of a specific settings given the type of view that is going to be used.
	public static class SelectSettingsUtils
	{		
		// Create a specialized setting for a time entry
		public static SelectBaseSettings FromTimeEntry(TimeEntryModel theEntry, SelectBaseSettings.SelectedHandler callWhenSelected)
		{
			var timeFormat = Factory.Resolve<IPropertyService>().TimeFormat();
			SelectBaseSettings result = null;

			// "DECIMAL" pairs with a decimal keyboard and "HOURSMINUTES" with a TimeSpan one. Any
			// other value, null included, reaches default and throws, so result is never null past
			// the switch.
			switch(timeFormat)
			{
				case "DECIMAL": result = FromTimeEntryDecimal(theEntry); break;
				case "HOURSMINUTES": result = FromTimeEntryHHMM(theEntry); break;
				default: throw new NotImplementedException("TimeFormat not supported. TimeFormat name: " + timeFormat);
			}

			result.TimeFormat = timeFormat;

			if (!theEntry.TheMatterConstraints.AllowNegativeWorkHours && theEntry.WorkHours >= 0)
			{
				result.Keyboard.ButtonSign.IsVisible = false;
			}

			result.CallWhenSelected = callWhenSelected;

			result.Keyboard.Value = theEntry.WorkHours;

			result.KeyboardLabel = "Work Hours";

			return result;
		}
		
		private static SelectDecimalSettings FromTimeEntryDecimal(TimeEntryModel theEntry)
		{
			var keyboard = GetKeyBoardFromTimeEntry<decimal>(theEntry);

			var settings = new SelectDecimalSettings() { Keyboard = keyboard };

			return settings;
		}

		private static SelectHHMMSettings FromTimeEntryHHMM(TimeEntryModel theEntry)
		{ 
			var keyboard = GetKeyBoardFromTimeEntry<TimeSpan>(theEntry);

			var settings = new SelectHHMMSettings() { Keyboard = keyboard };

			return settings;
		}

		private static KeyboardManager GetKeyBoardFromTimeEntry<T>(TimeEntryModel theEntry)
		{
			KeyboardManager keyBoard;

			// Based on the TimeEntry populate a proper keyboard.
			if (theEntry.TheMatterConstraints.Force10thsOfHour)
			{
				// Tenths are checked first, so a matter with both Force10thsOfHour and
				// Force4thsOfHour set gets the tenths keyboard. With neither set it falls through
				// to the calculator keyboard.
				keyBoard = GetKeyBoard<T>(KeyboardTypes.Keyboard10th, theEntry.TheMatterConstraints);
			}
			else if (theEntry.TheMatterConstraints.Force4thsOfHour)
			{
				keyBoard = GetKeyBoard<T>(KeyboardTypes.Keyboard4th, theEntry.TheMatterConstraints);
			}
			else
			{
				keyBoard = GetKeyBoard<T>(KeyboardTypes.KeyboardCalculator, theEntry.TheMatterConstraints);
			}

			return keyBoard;
		}

		// Create a specialized setting in the case of a None associated Work Item
		public static SelectBaseSettings FromWorkHours(decimal workHours, string keyboardLabel, SelectBaseSettings.SelectedHandler callWhenSelected)
		{
			var timeFormat = Factory.Resolve<IPropertyService>().TimeFormat();
			SelectBaseSettings result = null;

			switch (timeFormat)
			{
				case "DECIMAL": result = new SelectDecimalSettings() { Keyboard = GetKeyBoard<decimal>(KeyboardTypes.KeyboardCalculator) }; break;
				case "HOURSMINUTES": result = new SelectHHMMSettings() { Keyboard = GetKeyBoard<TimeSpan>(KeyboardTypes.KeyboardCalculator) }; break;
				default: throw new NotImplementedException("TimeFormat not supported. TimeFormat name: " + timeFormat);
			}

			result.TimeFormat = timeFormat;

			// With no matter constraints here, the sign button is always hidden, and the keyboard
			// is always the calculator kind whatever the format.
			result.Keyboard.ButtonSign.IsVisible = false;

			result.Keyboard.Value = workHours;

			result.KeyboardLabel = keyboardLabel;

			result.CallWhenSelected = callWhenSelected;

			return result;
		}

		private static KeyboardManager GetKeyBoard<T>(KeyboardTypes type)
		{
			return AssignKeyboard<T>(type);
		}

		/// <summary>
		/// Applies the matter's AllowNegativeWorkHours to the sign button of a new keyboard; the
		/// single-argument overload leaves the button as the keyboard's constructor set it.
		/// </summary>
		private static KeyboardManager GetKeyBoard<T>(KeyboardTypes type, MatterConstraints matterConstraints)
		{
			var result = GetKeyBoard<T>(type);

			result.ButtonSign.IsVisible = matterConstraints.AllowNegativeWorkHours;

			return result;
		}

		/// <summary>
		/// Picks the concrete keyboard from the mode and T; for example, Keyboard4th with T =
		/// TimeSpan gives KeyboardManager4thHHMM. Only decimal and TimeSpan are handled, and any
		/// other T throws, as does an unlisted mode.
		/// </summary>
		private static KeyboardManager AssignKeyboard<T>(KeyboardTypes type)
		{
			switch (type)
			{
				case KeyboardTypes.Keyboard4th:
					if (typeof(T) == typeof(decimal)) return new KeyboardManager4thDecimal();
					if (typeof(T) == typeof(TimeSpan)) return new KeyboardManager4thHHMM();
					throw new NotImplementedException($"Keyboard not supported {type.ToString()} type {typeof(T)}");
				case KeyboardTypes.Keyboard10th:
					if (typeof(T) == typeof(decimal)) return new KeyboardManager10thDecimal();
					if (typeof(T) == typeof(TimeSpan)) return new KeyboardManager10thHHMM();
					throw new NotImplementedException($"Keyboard not supported {type.ToString()} type {typeof(T)}");
				case KeyboardTypes.KeyboardCalculator:
					if (typeof(T) == typeof(decimal)) return new KeyboardManagerCalculatorDecimal();
					if (typeof(T) == typeof(TimeSpan)) return new KeyboardManagerCalculatorHHMM();
					throw new NotImplementedException($"Keyboard not supported {type.ToString()} type {typeof(T)}");
				default: throw new NotImplementedException($"Keyboard not supported {type.ToString()} type {typeof(T)}");
			}
		}
	}
}
