/*
 * Custom event listing the features used on one timecard, plus event name constants;
 * timecard_features_used exists both as a class and as a constant with the same value.
 */
using System.Collections.Generic;

namespace iTimeKeepContracts.v3.Thrive {
    public class timecard_features_used : ThriveCustomEventBase
    {
        public string time_id { get; set; }
        public List<string> features_used { get; set; }
    }

    public class ThriveEvents {
           public const string timecard_submitted = "timecard_submitted";
           public const string timecard_handed_off = "timecard_handed_off";
           public const string timecard_features_used= "timecard_features_used";
    }

}
