/*
 * Holds one transaction from an account-activity JSON response. Json.NET fills each property from
 * the key named in its JsonProperty attribute, so a property can be renamed without changing the
 * wire name.
 */
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.AccountActivity
{
    public class ApiActivityTransactionModel
    {
        [JsonProperty("receiptId")]
        public string ReceiptId { get; set; }

        [JsonProperty("retailerName")]
        public string RetailerName { get; set; }

        /// <summary>
        /// Commission and CreateDate are strings, so any sum or date comparison must parse them
        /// first.
        /// </summary>
        [JsonProperty("commission")]
        public string Commission { get; set; }

        [JsonProperty("createDate")]
        public string CreateDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("displayStatus")]
        public string DisplayStatus { get; set; }

        [JsonProperty("statusColour")]
        public string StatusColour { get; set; }
    }
}
