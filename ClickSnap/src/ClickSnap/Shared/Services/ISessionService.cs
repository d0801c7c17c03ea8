/*
 * Contract for storing and reading the user session, checking sign-in state, and logging out, with
 * an expired-session flag that defaults to false.
 */
using ClickSnap.Shared.Models;

namespace ClickSnap.Shared.Services
{
    public interface ISessionService
    {
        UserSessionModel GetUserSession();
        void SetUserSession(UserSessionModel model);
        bool IsUserLoggedIn();
        void LogoutUser(bool sessionExpired = false);
    }
}
