/*
 * Contract for sending a user's consent choices and reading their marketing consent flag.
 */
using System.Threading.Tasks;
using ClickSnap.SignInJoin.Models;

namespace ClickSnap.Shared.Api.Services
{
    public interface IApiConsentsService
    {
        Task OptInUser(IConsentsModel model);
        Task<bool> GetMarketingConsent();
    }
}
