/*
 * One badge from the balance response's infoBadges array, pairing a type string with display text.
 */
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.AccountBalance
{
    public class ApiInfoBadgeModel
    {
        [JsonProperty("badgeType")]
        public string BadgeType { get; set; }

        [JsonProperty("badgeText")]
        public string BadgeText { get; set; }
    }
}
