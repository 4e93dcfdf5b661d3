/*
 * Turns the raw touches that the TouchAction event reports into either a long press or a tap on
 * the element the effect is attached to. A press starts a one-shot timer. If the touch is still
 * down when the timer fires, Command runs. When the finger lifts, TapCommand runs only if Command
 * did not run for that press. The commands and their parameters are read from attached properties
 * on the element at the moment they run.
 */
using System;
using System.Net;
using System.Windows.Input;
using Xamarin.Forms;

namespace iTimeKeep.Effects
{
    /// <summary>
    /// Tells a long press from a tap on the element it is attached to, from the touches the
    /// platform's touch effect reports: held for LongPressDuration runs Command (with
    /// CommandParameter), released sooner runs TapCommand (with TapCommandParameter). The commands
    /// are attached properties of the element.
    /// </summary>
    public class LongTouchEffect : TouchEffect
    {
        /// <summary>
        /// How long a touch must be held before Command runs in place of TapCommand.
        /// </summary>
        public static readonly TimeSpan LongPressDuration = TimeSpan.FromMilliseconds(500);

        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongTouchEffect), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongTouchEffect), null);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.CreateAttached("TapCommand", typeof(ICommand), typeof(LongTouchEffect), null);
        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.CreateAttached("TapCommandParameter", typeof(object), typeof(LongTouchEffect), null);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);
        public static ICommand GetTapCommand(BindableObject view) => (ICommand)view.GetValue(TapCommandProperty);
        public static void SetTapCommand(BindableObject view, ICommand value) => view.SetValue(TapCommandProperty, value);
        public static object GetTapCommandParameter(BindableObject view) => view.GetValue(TapCommandParameterProperty);
        public static void SetTapCommandParameter(BindableObject view, object value) => view.SetValue(TapCommandParameterProperty, value);

        /// <summary>
        /// Counts touch events. Release, exit and cancel all move it on, so a timer started by an
        /// earlier press can tell that its press is over.
        /// </summary>
        private int _press;
        /// <summary>
        /// True once Command has actually executed for the current press. Release reads it to
        /// decide whether to run the tap.
        /// </summary>
        private bool _longPressed;

        public LongTouchEffect() => TouchAction += OnTouch;

        private void OnTouch(object sender, TouchActionEventArgs args)
        {
            // The attached properties can only be read from a BindableObject, so any other sender
            // is ignored.
            if (!(sender is BindableObject element))
                return;
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    // Captures this press's number. For example, a press at count 0 captures 1,
                    // and a release 300 ms later moves the count to 2. When the timer fires at 500
                    // ms it sees 1 ≠ 2 and does nothing.
                    var press = ++_press;
                    _longPressed = false;
                    Device.StartTimer(LongPressDuration, () =>
                    {
                        if (press == _press)
                            _longPressed = Run(GetCommand(element), GetCommandParameter(element));
                        // Returning false stops the timer, so it fires once per press.
                        return false;
                    });
                    break;
                case TouchActionType.Released:
                    var tap = !_longPressed;
                    // Moves the count on so that a timer still pending for this press will not
                    // fire Command after the release.
                    _press++;
                    if (tap)
                        Run(GetTapCommand(element), GetTapCommandParameter(element));
                    break;
                // A touch that leaves the element or is cancelled drops any pending long press and
                // runs no tap.
                case TouchActionType.Exited:
                case TouchActionType.Cancelled:
                    _press++;
                    break;
            }
        }

        /// <summary>
        /// Returns true only when the command existed, allowed the parameter and was executed.
        /// </summary>
        private static bool Run(ICommand command, object parameter)
        {
            if (command?.CanExecute(parameter) != true)
                return false;
            command.Execute(parameter);
            return true;
        }
    }
}

namespace iTimeKeep
{
    /// <summary>One touch reported by the touch effect: which touch, what happened, where.</summary>
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
        }

        public long Id { get; }
        public TouchActionType Type { get; }
        public Point Location { get; }
        public bool IsInContact { get; }
    }

    /// <summary>A web view finished loading Url; Cookies are the cookies it holds for that address.</summary>
    public class CookieNavigatedEventArgs : EventArgs
    {
        public CookieNavigatedEventArgs(string url, CookieCollection cookies)
        {
            Url = url;
            Cookies = cookies;
        }

        public string Url { get; }
        public CookieCollection Cookies { get; }
    }
}
