using System.Threading.Tasks;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    // Annotation or categorization that describes an aspect of a Template
    public class CodeType
    {
        // Identifier of the CodeType, unique
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        // The phase, task, or activity within the PTA annotation code hierarchy.
        // Will have integer values between 1..3
        // 1 to 3 will be the same ordering as in the iTK Phase, Task, Activity control list.
        [JsonProperty(PropertyName = "selectionLabel")]
        public int SelectionLabel { get; set; }

        // Name
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
    }
}
