/*
 * Carries one message with a type and a version, a call context object, and its whole body as one
 * string.
 */
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    public class BCMessage : iTimeKeepBase
    {
        public string MessageType { get; set; }
        public string MessageVersion { get; set; }
        public BillingSystemCallContext CallContext { get; set; }
        public string MessageData { get; set; }
    }
}
