/*
 * Closed response type whose data carries an uploaded receipt id.
 */
namespace ClickSnap.Shared.Api.Models.ClickSnap
{
  public sealed class ApiUploadReceiptSuccessModelWrapper : ApiClickSnapPayloadModel<ApiClickSnapPayloadWrapperModel<ApiUploadReceiptSuccessModel>>
  {
  }
}
