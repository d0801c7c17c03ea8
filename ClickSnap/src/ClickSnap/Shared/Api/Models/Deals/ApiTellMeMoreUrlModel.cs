/*
 * Deserializes an item with an id, title and url, each read from the matching lowercase JSON key.
 */
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.Deals
{
    public class ApiTellMeMoreUrlModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
