using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace iTimeKeepContracts.v3
{
    /// <summary>
    /// Pairs a value with a lock flag so a template can fix a field in place for the time entry.
    /// </summary>
    public class LockableField<T>
    {
        // Value
        // the TPLC doesn't validate matterId, phase etc
        [JsonProperty(PropertyName = "value")]
        public T Value { get; set; }

        // IsLocked
        [JsonProperty(PropertyName = "isLocked")]
        public bool IsLocked { get; set; }
    }
}
