using System.Threading.Tasks;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    // Describes details of a Template
    public class Code
    {
        // Auto-generated unique identifier
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        // Id of the annotation category this code belongs to (e.g. Phase, Task, or Activity)
        [JsonProperty(PropertyName = "codeTypeId")]
        public string CodeTypeId { get; set; }

        // Abbreviated descriptive code
        [JsonProperty(PropertyName = "code")]
        public string CodeValue { get; set; }

        // Text description of the code
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }

}
