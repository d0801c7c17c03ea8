using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap
{
  public class ApiUploadReceiptSuccessModel
  {
    /// <summary>
    /// Stays 0 when the response carries no "instore_receipt_id".
    /// </summary>
    int _instoreReceiptId;

    /// <summary>
    /// Gets or sets id of the instore receipt.
    /// </summary>
    /// <value>The instore receipt identifier.</value>
    [JsonProperty("instore_receipt_id")]
    public int InstoreReceiptId
    {
      get { return _instoreReceiptId; }
      set { _instoreReceiptId = value; }
    }
  }
}
