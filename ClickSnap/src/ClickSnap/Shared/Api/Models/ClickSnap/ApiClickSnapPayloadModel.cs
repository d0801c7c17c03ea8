using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap
{
  /// <summary>
  /// Top-level JSON-RPC response; TResult is the "result" object holding data and errors.
  /// </summary>
  public class ApiClickSnapPayloadModel<TResult> : IPayloadModel where TResult : IPayloadWrapperModel
  {
    TResult _result;

    /// <summary>
    /// Gets or sets the result.
    /// </summary>
    /// <value>The result.</value>
    [JsonProperty("result")]
    public TResult Result
    {
      get { return _result; }
      set { _result = value; }
    }

    string _id;

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    /// <value>The id.</value>
    [JsonProperty("id")]
    public string Id
    {
      get { return _id; }
      set { _id = value; }
    }

    string _jsonRpc;

    /// <summary>
    /// Gets or sets the jsonrpc.
    /// </summary>
    /// <value>The jsonrpc.</value>
    [JsonProperty("jsonrpc")]
    public string Jsonrpc
    {
      get { return _jsonRpc; }
      set { _jsonRpc = value; }
    }

    /// <summary>
    /// Exposes Result through IPayloadModel without the generic type. JsonIgnore keeps it out of
    /// serialization so "result" is not written twice.
    /// </summary>
    [JsonIgnore]
    IPayloadWrapperModel IPayloadModel.Result => Result;

    /// <summary>
    /// A result that carries no errors.
    /// </summary>
    public bool IsSuccess() => Result != null && (Result.Errors == null || Result.Errors.Count == 0);

    public IList<ApiClickSnapErrorModel> ServiceErrors() => Result?.Errors;
  }
}
