/*
 * Names the screens of the sign-in and join flow, from the landing view through the agreement,
 * consent and terms pages.
 */
namespace ClickSnap.SignInJoin.ViewModels
{
    public enum SignInJoinType
    {
        LandingView,
        SignIn,
        Join,
        ForgotPassword,
        AccountHolderAgreement,
        CashbackServiceAgreement,
        MarketingConsent,
        Terms,
        Privacy,
        TermsAndConditions
    }
}
