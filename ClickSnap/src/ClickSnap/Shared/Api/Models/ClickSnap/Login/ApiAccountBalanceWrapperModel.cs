/*
 * Contracts for the account balance reply. The wrapper only unwraps the user_data object. The
 * inner model, marked IMapTo<AccountBalanceModel>, holds a decimal cashback total and an account
 * link.
 */
using Autofac.Features.ResolveAnything;
using AutoMapper;
using ClickSnap.AccountBalance.Models;
using ClickSnap.Shared.AutoMapper.Extensions;
using Newtonsoft.Json;

namespace ClickSnap.Shared.Api.Models.ClickSnap.Login
{
    public class ApiAccountBalanceWrapperModel
    {
        [JsonProperty("user_data")]
        public ApiAccountBalanceModel UserData { get; set; }
    }
    
    public class ApiAccountBalanceModel : IMapTo<AccountBalanceModel>
    {
        [JsonProperty("total_cashback")]
        public decimal TotalCashback { get; set; }
        
        [JsonProperty("account_url")]
        public string AccountUrl { get; set; }
    }
}
