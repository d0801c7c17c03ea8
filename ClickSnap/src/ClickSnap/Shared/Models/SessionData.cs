/*
 * Defines the stored user session and a user model that extends it with three nullable
 * consent-prompt flags. A session is valid only when it has a positive user id and a session id.
 */
using ClickSnap.SignInJoin.Models;

namespace ClickSnap.Shared.Models
{
    public class UserModel : UserSessionModel, IConsentsPromptsModel
    {
        public bool? ZalmevoTermsConditionsAndPrivacyRequired { get; set; }
        public bool? ClicksnapGdprConsentRequired { get; set; }
        public bool? MarketingConsentPrompt { get; set; }
    }

    public class UserSessionModel
    {
        /// <summary>
        /// The signed-in user's session, as the settings keep it; null when signed out.
        /// </summary>
        public static UserSessionModel Current => ClickSnap.Helpers.Settings.UserSession;

        public string Username { get; set; }
        public long UserId { get; set; }
        public string SessionId { get; set; }
        public string SessionKey { get; set; }
        public string OptedIn { get; set; }

        /// <summary>
        /// Example: UserId 42 with a null SessionId gives false, and so does a UserId of 0 or any
        /// negative UserId, whatever the SessionId.
        /// </summary>
        public bool IsValid() => UserId > 0 && string.IsNullOrEmpty(SessionId) == false;
    }
}
