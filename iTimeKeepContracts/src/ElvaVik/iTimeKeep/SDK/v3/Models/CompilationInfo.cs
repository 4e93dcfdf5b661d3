/*
 * JSON-bound holder for the OCG narrative results that an OcgViolationIssue carries under its
 * compilationInfo key.
 */
using System.Collections.Generic;
using iTimeKeepContracts.v3;
using ElvaVik.iTimeKeep.WebServices;
using Newtonsoft.Json;

namespace ElvaVik.iTimeKeep.SDK.v3.Models
{
    public class CompilationInfo
    {
        [JsonProperty("narrativeResult")]
        public List<iTimeKeepContracts.v3.OCG.OcgNarrativeResult> NarrativeResult { get; set; }
    }
}
