/*
 * Wraps the static content block with contentVersion, an int that reads as 0 when the response
 * omits it.
 */
using ClickSnap.Shared.Api.Models.HelpTopics;

namespace ClickSnap.Shared.Api.Models.StaticContent
{
    public class ApiStaticContentWrapperModel
    {
        [Newtonsoft.Json.JsonProperty("content")]
        public ApiStaticContentModel Content { get; set; }

        [Newtonsoft.Json.JsonProperty("contentVersion")]
        public int ContentVersion { get;set; }
    }
}
