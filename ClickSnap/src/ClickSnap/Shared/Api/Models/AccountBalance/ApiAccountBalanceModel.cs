/*
 * One titled entry of the account balance list; Amount is a string, so arithmetic needs parsing.
 */
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.AccountBalance
{
    public class ApiAccountBalanceModel
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }
    }
}
