/*
 * Carries the user-facing reason a deep link was rejected.
 */
using Splat;

namespace iTK_UniversalCore
{
    public class MessageInvalidLink
    {
        public string Reason { get; set; }
    }
}
