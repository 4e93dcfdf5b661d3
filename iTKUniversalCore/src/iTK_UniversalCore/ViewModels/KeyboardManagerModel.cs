/*
 * Models an on-screen keypad for entering hours. The abstract KeyboardManager owns seventeen
 * ButtonInfo objects and their labels, a decimal Value with its sign, and a ButtonStep that tells
 * whole-hour entry (0) from fraction entry (1 and up). KeyboardManager<T> adds a typed
 * InternalValue that is kept in step with Value: setting either one converts the value and sets
 * the other, and equality checks in both setters stop the round trip. Keypresses go through
 * ProcessKeypress, which hands digit handling to KeyboardManagerUtils and then refreshes labels
 * and the display as the result asks. Concrete classes choose a decimal or a string InternalValue,
 * which extra buttons are visible, and how labels and display text are built.
 */
using iTimeKeep.Client;
using iTimeKeep.Client.Services;
using iTimeKeepContracts.v3;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iTK_UniversalCore.ViewModels
{
    /// <summary>
    /// Adds the typed InternalValue, a decimal or a string in the subclasses here, and the hook
    /// that turns it back into the decimal Value.
    /// </summary>
    public abstract class KeyboardManager<T> : KeyboardManager
    {
        /// <summary>
        /// It has to be always formatted and in applicationFormat (only one decimal delimiter)
        /// </summary>
        T _internalValue;

        public KeyboardManager(int buttonStepInitialization = 0) : base(buttonStepInitialization)
        {
            
        }

        /// <summary>
        /// It's the "source value" of the time inserted in the keyboard and the actual state.
        /// </summary>
        public T InternalValue
        {
            get =>  _internalValue;
            set
            {
                // This check ends the mutual update. InternalValue sets Value, whose setter calls
                // ValueToInternalValue, which sets InternalValue again; once a value comes back
                // unchanged, the chain stops.
                if (!value.Equals(_internalValue))
                {
                    // The new value is stored before Value is set, so a re-entrant call through
                    // ValueToInternalValue compares against it and returns at once when it
                    // matches.
                    _internalValue = value;
                    Value = InternalValueToValue(value);   
                    OnPropertyChanged(nameof(InternalValue));
                }
            }
        }

        /// <summary>
        /// The default maps every internal value to zero; each concrete class shown overrides it.
        /// </summary>
        public virtual decimal InternalValueToValue(T internalValue)
        {
            return 0.0M;
        }
    }



    /// <summary>
    /// Holds the state shared by every keypad: the button objects, Value and its sign, ButtonStep,
    /// long-hours mode and the last key pressed.
    /// </summary>
    public abstract class KeyboardManager : ObservableObject
    {
        /// <summary>
        /// Digit buttons carry their own digit as their number, so label code can cast them to int;
        /// the other keys start at 100, so a Zero..Nine range check picks out only the digits.
        /// </summary>
        public enum Buttons
        {
            Zero = 0,
            One = 1,
            Two = 2,
            Three = 3,
            Four = 4,
            Five = 5,
            Six = 6,
            Seven = 7,
            Eight = 8,
            Nine = 9,
            Period = 100,
            LongHours = 101,
            Sign = 102,
            QuarterHour = 103,
            HalfHour = 104,
            ThreeQuarterHour = 105,
            Clear = 106,
            /// <summary>
            /// Done has no ButtonInfo; ProcessKeypress only records it and returns.
            /// </summary>
            Done = 999
        }

        /// <summary>
        /// The order matters: the buttons must exist before ModifyButtons and before the ButtonStep
        /// setter, whose overrides relabel or disable buttons. GetButtonLabel and ButtonStep are
        /// virtual, so subclass overrides already run here, before any subclass constructor body.
        /// </summary>
        public KeyboardManager(int buttonStepInitialization = 0)
        {
            InitButtons();
            ModifyButtons();
            ButtonStepInitialization = buttonStepInitialization;

            // This goes through the virtual setter. In the base setter, a start step of 0 or 1
            // leaves the labels as created, and a step of 2 or more relabels them.
            ButtonStep = buttonStepInitialization;
        }

        void InitButtons()
        {
            Button0 = CreateButton(Buttons.Zero);
            Button1 = CreateButton(Buttons.One);
            Button2 = CreateButton(Buttons.Two);
            Button3 = CreateButton(Buttons.Three);
            Button4 = CreateButton(Buttons.Four);
            Button5 = CreateButton(Buttons.Five);
            Button6 = CreateButton(Buttons.Six);
            Button7 = CreateButton(Buttons.Seven);
            Button8 = CreateButton(Buttons.Eight);
            Button9 = CreateButton(Buttons.Nine);
            ButtonPeriod = CreateButton(Buttons.Period);
            ButtonLongHours = CreateButton(Buttons.LongHours);
            ButtonSign = CreateButton(Buttons.Sign);
            ButtonQuarterHour = CreateButton(Buttons.QuarterHour);
            ButtonHalfHour = CreateButton(Buttons.HalfHour);
            ButtonThreeQuarterHour = CreateButton(Buttons.ThreeQuarterHour);
            ButtonClear = CreateButton(Buttons.Clear);
        }
        /// <summary>
        /// Empty hook, called once after the buttons are created and before ButtonStep is first
        /// set.
        /// </summary>
        protected virtual void ModifyButtons()
        {
        }
        /// <summary>
        /// Every button starts visible and enabled, and takes its label from the virtual
        /// GetButtonLabel.
        /// </summary>
        ButtonInfo CreateButton(Buttons button)
        {
            return new ButtonInfo(button, GetButtonLabel(button), true);
        }


        public ButtonInfo Button0 { get; protected set; }
        public ButtonInfo Button1 { get; protected set; }
        public ButtonInfo Button2 { get; protected set; }
        public ButtonInfo Button3 { get; protected set; }
        public ButtonInfo Button4 { get; protected set; }
        public ButtonInfo Button5 { get; protected set; }
        public ButtonInfo Button6 { get; protected set; }
        public ButtonInfo Button7 { get; protected set; }
        public ButtonInfo Button8 { get; protected set; }
        public ButtonInfo Button9 { get; protected set; }
        public ButtonInfo ButtonPeriod { get; protected set; }
        public ButtonInfo ButtonLongHours { get; protected set; }
        public ButtonInfo ButtonSign { get; protected set; }
        public ButtonInfo ButtonQuarterHour { get; protected set; }
        public ButtonInfo ButtonHalfHour { get; protected set; }
        public ButtonInfo ButtonThreeQuarterHour { get; protected set; }
        public ButtonInfo ButtonClear { get; protected set; }


        /// <summary>
        /// Set once a key other than Done or Sign is processed, or once ButtonStep goes past 1;
        /// this class never clears it.
        /// </summary>
        bool _startToIntroduction;
        decimal _value;

        int _buttonStep;

        /// <summary>
        /// Each subclass converts a decimal Value into its InternalValue here; the Value setter
        /// calls this on every real change.
        /// </summary>
        public abstract void ValueToInternalValue(decimal value);
        /// <summary>
        /// The old _minutes_
        /// </summary>
        string _typedDecimals = "";


        /// <summary>
        /// Holds either 1 or -1. The Value setter sets it from the sign of the new value, and
        /// ChangeSign flips it.
        /// </summary>
        decimal _sign = 1.0M;




        /// <summary>
        /// TypedDecimals property
        /// </summary>
        /// <returns></returns>
        public string TypedDecimals
        {
            // Plain field access with no change notification; the calculator display reads it in
            // edit mode.
            get => _typedDecimals;
            set => _typedDecimals = value;
        }

        /// <summary>
        /// This is a positive number that it's the long hours from value
        /// Value (-1.5)
        /// -->
        /// Result 1
        /// </summary>
        public decimal Hours
        {
            // -1.5 truncates to -1 and Abs gives 1; 2.75 gives 2.
            get => Math.Abs(Math.Truncate(Value));
        }

        /// <summary>
        /// This is a positive number that it's the decimals from value
        /// Value (-1.5)
        /// -->
        /// Result 0.5
        /// </summary>
        public decimal Decimals
        {
            get
            {
                // Abs(Value) minus Hours: -1.5 gives 1.5 - 1 = 0.5, and 2.75 gives 0.75.
                return Math.Abs( Math.Abs(Value) - Hours);
            }
        }

        /// <summary>
        /// The sign or the result of multiplying -1*-1 or 1*-1 if you to use the old terms
        /// To get the actual value you can multiply Value*Sign
        /// Value (-1.5)
        /// Sign (-1)
        /// --->
        /// Result: 1.5 --' That means, 1.5 hours
        /// </summary>
        public decimal Sign
        {
            get
            {
                // Not always the sign of Value: after ChangeSign on zero, Value stays 0 while Sign
                // reads -1.
                return _sign;
            }
        }

        /// <summary>
        /// This functions redirects value to the signed value, this is, converts X to -X or -X to X
        /// </summary>
        public void ChangeSign()
        {
            // The sign flips first, then Value is brought in line. From 1.5, _sign becomes -1 and
            // Value becomes -1.5, and the setter keeps _sign at -1. From -1.5, _sign becomes 1 and
            // Value becomes 1.5. On 0, Value stays 0 and only _sign changes.
            _sign = _sign * -1.0M; // To change the sign we change the sign identify
            if (_sign == -1.0M)
            {
                Value = Value * -1.0M;
            }
            else
            {
                //' This line protects us from multiple calls to sign replacement
                Value = Math.Abs(Value);
            }
        }

        /// <summary>
        /// This is the value that it's maintained in the class, the sign follows the value
        /// Example: after pressing +/- on 1.15 the Value read is going to be -1.15
        /// </summary>
        public virtual decimal Value
        {
            get => _value;

            set
            {
                        // An unchanged value is ignored, leaving the sign, InternalValue and
                        // notifications alone; so setting 0 on a zero Value keeps a -1 sign set by
                        // ChangeSign.
                        if (value != _value)
                        {
                            _value = value;
                            // Zero counts as positive, so a new value of 0 resets the sign to 1.
                            if (value >= 0.0M)
                            {
                                _sign = 1.0M;
                            }
                            else
                            {
                                _sign = -1.0M;
                            }
                            // Pushes the change into InternalValue. That may call back into this
                            // setter with the converted value, which returns early when it is
                            // equal.
                            ValueToInternalValue(value);
                            // Only ValueFormatted is announced; this setter raises no change event
                            // for Value itself.
                            OnPropertyChanged(nameof(ValueFormatted));
                        }
            }
        }

        public virtual int ButtonStep
        {
            get => _buttonStep;
            set
            {
                    if (!_startToIntroduction && value > 1)
                    {
                        _startToIntroduction = true;
                    }

                    // Labels are refreshed only for steps of 2 or more, and before _buttonStep is
                    // stored, so InFractionMode inside GetButtonLabel still reads the previous
                    // step. Overrides that call RefreshButtonLabels after base.ButtonStep see the
                    // new step.
                    if (value >= 2)
                    {
                        RefreshButtonLabels();
                    }

                        _buttonStep = value;
            }
        }

        /// <summary>
        /// The step the keypad was built with; read-only after construction.
        /// </summary>
        public int ButtonStepInitialization { get; }
        /// <summary>
        /// Lets subclasses and ProcessKeypress refresh the display text without changing Value.
        /// </summary>
        protected void NotifyValueFormattedChanged()
        {
            OnPropertyChanged(nameof(ValueFormatted));
        }


        /// <summary>
        /// Returns the value as the text shown on the keyboard display
        /// </summary>
        public virtual string GetValueFormatted()
        {
            // Placeholder text; each concrete class here overrides it.
            return "Not format";
        }

        //Object formatted as string, formatted nice
        public string ValueFormatted
        {
            // Computed on every read, so a bound view only updates when ValueFormatted is
            // announced.
            get => GetValueFormatted();
        }

        /// <summary>
        /// This property return true if you are editting decimals, like 0,06
        /// </summary>
        public bool InFractionMode
        {
            get
            {
                // Step 0 means whole hours are being typed; any step of 1 or more means the
                // fraction part.
                return _buttonStep >= 1;
            }
        }

        /// <summary>
        /// Show values higher that 10 hour duration
        /// </summary>
        public bool InLongHoursMode
        {
            // Plain auto-property with no notification; labels follow it only after
            // RefreshButtonLabels runs. The decimal tenth and calculator keypads switch it off
            // when the step is set to 1.
            get;set;
        }



        protected void RefreshButtonLabels()
        {
            // Walks the seventeen buttons that InitButtons creates and recomputes each label
            // through the virtual GetButtonLabel; ButtonInfo raises a change only for labels that
            // differ.
            var all = AllButtons();
            while(all.MoveNext())
            {
                var button = all.Current;
                button.Label = GetButtonLabel(button.ButtonId);
            }
        }

        /// <summary>
        /// Returns an enumerator rather than a sequence, so callers loop with MoveNext or convert
        /// it first, as DisableButtonLabel does. Each button property appears once, and Done is not
        /// included.
        /// </summary>
        public IEnumerator<ButtonInfo> AllButtons()
        {
            yield return Button0;
            yield return Button1;
            yield return Button2;
            yield return Button3;
            yield return Button4;
            yield return Button5;
            yield return Button6;
            yield return Button7;
            yield return Button8;
            yield return Button9;
            yield return ButtonPeriod;
            yield return ButtonLongHours;
            yield return ButtonSign;
            yield return ButtonQuarterHour;
            yield return ButtonHalfHour;
            yield return ButtonThreeQuarterHour;
            yield return ButtonClear;
        }
        //'This function is called in order to retrieve keyboard button labels.
        //'Buttons 0..9 have the same (single-digit) labels for all button steps.
        //'The period, +/‐, and done buttons do not change their labels.
        /// <summary>
        /// Use iTimekeepUtils to see the writen number, because can be global
        /// </summary>
        /// <param name="buttonNumber"></param>
        /// <returns></returns>
        public virtual string GetButtonLabel(Buttons buttonNumber)
        {
            // For digits, long-hours mode wins over fraction mode. With long hours on, Three is
            // labelled "1" followed by the text for 3, covering 10-19 hours. In fraction mode,
            // ProcessKeyboardPressUtils builds the label. Otherwise the label is the digit alone.
            switch (buttonNumber)
            {
                case Buttons.Zero:
                case Buttons.One:
                case Buttons.Two:
                case Buttons.Three:
                case Buttons.Four:
                case Buttons.Five:
                case Buttons.Six:
                case Buttons.Seven:
                case Buttons.Eight:
                case Buttons.Nine:
                    if (InLongHoursMode)
                    {
                        return  "1"+iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);
                    }
                    else if (InFractionMode)
                    {
                        return ProcessKeyboardPressUtils.ButtonLabelDecimals(this, buttonNumber);
                    }
                    else
                    {
                        return iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);
                    }
                case Buttons.LongHours:
                    // Labels the other range: "10-19" while long-hours mode is off and "0-9" while
                    // it is on.
                    if (!InLongHoursMode)
                    {
                        return "10-19";
                    }
                    else
                    {
                        return "0-9";
                    }
                case Buttons.Sign:
                    return "+/-";
                case Buttons.Clear:
                    return "Clear";
                // Period and the three quarter-hour buttons get this text unless an override
                // labels them first.
                default:
                    return "BAD!";
            }
        }

        /// <summary>
        /// Used to disable buttons in specific cases
        /// </summary>
        public void DisableButtonLabel(KeyboardManager.Buttons[] buttonNumber)
        {
            // Turns the enumerator into a list, so it can be searched once for each button to
            // disable.
            var allButtons = AllButtons().ToIEnumerable().ToList();


            allButtons.Foreach(b =>
            {
                // Re-enabling every button first means each call replaces the previous disabled
                // set; an empty array enables all buttons.
                b.IsEnable = true; //Enable all first
            });

            buttonNumber.Foreach(bN =>
            {
                // Finds the ButtonInfo by id; listing the same id twice simply disables it twice.
                allButtons.FirstOrDefault(b => b.ButtonId == bN).IsEnable = false;
            });
        }
        //'This procedure processes keystrokes for all buttons.
        //'The Period button, +/- button, and Done button correspond to those of the keypad.
        /// <summary>
        /// This is a public variable so, we can retrieve witch button was pressed
        /// </summary>
        /// <returns></returns>
        public KeyboardManager.Buttons LastButtonPressed { get; set; }
        public virtual void ProcessKeypress(KeyboardManager.Buttons buttonNumber)
        {
            // Recorded before any early return, so callers can also see Done and Sign presses.
            LastButtonPressed = buttonNumber;

            if (buttonNumber == Buttons.Done)
            {
                // We should handle outside.
                return;
            }

            // Sign skips KeyboardManagerUtils and the ButtonStep notification: it flips the sign
            // and refreshes only the display.
            if (buttonNumber == Buttons.Sign)
            {
                ChangeSign();
                NotifyValueFormattedChanged();
                return;
            }

            if (!_startToIntroduction)
            {
                _startToIntroduction = true;
            }

            // The shared utility applies the key to this keypad's state and reports which refresh
            // the view needs.
            ProcessKeyboardRaiseMethods raise = KeyboardManagerUtils.ProcessKeyboardPress(this, buttonNumber);

            // RefreshButtons relabels only; NotifyValueFormat relabels and also refreshes the
            // display text; any other result does neither.
            switch (raise)
            {
                case ProcessKeyboardRaiseMethods.RefreshButtons:
                    RefreshButtonLabels();
                    break;
                case ProcessKeyboardRaiseMethods.NotifyValueFormat:
                    RefreshButtonLabels();
                    NotifyValueFormattedChanged();
                    break;
            }

            //Anyway this is like a mark, for the process done
            OnPropertyChanged(nameof(ButtonStep));
        }
    }


    /// <summary>
    /// This method generates a ten grade keyboard where every number it's a binary decimal value
    /// </summary>
    public class KeyboardManager10thDecimal : KeyboardManager10th<decimal>
    {
        /// <summary>
        /// Display text is built from InternalValue, which equals Value in this class.
        /// </summary>
        public override string GetValueFormatted()
        {
            return KeyboardManagerUtils.FormatFromDecimal(InternalValue);
        }

        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            // A label from GetButtonLabelUtilsDecimal wins. A null or empty result falls through
            // to the tenth-specific digit labels and then to the shared labels.
            var simpleLabel = KeyboardManagerUtils.GetButtonLabelUtilsDecimal(buttonNumber);

            if (string.IsNullOrEmpty(simpleLabel))
            {
                if (buttonNumber >= Buttons.Zero && buttonNumber<= Buttons.Nine)
                {
                    // In fraction mode, a digit shows as a period followed by the digit times ten,
                    // so Three reads "." followed by the text of 30.
                    if (InFractionMode)
                    {
                        //10th Es una escala de 0,0-0,9
                        return "."+iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber*10);
                    }
                }

                return base.GetButtonLabel(buttonNumber); //' THE COMMON BUTTONZ
            }
            else
            {
                return simpleLabel;
            }
        }

        /// <summary>
        /// InternalValue and Value hold the same decimal, so the round trip between the setters
        /// ends after one pass.
        /// </summary>
        public override decimal InternalValueToValue(decimal internalValue)
        {
            return internalValue;
        }

        public override void ValueToInternalValue(decimal value)
        {
            InternalValue = value;
        }

        /// <summary>
        /// Only the setter is overridden; the getter is inherited. Step 1 switches long-hours mode
        /// off, and for any step the labels are refreshed after the base setter, so they see the
        /// new step.
        /// </summary>
        public override int ButtonStep
        {
            set
            {
                if (value == 1)
                {
                    InLongHoursMode = false;
                }
                base.ButtonStep = value;

                RefreshButtonLabels();
            }
        }

        /// <summary>
        /// Starts at step 0, whole-hour entry.
        /// </summary>
        public KeyboardManager10thDecimal() : base(0)
        {

        }
        
    }


    /// <summary>
    /// This class manages keyboard for entering time in "formato convencional"
    /// </summary>
    public class KeyboardManager10thHHMM : KeyboardManager10th<string>
    {
        //This class it's meant for using the interfaz of entering ten-grade numbers as decimals with the interfaz of time

        public KeyboardManager10thHHMM()
            : base(0)
        {
        }

        /// <summary>
        /// Lets the caller choose the starting step; the parameterless constructor starts at 0.
        /// </summary>
        public KeyboardManager10thHHMM(int buttonStepInitialization)
            : base(buttonStepInitialization)
        {

        }

        /// <summary>
        /// Display text comes from the string InternalValue through GetFormatHHMM.
        /// </summary>
        public override string GetValueFormatted()
        {
            return KeyboardManagerUtils.GetFormatHHMM(InternalValue);
        }

        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            var simpleLabel = KeyboardManagerUtils.GetButtonLabelUtilsHHMM(buttonNumber);
            // A utility label that is not blank wins. Otherwise, in fraction mode, the button's
            // enum number is shown as text, which is a single digit for Zero through Nine; outside
            // fraction mode the shared labels apply.
            if (string.IsNullOrWhiteSpace(simpleLabel))
            {
                if (InFractionMode)
                {
                    // Tenth has a escale 0:00-0:09 priner horizontal
                    return iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);

                }

                return base.GetButtonLabel(buttonNumber); //' THE COMMON BUTTONZ
            }
            else
            {
                return simpleLabel;
            }
        }

        public override void ValueToInternalValue(decimal value)
        {
            // Value goes through ConvertTimeSpanToValue and then FormatHHMM to produce the string
            // InternalValue; InternalValueToValue runs the reverse path.
            InternalValue = KeyboardManagerUtils.FormatHHMM(KeyboardManagerUtils.ConvertTimeSpanToValue(value));
        }

        public override decimal InternalValueToValue(string internalValue)
        {
            try
            {
                // Parses the string with TimeSpan.Parse and converts the result to a decimal.
                return KeyboardManagerUtils.ConvertDecimalToValue(TimeSpan.Parse(internalValue));
            }catch(OverflowException e)
            {
                // An overflow is logged together with the string that failed, and other exceptions
                // are logged without it. Either way zero is returned, so the InternalValue setter
                // sets Value to 0. Unlike the other HHMM classes, parse errors do not propagate
                // from here.
                Factory.Resolve<ITelemetry>().TrackException(e, new List<string>() { "Value: " + internalValue });
            }
            catch (Exception e)
            {
                Factory.Resolve<ITelemetry>().TrackException(e);
            }

            return decimal.Zero;
        }

        public override int ButtonStep
        {
            get
            {
                return base.ButtonStep;
            }

            set
            {
                // DisableButtons receives the new step before base.ButtonStep stores it, so during
                // that call this.ButtonStep still returns the old step.
                KeyboardManagerUtils.DisableButtons(this, value);
                base.ButtonStep = value;
            }
        }
    }


    /// <summary>
    /// Tenth keypads hide the three quarter-hour buttons once the base has built them; the buttons
    /// stay in AllButtons and still get labels.
    /// </summary>
    public abstract class KeyboardManager10th<T> : KeyboardManager<T>
    {
        public KeyboardManager10th(int buttonStepInitialization = 0)
            : base(buttonStepInitialization)
        {
            ButtonQuarterHour.IsVisible = false;
            ButtonHalfHour.IsVisible = false;
            ButtonThreeQuarterHour.IsVisible = false;
        }
    }

    /// <summary>
    /// Allow enter times in 4t grade giving a result in decimal
    /// </summary>
    public class KeyboardManager4thDecimal : KeyboardManager4th<decimal>
    {
       
        /// <summary>
        /// InternalValue equals Value here, so the display shows the decimal Value.
        /// </summary>
        public override string GetValueFormatted()
        {
            return KeyboardManagerUtils.FormatFromDecimal(InternalValue);
        }

       

        /// <summary>
        /// Utility labels win; otherwise KeyboardManager4th supplies ".00" for Period and the
        /// shared base supplies the rest.
        /// </summary>
        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            var simpleLabel = KeyboardManagerUtils.GetButtonLabelUtilsDecimal(buttonNumber);

            if (string.IsNullOrEmpty(simpleLabel))
            {
                return base.GetButtonLabel(buttonNumber); //' THE COMMON BUTTONZ
            }
            else
            {
                return simpleLabel;
            }
        }

        public override decimal InternalValueToValue(decimal internalValue)
        {
            return internalValue;
        }

        /// <summary>
        /// Value and InternalValue hold the same number, so each setter's equality check ends the
        /// round trip at once.
        /// </summary>
        public override void ValueToInternalValue(decimal value)
        {
            InternalValue = value;
        }
    }


    /// <summary>
    /// Configure how a keyboard is for 4th grade if you store values in string format X.00 
    /// </summary>
    public class KeyboardManager4thHHMM : KeyboardManager4th<string>
    {
        /// <summary>
        /// A call with no arguments picks this constructor; it goes through KeyboardManager4th()
        /// and starts at step 0, while the other constructor defaults to step 1.
        /// </summary>
        public KeyboardManager4thHHMM()
        {
        }

        public KeyboardManager4thHHMM(int buttonStepInitialization = 1) : base(buttonStepInitialization)
        {
        }

        public override string GetValueFormatted()
        {
            return KeyboardManagerUtils.GetFormatHHMM(InternalValue);
        }
        /// <summary>
        /// Same rule as the tenth HHMM keypad: a utility label that is not blank wins, then the
        /// enum number as text in fraction mode, otherwise the KeyboardManager4th and shared
        /// labels.
        /// </summary>
        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            var simpleLabel = KeyboardManagerUtils.GetButtonLabelUtilsHHMM(buttonNumber);
            if (string.IsNullOrWhiteSpace(simpleLabel))
            {
                if (InFractionMode)
                {
                    return iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);
                }

                return base.GetButtonLabel(buttonNumber); //' THE COMMON BUTTONZ
            }
            else
            {
                return simpleLabel;
            }
        }

        public override void ValueToInternalValue(decimal value)
        {
            InternalValue = KeyboardManagerUtils.FormatHHMM(KeyboardManagerUtils.ConvertTimeSpanToValue(value));
        }

        public override decimal InternalValueToValue(string internalValue)
        {
            // TimeSpan.Parse errors are not caught here and propagate to the code that set
            // InternalValue.
            return  KeyboardManagerUtils.ConvertDecimalToValue(TimeSpan.Parse(internalValue));
        }

        public override int ButtonStep
        {
            get
            {
                return base.ButtonStep;
            }

            set
            {
                // DisableButtons sees the new step before base.ButtonStep stores it.
                KeyboardManagerUtils.DisableButtons(this, value);
                base.ButtonStep = value;
            }
        }
    }

    /// <summary>
    /// Fourth keypads keep the quarter-hour buttons visible and label Period ".00".
    /// </summary>
    public abstract class KeyboardManager4th<T> : KeyboardManager<T>
    {
        //Shared properties for classes for 4t grade calculators

        public KeyboardManager4th()


        {
            // Relabels Period once the base constructor has finished, using the most derived
            // GetButtonLabel.
            ButtonPeriod.Label = GetButtonLabel(ButtonPeriod.ButtonId);
        }

        public KeyboardManager4th(int buttonStepInitialization = 0) : base(buttonStepInitialization)
        {
            ButtonPeriod.Label = GetButtonLabel(ButtonPeriod.ButtonId);
        }


        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            // Period reads ".00"; every other button uses the shared labels.
            if (buttonNumber == Buttons.Period)
            {
                return ".00";
            }
            else
            {
                return base.GetButtonLabel(buttonNumber);
            }
        }
    }

    /// <summary>
    /// Calculator keyboard in fourth grade that stores its value as decimal
    /// </summary>
    public class KeyboardManagerCalculatorDecimal : KeyboardManagerCalculator<decimal>
    {

        /// <summary>
        /// Replaces the edit-mode display of KeyboardManagerCalculator, so InEditMode has no effect
        /// on this class's text.
        /// </summary>
        public override string GetValueFormatted()
        {
            return KeyboardManagerUtils.FormatFromDecimal(InternalValue);
        }

        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            var simpleLabel = KeyboardManagerUtils.GetButtonLabelUtilsDecimal(buttonNumber);
            // Utility labels win when not null or empty; otherwise the shared labels apply.
            if (!string.IsNullOrEmpty(simpleLabel))
            {
                return simpleLabel;
            }
            else
            {
                return base.GetButtonLabel(buttonNumber); //' THE COMMON BUTTONZ
            }
        }

        public override decimal InternalValueToValue(decimal internalValue)
        {
            return internalValue;
        }

        public override void ValueToInternalValue(decimal value)
        {
            InternalValue = value;
        }

        public override int ButtonStep
        {
            set
            {
                // Step 1 turns long-hours mode off. DisableButtons then gets the new step before
                // the base stores it, and labels are refreshed last, so they match the stored
                // step.
                if (value == 1)
                {
                    InLongHoursMode = false;
                }

                KeyboardManagerUtils.DisableButtons(this, value);

                base.ButtonStep = value;

                RefreshButtonLabels();

            }
        }

        /// <summary>
        /// Starts at step 0.
        /// </summary>
        public KeyboardManagerCalculatorDecimal() : base(0)
        {

        }
    }


    /// <summary>
    /// Class for managing 4th grade calculator in formato convencional
    /// </summary>
    public class KeyboardManagerCalculatorHHMM : KeyboardManagerCalculator<string>
    {
        /// <summary>
        /// A call with no arguments picks this constructor and starts at step 0; the other
        /// constructor defaults to step 1.
        /// </summary>
        public KeyboardManagerCalculatorHHMM()
            : base(0)
        {
        }
        public KeyboardManagerCalculatorHHMM(int buttonStepInitialization = 1)
            : base(buttonStepInitialization)
        {
        }

        public override string GetValueFormatted()
        {
            return KeyboardManagerUtils.GetFormatHHMM(InternalValue);
        }

        public override string GetButtonLabel(KeyboardManager.Buttons buttonNumber)
        {
            // Digits are labelled here and never reach the utility or base labels. While
            // long-hours mode is on and the step is below 2, Four gives "1" followed by the digit;
            // otherwise the label is the digit alone.
            if (buttonNumber >= Buttons.Zero && buttonNumber <= Buttons.Nine)
            {
                if (InLongHoursMode && (ButtonStep < 2))
                {
                    return "1" + iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);
                }
                else
                {
                    return iTimeKeepUtils.IntegerToGlobalString((int)buttonNumber);
                }
            }


            // Non-digit buttons use the utility label when it is not blank, and the shared labels
            // otherwise.
            var simpleLabel = KeyboardManagerUtils.GetButtonLabelUtilsHHMM(buttonNumber);
            if (string.IsNullOrWhiteSpace(simpleLabel))
            {
                return base.GetButtonLabel(buttonNumber); //' THE COMMON BUTTONZ
            }
            else
            {
                return simpleLabel;
            }
        }


        public override int ButtonStep
        {
            get
            {
                return base.ButtonStep;
            }

            set
            {
                // DisableButtons receives the new step while the base still holds the old one.
                KeyboardManagerUtils.DisableButtons(this, value);
                base.ButtonStep = value;

            }
        }

        public override void ValueToInternalValue(decimal value)
        {
            InternalValue = KeyboardManagerUtils.FormatHHMM(KeyboardManagerUtils.ConvertTimeSpanToValue(value));
        }

        public override decimal InternalValueToValue(string internalValue)
        {
            // TimeSpan.Parse errors propagate from here.
            return KeyboardManagerUtils.ConvertDecimalToValue(TimeSpan.Parse(internalValue)); ;
        }
    }


    /// <summary>
    /// This is an abstract class that defines common behaviours for 4th grade calculators
    /// </summary>
    public abstract class KeyboardManagerCalculator<T> : KeyboardManager<T>
    {
        bool _inEditMode;


        /// <summary>
        /// Hides the quarter-hour buttons and, once the base is constructed, recomputes the
        /// long-hours label through the most derived GetButtonLabel.
        /// </summary>
        public KeyboardManagerCalculator(int buttonStepIntialization = 0) : base(buttonStepIntialization)
        {
            ButtonQuarterHour.IsVisible = false;
            ButtonHalfHour.IsVisible = false;
            ButtonThreeQuarterHour.IsVisible = false;
            ButtonLongHours.Label = GetButtonLabel(ButtonLongHours.ButtonId);
        }


        /// <summary>
        /// Plain flag with no change notification; in this file, only GetValueFormatted reads it.
        /// </summary>
        public bool InEditMode
        {
            get
            {
                return _inEditMode;
            }
            set
            {
                _inEditMode = value;
            }
        }

        /// <summary>
        /// Both calculator subclasses shown override this method. Outside edit mode, Value is shown
        /// with two decimal places. In edit mode, the display shows the unsigned Hours, followed in
        /// fraction mode by a period and the raw TypedDecimals text.
        /// </summary>
        public override string GetValueFormatted()
        {
            if (!_inEditMode)
            {
                return Value.ToString("0.00", iTimeKeepUtils.NumberFormat_Global);
            }
            else
            {
                if(InFractionMode)
                {
                    return Hours.ToString(iTimeKeepUtils.NumberFormat_Global) + "." + TypedDecimals;
                }
                else
                {
                    return Hours.ToString(iTimeKeepUtils.NumberFormat_Global);
                }
            }
        }
    }
}
