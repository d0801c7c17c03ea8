/*
 * Names the kinds of static text content: two terms documents, receipt upload tips and marketing
 * consent.
 */
namespace ClickSnap.Shared.Api.Models.ClickSnap.StaticContent
{
    public enum StaticContentTypes
    {
        ZalmevoTermsAndConditions,
        ClickSnapTermsAndConditions,
        UploadReciptTips,
        MarketingConsent
    }
}
