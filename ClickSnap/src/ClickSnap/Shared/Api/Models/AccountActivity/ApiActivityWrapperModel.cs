/*
 * Wraps an activity response's transactions array; if the key is missing, Transactions stays null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.AccountActivity
{
    public class ApiActivityWrapperModel
    {
        [JsonProperty("transactions")]
        public IList<ApiActivityTransactionModel> Transactions { get; set; }
    }
}
