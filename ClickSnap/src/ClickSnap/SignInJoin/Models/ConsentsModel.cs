/*
 * Holds the three consent answers, serialized by Newtonsoft.Json under snake_case keys; a null
 * answer is kept distinct from an explicit false.
 */
using Newtonsoft.Json;

namespace ClickSnap.SignInJoin.Models
{
    public class ConsentsModel : IConsentsModel
    {
        [JsonProperty("zalmevo_terms_conditions_and_privacy")]
        public bool? ZalmevoTermsConditionsAndPrivacy { get; set; }

        [JsonProperty("clicksnap_gdpr_consent")]
        public bool? ClicksnapGdprConsent { get; set; }

        [JsonProperty("marketing_consent")]
        public bool? MarketingConsent { get; set; }
    }
}
