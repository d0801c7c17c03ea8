/*
 * Deserializes the account balance response: a list of balance entries, payout details, info
 * badges, and whether a payment request is allowed. Each value is mapped by its JsonProperty key
 * name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.AccountBalance
{
    public class ApiAccountBalanceWrapperModel
    {
        [JsonProperty("accountBalance")]
        public IList<ApiAccountBalanceModel> AccountBalance { get; set; }

        [JsonProperty("paymentMethod")]
        public string PaymentMethod { get; set; }

        [JsonProperty("paypalEmail")]
        public string PaypalEmail { get; set; }

        [JsonProperty("bacsAccountNumber")]
        public string BacsAccountNumber { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("infoBadges")]
        public IList<ApiInfoBadgeModel> InfoBadges { get; set; }

        /// <summary>
        /// This is a bool, so when the key is absent Json.NET leaves it false rather than null.
        /// </summary>
        [JsonProperty("canRequestPayment")]
        public bool CanRequestPayment { get; set; }

        [JsonProperty("paymentButtonText")]
        public string PaymentButtonText { get; set; }
    }
}
