/*
 * JSON model of one issue inside an OCG violation. JsonProperty maps mixed-case wire keys such as
 * needs_ack, ACKed_by and scope_Id onto the C# names, so renaming a property does not change the
 * wire format.
 */
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;
using Newtonsoft.Json;
using iTimeKeepContracts.v3.OCG;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class OcgViolationIssue
    {
        [JsonProperty("needs_ack")]
        public bool NeedsAck { get; set; }

        [JsonProperty("ACKed_by")]
        public string AcKedBy { get; set; }

        /// <summary>
        /// The acknowledgement time stays a raw string, and this model does no date parsing.
        /// </summary>
        [JsonProperty("ACKed_on")]
        public string AcKedOn { get; set; }

        [JsonProperty("validation_message")]
        public ValidationMessage ValidationMessage { get; set; }

        [JsonProperty("scope_Id")]
        public string ScopeId { get; set; }

        [JsonProperty("rule_Id")]
        public string RuleId { get; set; }

        [JsonProperty("compilationInfo")]
        public CompilationInfo CompilationInfo { get; set; }
    }
}
