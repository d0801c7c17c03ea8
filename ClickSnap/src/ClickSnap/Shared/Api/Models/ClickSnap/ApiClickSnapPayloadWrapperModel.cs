using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap
{
  /// <summary>
  /// Click snap payload model.
  /// </summary>
  public class ApiClickSnapPayloadWrapperModel<TModel> : IPayloadWrapperModel
  {
    /// <summary>
    /// The "result" object inside a JSON-RPC response: response type, a list of errors, and the
    /// typed data.
    /// </summary>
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

    /// <summary>
    /// Data is the default of TModel when "data" is absent. For the class types used here that is
    /// null, which the callers check for.
    /// </summary>
    TModel _data;

    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    /// <value>The data.</value>
    [JsonProperty("data")]
    public TModel Data
    {
      get { return _data; }
      set { _data = value; }
    }
  }
}
