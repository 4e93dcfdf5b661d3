/*
 * Describes a template, with camelCase JSON names set by attributes. Matter id, work description,
 * work hours and each code are wrapped in LockableField, so every prefilled value carries its own
 * lock flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iTimeKeepContracts.v3
{
    // Predefinition of what a TimeEntry will have entered
    public class Template
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "templateType")]
        public string TemplateType { get; set; }

        [JsonProperty(PropertyName = "matterId")]
        public LockableField<string> MatterId { get; set; }

        /// <summary>
        /// Codes is a list, so a template can hold several codes, each locked on its own; it stays
        /// null until set.
        /// </summary>
        [JsonProperty(PropertyName = "codes")]
        public List<LockableField<Code>> Codes { get; set; }

        [JsonProperty(PropertyName = "workDescription")]
        public LockableField<string> WorkDescription { get; set; }

        [JsonProperty(PropertyName = "workHours")]
        public LockableField<decimal> WorkHours { get; set; }

    }
}
