// Stands in for the phone's system log (not available here): where the phone would dial, open a
// browser or close the app, these stand-ins write a line here instead.
using System;

namespace iTimeKeep.PhoneStandIn
{
    public static class PhoneLog
    {
        public static Action<string> Write { get; set; } = Console.Error.WriteLine;

        internal static void Line(string text) => Write?.Invoke("[phone] " + text);
    }
}
