/*
 * Keeps the signed-in user's session in Settings.UserSession. A user counts as logged in only when
 * a stored session exists and its IsValid check passes: a positive UserId and a non-empty
 * SessionId.
 */
using ClickSnap.Shared.Extensions;
using ClickSnap.Shared.Models;
using ClickSnap.Helpers;
using ClickSnap.Shared.Services;
using Xamarin.Forms;
using ClickSnap.Shared.Common;

namespace ApiServices
{
    internal class SessionService : ISessionService
    {
        public UserSessionModel GetUserSession()
        {
            return Settings.UserSession;
        }

        public void SetUserSession(UserSessionModel model)
        {
            Settings.UserSession = model;
        }

        public bool IsUserLoggedIn()
        {
            var userSessionModel = GetUserSession();
            return userSessionModel != null && userSessionModel.IsValid();
        }

        public void LogoutUser(bool sessionExpired = false)
        {
            Settings.UserSession = null;
            // Settings is cleared before the message goes out, so any subscriber that calls
            // IsUserLoggedIn already gets false.
            MessagingCenter.Send(new MessageModel<bool>(sessionExpired), MessageNames.UserLoggedOut);
        }
    }
}
