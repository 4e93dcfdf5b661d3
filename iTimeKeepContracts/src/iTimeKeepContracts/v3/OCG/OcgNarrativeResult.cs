/*
 * One word from a narrative with integer start and end values, mapped to the JSON names starts,
 * ends and word.
 */
namespace iTimeKeepContracts.v3.OCG
{
    public class OcgNarrativeResult
    {
        [Newtonsoft.Json.JsonProperty("starts")]
        public int Starts { get; set; }

        [Newtonsoft.Json.JsonProperty("ends")]
        public int Ends { get; set; }

        [Newtonsoft.Json.JsonProperty("word")]
        public string Word { get; set; }
    }
}
