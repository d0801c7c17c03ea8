namespace ClickSnap.SignInJoin.ViewModels
{
    /// <summary>
    /// UI texts of the sign-in screen.
    /// </summary>
    public struct SignInViewModelConstants
    {
        public static readonly string Welcome = "Welcome";
        public static readonly string WelcomeBackMessage = "Welcome back! You are now signed in.";
    }

    /// <summary>
    /// UI texts of the consent checks.
    /// </summary>
    public struct TextResources
    {
        public static readonly string RegistrationError = "Registration error";
        public static readonly string PleaseAcceptEmailConsent = "Please accept the terms and conditions to continue.";
        public static readonly string PleaseAcceptHouseholdMemberConsent = "Please accept the privacy policy to continue.";
        public static readonly string OK = "OK";
    }
}
