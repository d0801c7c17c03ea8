using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.StaticContent
{
  /// <summary>
  /// The "data" of a content.info.get response. The service maps only Content; the version,
  /// response type and errors are deserialized but not read there.
  /// </summary>
  public class ApiStaticContentWrapperModel : IPayloadWrapperModel
  {
    ApiStaticContentModel _content;

    /// <summary>
    /// Gets or sets the content.
    /// </summary>
    /// <value>The content.</value>
    [JsonProperty("content")]
    public ApiStaticContentModel Content
    {
      get { return _content; }
      set { _content = value; }
    }

    string _version;

    /// <summary>
    /// Gets or sets the version.
    /// </summary>
    /// <value>The version.</value>
    [JsonProperty("content_version")]
    public string Version
    {
      get { return _version; }
      set { _version = value; }
    }

    string _responseType;

    /// <summary>
    /// Gets or sets the type of the response.
    /// </summary>
    /// <value>The type of the response.</value>
    [JsonProperty("response_type")]
    public string ResponseType
    {
      get { return _responseType; }
      set { _responseType = value; }
    }

    IList<ApiClickSnapErrorModel> _errors;

    /// <summary>
    /// Gets or sets the errors.
    /// </summary>
    /// <value>The errors.</value>
    [JsonProperty("errors")]
    public IList<ApiClickSnapErrorModel> Errors
    {
      get { return _errors; }
      set { _errors = value; }
    }
  }
}
