/*
 * Deserialization target for the data of a help.topics.get reply, holding the topic list and the
 * help version string.
 */
using System.Collections.Generic;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Help.Models;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.Help
{
  /// <summary>
  /// IMapTo names the app model that ApiStaticContentService converts this into with Map.
  /// </summary>
  public class ApiHelpTopicsWrapperModel : IMapTo<HelpTopicsWrapperModel>
  {
    private IList<ApiHelpTopicModel> _helpTopics;
    private string _helpVersion;

    #region Properties
    [JsonProperty("help_topics")]
    public IList<ApiHelpTopicModel> HelpTopics
    {
      get { return _helpTopics; }
      set { _helpTopics = value; }
    }

    [JsonProperty("help_version")]
    public string HelpVersion
    {
      get { return _helpVersion; }
      set { _helpVersion = value; }
    }
    #endregion
  }
}
