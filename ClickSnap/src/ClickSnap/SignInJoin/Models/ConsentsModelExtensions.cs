namespace ClickSnap.SignInJoin.Models
{
    /// <summary>
    /// The consents a sign-up needs: each is given only when it is ticked.
    /// </summary>
    public static class ConsentsModelExtensions
    {
        public static bool ValidateGdprConsent(this IConsentsModel model) => model.ClicksnapGdprConsent == true;

        public static bool ValidateAccountHolderConsent(this IConsentsModel model) => model.ZalmevoTermsConditionsAndPrivacy == true;
    }
}
