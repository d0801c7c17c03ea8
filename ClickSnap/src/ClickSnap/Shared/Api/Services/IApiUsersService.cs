/*
 * Contract for sign-in, registration and password reset; login and register both take a
 * SignInJoinModel and return a UserModel.
 */
using System.Threading.Tasks;
using ClickSnap.Shared.Models;
using ClickSnap.SignInJoin.Models;

namespace ClickSnap.Shared.Api.Services
{
    public interface IApiUsersService
    {
        Task<UserModel> LoginUserAsync(SignInJoinModel model);
        Task<UserModel> RegisterUserAsync(SignInJoinModel model);
        Task ForgotPasswordAsync(string username);
    }
}
