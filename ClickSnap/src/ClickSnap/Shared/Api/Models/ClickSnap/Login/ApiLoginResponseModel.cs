/*
 * Newtonsoft.Json contract for the login reply, marked IMapTo<UserModel>. It carries session
 * identifiers, the user id and the same three consent flags as the deals wrapper.
 */
using AutoMapper;
using ClickSnap.Shared.AutoMapper.Extensions;
using ClickSnap.Shared.Models;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.Login
{
    public class ApiLoginResponseModel : IMapTo<UserModel>
    {
        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("session_id")]
        public string SessionId { get; set; }

        [JsonProperty("session_key")]
        public string SessionKey { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// OptedIn stays a raw string, while the flags below are nullable and read through
        /// BooleanJsonConverter, so an absent key gives null rather than false.
        /// </summary>
        [JsonProperty("opted_in")]
        public string OptedIn { get; set; }
        
        [JsonProperty("zalmevo_terms_conditions_and_privacy_required")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? ZalmevoTermsConditionsAndPrivacyRequired { get; set; }
        
        [JsonProperty("clicksnap_gdpr_consent_required")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? ClicksnapGdprConsentRequired { get; set; }
        
        [JsonProperty("marketing_consent_prompt")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? MarketingConsentPrompt { get; set; }
    }
}
