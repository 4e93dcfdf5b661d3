/*
 * Routing effect iTimeKeep.Effects.TouchEffect that passes touch events on to TouchAction
 * subscribers, and Capture is a plain settable flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace iTimeKeep.Effects
{
    [Preserve(AllMembers = true)]
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;
        public bool Capture { set; get; }

        public TouchEffect() : base($"{nameof(iTimeKeep)}.{nameof(Effects)}.{nameof(TouchEffect)}")
        { }

        /// <summary>
        /// Sends the element as sender, and does nothing when no handler is subscribed.
        /// </summary>
        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
