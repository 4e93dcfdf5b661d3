/*
 * JSON model of a validation message that binds the kind and text keys to two strings.
 */
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;
using Newtonsoft.Json;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class ValidationMessage
    {
        [JsonProperty("kind")]
        public string Kind { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
