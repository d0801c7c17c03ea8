/*
 * Sign-in and join form data: credentials, test sign-up flags and the same three consent answers
 * as ConsentsModel, with matching JSON keys, so this type also serves wherever IConsentsModel is
 * expected.
 */
using Newtonsoft.Json;

namespace ClickSnap.SignInJoin.Models
{
    public class SignInJoinModel : IConsentsModel
	{
		public string Username { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// Flags that mark a test sign-up; null for every real one.
		/// </summary>
		public bool? IsTestPassword { get; set; }
		public bool? IsTestUsername { get; set; }
		public bool? IsTestAccount { get; set; }

		[JsonProperty("zalmevo_terms_conditions_and_privacy")]
		public bool? ZalmevoTermsConditionsAndPrivacy { get; set; }

		[JsonProperty("clicksnap_gdpr_consent")]
		public bool? ClicksnapGdprConsent { get; set; }

		[JsonProperty("marketing_consent")]
		public bool? MarketingConsent { get; set; }
    }
}
