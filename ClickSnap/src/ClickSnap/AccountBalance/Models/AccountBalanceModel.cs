/*
 * Holds the cashback total and account link the balance page displays.
 */
using Newtonsoft.Json;

namespace ClickSnap.AccountBalance.Models
{
    public class AccountBalanceModel
    {
        public decimal TotalCashback { get; set; }
        public string AccountUrl { get; set; }
    }
}
