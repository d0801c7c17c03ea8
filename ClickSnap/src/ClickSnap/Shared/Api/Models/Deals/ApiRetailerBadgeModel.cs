/*
 * Holds the display strings for one retailer badge from ApiDealModel.RetailerBadges, with both
 * colours and the ordinal kept as text.
 */
namespace ClickSnap.Shared.Api.Models.Deals
{
    public class ApiRetailerBadgeModel
    {
        [Newtonsoft.Json.JsonProperty("retailerLetter")]
        public string RetailerLetter { get; set; }

        [Newtonsoft.Json.JsonProperty("retailerText")]
        public string RetailerText { get; set; }

        [Newtonsoft.Json.JsonProperty("badgeColour")]
        public string BadgeColour { get; set; }

        [Newtonsoft.Json.JsonProperty("badgeTextColour")]
        public string BadgeTextColour { get; set; }

        /// <summary>
        /// Ordinal is a string here, unlike the int on deals, so sorting it as text puts "10"
        /// before "2".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ordinal")]
        public string Ordinal { get; set; }
    }
}
