/*
 * Current holds one instance created once, and every text is a fixed literal, so each read gives
 * the same string.
 */
namespace ClickSnap.Shared.Services
{
    /// <summary>
    /// UI texts of the consents screen.
    /// </summary>
    public class LanguageService
    {
        public static LanguageService Current { get; } = new LanguageService();

        public string RegisteringUser => "Saving your choices...";
        public string SessionExpired => "Your session has expired. Please sign in again.";
        public string Continue => "Continue";
    }
}
