/*
 * Newtonsoft.Json contract for one help topic; every field, including Ordinal and HasChildren,
 * keeps the raw string the API returns.
 */
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.Help
{
    public class ApiHelpTopicModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("ordinal")]
        public string Ordinal { get; set; }
        
        [JsonProperty("has_children")]
        public string HasChildren { get; set; }
        
        [JsonProperty("content")]
        public string Content { get; set; }
    }
}
