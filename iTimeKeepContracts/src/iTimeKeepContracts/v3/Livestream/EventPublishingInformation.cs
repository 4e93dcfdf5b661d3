/*
 * A publishing target: an address, request headers, and a validity window whose bounds are kept as
 * strings.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.Livestream
{
    public class EventPublishingInformation
    {
        public string url { get; set; }
        public Dictionary<string, string> headers { get; set; }
        public string valid_from { get; set; }
        public string valid_to { get; set; }
    }
}
