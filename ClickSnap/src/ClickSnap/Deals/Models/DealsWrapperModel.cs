/*
 * Groups the deal and retailer lists with flags for the app-rating prompt, the help version and
 * the consent prompts, and implements IConsentsPromptsModel. The nullable consent flags can be
 * left null instead of true or false.
 */
using System.Collections.Generic;
using ClickSnap.SignInJoin.Models;

namespace ClickSnap.Deals.Models
{
    public class DealsWrapperModel : IConsentsPromptsModel
    {
        public IList<DealModel> Deals { get; set; }
        public IList<RetailerModel> Retailers { get; set; }
        public bool ShowAppRatePrompt { get; set; }
        public string HelpVersion { get; set; }
        public bool? ZalmevoTermsConditionsAndPrivacyRequired { get; set; }
        public bool? ClicksnapGdprConsentRequired { get; set; }
        public bool? MarketingConsentPrompt { get; set; }
    }
}
