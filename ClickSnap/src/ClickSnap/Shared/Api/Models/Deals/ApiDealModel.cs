/*
 * Describes one deal as it appears in the deals JSON, for Json.NET to fill. Each property is bound
 * by the exact key in its JsonProperty attribute, not by its own name. Most of the display text
 * arrives ready-made as strings, and the numbers and dates inside that text are not parsed here.
 * ApiDealsWrapperModel holds a list of these beside its retailer list.
 */
using System.Collections.Generic;

namespace ClickSnap.Shared.Api.Models.Deals
{
    public class ApiDealModel
    {
        [Newtonsoft.Json.JsonProperty("dealId")]
        public string DealId { get; set; }

        /// <summary>
        /// A missing key leaves each bool at false, so an absent isNew, isExclusive, optedIn,
        /// optInRequired or isFavourite reads the same as an explicit false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isNew")]
        public bool IsNew { get; set;}

        [Newtonsoft.Json.JsonProperty("rewardTopText")]
        public string RewardTopText { get; set;}

        [Newtonsoft.Json.JsonProperty("rewardText")]
        public string RewardText { get; set;}

        [Newtonsoft.Json.JsonProperty("timeLeftText")]
        public string TimeLeftText { get; set;}

        [Newtonsoft.Json.JsonProperty("claimsLeftListText")]
        public string ClaimsLeftListText { get; set;}

        [Newtonsoft.Json.JsonProperty("claimsLeftDetailText")]
        public string ClaimsLeftDetailText { get; set;}

        [Newtonsoft.Json.JsonProperty("titleText")]
        public string TitleText { get; set;}

        [Newtonsoft.Json.JsonProperty("detailText")]
        public string DetailText { get; set;}

        /// <summary>
        /// StartTime, EndTime and ValidTime stay strings, so this model checks no date format and
        /// does not check that the start comes before the end.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("startTime")]
        public string StartTime { get; set;}

        [Newtonsoft.Json.JsonProperty("endTime")]
        public string EndTime { get; set;}

        [Newtonsoft.Json.JsonProperty("validTime")]
        public string ValidTime { get; set;}

        /// <summary>
        /// Each list stays null when its key is absent or null in the JSON, so callers cannot count
        /// on getting an empty list.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("imageUrls")]
        public IList<string> ImageUrls { get; set; }

        /// <summary>
        /// This count is carried as a string, so callers that need the number must parse it and
        /// handle text that is not numeric.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("maxClaimsPerReceipt")]
        public string MaxClaimsPerReceipt { get; set;}

        [Newtonsoft.Json.JsonProperty("isExclusive")]
        public bool IsExclusive { get; set;}

        [Newtonsoft.Json.JsonProperty("optedIn")]
        public bool OptedIn { get; set; }

        [Newtonsoft.Json.JsonProperty("optInRequired")]
        public bool OptInRequired { get; set; }

        [Newtonsoft.Json.JsonProperty("optInButtonText")]
        public string OptInButtonText { get; set; }

        [Newtonsoft.Json.JsonProperty("optInNoButtonText")]
        public string OptInNoButtonText { get; set; }

        [Newtonsoft.Json.JsonProperty("optInText")]
        public string OptInText { get; set; }
        
    
        [Newtonsoft.Json.JsonProperty("optInYesButtonText")]
        public string OptInYesButtonText { get; set; }

        /// <summary>
        /// Retailers are referred to here by int, while ApiRetailerModel.RetailerId is a string, so
        /// matching the two needs a conversion.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("retailerIds")]
        public IList<int> RetailerIds { get; set; }

        [Newtonsoft.Json.JsonProperty("retailerBadges")]
        public IList<ApiRetailerBadgeModel> RetailerBadges { get; set; }

        [Newtonsoft.Json.JsonProperty("extraRetailerNames")]
        public string ExtraRetailerNames { get; set; }

        [Newtonsoft.Json.JsonProperty("availableAtText")]
        public string AvailableAtText { get; set;}

        [Newtonsoft.Json.JsonProperty("extraRetailerBadge")]
        public string ExtraRetailerBadge { get; set;}

        [Newtonsoft.Json.JsonProperty("productNames")]
        public IList<string> ProductNames { get; set; }

        [Newtonsoft.Json.JsonProperty("termsAndConditions")]
        public string TermsAndConditions { get; set;}

        [Newtonsoft.Json.JsonProperty("tellMeMoreUrls")]
        public IList<ApiTellMeMoreUrlModel> TellMeMoreUrls { get; set; }

        [Newtonsoft.Json.JsonProperty("isFavourite")]
        public bool IsFavourite { get; set;}

        /// <summary>
        /// Defaults to 0 when missing, so deals without an ordinal tie at the front of an ascending
        /// sort.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ordinal")]
        public int Ordinal { get; set;}
    }
}
