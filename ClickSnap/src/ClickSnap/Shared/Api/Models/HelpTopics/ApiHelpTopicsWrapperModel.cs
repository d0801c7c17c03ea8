/*
 * Wraps the help topic list with helpVersion, an int that reads as 0 if the response omits it.
 */
using System.Collections.Generic;

namespace ClickSnap.Shared.Api.Models.HelpTopics
{
    public class ApiHelpTopicsWrapperModel
    {
        [Newtonsoft.Json.JsonProperty("helpTopics")]
        public IList<ApiHelpTopicModel> HelpTopics { get; set; }

        [Newtonsoft.Json.JsonProperty("helpVersion")]
        public int HelpVersion { get; set; }
    }
}
