/*
 * Contract saying which consents are required or prompted for, as three nullable flags.
 */
namespace ClickSnap.SignInJoin.Models
{
    public interface IConsentsPromptsModel
    {
        bool? ZalmevoTermsConditionsAndPrivacyRequired { get; set; }
        bool? ClicksnapGdprConsentRequired { get; set; }
        bool? MarketingConsentPrompt { get; set; }
    }
}
