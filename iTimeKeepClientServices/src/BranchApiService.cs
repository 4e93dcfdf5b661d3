/*
 * Looks up a link's stored data through the Branch HTTP API. Get builds the request URL by hand,
 * downloads the body as text and deserializes it into BranchGetResponse, whose Data property
 * carries the nested BranchData. The JsonProperty attributes map Branch's prefixed keys, such as
 * $og_title, +url and ~id, onto plain C# property names.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace iTimeKeep.Client.Services
{
    public class BranchApiService : IBranchApiService
    {
        public async Task<BranchGetResponse> Get(string url, string branch_key)
        {
            var httpClient = new HttpClient();
            // Both arguments are concatenated into the query string exactly as given, with no
            // escaping. GetStringAsync throws HttpRequestException on a non-success status instead
            // of returning a body.
            var response = await httpClient.GetStringAsync("https://api.branch.io/v1/url?url=" + url + "&branch_key=" + branch_key);
            // Keys missing from the JSON leave properties at their defaults: null for strings and
            // Data, 0 for ints, and false for bools.
            return JsonConvert.DeserializeObject<BranchGetResponse>(response);
        }
    }

    /// <summary>
    /// Follow response example into https://dev.branch.io/references/http_api/#getting-data
    /// </summary>
    public class BranchGetResponse
    {
        [JsonProperty("data")]
        public BranchData Data { get; set; }

        [JsonProperty("alias")]
        public string Alias { get; set; }

        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("feature")]
        public string Feature { get; set; }
    }

    public class BranchData
    {
        [JsonProperty("$og_title")]
        public string Title { get; set; }

        [JsonProperty("+url")]
        public string Url { get; set; }

        [JsonProperty("$desktop_url")]
        public string DesktopUrl { get; set; }

        [JsonProperty("$marketing_title")]
        public string MarketingTitle { get; set; }

        [JsonProperty("~creation_source")]
        public int CreationSource { get; set; }

        [JsonProperty("~marketing")]
        public bool Marketing { get; set; }

        [JsonProperty("$og_description")]
        public string Description { get; set; }

        [JsonProperty("~id")]
        public string Id { get; set; }

        [JsonProperty("$one_time_use")]
        public Boolean OneTimeUse { get; set; }

        [JsonProperty("~feature")]
        public string Feature { get; set; }
    }
}
