/*
 * Contract for a user's three consent answers; each is nullable, so it can also be unset.
 */
namespace ClickSnap.SignInJoin.Models
{
    public interface IConsentsModel 
    {
        bool? ZalmevoTermsConditionsAndPrivacy { get; set; }
        bool? ClicksnapGdprConsent { get; set; }
        bool? MarketingConsent { get; set; }
    }
}
