using System.ComponentModel;
using ClickSnap.Shared.Api.Exceptions;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap
{
  /// <summary>
  /// Error model.
  /// </summary>
  public class ApiClickSnapErrorModel
  {
    /// <summary>
    /// Defaults to ErrorCustom when "error_code" is absent. Serialization can also leave that value
    /// out, depending on the serializer's default-value handling.
    /// </summary>
    ApiErrorCodes _errorCode;

    /// <summary>
    /// Gets or sets the error code.
    /// </summary>
    /// <value>The error code.</value>
    [JsonProperty("error_code"), DefaultValue(ApiErrorCodes.ErrorCustom)]
    public ApiErrorCodes ErrorCode
    {
      get { return _errorCode; }
      set { _errorCode = value; }
    }

    string _errorMessage;

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    /// <value>The error message.</value>
    [JsonProperty("error_message")]
    public string ErrorMessage
    {
      get { return _errorMessage; }
      set { _errorMessage = value; }
    }
  }
}
