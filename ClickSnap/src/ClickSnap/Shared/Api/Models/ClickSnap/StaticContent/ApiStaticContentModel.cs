using ClickSnap.Deals.Models;
using ClickSnap.Shared.AutoMapper.Extensions;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.StaticContent
{
  /// <summary>
  /// AutoMapper maps this into TermsAndConditionsModel through IMapTo.
  /// </summary>
  public class ApiStaticContentModel : IMapTo<TermsAndConditionsModel>
  {
    string _questidcoTermsConditions;

    /// <summary>
    /// Gets or sets the zalmevo terms and conditions.
    /// </summary>
    /// <value>The zalmevo terms and conditions.</value>
    [JsonProperty("general.zalmevo_tandc")]
    public string ZalmevoTermsAndConditions
    {
      get { return _questidcoTermsConditions; }
      set { _questidcoTermsConditions = value; }
    }

    string _clickSnapTermsConditions;

    /// <summary>
    /// Gets or sets the ClickSnap terms and conditions.
    /// </summary>
    /// <value>The ClickSnap terms and conditions.</value>
    [JsonProperty("general.tormenix_tandc")]
    public string ClickSnapTermsAndConditions
    {
      get { return _clickSnapTermsConditions; }
      set { _clickSnapTermsConditions = value; }
    }

    string _uploadReceiptTips;

    /// <summary>
    /// Gets or sets the upload recipt tips.
    /// </summary>
    /// <value>The upload recipt tips.</value>
    [JsonProperty("general.upload_receipt_tips")]
    public string UploadReciptTips
    {
      get { return _uploadReceiptTips; }
      set { _uploadReceiptTips = value; }
    }
  }
}
