/*
 * One help topic as the help JSON delivers it, with an int id and ordinal that default to 0 when
 * missing.
 */
namespace ClickSnap.Shared.Api.Models.HelpTopics
{
    public class ApiHelpTopicModel
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }

        [Newtonsoft.Json.JsonProperty("content")]
        public string Content { get; set; }

        [Newtonsoft.Json.JsonProperty("ordinal")]
        public int Ordinal { get; set; }

        [Newtonsoft.Json.JsonProperty("hasChildren")]
        public bool HasChildren { get; set; }

        /// <summary>
        /// Because this is typed as object, Json.NET leaves the children as raw JSON tokens rather
        /// than ApiHelpTopicModel instances, and callers must convert them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("childTopics")]
        public object ChildTopics { get; set; }
    }
}
