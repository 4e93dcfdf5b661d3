/*
 * JSON model of one OCG violation that binds the id and issues keys to an identifier and a list of
 * OcgViolationIssue entries.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;
using Newtonsoft.Json;
using iTimeKeepContracts.v3.OCG;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class OcgViolation
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("issues")]
        public List<OcgViolationIssue> Issues { get; set; }
    }
}
