/*
 * Touch gesture stages from entering through cancellation, with members kept from linker removal.
 */
using Xamarin.Forms.Internals;

namespace iTimeKeep
{
    [Preserve(AllMembers = true)]
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
