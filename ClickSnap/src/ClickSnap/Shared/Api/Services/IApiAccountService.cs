/*
 * Contract for fetching the user's details, which come back as an account balance model.
 */
using System.Threading.Tasks;
using ClickSnap.AccountBalance.Models;

namespace ClickSnap.Shared.Api.Services
{
    public interface IApiAccountService
    {
        Task<AccountBalanceModel> GetUserDetailsAsync();
    }
}
