using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.Upload
{
  public class ApiUploadReceiptModel
  {
    /// <summary>
    /// Serialized as "mobile_upload_group_id", although the property is named GroupId.
    /// </summary>
    int _mobileUploadGroupId;

    /// <summary>
    /// Gets or sets the group id.
    /// </summary>
    /// <value>The group id.</value>
    [JsonProperty("mobile_upload_group_id")]
    public int GroupId
    {
      get { return _mobileUploadGroupId; }
      set { _mobileUploadGroupId = value; }
    }
  }
}
