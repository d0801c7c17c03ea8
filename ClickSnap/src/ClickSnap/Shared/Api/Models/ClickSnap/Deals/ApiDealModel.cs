/*
 * Newtonsoft.Json contracts for the deals feed. ApiDealsWrapperModel is the top-level object: it
 * holds arrays of ApiDealModel and ApiRetailerModel plus help and consent fields.
 * ApiOptInUserModel carries a single marketing flag. JsonProperty binds each property to a
 * snake_case key, and the classes hold no logic. Flags tagged with BooleanJsonConverter are read
 * through that converter, while other flag-like fields stay raw strings.
 */
using Autofac;
using Autofac.Core;
using Autofac.Core.Lifetime;
using Autofac.Extras.CommonServiceLocator;
using Autofac.Features.ResolveAnything;
using AutoMapper;
using ClickSnap.Deals.Models;
using ClickSnap.Shared.AutoMapper.Extensions;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.Deals
{
    /// <summary>
    /// Holds only the user's current marketing subscription flag; a missing key leaves it false,
    /// the bool default.
    /// </summary>
    public class ApiOptInUserModel
    {
        [JsonProperty("marketing_subscription_current_state")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool MarketingSubscriptionCurrentState { get; set; }
    }
    
    public class ApiDealModel
    {
        [JsonProperty("deal_id")]
        public string DealId { get; set; }
        
        [JsonProperty("deal_title")]
        public string DealTitle { get; set; }
        
        [JsonProperty("deal_reward_title")]
        public string DealRewardTitle { get; set; }
        
        /// <summary>
        /// Decimal keeps the amount exact; a missing key leaves 0.
        /// </summary>
        [JsonProperty("reward_amount")]
        public decimal RewardAmount { get; set; }

        [JsonProperty("multibuy")]
        public int Multibuy { get; set; }

        /// <summary>
        /// Numeric limits default to 0 when the key is absent, so 0 can mean either unset or a real
        /// zero.
        /// </summary>
        [JsonProperty("max_redemptions")]
        public int MaxRedemptions { get; set; }
        
        [JsonProperty("max_receipt_redemptions")]
        public int MaxReceiptRedemptions { get; set; }

        [JsonProperty("online_deal")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool OnlineDeal { get; set; }

        [JsonProperty("instore_deal")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool InstoreDeal { get; set; }

        /// <summary>
        /// Products arrive as one string, unlike DealRetailers, which is an array; no splitting is
        /// done here.
        /// </summary>
        [JsonProperty("deal_products")]
        public string DealProducts { get; set; }
        
        [JsonProperty("terms_and_conditions")]
        public string TermsAndConditions { get; set; }

        /// <summary>
        /// Times stay as raw strings; no date parsing happens in this model.
        /// </summary>
        [JsonProperty("start_time")]
        public string StartTime { get; set; }

        [JsonProperty("end_time")]
        public string EndTime { get; set; }

        [JsonProperty("ordinal")]
        public int Ordinal { get; set; }

        [JsonProperty("deal_retailers")]
        public string[] DealRetailers { get; set; }

        [JsonProperty("all_retailers")]
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool AllRetailers { get; set; }

        /// <summary>
        /// Unlike OnlineDeal and AllRetailers, this flag has no converter and keeps the string as
        /// sent.
        /// </summary>
        [JsonProperty("is_promotional_deal")]
        public string IsPromotionalDeal { get; set; }

        [JsonProperty("last_updated")]
        public string LastUpdated { get; set; }
        
        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }
        
        [JsonProperty("large_image_url")]
        public string LargeImageUrl { get; set; }
    }
    
    /// <summary>
    /// Top-level deals response, tied to DealsWrapperModel through the project's IMapTo marker.
    /// </summary>
    public class ApiDealsWrapperModel : IMapTo<DealsWrapperModel>
    {
        [JsonProperty("deals")]
        public ApiDealModel[] Deals { get; set; }
        
        [JsonProperty("retailers")]
        public ApiRetailerModel[] Retailers { get; set; }
        
        [JsonProperty("help_version")]
        public string HelpVersion { get; set; }
        
        /// <summary>
        /// These consent flags are nullable, so a reply without the key yields null rather than
        /// false, and callers can tell "not sent" from "not required".
        /// </summary>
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
    
    /// <summary>
    /// Online, Instore and AutoPopulation stay strings here, whereas the matching deal flags are
    /// converted to bool.
    /// </summary>
    public class ApiRetailerModel
    {
        [JsonProperty("retailer_id")]
        public string RetailerId { get; set; }

        [JsonProperty("retailer_name")]
        public string RetailerName { get; set; }
        
        [JsonProperty("retailer_short_name")]
        public string RetailerShortName { get; set; }
        
        [JsonProperty("ordinal")]
        public int Ordinal { get; set; }
        
        [JsonProperty("online")]
        public string Online { get; set; }
        
        [JsonProperty("instore")]
        public string Instore { get; set; }
        
        [JsonProperty("text_colour")]
        public string TextColour { get; set; }
        
        [JsonProperty("auto_population")]
        public string AutoPopulation { get; set; }
    }
}
